/*
 * Runs a modal dialog that gathers header settings from Revit users and hands them back through
 * public fields. On Load it fills the diameter combos from two CSV tables in the library Header
 * folder: GetDia first, then GetHDValue. It also builds default family paths from the running
 * Revit version and restores heights and the system type index through Reg. The user builds a list
 * of pipe diameters in list_Sup, and each add also appends the current HeaderSysType to
 * SelectedSysTypeLst. On OK, button5_Click turns the list into dlst and listboxcnt and the head
 * combo text into mainHeaderDia. The caller must set doc and HeaderSysTypeLst before the form
 * loads, because Load reads both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using WELBENO.Utils;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;

namespace PELROLIN
{
    // 사용자 정의 데이터 저장하는 구조체
    public struct HeValue
    {
        /// <summary>
        /// Filled by GetDia, one per positive cell: val is the cell text, he is that column's
        /// header text and we is the row's first-column text, both with every "D" removed.
        /// </summary>
        public string val;
        public string he;
        public string we;
    }

    /// <summary>
    /// One kept row of the head table as built by GetHDValue; every field stays as text, and
    /// BLTSIZE has its "M" characters removed.
    /// </summary>
    public struct HdValue
    {
        public string HDDIA;
        public string FLGOD;
        public string FLGID;
        public string BLTSIZE;
        public string BLTNO;
        public string BLTCENDST;
        public string BLTBORE;
    }

    public partial class Form_Steam : Form
    {
        #region MemberVariable
        /// <summary>
        /// Cleared in init, then filled by GetDia; HeValue is a struct, so each Add stores a copy.
        /// </summary>
        public List<HeValue> m_ArrValue = new List<HeValue>();
        /// <summary>
        /// Same order as cmb_headdia.Items, so a combo index also indexes this list.
        /// </summary>
        public List<HdValue> m_ArrHdValue = new List<HdValue>();
        /// <summary>
        /// Stays -1 until the OK handler sets it to the list_Sup item count.
        /// </summary>
        public int listboxcnt = -1;
        /// <summary>
        /// Null until the OK handler runs; then it holds each list_Sup item parsed as a double, in
        /// list order.
        /// </summary>
        public double[] dlst;
        public double mainHeaderDia;
        /// <summary>
        /// Holds GetDia's first-column keys only while init copies them into cmb_pipedia;
        /// GetHDValue clears it afterwards.
        /// </summary>
        public List<string> m_ArrDia = new List<string>();
        string m_strpath = string.Empty;              // 테이블이 존재하는 폴더
        public int m_nMode = -1;
        public double m_HeadHgt = 0;                  // 헤더 중앙선 Height (입력받은값)
        public string m_Globepath = null;             // 글로브 밸브 패밀리 경로
        public string m_Safepath = null;              // 안전 밸브 패밀리 경로
        public double m_ValHgt = 0;                   // 밸브 중앙선 Height
        #endregion

        #region Member
        /// <summary>
        /// Names the caller supplies; Load copies them into combo_SteamSysType in this order.
        /// </summary>
        public List<string> HeaderSysTypeLst = new List<string>();
        /// <summary>
        /// Set by combo_SteamSysType_SelectedIndexChanged to the document's piping system type
        /// whose Name matches the selected text; stays null until a match is found.
        /// </summary>
        public PipingSystemType HeaderSysType = null;
        /// <summary>
        /// Meant to run parallel to list_Sup, one entry per add click, holding the HeaderSysType
        /// current at that click.
        /// </summary>
        public List<PipingSystemType> SelectedSysTypeLst = new List<PipingSystemType>();
        /// <summary>
        /// Must be assigned before Load, since Load, the path buttons and the system type handler
        /// all read doc.Application or query doc.
        /// </summary>
        public Document doc = null;

        public double HeadHeight
        {
            get { return m_HeadHgt; }
            set { m_HeadHgt = value; }
        }

        public string GlobevalvePath
        {
            get { return m_Globepath; }
            set { m_Globepath = value; }
        }

        public string SafevalvePath
        {
            get { return m_Safepath; }
            set { m_Safepath = value; }
        }
        #endregion

        #region Constractor
        public Form_Steam()
        {
            InitializeComponent();

            m_strpath = Util.GetPELROLINLibraryFolder("Libraries\\Header");
        }
        #endregion

        #region Method
        void init()
        {
            // Clearing both lists first means calling init again does not append to earlier table
            // data.
            m_ArrValue.Clear();
            m_ArrHdValue.Clear();

            // The pipe diameter combo has to be filled from m_ArrDia before GetHDValue runs,
            // because GetHDValue clears m_ArrDia.
            GetDia("STEAM.csv");
            string s;
            for (int i = 0; i < m_ArrDia.Count; i++)
            {
                s = m_ArrDia[i];
                s = s.Replace("D", "");
                cmb_pipedia.Items.Add(s);
            }

            // Needs at least one data row in STEAM.csv; with an empty m_ArrDia this index throws.
            // For example "D50" shows as "50".
            s = m_ArrDia[0];
            s = s.Replace("D", "");
            cmb_pipedia.Text = s;
            // Fills cmb_headdia and m_ArrHdValue and empties list_Sup.
            GetHDValue("HDDIA.csv");
        }
        /// <summary>
        /// csv파일 형태의 관경 테이블을 읽어서 관경 및 이격거리 반환
        /// </summary>
        /// <param name="filename">관경테이블이 들어있는 csv파일명</param>
        private void GetDia(string filename)
        {
            FileStream fs = null;
            bool bstream = false;

            try
            {
                fs = null;

                bstream = false;

                // Reads the table from the library Header folder. A missing file shows a message
                // and leaves the lists empty.
                string fullpath = System.IO.Path.Combine(Util.GetPELROLINLibraryFolder(@"Libraries\Header\"), filename);
                FileInfo fi = new FileInfo(fullpath);
                if (!fi.Exists)
                {
                    string msg = string.Format("파일{0}을 찾을 수 없습니다.", fullpath);
                    MessageBox.Show(msg);
                    return;
                }
                fs = new FileStream(fullpath, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fs, System.Text.Encoding.Default);
                if (fs == null)
                {
                    string msg = string.Format("파일({0})을 열 수 없습니다.", fullpath);
                    MessageBox.Show(msg);
                    return;
                }
                //테이블 읽기
                //테이블에 나온 데이타를 ,로 Split

                int nCnt = 0;
                double val;
                ArrayList arrHe = new ArrayList();
                HeValue value = default(HeValue);

                int nWidth = 0, nHeight = 0;

                // Peek returns -1 at end of stream, so the loop reads every line, including blank
                // ones.
                while (sr.Peek() > -1)
                {
                    string line = sr.ReadLine();

                    // Cells are separated by a comma followed by a tab, not by a bare comma. A
                    // line "D100,\t120,\t" splits into "D100", "120" and "".
                    string[] tempArray = Regex.Split(line, ",\t");

                    if (tempArray.Length == 0)
                    {
                        break;
                    }

                    // The first line is the header; its cells are kept in arrHe so a data cell at
                    // column i can look up its header at arrHe[i].
                    if (nCnt == 0)
                    {
                        nCnt++;
                        for (int h = 0; h < tempArray.Length; h++)
                        {
                            arrHe.Add(tempArray[h]);
                        }
                    }
                    else
                    {
                        nCnt++;
                        m_ArrDia.Add(tempArray[0]);

                        // Column 0 is the row key, so the scan starts at 1. Example: header
                        // "DIA,\tD50,\tD80" and row "D100,\t120,\t" add one HeValue with val
                        // "120", he "50" and we "100". The empty cell is skipped.
                        for (int i = 1; i < tempArray.Length; i++)
                        {
                            value.val = tempArray[i].ToString();
                            val = value.val == string.Empty ? 0 : System.Convert.ToDouble(value.val);
                            // Empty cells and values of zero or less are left out of m_ArrValue.
                            if (value.val != string.Empty && val > 0)
                            {
                                value.he = arrHe[i].ToString();
                                value.we = tempArray[0].ToString();

                                value.he = value.he.Replace("D", "");
                                value.we = value.we.Replace("D", "");
                                m_ArrValue.Add(value);
                            }
                        }
                    }
                }
                fs.Close();
            }
            catch (FieldAccessException e)
            {

            }
        }
        /// <summary>
        /// Reads HDDIA.csv the same way GetDia reads its table and keeps a row only when all seven
        /// cells are non-empty.
        /// </summary>
        private void GetHDValue(string lpszCSV)
        {
            // Clears list_Sup so the diameter list starts empty each time the tables are loaded.
            m_ArrDia.Clear();
            list_Sup.Items.Clear();
            FileStream fs = null;
            bool bstream = false;

            try
            {
                fs = null;

                bstream = false;

                string fullpath = System.IO.Path.Combine(Util.GetPELROLINLibraryFolder(@"Libraries\Header\"), lpszCSV);
                FileInfo fi = new FileInfo(fullpath);
                if (!fi.Exists)
                {
                    string msg = string.Format("파일{0}을 찾을 수 없습니다.", fullpath);
                    MessageBox.Show(msg);
                    return;
                }
                fs = new FileStream(fullpath, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fs, System.Text.Encoding.Default);

                if (fs == null)
                {
                    string msg = string.Format("파일({0})을 열 수 없습니다.", fullpath);
                    MessageBox.Show(msg);
                    return;
                }
                //테이블 읽기
                //테이블에 나온 데이타를 ,로 Split

                int nCnt = 0;
                double val;
                ArrayList arrHe = new ArrayList();
                HdValue value;

                int nWidth = 0, nHeight = 0;

                while (sr.Peek() > -1)
                {
                    string line = sr.ReadLine();

                    string[] tempArray = Regex.Split(line, ",\t");

                    if (tempArray.Length == 0)
                    {
                        break;
                    }

                    if (nCnt == 0)
                    {
                        nCnt++;
                        for (int h = 0; h < tempArray.Length; h++)
                        {
                            arrHe.Add(tempArray[h]);
                        }
                    }
                    else
                    {
                        nCnt++;

                        // Fixed column layout: 0 diameter, 1 bolt size, 2 bore, 3 bolt count, 4
                        // flange ID, 5 bolt center distance, 6 flange OD. Each data row needs at
                        // least seven cells.
                        string STRDIA = tempArray[0];
                        string BLTSIZE = tempArray[1];
                        string BLTNO = tempArray[3];
                        string BLTCENDST = tempArray[5];
                        string BLTBORE = tempArray[2];
                        string FLGOD = tempArray[6];
                        string FLGID = tempArray[4];

                        if (STRDIA != string.Empty && BLTSIZE != string.Empty && BLTNO != string.Empty && BLTCENDST != string.Empty && BLTBORE != string.Empty && FLGOD != string.Empty && FLGID != string.Empty)
                        {
                            // The combo item and the m_ArrHdValue entry are added together, so
                            // their indexes stay aligned.
                            cmb_headdia.Items.Add(STRDIA);
                            value.HDDIA = STRDIA;
                            value.FLGOD = FLGOD;
                            value.FLGID = FLGID;
                            // Bolt size loses every "M", so "M16" is stored as "16".
                            BLTSIZE = BLTSIZE.Replace("M", "");                            value.BLTSIZE = BLTSIZE;
                            value.BLTNO = BLTNO;
                            value.BLTCENDST = BLTCENDST;
                            value.BLTBORE = BLTBORE;
                            m_ArrHdValue.Add(value);
                        }
                    }
                }

                // Needs at least one kept row; with no items, setting index 0 throws.
                cmb_headdia.SelectedIndex = 0;
                fs.Close();
            }
            catch (FieldAccessException e)
            {

            }
        }
        #endregion
        #region Event
        private void Form_Steam_Load(object sender, EventArgs e)
        {
            // With KeyPreview on, Form_Steam_KeyDown sees Enter and Escape before the focused
            // control does.
            this.KeyPreview = true;
            init();

            // Family paths are built as Header library folder + "\family\" + Revit version number
            // + file name, so each Revit version has its own folder.
            string APIVarsion = doc.Application.VersionNumber.ToString();
            string libsPath = Util.GetPELROLINLibraryFolder(@"Libraries\Header");
            m_Globepath = libsPath + "\\family\\" + APIVarsion + "\\PV_Globe Valve - 40-200mm-Flanged.rfa";
            m_Safepath = libsPath + "\\family\\" + APIVarsion + "\\YSF-3(25-50).rfa";
            this.txt_path1.Text = Path.GetFileName(m_Globepath);
            this.txt_path2.Text = Path.GetFileName(m_Safepath);

            // An empty string from Reg.getReg counts as no stored value. In that case the current
            // m_HeadHgt is rounded to three places (1.23456 gives 1.235), shown and stored.
            if (Reg.getReg("steam_headHgt") == "")
            {
                m_HeadHgt = Math.Round(m_HeadHgt, 3);
                this.txt_headhgt.Text = m_HeadHgt.ToString();
                Reg.setReg("steam_headHgt", m_HeadHgt.ToString());
            }
            else
            {
                string getval = Reg.getReg("steam_headHgt");
                // Setting Text fires txt_headhgt_TextChanged, which parses the stored text back
                // into m_HeadHgt.
                this.txt_headhgt.Text = getval;
            }

            // Same restore logic as the head height, under the steam_valveHgt key; setting Text
            // fires txt_valveHgt_TextChanged.
            if (Reg.getReg("steam_valveHgt") == "")
            {
                m_ValHgt = Math.Round(m_ValHgt, 3);
                this.txt_valveHgt.Text = m_ValHgt.ToString();
                Reg.setReg("steam_valveHgt", m_ValHgt.ToString());
            }
            else
            {
                string getval = Reg.getReg("steam_valveHgt");
                this.txt_valveHgt.Text = getval;
            }
            foreach (string hst in HeaderSysTypeLst)
            {
                combo_SteamSysType.Items.Add(hst);
            }

            // With no system type names, nothing is selected and HeaderSysType stays as the caller
            // left it.
            if (combo_SteamSysType.Items.Count != 0)
            {
                if (Reg.getReg("combo_SteamSysType_Idx") == "")
                {
                    combo_SteamSysType.SelectedIndex = 0;
                    Reg.setReg("combo_SteamSysType_Idx", "0");
                }
                else
                {
                    string getval = Reg.getReg("combo_SteamSysType_Idx");
                    // A stored index is used only if it is no greater than Count - 1. Otherwise
                    // the index falls back to 0 and that value is stored; with 3 items, a stored
                    // "5" becomes 0.
                    if ((combo_SteamSysType.Items.Count - 1) >= Convert.ToInt32(getval))
                    {
                        // Setting SelectedIndex fires combo_SteamSysType_SelectedIndexChanged,
                        // which resolves HeaderSysType and writes the index back.
                        combo_SteamSysType.SelectedIndex = Convert.ToInt32(getval);
                    }
                    else
                    {
                        combo_SteamSysType.SelectedIndex = 0;
                        Reg.setReg("combo_SteamSysType_Idx", "0");
                    }
                }
            }
        }

        private void btn_add_Click(object sender, EventArgs e)
        {
            if (cmb_pipedia.Text != "")
                list_Sup.Items.Add(cmb_pipedia.Text);

            // The system type is appended even when the diameter text is empty; it may be null if
            // no type has been resolved yet.
            SelectedSysTypeLst.Add(HeaderSysType);
        }

        private void btn_itemedit_Click(object sender, EventArgs e)
        {
            // 선택된 아이템 수정
            int idx = list_Sup.SelectedIndex;
            if (idx < 0) return;
            // Only the diameter text changes; the matching SelectedSysTypeLst entry keeps its
            // earlier system type.
            list_Sup.Items[idx] = cmb_pipedia.Text;
        }

        private void btn_itemadd_Click(object sender, EventArgs e)
        {
            // 목록 끝에 추가
            if (cmb_pipedia.Text != "")
                list_Sup.Items.Add(cmb_pipedia.Text);

            // Behaves the same as btn_add_Click: the item goes at the end of the list, not after
            // the selection.
            SelectedSysTypeLst.Add(HeaderSysType);
        }

        private void btn_itemdel_Click(object sender, EventArgs e)
        {
            // 아이템 삭제
            int idx = list_Sup.SelectedIndex;
            if (idx < 0) return;
            list_Sup.Items.RemoveAt(idx);

            // This removes by the list box index, so it relies on SelectedSysTypeLst holding
            // one entry per list item in the same order.
            SelectedSysTypeLst.RemoveAt(idx);
        }

        /// <summary>
        /// The designer gives button5 DialogResult.OK, so the form closes after this handler
        /// returns. Every list item must parse as a double; for example, items "50" and "80" give
        /// dlst {50, 80} and listboxcnt 2.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            int cnt = list_Sup.Items.Count;

            listboxcnt = cnt;
            dlst = new double[cnt];
            if (cnt > 0)
            {
                for (int i = 0; i < cnt; i++)
                {
                    object s = list_Sup.Items[i];
                    dlst[i] = Convert.ToDouble(s.ToString());
                }
            }

            // Parses the head diameter combo text, filled from HDDIA.csv column 0, with the
            // current culture.
            mainHeaderDia = Convert.ToDouble(cmb_headdia.Text);
        }

        /// <summary>
        /// KeyPreview is on, so these keys work from any control. Enter runs button5_Click and
        /// closes with OK.
        /// </summary>
        private void Form_Steam_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // On a modal form, setting DialogResult closes it without running button5_Click,
                // so dlst and mainHeaderDia stay unchanged.
                this.DialogResult = DialogResult.Cancel;
            }
            else if (e.KeyCode == Keys.Enter)
            {
                button5_Click(button5, EventArgs.Empty);
                this.DialogResult = DialogResult.OK;
            }
        }

        private void txt_headhgt_TextChanged(object sender, EventArgs e)
        {
            // An empty box or a lone "-" is a partial entry that double.Parse would reject, so it
            // is skipped. Every other change that parses is stored right away.
            if (this.txt_headhgt.Text == "") return;
            double temp;
            if (this.txt_headhgt.Text != "-" && double.TryParse(this.txt_headhgt.Text, out temp))
            {
                m_HeadHgt = temp;
                Reg.setReg("steam_headHgt", this.txt_headhgt.Text);
            }
        }
        /// <summary>
        /// Works like txt_headhgt_TextChanged for the valve height. This box has no KeyPress
        /// filter, so any text can arrive; text that does not parse is ignored and leaves m_ValHgt
        /// unchanged.
        /// </summary>
        private void txt_valveHgt_TextChanged(object sender, EventArgs e)
        {
            if (this.txt_valveHgt.Text == "") return;
            double temp;
            if (this.txt_valveHgt.Text != "-" && double.TryParse(this.txt_valveHgt.Text, out temp))
            {
                m_ValHgt = temp;
                Reg.setReg("steam_valveHgt", this.txt_valveHgt.Text);
            }
        }

        /// <summary>
        /// Allows digits, backspace (char 8), '-' and '.'. A '.' is refused when the box is empty
        /// or already has one, so "12" accepts it but "12.5" does not. A '-' is allowed at any
        /// position.
        /// </summary>
        private void txt_headhgt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if ((e.KeyChar < '0' || e.KeyChar > '9') && (e.KeyChar != (char)8) && (e.KeyChar != '-')  && (e.KeyChar != '.'))
            {
                e.Handled = true;
            }

            if (e.KeyChar == '.')
            {
                if (string.IsNullOrEmpty(this.txt_headhgt.Text) || this.txt_headhgt.Text.Contains('.'))
                    e.Handled = true;
            }
        }

        private void btn_path1_Click(object sender, EventArgs e)
        {
            string APIVarsion = doc.Application.VersionNumber.ToString();
            // GetFamilyPath returns null on cancel or on a file that is not .rfa. Either case
            // resets the path to the default globe valve family, not to the previous choice.
            m_Globepath = GetFamilyPath();
            if (m_Globepath != null)
                this.txt_path1.Text = Path.GetFileName(m_Globepath);
            else
            {
                string libsPath =Util.GetPELROLINLibraryFolder(@"Libraries\Header");
                m_Globepath = libsPath + "\\family\\" + APIVarsion + "\\PV_Globe Valve - 40-200mm-Flanged.rfa";
                this.txt_path1.Text = Path.GetFileName(m_Globepath);
            }
        }

        private void btn_path2_Click(object sender, EventArgs e)
        {
            string APIVarsion = doc.Application.VersionNumber.ToString();
            // Works like btn_path1_Click, but null falls back to the default safety valve family.
            m_Safepath = GetFamilyPath();
            if (m_Safepath != null)
                this.txt_path2.Text = Path.GetFileName(m_Safepath);
            else
            {
                string libsPath = Util.GetPELROLINLibraryFolder(@"Libraries\Header");
                m_Safepath = libsPath + "\\family\\" + APIVarsion + "\\YSF-3(25-50).rfa";
                this.txt_path2.Text = Path.GetFileName(m_Safepath);
            }
        }

        private void combo_SteamSysType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Scans every PipingSystemType in doc and takes the first whose Name equals the
            // selected text; if none matches, HeaderSysType keeps its previous value.
            ICollection<Element> lst = new FilteredElementCollector(doc).OfClass(typeof(PipingSystemType)).ToElements();
            foreach (Element curelem in lst)
            {
                if (curelem is PipingSystemType)
                {
                    PipingSystemType curlem = curelem as PipingSystemType;
                    if (curlem.Name != combo_SteamSysType.SelectedItem.ToString()) continue;

                    HeaderSysType = curlem;
                    if (HeaderSysType != null) break;
                }
            }

            // Stores the index so the next Load can select the same entry if the list is still
            // long enough.
            Reg.setReg("combo_SteamSysType_Idx", combo_SteamSysType.SelectedIndex.ToString());
        }

        /// <summary>
        /// 패밀리 경로 지정
        /// </summary>
        public string GetFamilyPath()
        {
            // Opens a file dialog in the version-specific family folder. It returns the chosen
            // path only when the extension is exactly ".rfa", so the case-sensitive check rejects
            // ".RFA". Otherwise it returns null.
            string APIVarsion = doc.Application.VersionNumber.ToString();
            string Path_Family = null;

            OpenFileDialog fDialog = new OpenFileDialog();
            fDialog.InitialDirectory = "C:\\ProgramData\\vendor.example\\PELROLIN\\Libraries\\Header\\family\\" + APIVarsion + "\\";
            fDialog.Filter = "rfa Files(*.rfa)|*.rfa|All Files(*.*)|*.*";
            // FilterIndex is 1-based, so 2 preselects the all-files filter; that is why the
            // extension is checked after selection.
            fDialog.FilterIndex = 2;
            fDialog.RestoreDirectory = true;
            if (fDialog.ShowDialog() == DialogResult.OK)
            {
                if (fDialog.FileName != null)
                {
                    if (Path.GetExtension(fDialog.FileName) != ".rfa")
                    {
                        MessageBox.Show("rfa 파일이 아닙니다.");
                    }
                    else
                    {
                        Path_Family = fDialog.FileName;
                    }
                }
            }
            return Path_Family;
        }

        #endregion


    }
}
