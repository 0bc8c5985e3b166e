/*
 * A modal Windows Forms dialog for a supply header: branch pipe diameters, the main header
 * diameter, header and operating-valve heights, a piping system type, and five family (.rfa) file
 * paths. On load it reads CSV tables from the library Header folder into lists and combo boxes. It
 * restores the two heights and the system type index through WELBENO.Utils.Reg, and every later
 * edit to those controls writes back through Reg.setReg. On OK (button5_Click, also run by Enter)
 * the list and header diameters are parsed into dlst and mainHeaderDia, which stay public with the
 * path fields and HeaderSysType. Form_Supply_Load reads doc, m_nMode, HeaderSysTypeLst, m_HeadHgt
 * and m_ValHgt, so they need values before the form is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using WELBENO.Utils;

namespace PELROLIN
{
    /// <summary>
    /// doc is dereferenced in Form_Supply_Load, in every family path button and in the system type
    /// handler, so a null doc makes any of them throw a NullReferenceException.
    /// </summary>
    public class Form_Supply : System.Windows.Forms.Form
    {
        public Form_Supply()
        {
            InitializeComponent();

            m_strpath = Util.GetPELROLINLibraryFolder("Libraries\\Header");
        }

        #region 속성
        /// <summary>
        /// One entry per list_Sup item, in list order, filled only by button5_Click; it stays null
        /// until that handler runs.
        /// </summary>
        public double[] dlst;
        /// <summary>
        /// Parsed from the cmb_headdia text by button5_Click, for example "100" gives 100.0.
        /// </summary>
        public double mainHeaderDia;
        public double HeadHeight { get { return m_HeadHgt; } set { m_HeadHgt = value; } }
        public string BFvalvePath { get { return m_BFpath; } set { m_BFpath = value; } }
        public string DrainvalvePath { get { return m_Drainpath; } set { m_Drainpath = value; } }
        public string SafevalvePath { get { return m_Safepath; } set { m_Safepath = value; } }
        public string PGaugePath { get { return m_PGpath; } set { m_PGpath = value; } }
        public string TGaugePath { get { return m_TGpath; } set { m_TGpath = value; } }
        #endregion

        #region 변수
        /// <summary>
        /// Filled by GetDia with one entry per positive cell of the diameter CSV; cleared at the
        /// start of init.
        /// </summary>
        public List<HeValue> m_ArrValue = new List<HeValue>();
        /// <summary>
        /// Filled by GetHDValue with one entry per complete row of HDDIA.csv; cleared at the start
        /// of init.
        /// </summary>
        public List<HdValue> m_ArrHdValue = new List<HdValue>();
        /// <summary>
        /// Stays -1 until button5_Click stores the list_Sup item count, so -1 means that handler
        /// has not run.
        /// </summary>
        public int listboxcnt = -1;
        /// <summary>
        /// Holds GetDia's row labels only long enough for init to copy them into cmb_pipedia;
        /// GetHDValue clears it afterwards.
        /// </summary>
        public List<string> m_ArrDia = new List<string>();
        private string m_strpath = string.Empty;
        /// <summary>
        /// The value 4 makes init read STEAM.csv; any other value reads HEAD.csv.
        /// </summary>
        public int m_nMode = -1;
        public double m_HeadHgt = 0; //건축기준점으로부터 높이값
        public double m_ValHgt = 0; //건축기준점으로부터 높이값
        public string m_BFpath = null;
        public string m_Drainpath = null;
        public string m_Safepath = null;
        public string m_PGpath = null;
        public string m_TGpath = null;
        public Document doc;
        #endregion

        #region 선택된 시스템 타입
        public List<string> HeaderSysTypeLst = new List<string>();
        /// <summary>
        /// Meant to stay index-aligned with list_Sup: each add appends the HeaderSysType current at
        /// that moment, and delete removes the same index from both.
        /// </summary>
        public List<PipingSystemType> SelectedSysTypeLst = new List<PipingSystemType>();
        /// <summary>
        /// Set by combo_SupSysType_SelectedIndexChanged to the document's PipingSystemType whose
        /// name matches the selected combo text.
        /// </summary>
        public PipingSystemType HeaderSysType = null;
        #endregion

        #region 컨트롤
        private System.ComponentModel.IContainer components = null;
        private Button button5;
        private Button button6;
        private Button btn_itemedit;
        private Button btn_itemadd;
        private Button btn_itemdel;
        private ListBox list_Sup;
        private Label label2;
        private ComboBox cmb_pipedia;
        private Button btn_add;
        private Label label1;
        private ComboBox cmb_headdia;
        private TextBox txt_headhgt;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label8;
        private TextBox txt_path1;
        private TextBox txt_path2;
        private TextBox txt_path3;
        private TextBox txt_path4;
        private TextBox txt_path5;
        private Button btn_path1;
        private Button btn_path2;
        private Button btn_path3;
        private Button btn_path4;
        private Button btn_path5;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Label label9;
        private ComboBox combo_SupSysType;
        private Label label10;
        private TextBox txt_valveHgt;
        #endregion

        //관경 선택 및 리스트 추가
        private void btn_add_Click(object sender, EventArgs e)
        {
            // Empty combo text adds nothing to the list box.
            if (this.cmb_pipedia.Text != "")
                this.list_Sup.Items.Add(this.cmb_pipedia.Text);

            // Records the system type selected now, so each list entry keeps the type that was
            // active when it was added, even if the combo changes later.
            SelectedSysTypeLst.Add(HeaderSysType);
        }

        #region 관경 관리버튼 3개 [항목수정/항목추가/항목삭제]

        //관경 리스트-항목수정
        private void btn_itemedit_Click(object sender, EventArgs e)
        {
            // Editing replaces only the list text; the SelectedSysTypeLst entry at the same index
            // keeps the type recorded when it was added.
            int itemIndex = this.list_Sup.SelectedIndex;
            if (itemIndex < 0) return;
            this.list_Sup.Items[itemIndex] = this.cmb_pipedia.Text;
        }

        //관경 리스트-항목추가
        private void btn_itemadd_Click(object sender, EventArgs e)
        {
            if (this.cmb_pipedia.Text != "")
                this.list_Sup.Items.Add(this.cmb_pipedia.Text);

            SelectedSysTypeLst.Add(HeaderSysType);
        }

        //관경 리스트-항목삭제
        private void btn_itemdel_Click(object sender, EventArgs e)
        {
            int itemIndex = this.list_Sup.SelectedIndex;
            if (itemIndex < 0) return;
            this.list_Sup.Items.RemoveAt(itemIndex);
            // Removes the same index from both lists, which treats SelectedSysTypeLst as
            // index-aligned with list_Sup.
            this.SelectedSysTypeLst.RemoveAt(itemIndex);
        }

        #endregion

        //확인버튼 클릭
        private void button5_Click(object sender, EventArgs e)
        {
            // Runs before the dialog closes with OK, because button5 has DialogResult.OK; Enter in
            // Form_Supply_KeyDown calls it directly.
            int cnt = this.list_Sup.Items.Count;
            listboxcnt = cnt;

            dlst = new double[cnt];
            if (cnt > 0)
            {
                for (int i = 0; i < cnt; i++)
                {
                    object itemstr = this.list_Sup.Items[i];
                    dlst[i] = System.Convert.ToDouble(itemstr.ToString());
                }
            }
            mainHeaderDia = Convert.ToDouble(this.cmb_headdia.Text);

        }

        // 초기화
        private void init()
        {
            m_ArrValue.Clear();
            m_ArrHdValue.Clear();

            // Mode selects the table file only; both files are parsed the same way by GetDia.
            if (m_nMode == 4)
                GetDia("STEAM.csv");
            else
                GetDia("HEAD.csv");

            string strTemp;

            // The diameter list must be copied into cmb_pipedia here, before GetHDValue runs,
            // because GetHDValue clears m_ArrDia.
            for (int i = 0; i < m_ArrDia.Count; ++i)
            {
                strTemp = m_ArrDia[i];
                strTemp = strTemp.Replace("D", "");
                this.cmb_pipedia.Items.Add(strTemp);
            }

            // Preselects the first diameter row so the add buttons have a value without the user
            // opening the combo.
            strTemp = m_ArrDia[0];
            strTemp = strTemp.Replace("D", "");
            this.cmb_pipedia.Text = strTemp;

            GetHDValue("HDDIA.csv");
        }

        /// <summary>
        /// Reads a diameter table from the library Header folder: the first line is a header row,
        /// and every later row adds its label to m_ArrDia and one HeValue per positive cell. A
        /// missing file shows a message and returns with nothing loaded.
        /// </summary>
        private void GetDia(string filename)
        {
            try
            {
                System.IO.FileStream stream = null;
                System.IO.StreamReader sr;
                bool Ret = false;
                string strPathName = Util.GetPELROLINLibraryFolder("Libraries\\Header\\") + filename;
                FileInfo fileInfo = new FileInfo(strPathName);
                bool fileExists = fileInfo.Exists;

                if (false == fileExists)
                {
                    string Msg = string.Format("파일{0}을 찾을 수 없습니다.", strPathName);
                    MessageBox.Show(Msg);
                    return;
                }

                stream = new System.IO.FileStream(strPathName, FileMode.Open, FileAccess.Read);
                sr = new System.IO.StreamReader(stream, System.Text.Encoding.Default);

                if (null == stream)
                {
                    string Msg = string.Format("파일({0})을 열 수 없습니다.", strPathName);
                    MessageBox.Show(Msg);
                    return;
                }

                int cnt = 0;
                double val;

                ArrayList TempArr = new ArrayList();
                int colum = 0;
                int row = 0;
                HeValue Hvalue = new HeValue();
                while (sr.Peek() > -1)
                {
                    string line = sr.ReadLine();
                    // Columns are separated by a comma followed by a tab, so a plain comma-only
                    // line comes back as one token.
                    string[] toks = Regex.Split(line, ",\t");

                    if (0 == toks.Length)
                        break;


                    // The first line is kept in TempArr so that data column i can be matched to
                    // its header label TempArr[i].
                    if (0 == cnt)
                    {
                        cnt++;
                        for (int i = 0; i < toks.Length; i++)
                        {
                            TempArr.Add(toks[i]);
                        }
                        continue;
                    }

                    {
                        cnt++;
                        // Column 0 of each data row is the row diameter label, kept with its "D".
                        m_ArrDia.Add(toks[0]);
                        for (int i = 1; i < toks.Length; i++)
                        {
                            Hvalue.val = toks[i].ToString();
                            // Empty cells count as 0, and both empty and non-positive cells are
                            // skipped. Example: header "x,\tD50,\tD65" and row "D100,\t1,\t0"
                            // store one entry with he "50" and we "100"; the 0 under D65 is
                            // skipped.
                            val = Hvalue.val == string.Empty ? 0 : Convert.ToDouble(Hvalue.val);
                            if (Hvalue.val == string.Empty)
                                continue;
                            if (val <= 0)
                                continue;

                            // he comes from the column header and we from the row label, both with
                            // "D" removed.
                            Hvalue.he = TempArr[i].ToString();
                            Hvalue.we = toks[0].ToString();
                            Hvalue.he = Hvalue.he.Replace("D", "");
                            Hvalue.we = Hvalue.we.Replace("D", "");
                            m_ArrValue.Add(Hvalue);

                        }
                    }
                }

                stream.Close();
                return;
            }
            catch (System.FieldAccessException ex)
            {

            }
        }

        /// <summary>
        /// Reads HDDIA.csv, whose first line is a header. Each later row with all seven columns
        /// non-empty is listed in cmb_headdia and stored in m_ArrHdValue; the first header diameter
        /// is then selected.
        /// </summary>
        private void GetHDValue(string lpszCSV)
        {
            // Runs after init has copied m_ArrDia into cmb_pipedia, so clearing it here does not
            // empty that combo; list_Sup is also emptied.
            this.m_ArrDia.Clear();
            this.list_Sup.Items.Clear();

            try
            {
                System.IO.FileStream stream = null;
                System.IO.StreamReader sr;
                bool Ret = false;
                string strPathName = Util.GetPELROLINLibraryFolder("Libraries\\Header\\") + lpszCSV;
                FileInfo fileInfo = new FileInfo(strPathName);
                bool fileExists = fileInfo.Exists;

                if (false == fileExists)
                {
                    string Msg = string.Format("파일{0}을 찾을 수 없습니다.", strPathName);
                    MessageBox.Show(Msg);
                    return;
                }

                stream = new System.IO.FileStream(strPathName, FileMode.Open, FileAccess.Read);
                sr = new System.IO.StreamReader(stream, System.Text.Encoding.Default);

                if (null == stream)
                {
                    string Msg = string.Format("파일({0})을 열 수 없습니다.", strPathName);
                    MessageBox.Show(Msg);

                    return;
                }

                int cnt = 0;
                double val;

                ArrayList TempArr = new ArrayList();
                int colum = 0;
                int row = 0;
                HdValue HdDiaValue;
                while (sr.Peek() > -1)
                {
                    string line = sr.ReadLine();
                    string[] toks = Regex.Split(line, ",\t");

                    if (0 == toks.Length)
                        break;

                    if (0 == cnt)
                    {
                        cnt++;
                        for (int i = 0; i < toks.Length; i++)
                        {
                            TempArr.Add(toks[i]);
                        }
                        continue;
                    }

                    {
                        cnt++;
                        string strheaderDia = toks[0];
                        string strFLGOD = toks[1];
                        string strFLGID = toks[2];
                        string strBLT = toks[3];
                        string strBLTNo = toks[4];
                        string strBLTCCT = toks[5];
                        string strBaseline = toks[6];

                        // A row with any empty column is left out of both cmb_headdia and
                        // m_ArrHdValue.
                        if (strheaderDia != string.Empty && strFLGOD != string.Empty && strFLGID != string.Empty && strBLT != string.Empty && strBLTNo != string.Empty && strBLTCCT != string.Empty && strBaseline != string.Empty)
                        {
                            this.cmb_headdia.Items.Add(strheaderDia);

                            // Each value is copied from the column shown in its assignment, and
                            // only the FLGOD column has "M" removed before it is stored.
                            HdDiaValue.HDDIA = strheaderDia;
                            HdDiaValue.FLGOD = strBaseline;
                            HdDiaValue.FLGID = strBLTNo;

                            strFLGOD = strFLGOD.Replace("M", "");

                            HdDiaValue.BLTSIZE = strFLGOD;
                            HdDiaValue.BLTNO = strBLT;
                            HdDiaValue.BLTCENDST = strBLTCCT;
                            HdDiaValue.BLTBORE = strFLGID;
                            m_ArrHdValue.Add(HdDiaValue);
                        }
                    }
                }
                // Selects the first accepted header diameter so button5_Click always has
                // cmb_headdia text to parse.
                this.cmb_headdia.SelectedIndex = 0;

                stream.Close();
                return;
            }
            catch (System.FieldAccessException ex)
            {

            }
        }

        /// <summary>
        /// Order matters: init loads the CSV tables first, then the default family paths are built,
        /// then the heights and the system type are restored through Reg.
        /// </summary>
        private void Form_Supply_Load(object sender, EventArgs e)
        {

            // Lets the form receive Escape and Enter in Form_Supply_KeyDown before the focused
            // control handles them.
            this.KeyPreview = true;
            init();

            string VersionNum = doc.Application.VersionNumber.ToString();
            string LibPath = WELBENO.Utils.Util.GetPELROLINLibraryFolder(@"Libraries\Header");
            // Strips the assembly file name if GetPELROLINLibraryFolder returned it in the path.
            // Each default path is then LibPath\family\<Revit version number>\<family file>.
            LibPath = LibPath.Replace(@"\PELROLIN2019.dll", "");
            m_BFpath = LibPath + "\\family\\" + VersionNum + @"\KS_Butterfly Valve -Lever.rfa";
            m_Drainpath = LibPath + "\\family\\" + VersionNum + @"\PV_Ball Valve - 8-100mm -Threaded.rfa";
            m_Safepath = LibPath + "\\family\\" + VersionNum + @"\YSF-3(25-50).rfa";
            m_PGpath = LibPath + "\\family\\" + VersionNum + @"\KS_Pressure Gauge.rfa";
            m_TGpath = LibPath + "\\family\\" + VersionNum + @"\KS_Temperature Gauge.rfa";

            // The text boxes show only the file name, while the m_*path fields keep the full path.
            txt_path1.Text = Path.GetFileName(m_BFpath);
            txt_path2.Text = Path.GetFileName(m_Drainpath);
            txt_path3.Text = Path.GetFileName(m_Safepath);
            txt_path4.Text = Path.GetFileName(m_PGpath);
            txt_path5.Text = Path.GetFileName(m_TGpath);

            #region 헤더 높이 설정
            // An empty stored value means nothing was saved before: the preset m_HeadHgt, rounded
            // to 3 decimals, is shown and saved.
            if (WELBENO.Utils.Reg.getReg("supply_headHgt") == "")
            {
                this.m_HeadHgt = Math.Round(this.m_HeadHgt, 3);
                // Setting Text fires txt_headhgt_TextChanged, which parses the text back into
                // m_HeadHgt and writes it to Reg again.
                txt_headhgt.Text = this.m_HeadHgt.ToString();
                WELBENO.Utils.Reg.setReg("supply_headHgt", this.m_HeadHgt.ToString());
            }
            else
            {
                var headerHeight = WELBENO.Utils.Reg.getReg("supply_headHgt");
                // A saved value reaches m_HeadHgt only through the TextChanged handler this
                // assignment triggers, and only if it parses as a double.
                txt_headhgt.Text = headerHeight;
            }
            #endregion
            #region 조작밸브 높이 설정
            // Same rule as the header height: the preset m_ValHgt is used only when nothing is
            // stored.
            if (WELBENO.Utils.Reg.getReg("supply_valveHgt") == "")
            {
                this.m_ValHgt = Math.Round(this.m_ValHgt, 3);
                txt_valveHgt.Text = this.m_ValHgt.ToString();
                WELBENO.Utils.Reg.setReg("supply_valveHgt", this.m_ValHgt.ToString());
            }
            else
            {
                var valveHeight = WELBENO.Utils.Reg.getReg("supply_valveHgt");
                txt_valveHgt.Text = valveHeight;
            }
            #endregion

            //시스템 유형 가능 시스템 유형
            foreach (string s in this.HeaderSysTypeLst)
            {
                this.combo_SupSysType.Items.Add(s);
            }

            // With no system type names, no index is set and HeaderSysType keeps the caller's
            // value.
            if(this.combo_SupSysType.Items.Count != 0)
            {
                if (WELBENO.Utils.Reg.getReg("combo_SupSysType_Idx") == "")
                {
                    this.combo_SupSysType.SelectedIndex = 0;
                    WELBENO.Utils.Reg.setReg("combo_SupSysType_Idx", "0"); // 현재 활성화된 인덱스를 저장해놓는다.
                }
                else
                {

                    {
                        string savedIndex = WELBENO.Utils.Reg.getReg("combo_SupSysType_Idx");
                        // A saved index past the end resets to 0. Example: saved "5" with 3 items
                        // gives 2 < 5, so item 0 is selected and "0" is stored.
                        if (this.combo_SupSysType.Items.Count - 1 < System.Convert.ToInt32(savedIndex))
                        {
                            this.combo_SupSysType.SelectedIndex = 0;
                            WELBENO.Utils.Reg.setReg("combo_SupSysType_Idx", "0"); // 현재 활성화된 인덱스를 저장해놓는다.
                        }
                        else this.combo_SupSysType.SelectedIndex = System.Convert.ToInt32(savedIndex);
                    }

                }
            }
        }

        /// <summary>
        /// Escape sets DialogResult.Cancel and Enter sets DialogResult.OK; either closes the modal
        /// dialog.
        /// </summary>
        private void Form_Supply_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
            }
            else if (e.KeyCode == Keys.Return)
            {
                // Calls the OK handler first so dlst and mainHeaderDia are filled before the
                // dialog closes with OK.
                button5_Click(button5, EventArgs.Empty);
                this.DialogResult = DialogResult.OK;
            }
        }

        #region 헤더 높이
        /// <summary>
        /// Empty text and a lone "-" are skipped so a negative number can be typed, and text that
        /// does not parse leaves m_HeadHgt unchanged. Only parsable text is saved, as typed.
        /// </summary>
        private void txt_headhgt_TextChanged(object sender, EventArgs e)
        {

            if (txt_headhgt.Text == "") return;
            if (txt_headhgt.Text != "-")
            {
                double height;
                if (!double.TryParse(txt_headhgt.Text, out height)) return;
                this.m_HeadHgt = height;
                WELBENO.Utils.Reg.setReg("supply_headHgt", txt_headhgt.Text);
            }
        }

        #endregion

        //조작밸브 높이 text
        private void txt_valveHgt_TextChanged(object sender, EventArgs e)
        {
            // Follows the same rules as the header height. This box has no KeyPress filter, so
            // TryParse alone rejects non-numeric text.
            if (txt_valveHgt.Text == "") return;
            if (txt_valveHgt.Text != "-")
            {
                double height;
                if (!double.TryParse(txt_valveHgt.Text, out height)) return;
                this.m_ValHgt = height;
                WELBENO.Utils.Reg.setReg("supply_valveHgt", txt_valveHgt.Text);
            }
        }

        /// <summary>
        /// Allows digits (48–57), backspace (8), '.' (46) and '-' (45). A '.' is also refused when
        /// the box is empty or already holds one, so "1.5" cannot become "1.5.".
        /// </summary>
        private void txt_headhgt_KeyPress(object sender, KeyPressEventArgs e)
        {
            int Asc = e.KeyChar;
            if (!(Asc >= 48 && Asc <= 57 || Asc == 8 || Asc == 46 || Asc == 45))     //숫자
                e.Handled = true;
            if (Asc == 46) //점
                if (string.IsNullOrEmpty(txt_headhgt.Text) || txt_headhgt.Text.Contains('.'))
                    e.Handled = true;
        }

        /// <summary>
        /// If the picker is cancelled or returns a non-.rfa file, the field falls back to the
        /// default family path for the current Revit version. The four handlers below follow the
        /// same pattern for their own fields.
        /// </summary>
        private void btn_path1_Click(object sender, EventArgs e)
        {
            string VersionNum = doc.Application.VersionNumber.ToString();
            m_BFpath = GetFamilyPath();

            if (m_BFpath != null)
                txt_path1.Text = Path.GetFileName(m_BFpath);
            else
            {
                string LibPath = WELBENO.Utils.Util.GetPELROLINLibraryFolder(@"Libraries\Header");
                m_BFpath = LibPath + "\\family\\" + VersionNum + @"\KS_Butterfly Valve -Lever.rfa";
                txt_path1.Text = Path.GetFileName(m_BFpath);
            }
        }

        private void btn_path2_Click(object sender, EventArgs e)
        {
            string VersionNum = doc.Application.VersionNumber.ToString();
            m_Drainpath = GetFamilyPath();

            if (m_Drainpath != null)
                txt_path2.Text = Path.GetFileName(m_Drainpath);
            else
            {
                string LibPath = WELBENO.Utils.Util.GetPELROLINLibraryFolder(@"Libraries\Header");
                m_Drainpath = LibPath + "\\family\\" + VersionNum + @"\PV_Ball Valve - 8-100mm -Threaded.rfa";
                txt_path2.Text = Path.GetFileName(m_Drainpath);
            }
        }

        //시스템 타입
        private void combo_SupSysType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Scans every PipingSystemType in doc for the first one whose Name equals the selected
            // combo text. If none matches, HeaderSysType keeps its previous value.
            ICollection<Element> collection = new FilteredElementCollector(doc).OfClass(typeof(PipingSystemType)).ToElements();

            foreach (Element e2 in collection)
            {
                if (e2 is PipingSystemType)
                {
                    PipingSystemType pST = e2 as PipingSystemType;

                    if (pST.Name != this.combo_SupSysType.SelectedItem.ToString())
                        continue;

                    HeaderSysType = pST;

                    if (HeaderSysType != null)
                    {
                        break;
                    }

                }
            }
          // The index is saved even when no type matched, so the next load reselects the same
          // position.
          WELBENO.Utils.Reg.setReg("combo_SupSysType_Idx", this.combo_SupSysType.SelectedIndex.ToString());
        }

        private void btn_path3_Click(object sender, EventArgs e)
        {
            string VersionNum = doc.Application.VersionNumber.ToString();
            m_Safepath = GetFamilyPath();

            if (m_Safepath != null)
                txt_path3.Text = Path.GetFileName(m_Safepath);
            else
            {
                string LibPath = WELBENO.Utils.Util.GetPELROLINLibraryFolder(@"Libraries\Header");
                m_Safepath = LibPath + "\\family\\" + VersionNum + @"\YSF-3(25-50).rfa";
                txt_path3.Text = Path.GetFileName(m_Safepath);
            }
        }

        private void btn_path4_Click(object sender, EventArgs e)
        {
            string VersionNum = doc.Application.VersionNumber.ToString();
            m_PGpath = GetFamilyPath();

            if (m_PGpath != null)
                txt_path4.Text = Path.GetFileName(m_PGpath);
            else
            {
                string LibPath = WELBENO.Utils.Util.GetPELROLINLibraryFolder(@"Libraries\Header");
                m_PGpath = LibPath + "\\family\\" + VersionNum + @"\KS_Pressure Gauge.rfa";
                txt_path4.Text = Path.GetFileName(m_PGpath);
            }
        }

        private void btn_path5_Click(object sender, EventArgs e)
        {
            string VersionNum = doc.Application.VersionNumber.ToString();
            m_TGpath = GetFamilyPath();

            if (m_TGpath != null)
                txt_path5.Text = Path.GetFileName(m_TGpath);
            else
            {
                string LibPath = WELBENO.Utils.Util.GetPELROLINLibraryFolder(@"Libraries\Header");
                m_TGpath = LibPath + "\\family\\" + VersionNum + @"\KS_Temperature Gauge.rfa";
                txt_path5.Text = Path.GetFileName(m_TGpath);
            }
        }

        //패밀리
        public string GetFamilyPath()
        {
            // Returns the chosen full path, or null when the dialog is cancelled or the chosen
            // file's extension is not exactly ".rfa". The dialog opens in a fixed family folder
            // for the current Revit version.
            string VersionNum = doc.Application.VersionNumber.ToString();
            string filePath = null;
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.InitialDirectory = @"C:\ProgramData\vendor.example\PELROLIN\Libraries\Header\family\"+ VersionNum +@"\";
            openFile.Filter = "rfa Files(*.rfa)|*.rfa|All Files(*.*)|*.*";
            // Index 2 preselects "All Files", so any file can be picked and the extension check
            // below is what enforces .rfa.
            openFile.FilterIndex = 2;
            openFile.RestoreDirectory = true;

            if (openFile.ShowDialog() == DialogResult.OK)
            {
                if (openFile.FileName != null)
                {
                    // The comparison is case-sensitive and exact.
                    if (Path.GetExtension(openFile.FileName) != ".rfa")
                    {
                        MessageBox.Show("rfa 파일이 아닙니다.");
                    }
                    else
                    {
                        filePath = openFile.FileName;
                    }
                }
            }
            return filePath;


        }

        /// <summary>
        /// Disposes the designer components container when disposing is true, then lets the base
        /// Form release the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls and wires every event handler, including Load and
        /// KeyDown. button5 and button6 carry DialogResult OK and Cancel, so a click closes the
        /// dialog with that result after any Click handler runs.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Supply));
            this.button5 = new Button();
            this.button6 = new Button();
            this.btn_itemedit = new Button();
            this.btn_itemadd = new Button();
            this.btn_itemdel = new Button();
            this.list_Sup = new ListBox();
            this.label2 = new Label();
            this.cmb_pipedia = new ComboBox();
            this.btn_add = new Button();
            this.label1 = new Label();
            this.cmb_headdia = new ComboBox();
            this.txt_headhgt = new TextBox();
            this.label3 = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.label6 = new Label();
            this.label7 = new Label();
            this.label8 = new Label();
            this.txt_path1 = new TextBox();
            this.txt_path2 = new TextBox();
            this.txt_path3 = new TextBox();
            this.txt_path4 = new TextBox();
            this.txt_path5 = new TextBox();
            this.btn_path1 = new Button();
            this.btn_path2 = new Button();
            this.btn_path3 = new Button();
            this.btn_path4 = new Button();
            this.btn_path5 = new Button();
            this.groupBox1 = new GroupBox();
            this.groupBox2 = new GroupBox();
            this.label10 = new Label();
            this.txt_valveHgt = new TextBox();
            this.combo_SupSysType = new ComboBox();
            this.label9 = new Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // button5
            // 
            this.button5.DialogResult = DialogResult.OK;
            this.button5.Location = new System.Drawing.Point(101, 363);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(97, 23);
            this.button5.TabIndex = 32;
            this.button5.Text = "확인";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // button6
            // 
            this.button6.DialogResult = DialogResult.Cancel;
            this.button6.Location = new System.Drawing.Point(223, 363);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(97, 23);
            this.button6.TabIndex = 31;
            this.button6.Text = "취소";
            this.button6.UseVisualStyleBackColor = true;
            // 
            // btn_itemedit
            // 
            this.btn_itemedit.Location = new System.Drawing.Point(318, 21);
            this.btn_itemedit.Name = "btn_itemedit";
            this.btn_itemedit.Size = new System.Drawing.Size(54, 23);
            this.btn_itemedit.TabIndex = 30;
            this.btn_itemedit.Text = "수정";
            this.btn_itemedit.UseVisualStyleBackColor = true;
            this.btn_itemedit.Click += new System.EventHandler(this.btn_itemedit_Click);
            // 
            // btn_itemadd
            // 
            this.btn_itemadd.Location = new System.Drawing.Point(318, 50);
            this.btn_itemadd.Name = "btn_itemadd";
            this.btn_itemadd.Size = new System.Drawing.Size(54, 23);
            this.btn_itemadd.TabIndex = 29;
            this.btn_itemadd.Text = "추가";
            this.btn_itemadd.UseVisualStyleBackColor = true;
            this.btn_itemadd.Click += new System.EventHandler(this.btn_itemadd_Click);
            // 
            // btn_itemdel
            // 
            this.btn_itemdel.Location = new System.Drawing.Point(318, 79);
            this.btn_itemdel.Name = "btn_itemdel";
            this.btn_itemdel.Size = new System.Drawing.Size(54, 23);
            this.btn_itemdel.TabIndex = 28;
            this.btn_itemdel.Text = "삭제";
            this.btn_itemdel.UseVisualStyleBackColor = true;
            this.btn_itemdel.Click += new System.EventHandler(this.btn_itemdel_Click);
            // 
            // list_Sup
            // 
            this.list_Sup.FormattingEnabled = true;
            this.list_Sup.ItemHeight = 12;
            this.list_Sup.Location = new System.Drawing.Point(196, 18);
            this.list_Sup.Name = "list_Sup";
            this.list_Sup.Size = new System.Drawing.Size(116, 172);
            this.list_Sup.TabIndex = 27;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(31, 25);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 12);
            this.label2.TabIndex = 26;
            this.label2.Text = "관    경  :";
            // 
            // cmb_pipedia
            // 
            this.cmb_pipedia.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmb_pipedia.FormattingEnabled = true;
            this.cmb_pipedia.Location = new System.Drawing.Point(92, 22);
            this.cmb_pipedia.Name = "cmb_pipedia";
            this.cmb_pipedia.Size = new System.Drawing.Size(96, 20);
            this.cmb_pipedia.TabIndex = 25;
            // 
            // btn_add
            // 
            this.btn_add.Location = new System.Drawing.Point(27, 59);
            this.btn_add.Name = "btn_add";
            this.btn_add.Size = new System.Drawing.Size(163, 28);
            this.btn_add.TabIndex = 24;
            this.btn_add.Text = "등록";
            this.btn_add.UseVisualStyleBackColor = true;
            this.btn_add.Click += new System.EventHandler(this.btn_add_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 99);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(105, 12);
            this.label1.TabIndex = 23;
            this.label1.Text = "메인 헤더의 관경 :";
            // 
            // cmb_headdia
            // 
            this.cmb_headdia.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmb_headdia.FormattingEnabled = true;
            this.cmb_headdia.Location = new System.Drawing.Point(123, 96);
            this.cmb_headdia.Name = "cmb_headdia";
            this.cmb_headdia.Size = new System.Drawing.Size(67, 20);
            this.cmb_headdia.TabIndex = 22;
            // 
            // txt_headhgt
            // 
            this.txt_headhgt.Location = new System.Drawing.Point(123, 121);
            this.txt_headhgt.Name = "txt_headhgt";
            this.txt_headhgt.Size = new System.Drawing.Size(67, 21);
            this.txt_headhgt.TabIndex = 34;
            this.txt_headhgt.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txt_headhgt.TextChanged += new System.EventHandler(this.txt_headhgt_TextChanged);
            this.txt_headhgt.KeyPress += new KeyPressEventHandler(this.txt_headhgt_KeyPress);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 124);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(105, 12);
            this.label3.TabIndex = 35;
            this.label3.Text = "메인 헤더의 높이 :";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 20);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(77, 12);
            this.label4.TabIndex = 36;
            this.label4.Text = "나비형 밸브 :";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(15, 45);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 12);
            this.label5.TabIndex = 37;
            this.label5.Text = "배수 밸브 :";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(13, 70);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 12);
            this.label6.TabIndex = 38;
            this.label6.Text = "안전 밸브 :";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(27, 95);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(49, 12);
            this.label7.TabIndex = 39;
            this.label7.Text = "압력계 :";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(28, 120);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(49, 12);
            this.label8.TabIndex = 40;
            this.label8.Text = "온도계 :";
            // 
            // txt_path1
            // 
            this.txt_path1.Location = new System.Drawing.Point(82, 17);
            this.txt_path1.Name = "txt_path1";
            this.txt_path1.ReadOnly = true;
            this.txt_path1.Size = new System.Drawing.Size(249, 21);
            this.txt_path1.TabIndex = 51;
            // 
            // txt_path2
            // 
            this.txt_path2.Location = new System.Drawing.Point(82, 42);
            this.txt_path2.Name = "txt_path2";
            this.txt_path2.ReadOnly = true;
            this.txt_path2.Size = new System.Drawing.Size(249, 21);
            this.txt_path2.TabIndex = 53;
            // 
            // txt_path3
            // 
            this.txt_path3.Location = new System.Drawing.Point(82, 67);
            this.txt_path3.Name = "txt_path3";
            this.txt_path3.ReadOnly = true;
            this.txt_path3.Size = new System.Drawing.Size(249, 21);
            this.txt_path3.TabIndex = 55;
            // 
            // txt_path4
            // 
            this.txt_path4.Location = new System.Drawing.Point(82, 92);
            this.txt_path4.Name = "txt_path4";
            this.txt_path4.ReadOnly = true;
            this.txt_path4.Size = new System.Drawing.Size(249, 21);
            this.txt_path4.TabIndex = 54;
            // 
            // txt_path5
            // 
            this.txt_path5.Location = new System.Drawing.Point(82, 117);
            this.txt_path5.Name = "txt_path5";
            this.txt_path5.ReadOnly = true;
            this.txt_path5.Size = new System.Drawing.Size(249, 21);
            this.txt_path5.TabIndex = 52;
            // 
            // btn_path1
            // 
            this.btn_path1.Location = new System.Drawing.Point(337, 15);
            this.btn_path1.Name = "btn_path1";
            this.btn_path1.Size = new System.Drawing.Size(35, 23);
            this.btn_path1.TabIndex = 46;
            this.btn_path1.Text = "...";
            this.btn_path1.UseVisualStyleBackColor = true;
            this.btn_path1.Click += new System.EventHandler(this.btn_path1_Click);
            // 
            // btn_path2
            // 
            this.btn_path2.Location = new System.Drawing.Point(337, 40);
            this.btn_path2.Name = "btn_path2";
            this.btn_path2.Size = new System.Drawing.Size(35, 23);
            this.btn_path2.TabIndex = 47;
            this.btn_path2.Text = "...";
            this.btn_path2.UseVisualStyleBackColor = true;
            this.btn_path2.Click += new System.EventHandler(this.btn_path2_Click);
            // 
            // btn_path3
            // 
            this.btn_path3.Location = new System.Drawing.Point(337, 65);
            this.btn_path3.Name = "btn_path3";
            this.btn_path3.Size = new System.Drawing.Size(35, 23);
            this.btn_path3.TabIndex = 48;
            this.btn_path3.Text = "...";
            this.btn_path3.UseVisualStyleBackColor = true;
            this.btn_path3.Click += new System.EventHandler(this.btn_path3_Click);
            // 
            // btn_path4
            // 
            this.btn_path4.Location = new System.Drawing.Point(337, 90);
            this.btn_path4.Name = "btn_path4";
            this.btn_path4.Size = new System.Drawing.Size(35, 23);
            this.btn_path4.TabIndex = 49;
            this.btn_path4.Text = "...";
            this.btn_path4.UseVisualStyleBackColor = true;
            this.btn_path4.Click += new System.EventHandler(this.btn_path4_Click);
            // 
            // btn_path5
            // 
            this.btn_path5.Location = new System.Drawing.Point(337, 115);
            this.btn_path5.Name = "btn_path5";
            this.btn_path5.Size = new System.Drawing.Size(35, 23);
            this.btn_path5.TabIndex = 50;
            this.btn_path5.Text = "...";
            this.btn_path5.UseVisualStyleBackColor = true;
            this.btn_path5.Click += new System.EventHandler(this.btn_path5_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.btn_path5);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.btn_path4);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.btn_path3);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.btn_path2);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.btn_path1);
            this.groupBox1.Controls.Add(this.txt_path1);
            this.groupBox1.Controls.Add(this.txt_path5);
            this.groupBox1.Controls.Add(this.txt_path2);
            this.groupBox1.Controls.Add(this.txt_path4);
            this.groupBox1.Controls.Add(this.txt_path3);
            this.groupBox1.Location = new System.Drawing.Point(12, 216);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(389, 143);
            this.groupBox1.TabIndex = 51;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "패밀리";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this.txt_valveHgt);
            this.groupBox2.Controls.Add(this.combo_SupSysType);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.cmb_headdia);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.txt_headhgt);
            this.groupBox2.Controls.Add(this.btn_add);
            this.groupBox2.Controls.Add(this.cmb_pipedia);
            this.groupBox2.Controls.Add(this.list_Sup);
            this.groupBox2.Controls.Add(this.btn_itemedit);
            this.groupBox2.Controls.Add(this.btn_itemdel);
            this.groupBox2.Controls.Add(this.btn_itemadd);
            this.groupBox2.Location = new System.Drawing.Point(12, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(389, 201);
            this.groupBox2.TabIndex = 52;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "헤더 관경";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(28, 151);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(89, 12);
            this.label10.TabIndex = 56;
            this.label10.Text = "조작밸브 높이 :";
            // 
            // txt_valveHgt
            // 
            this.txt_valveHgt.Location = new System.Drawing.Point(123, 146);
            this.txt_valveHgt.Name = "txt_valveHgt";
            this.txt_valveHgt.Size = new System.Drawing.Size(67, 21);
            this.txt_valveHgt.TabIndex = 55;
            this.txt_valveHgt.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txt_valveHgt.TextChanged += new System.EventHandler(this.txt_valveHgt_TextChanged);
            // 
            // combo_SupSysType
            // 
            this.combo_SupSysType.FormattingEnabled = true;
            this.combo_SupSysType.Location = new System.Drawing.Point(92, 171);
            this.combo_SupSysType.Name = "combo_SupSysType";
            this.combo_SupSysType.Size = new System.Drawing.Size(99, 20);
            this.combo_SupSysType.TabIndex = 48;
            this.combo_SupSysType.SelectedIndexChanged += new System.EventHandler(this.combo_SupSysType_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(12, 176);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(77, 12);
            this.label9.TabIndex = 37;
            this.label9.Text = "시스템 유형 :";
            // 
            // Form_Supply
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(416, 396);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.button6);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_Supply";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "헤더(냉온수 공급)";
            this.Load += new System.EventHandler(this.Form_Supply_Load);
            this.KeyDown += new KeyEventHandler(this.Form_Supply_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
