/*
 * Lets a user pick a scope (whole document, active view or elements selected at start), tick model
 * categories found there, and arrange those categories' parameters into an ordered selection. That
 * selection is written to an Excel workbook with one sheet per category and one row per element. A
 * workbook in that layout can be read back and its changed cells set on the model in one
 * transaction. A scope radio fills the category names and a category selection change gathers the
 * parameters. Each list view has a backing list that the buttons keep in step, and m_doc must be
 * assigned before a scope radio fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;
using System.Runtime.InteropServices;

using Autodesk.Revit.DB;
using Excel = Microsoft.Office.Interop.Excel;
using System.Drawing;
using System.IO;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Color = System.Drawing.Color;

namespace PELROLIN
{
    public partial class Form_SheetLink : System.Windows.Forms.Form
    {
        /// <summary>
        /// The Revit document that every collector, element lookup and import transaction uses.
        /// Nothing in this class assigns it, so it must be set before any scope radio runs.
        /// </summary>
        public Document m_doc;
        // 선택 객체: the elements selected in Revit when the command started.
        public ICollection<ElementId> m_SelElemIds = new List<ElementId>();
        private List<ListViewItem> m_LstViewItemLst = new List<ListViewItem>();
        /// <summary>
        /// Every category name of the current scope, in the sorted order of m_Modelcatlst. Each
        /// scope radio rebuilds it, and it is the source whenever the check list is refilled by
        /// search, show-all or un-hide.
        /// </summary>
        private List<string> m_ChkLstBoxItemLst = new List<string>();
        /// <summary>
        /// Names of the checked categories. It outlives the check list's own rows, so a category
        /// hidden by search or by the hide box keeps its check. A scope switch clears it.
        /// </summary>
        private List<string> m_chkTextLst = new List<string>();
        /// <summary>
        /// Backing entries for the available list. It starts as all of m_ParamLst and loses each
        /// entry that Add moves right, so the parameter search rebuilds the view without the moved
        /// names.
        /// </summary>
        private List<ParameterInfo> m_LstBoxItemLst = new List<ParameterInfo>();
        /// <summary>
        /// Backing entries for the selected list, in the same order as listView_SL_SelParameter.
        /// The move buttons change both at the same index, and those indexes only line up while the
        /// two orders match.
        /// </summary>
        private List<ParameterInfo> m_SelLstBoxItemLst = new List<ParameterInfo>();
        /// <summary>
        /// Filled by GetCategoryLst. Of these three lists, only m_Modelcatlst feeds the category
        /// check list and parameter gathering.
        /// </summary>
        public List<Category> m_Annocatlst = new List<Category>();
        public List<Category> m_Modelcatlst = new List<Category>();
        public List<Element> m_SchduleLst = new List<Element>();
        /// <summary>
        /// One entry per parameter name over all checked categories, sorted by name. When a name
        /// occurs in several categories, or on both a type and an instance, the first entry met
        /// decides its flags and its category.
        /// </summary>
        List<ParameterInfo> m_ParamLst = new List<ParameterInfo>();
        /// <summary>
        /// One entry per name and category pair. The export looks up the selected names here so
        /// each category sheet gets its own columns, and a category change drops selected names
        /// that are no longer found here.
        /// </summary>
        List<ParameterInfo> m_TotalParamLst = new List<ParameterInfo>();
        /// <summary>
        /// Pastel green, yellow and red mark instance, type and read-only parameters on the filter
        /// buttons, in the drawn list rows and in exported cells.
        /// </summary>
        private Color PastelGreen = System.Drawing.Color.FromArgb(241, 255, 223);
        private Color PastelYellow = System.Drawing.Color.FromArgb(254, 250, 224);
        private Color PastelRed = System.Drawing.Color.FromArgb(255, 226, 223);
        /// <summary>
        /// Background for a selected row whose list has lost focus; ColHeaderClr fills the exported
        /// header cells.
        /// </summary>
        private Color selitmClr = System.Drawing.Color.FromArgb(203, 232, 246);
        private Color GreenBtnClr = System.Drawing.Color.FromArgb(159, 221, 124);
        private Color ColHeaderClr = System.Drawing.Color.FromArgb(217, 217, 217);
        /// <summary>
        /// Index of the focused row when the available list lost focus, or -1 for none. DrawItem
        /// uses it once and then resets it.
        /// </summary>
        int gListViewLostFocusItem = -1;

        /// <summary>
        /// One parameter seen while gathering. m_ParamElement is the element or type it was read
        /// from, m_StorageType is the StorageType name written into the export header, and IsType
        /// is true when it was read from the type. Name and category must be non-null, because all
        /// three comparers call methods on them.
        /// </summary>
        public class ParameterInfo
        {
            public Element m_ParamElement;
            public string m_ParamName;
            public string m_CategortName;
            public string m_StorageType;
            public bool IsReadOnly;
            public bool IsType;
        }

        /// <summary>
        /// Treats entries as equal by parameter name only; used to collapse the gathered list into
        /// m_ParamLst.
        /// </summary>
        private class DistinctElement : IEqualityComparer<ParameterInfo>
        {
            bool IEqualityComparer<ParameterInfo>.Equals(ParameterInfo x, ParameterInfo y)
            {
                return x.m_ParamName.Equals(y.m_ParamName);
            }

            int IEqualityComparer<ParameterInfo>.GetHashCode(ParameterInfo obj)
            {
                return obj.m_ParamName.GetHashCode();
            }
        }

        /// <summary>
        /// Entries are equal when both name and category match. Hashing the name alone stays
        /// consistent, because equal entries always share a name; entries with one name in many
        /// categories simply share a bucket.
        /// </summary>
        private class DistinctElement2 : IEqualityComparer<ParameterInfo>
        {
            bool IEqualityComparer<ParameterInfo>.Equals(ParameterInfo x, ParameterInfo y)
            {
                if (x.m_ParamName.Equals(y.m_ParamName) && x.m_CategortName.Equals(y.m_CategortName)) return true;
                else return false;
            }

            int IEqualityComparer<ParameterInfo>.GetHashCode(ParameterInfo obj)
            {
                return obj.m_ParamName.GetHashCode();
            }
        }

        /// <summary>
        /// Entries are equal by category name only. The export uses it to get one entry, and so one
        /// sheet, per category, and reads that entry's m_ParamElement to find the category id.
        /// </summary>
        private class DistinctCategoryElement : IEqualityComparer<ParameterInfo>
        {
            bool IEqualityComparer<ParameterInfo>.Equals(ParameterInfo x, ParameterInfo y)
            {
                return x.m_CategortName.Equals(y.m_CategortName);
            }

            int IEqualityComparer<ParameterInfo>.GetHashCode(ParameterInfo obj)
            {
                return obj.m_CategortName.GetHashCode();
            }
        }

        #region PELROLIN_GUI 폼 로더 및 이벤트
        /// <summary>
        /// Only builds the controls; the category and parameter lists stay empty until a scope
        /// radio runs.
        /// </summary>
        public Form_SheetLink()
        {
            InitializeComponent();
        }
        #endregion
        
        #region 폼 로드
        private void Form_SheetLink_Load(object sender, EventArgs e)
        {
            #region BIM 매개변수 생성_폼 로드 시 아이템의 name(매개변수 이름)에 따라 설정된 이미지 삽입
            // The add order fixes the image indexes that every Items.Add in this class relies on:
            // 0 instance, 1 type, 2 read-only. Both list views share this one image list.
            ImageList imagelst = new ImageList();
            Image instance = PELROLIN.Revit.Tools.Properties.Resources.SL_instance;
            Image type = PELROLIN.Revit.Tools.Properties.Resources.SL_type;
            Image readOnly = PELROLIN.Revit.Tools.Properties.Resources.SL_read_only;
            imagelst.Images.Add(instance);
            imagelst.Images.Add(type);
            imagelst.Images.Add(readOnly);
            listView_SL_Parameter.SmallImageList = imagelst;
            listView_SL_Parameter.LargeImageList = imagelst;
            listView_SL_SelParameter.SmallImageList = imagelst;
            listView_SL_SelParameter.LargeImageList = imagelst;
            #endregion
            // The three filter buttons take the same colors that the rows and exported cells use
            // for each kind of parameter.
            btn_Instance.BackColor = PastelGreen;
            btn_Type.BackColor = PastelYellow;
            btn_readOnly.BackColor = PastelRed;
            btn_SL_Import.BackColor = GreenBtnClr;
            btn_SL_Export.BackColor = GreenBtnClr;

            // Counts at load time, in the same format that SetLabelText builds later.
            string SelCnt = string.Format("선택된 카테고리 : {0} | 검색된 매개변수 : {1} | 선택된 매개변수 : {2}", chkLst_SL_Category.CheckedItems.Count, listView_SL_Parameter.Items.Count, listView_SL_Parameter.SelectedItems.Count);
            lbl_SL_SelCnt.Text = SelCnt;
            m_LstViewItemLst.AddRange(listView_SL_Parameter.Items.Cast<ListViewItem>());
            // Sizes the single column to the list's width minus 4 pixels and the vertical scroll
            // bar's width, so the column fits inside the visible area.
            listView_SL_Parameter.Columns[0].Width = listView_SL_Parameter.Width - 4 - SystemInformation.VerticalScrollBarWidth;
        }
        #endregion

        #region 이벤트
        #region 전체 카테고리 체크박스의 유무에 따라 실행되는 이벤트
        /// <summary>
        /// Refills the check list from every scope category, checking all of them when the box is
        /// ticked and none when it is cleared. After Clear the selected index is -1, so setting it
        /// to 0 raises SelectedIndexChanged, which rebuilds m_chkTextLst and the parameters. With
        /// every name visible, clearing the box therefore leaves m_chkTextLst empty.
        /// </summary>
        private void chk_SL_TotalCategory_CheckedChanged(object sender, EventArgs e)
        {
            
                // All categories are re-added, checked or unchecked as the box now is.
                chkLst_SL_Category.Items.Clear();
            foreach (string item in m_ChkLstBoxItemLst)
                chkLst_SL_Category.Items.Add(item, chk_SL_TotalCategory.Checked);
            if (chkLst_SL_Category.Items.Count > 0)
                chkLst_SL_Category.SelectedIndex = 0;
            SetLabelText(chkLst_SL_Category.CheckedItems.Count, listView_SL_Parameter.Items.Count, listView_SL_Parameter.SelectedItems.Count);
        }
        #endregion

        #region 체크리스트(카테고리 리스트)의 순서가 바뀔시에 실행되는 이벤트
        /// <summary>
        /// Recomputes the parameters from the checked categories whenever the selected row changes;
        /// with CheckOnClick, one click both selects and toggles. Visible names are removed first
        /// and only the visible checked ones are re-added. Example: with Walls and Doors checked
        /// and a search showing only Walls, unchecking Walls leaves m_chkTextLst holding Doors.
        /// </summary>
        private void chkLst_SL_Category_SelectedIndexChanged(object sender, EventArgs e)
        {
            //체크된 카테고리에 따라 매개변수 업데이트
            #region 체크된 카테고리를 String 리스트에 추가
            // Checked categories that the category search hides stay checked.
            m_chkTextLst.RemoveAll(n => chkLst_SL_Category.Items.Contains(n));
            // The available view and both backing lists are cleared here; the selected view keeps
            // its rows and is pruned below.
            listView_SL_Parameter.Items.Clear();
            m_LstBoxItemLst.Clear();
            m_SelLstBoxItemLst.Clear();
            for (int i = 0; i < chkLst_SL_Category.Items.Count; i++)
            {
                if (chkLst_SL_Category.GetItemChecked(i))
                    m_chkTextLst.Add(chkLst_SL_Category.Items[i].ToString());
            }
            #endregion

            #region 매개변수 수집
            // Fills m_ParamLst, one entry per name, and m_TotalParamLst, one entry per name and
            // category, from the checked names.
            GetParamLst(m_chkTextLst, m_Modelcatlst, ref m_ParamLst, ref m_TotalParamLst);
            #endregion
            #region 매개변수 표시
            foreach (ParameterInfo paramInfo in m_ParamLst)
            {
                // Read-only takes precedence over type, so a read-only type parameter still gets
                // image 2.
                if (paramInfo.IsReadOnly)
                    listView_SL_Parameter.Items.Add(paramInfo.m_ParamName, 2);
                else
                {
                    if (paramInfo.IsType)
                        listView_SL_Parameter.Items.Add(paramInfo.m_ParamName, 1);
                    else
                        listView_SL_Parameter.Items.Add(paramInfo.m_ParamName, 0);
                }
            }
            #endregion
            #region 매개변수 중 선택했던 매개변수가 카테고리가 수정되면서 빠진 경우 다시 수집

            // Selected rows whose name no longer appears in any checked category are gathered
            // first and removed after the scan, so the indexes the loop walks do not shift. Every
            // kept name is in m_TotalParamLst, which holds the same names as m_ParamLst, so
            // FindParameterInfo below finds an entry for each.
            List<ListViewItem> ChkItmLst = new List<ListViewItem>();
            for (int j = 0; j < listView_SL_SelParameter.Items.Count; j++)
            {
                ListViewItem SelePara = listView_SL_SelParameter.Items[j];
                bool Skip = false;
                foreach (var item in m_TotalParamLst)
                {
                    if (SelePara.Text == item.m_ParamName)
                    {
                        Skip = true;
                        break;
                    }
                }
                if (!Skip) ChkItmLst.Add(SelePara);
            }
            foreach (var item in ChkItmLst)
                listView_SL_SelParameter.Items.Remove(item);
            // The selected backing list is refilled from the items kept, in their order.
            foreach (ListViewItem item in listView_SL_SelParameter.Items)
                m_SelLstBoxItemLst.Add(FindParameterInfo(m_ParamLst, item.Text));
            #endregion

            // The available backing list gets every entry again, matching the view filled above.
            foreach (var item in m_ParamLst)
                m_LstBoxItemLst.Add(item);


            SetLabelText(chkLst_SL_Category.CheckedItems.Count, listView_SL_Parameter.Items.Count, listView_SL_Parameter.SelectedItems.Count);
        }
        #endregion

        #region 카테고리 검색 텍스트가 바뀔 시에 실행되는 이벤트
        /// <summary>
        /// Rebuilds the check list from all scope names by case-insensitive prefix: "Do" keeps
        /// Doors but not Windows. An empty box matches everything, since every string starts with
        /// the empty string.
        /// </summary>
        private void txt_SL_CatSearch_TextChanged(object sender, EventArgs e)
        {
            chkLst_SL_Category.Items.Clear();
            foreach (string item in m_ChkLstBoxItemLst)
            {
                // The placeholder text "검색.." is treated as an empty filter so that all categories
                // show. A checked category is shown checked again.
                if (item.StartsWith(txt_SL_CatSearch.Text, StringComparison.CurrentCultureIgnoreCase) || txt_SL_CatSearch.Text == "검색..")
                    chkLst_SL_Category.Items.Add(item, m_chkTextLst.Contains(item));
            }
        }
        #endregion

        #region 카테고리 검색 텍스트 박스가 클릭 시 텍스트를 없애고 입력할 수 있게 하는 이벤트
        /// <summary>
        /// Clears the box only while it still shows the placeholder, so clicking into typed text
        /// keeps that text. The empty text that results then lists every category.
        /// </summary>
        private void txt_SL_CatSearch_MouseClick(object sender, MouseEventArgs e)
        {
            if (txt_SL_CatSearch.Text == "검색..")
                txt_SL_CatSearch.Text = "";
        }
        #endregion

        #region 카테고리 검색 텍스트 박스를 떠날 시
        /// <summary>
        /// Nothing happens on leave, so an emptied box is not given the placeholder back.
        /// </summary>
        private void txt_SL_CatSearch_Leave(object sender, EventArgs e)
        {
        }
        #endregion

        #region 미사용 체크박스 숨기기 체크박스의 유무에 따라 실행되는 이벤트
        /// <summary>
        /// When ticked, the list shows only the names in m_chkTextLst, all checked. When cleared,
        /// the full scope list returns and each remembered name is checked again at its index.
        /// </summary>
        private void chk_SL_HideUnChk_CheckedChanged(object sender, EventArgs e)
        {
            if (chk_SL_HideUnChk.Checked)
            {
                chkLst_SL_Category.Items.Clear();
                foreach (string item in m_chkTextLst)
                    chkLst_SL_Category.Items.Add(item);

                for (int i = 0; i < chkLst_SL_Category.Items.Count; i++)
                    chkLst_SL_Category.SetItemChecked(i, true);
            }
            else
            {
                chkLst_SL_Category.Items.Clear();
                foreach (var item in m_ChkLstBoxItemLst)
                    chkLst_SL_Category.Items.Add(item);

                foreach (var item in m_chkTextLst)
                {
                    int j = chkLst_SL_Category.Items.IndexOf(item);

                    // A switch of scope clears m_chkTextLst with the list, so each checked name is
                    // in the full list and IndexOf finds it.
                    chkLst_SL_Category.SetItemChecked(j, true);
                }
            }
        }
        #endregion

        #region 매개변수 검색 텍스트가 바뀔 시에 실행되는 이벤트
        /// <summary>
        /// Rebuilds the available view from m_LstBoxItemLst by case-insensitive prefix, and the
        /// placeholder or empty text shows everything. Entries already moved right are absent from
        /// the backing list, so they stay hidden.
        /// </summary>
        private void txt_SL_ParamSearch_TextChanged(object sender, EventArgs e)
        {
            listView_SL_Parameter.Items.Clear();
            foreach (var item in m_LstBoxItemLst)
            {
                if (item.m_ParamName.StartsWith(txt_SL_ParamSearch.Text, StringComparison.CurrentCultureIgnoreCase) || txt_SL_ParamSearch.Text == "검색..")
                {
                    if (item.IsReadOnly)
                        listView_SL_Parameter.Items.Add(item.m_ParamName, 2);
                    else
                    {
                        if (item.IsType)
                            listView_SL_Parameter.Items.Add(item.m_ParamName, 1);
                        else
                            listView_SL_Parameter.Items.Add(item.m_ParamName, 0);
                    }
                }
            }
        }
        #endregion

        #region 매개변수 검색 텍스트 박스가 클릭 시 텍스트를 없애고 입력할 수 있게 하는 이벤트
        /// <summary>
        /// Every click empties the box, even over typed text; the TextChanged rebuild then lists
        /// every available parameter.
        /// </summary>
        private void txt_SL_ParamSearch_MouseClick(object sender, MouseEventArgs e)
        {
            txt_SL_ParamSearch.Text = "";
        }
        #endregion

        #region 사용가능한 매개변수의 선택한 갯수가 바뀔 시에 실행되는 이벤트
        /// <summary>
        /// Keeps the label's selected count in step with the current selection.
        /// </summary>
        private void listView_SL_Parameter_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetLabelText(chkLst_SL_Category.CheckedItems.Count, listView_SL_Parameter.Items.Count, listView_SL_Parameter.SelectedItems.Count);
        }
        #endregion

        #region 매게변수의 색상 지정
        /// <summary>
        /// Paints a row's background by kind after looking the row up by name in m_ParamLst: red
        /// for read-only, otherwise yellow for type, otherwise green; a name not found gets no
        /// fill. It then sets the row colors. A selected row that had focus when the list was left
        /// gets selitmClr once, a selected row in the focused list gets the system highlight, and
        /// an unselected row gets the list's own colors.
        /// </summary>
        private void listView_SL_Parameter_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            if (listView_SL_Parameter.Items.Count < 1) return;
            Brush b = Brushes.Black;
            StringFormat sf = new StringFormat();
            sf.LineAlignment = StringAlignment.Center;
            sf.Alignment = StringAlignment.Near;
            var drawnItem = listView_SL_Parameter.Items[e.ItemIndex];
            foreach (var item in m_ParamLst)
            {
                if (item.m_ParamName == drawnItem.Text)
                {
                    if (item.IsReadOnly)
                    {
                        e.Graphics.FillRectangle(new SolidBrush(PastelRed), e.Item.Bounds);
                        e.Graphics.DrawString(drawnItem.Text, e.Item.Font, b, e.Bounds, sf);
                        break;
                    }
                    else if (item.IsType)
                    {
                        e.Graphics.FillRectangle(new SolidBrush(PastelYellow), e.Item.Bounds);
                        e.Graphics.DrawString(drawnItem.Text, e.Item.Font, b, e.Bounds, sf);
                        break;
                    }
                    else
                    {
                        e.Graphics.FillRectangle(new SolidBrush(PastelGreen), e.Item.Bounds);
                        e.Graphics.DrawString(drawnItem.Text, e.Item.Font, b, e.Bounds, sf);
                        break;
                    }
                }
            }

            if (e.Item.Selected)
            {
                if (gListViewLostFocusItem == e.Item.Index)
                {
                    e.Item.ForeColor = Color.Black;
                    e.Item.BackColor = selitmClr;
                    gListViewLostFocusItem = -1;
                }
                else if (listView_SL_Parameter.Focused)
                {
                    e.Item.ForeColor = SystemColors.HighlightText;
                    e.Item.BackColor = SystemColors.Highlight;
                }
            }
            else
            {

                e.Item.ForeColor = listView_SL_Parameter.ForeColor;
                e.Item.BackColor = listView_SL_Parameter.BackColor;
            }

            e.DrawFocusRectangle();
            e.DrawBackground();
            e.DrawText();

            // DrawDefault asks the control to draw the row in its own way after this handler,
            // using the colors set above.
            e.DrawDefault = true;
        }
        #endregion

        /// <summary>
        /// Records which row had focus, so the next DrawItem can show it in the unfocused-selection
        /// color.
        /// </summary>
        private void listView_SL_Parameter_Leave(object sender, EventArgs e)
        {
            if (listView_SL_Parameter.Items.Count > 0 && listView_SL_Parameter.FocusedItem != null)
                gListViewLostFocusItem = listView_SL_Parameter.FocusedItem.Index;
        }

        #region 인스턴스 버튼 클릭 시 실행되는 이벤트
        /// <summary>
        /// Rebuilds the available view from m_ParamLst with instance parameters first, then type,
        /// then read-only, each group in name order. The search text and m_LstBoxItemLst are not
        /// consulted.
        /// </summary>
        private void btn_Instance_Click(object sender, EventArgs e)
        {
            listView_SL_Parameter.Items.Clear();
            foreach (var item in m_ParamLst)
            {
                if (!item.IsReadOnly && !item.IsType)
                    listView_SL_Parameter.Items.Add(item.m_ParamName, 0);
            }
            foreach (var item in m_ParamLst)
            {
                if (!item.IsReadOnly && item.IsType)
                    listView_SL_Parameter.Items.Add(item.m_ParamName, 1);
            }
            foreach (var item in m_ParamLst)
            {
                if (item.IsReadOnly)
                    listView_SL_Parameter.Items.Add(item.m_ParamName, 2);
            }
        }
        #endregion

        #region 타입 매개변수 이미지가 표시 버튼 클릭 시 실행되는 이벤트
        /// <summary>
        /// Same rebuild, with type parameters first, then instance, then read-only.
        /// </summary>
        private void btn_Type_Click(object sender, EventArgs e)
        {
            listView_SL_Parameter.Items.Clear();
            foreach (var item in m_ParamLst)
            {
                if (!item.IsReadOnly && item.IsType)
                    listView_SL_Parameter.Items.Add(item.m_ParamName, 1);
            }
            foreach (var item in m_ParamLst)
            {
                if (!item.IsReadOnly && !item.IsType)
                    listView_SL_Parameter.Items.Add(item.m_ParamName, 0);
            }
            foreach (var item in m_ParamLst)
            {
                if (item.IsReadOnly)
                    listView_SL_Parameter.Items.Add(item.m_ParamName, 2);
            }
        }
        #endregion

        #region 읽기전용 매개변수 표시 버튼 클릭 시 실행되는 이벤트
        /// <summary>
        /// Same rebuild, with read-only parameters first, then instance, then type.
        /// </summary>
        private void btn_readOnly_Click(object sender, EventArgs e)
        {
            listView_SL_Parameter.Items.Clear();
            foreach (var item in m_ParamLst)
            {
                if (item.IsReadOnly)
                    listView_SL_Parameter.Items.Add(item.m_ParamName, 2);
            }
            foreach (var item in m_ParamLst)
            {
                if (!item.IsReadOnly && !item.IsType)
                    listView_SL_Parameter.Items.Add(item.m_ParamName, 0);
            }
            foreach (var item in m_ParamLst)
            {
                if (!item.IsReadOnly && item.IsType)
                    listView_SL_Parameter.Items.Add(item.m_ParamName, 1);
            }
        }
        #endregion

        #region 선택한 요소 검색 텍스트가 바뀔 시에 실행되는 이벤트
        /// <summary>
        /// Rebuilds the selected view from m_SelLstBoxItemLst by case-insensitive prefix, so the
        /// backing order becomes the display order; the placeholder or empty text shows everything.
        /// </summary>
        private void txt_SL_SelParamSearch_TextChanged(object sender, EventArgs e)
        {
            listView_SL_SelParameter.Items.Clear();
            foreach (var item in m_SelLstBoxItemLst)
            {
                if (item.m_ParamName.StartsWith(txt_SL_SelParamSearch.Text, StringComparison.CurrentCultureIgnoreCase) || txt_SL_SelParamSearch.Text == "검색..")
                {
                    if (item.IsReadOnly)
                        listView_SL_SelParameter.Items.Add(item.m_ParamName, 2);
                    else
                    {
                        if (item.IsType)
                            listView_SL_SelParameter.Items.Add(item.m_ParamName, 1);
                        else
                            listView_SL_SelParameter.Items.Add(item.m_ParamName, 0);
                    }
                }
            }
        }
        #endregion

        #region 선택한 요소 검색 텍스트 박스가 클릭 시 텍스트를 없애고 입력할 수 있게 하는 이벤트
        /// <summary>
        /// Every click empties the box; the rebuild then shows every selected parameter in backing
        /// order.
        /// </summary>
        private void txt_SL_SelParamSearch_MouseClick(object sender, MouseEventArgs e)
        {
            txt_SL_SelParamSearch.Text = "";
        }
        #endregion

        #region "추가" 버튼 클릭 시 실행되는 이벤트
        /// <summary>
        /// Moves each selected row, with its backing entry, from the available list to the end of
        /// the selected list. The selection is copied first because removing rows shrinks
        /// SelectedItems while it is being read. Each row is removed before it is added to the
        /// other view, since a ListViewItem can belong to only one ListView at a time.
        /// </summary>
        private void btn_SL_Add_Click(object sender, EventArgs e)
        {
            if (listView_SL_Parameter.SelectedItems.Count > 0)
            {
                List<ListViewItem> selItm = new List<ListViewItem>();
                for (int i = 0; i < listView_SL_Parameter.SelectedItems.Count; i++)
                {
                    ListViewItem selectedItm = listView_SL_Parameter.SelectedItems[i];
                    selItm.Add(selectedItm);
                }

                foreach (ListViewItem item in selItm)
                {
                    // Lookups are by name. m_LstBoxItemLst holds one entry per name, so the first
                    // match is the only one, and a name that is no longer there adds nothing to
                    // the backing lists.
                    if (FindParameterInfo(m_LstBoxItemLst, item.Text) != null)
                        m_SelLstBoxItemLst.Add(FindParameterInfo(m_LstBoxItemLst, item.Text));
                    if (FindParameterInfo(m_LstBoxItemLst, item.Text) != null)
                        m_LstBoxItemLst.Remove(FindParameterInfo(m_LstBoxItemLst, item.Text));
                    listView_SL_Parameter.Items.Remove(item);
                    listView_SL_SelParameter.Items.Add(item);
                }
            }
        }
        #endregion

        #region "제거" 버튼 클릭 시 실행되는 이벤트
        /// <summary>
        /// Moves the selected rows and their entries back to the available list. Returned entries
        /// go to the end of m_LstBoxItemLst while Sorting re-sorts the view alphabetically, so a
        /// later search rebuild follows the backing order instead.
        /// </summary>
        private void btn_SL_Minus_Click(object sender, EventArgs e)
        {
            if (listView_SL_SelParameter.SelectedItems.Count > 0)
            {
                // Copied to a list because SelectedItems shrinks as rows are removed.
                List<ListViewItem> selItm = listView_SL_SelParameter.SelectedItems.Cast<ListViewItem>().ToList();
                foreach (ListViewItem item in selItm)
                {
                    if (FindParameterInfo(m_SelLstBoxItemLst, item.Text) != null)
                        m_LstBoxItemLst.Add(FindParameterInfo(m_SelLstBoxItemLst, item.Text));
                    if (FindParameterInfo(m_SelLstBoxItemLst, item.Text) != null)
                        m_SelLstBoxItemLst.Remove(FindParameterInfo(m_SelLstBoxItemLst, item.Text));
                    listView_SL_SelParameter.Items.Remove(item);
                    listView_SL_Parameter.Items.Add(item);
                }
                listView_SL_Parameter.Sorting = SortOrder.Ascending;
            }


        }
        #endregion

        #region "맨위" 버튼 클릭 시 실행되는 이벤트
        /// <summary>
        /// Moves the selected rows to the top while keeping their relative order, by reversing them
        /// and inserting each at 0. With A,B,C,D,E and B and D selected, D goes to 0 and then B,
        /// giving B,D,A,C,E. Each backing entry moves the same way.
        /// </summary>
        private void btn_SL_Top_Click(object sender, EventArgs e)
        {
            if (listView_SL_SelParameter.SelectedItems.Count > 0)
            {
                List<ListViewItem> selItm = new List<ListViewItem>();
                for (int i = 0; i < listView_SL_SelParameter.SelectedItems.Count; i++)
                {
                    ListViewItem selectedItm = listView_SL_SelParameter.SelectedItems[i];
                    selItm.Add(selectedItm);
                }

                selItm.Reverse();
                foreach (var item in selItm)
                {
                    if (FindParameterInfo(m_SelLstBoxItemLst, item.Text) != null)
                    {
                        ParameterInfo a = FindParameterInfo(m_SelLstBoxItemLst, item.Text);
                        m_SelLstBoxItemLst.Remove(a);
                        m_SelLstBoxItemLst.Insert(0, a);
                    }

                    listView_SL_SelParameter.Items.Remove(item);
                    listView_SL_SelParameter.Items.Insert(0, item);
                }

            }
        }
        #endregion

        #region "위로" 버튼 클릭 시 실행되는 이벤트
        /// <summary>
        /// Moves each selected row up one place, and a row already at index 0 stays put. With A,B,C
        /// and only B selected, B is removed from index 1 and inserted at 0, giving B,A,C. The
        /// backing entry goes to the same index, which assumes both lists share one order.
        /// </summary>
        private void btn_SL_Up_Click(object sender, EventArgs e)
        {
            if (listView_SL_SelParameter.SelectedItems.Count > 0)
            {
                for (int i = 0; i < listView_SL_SelParameter.SelectedItems.Count; i++)
                {
                    ListViewItem selectedItm = listView_SL_SelParameter.SelectedItems[i];
                    int selectedItemIdx = selectedItm.Index;
                    int totalSelectedItms = listView_SL_SelParameter.Items.Count;

                    if (selectedItemIdx == 0)
                    {
                        continue;
                    }
                    else
                    {
                        if (FindParameterInfo(m_SelLstBoxItemLst, selectedItm.Text) != null)
                        {
                            ParameterInfo a = FindParameterInfo(m_SelLstBoxItemLst, selectedItm.Text);
                            m_SelLstBoxItemLst.Remove(a);
                            m_SelLstBoxItemLst.Insert(selectedItemIdx - 1, a);
                        }

                        listView_SL_SelParameter.Items.Remove(selectedItm);
                        listView_SL_SelParameter.Items.Insert(selectedItemIdx - 1, selectedItm);
                    }
                }
            }
        }
        #endregion

        #region "아래로" 버튼 클릭 시 실행되는 이벤트
        /// <summary>
        /// Moves each selected row down one place. With A,B,C and B selected, removing B leaves
        /// A,C, and inserting at index 2 gives A,C,B. The backing list gets the same remove and
        /// insert.
        /// </summary>
        private void btn_SL_Down_Click(object sender, EventArgs e)
        {
            if (listView_SL_SelParameter.SelectedItems.Count > 0)
            {
                // Items move from the last selected upward, so none is pushed into the next
                // selected item's slot. The last index is skipped so the insert cannot go past the end.
                for (int i = listView_SL_SelParameter.SelectedItems.Count - 1; i >= 0; i--)
                {
                    ListViewItem selectedItm = listView_SL_SelParameter.SelectedItems[i];
                    int selectedItemIdx = selectedItm.Index;
                    int totalSelectedItms = listView_SL_SelParameter.Items.Count;

                    if (selectedItemIdx == totalSelectedItms - 1)
                    {
                        continue;
                    }
                    else
                    {
                        if (FindParameterInfo(m_SelLstBoxItemLst, selectedItm.Text) != null)
                        {
                            ParameterInfo a = FindParameterInfo(m_SelLstBoxItemLst, selectedItm.Text);
                            m_SelLstBoxItemLst.Remove(a);
                            m_SelLstBoxItemLst.Insert(selectedItemIdx + 1, a);
                        }

                        listView_SL_SelParameter.Items.Remove(selectedItm);
                        listView_SL_SelParameter.Items.Insert(selectedItemIdx + 1, selectedItm);
                    }
                }
            }
        }
        #endregion

        #region "맨아래" 버튼 클릭 시 실행되는 이벤트
        /// <summary>
        /// Moves the selected rows to the end in their current order. The count is read once and
        /// each remove drops the list by one, so inserting at count-1 appends. With A,B,C,D and A
        /// and C selected: A goes to the end (B,C,D,A), then C (B,D,A,C).
        /// </summary>
        private void btn_SL_Bottom_Click(object sender, EventArgs e)
        {
            if (listView_SL_SelParameter.SelectedItems.Count > 0)
            {
                List<ListViewItem> selItm = new List<ListViewItem>();
                for (int i = 0; i < listView_SL_SelParameter.SelectedItems.Count; i++)
                {
                    ListViewItem selectedItm = listView_SL_SelParameter.SelectedItems[i];
                    selItm.Add(selectedItm);
                }

                int totalSelectedItms = listView_SL_SelParameter.Items.Count;

                foreach (ListViewItem item in selItm)
                {
                    if (FindParameterInfo(m_SelLstBoxItemLst, item.Text) != null)
                    {
                        ParameterInfo a = FindParameterInfo(m_SelLstBoxItemLst, item.Text);
                        m_SelLstBoxItemLst.Remove(a);
                        m_SelLstBoxItemLst.Insert(totalSelectedItms - 1, a);
                    }

                    listView_SL_SelParameter.Items.Remove(item);
                    listView_SL_SelParameter.Items.Insert(totalSelectedItms - 1, item);
                }
            }

        }
        #endregion

        #region 선택한 매개변수 초기화 버튼 클릭 시 실행되는 이벤트
        /// <summary>
        /// Returns every selected row to the available view in sorted order, and resets the backing
        /// lists: available goes back to all of m_ParamLst and selected becomes empty. The selected
        /// view is cleared before the rows are added, so no row is ever in two views at once.
        /// Nothing happens when the selected list is empty.
        /// </summary>
        private void btn_SL_CatReset_Click(object sender, EventArgs e)
        {
            if (listView_SL_SelParameter.Items.Count > 0)
            {
                List<ListViewItem> selItemLst = new List<ListViewItem>();

                for (int i = 0; i < listView_SL_SelParameter.Items.Count; i++)
                {
                    ListViewItem selectedItm = listView_SL_SelParameter.Items[i];
                    selItemLst.Add(selectedItm);
                }
                listView_SL_SelParameter.Items.Clear();
                foreach (var item in selItemLst)
                {
                    listView_SL_Parameter.Items.Add(item);
                }
                listView_SL_Parameter.Sorting = SortOrder.Ascending;

                m_LstBoxItemLst.Clear();
                m_LstBoxItemLst.AddRange(m_ParamLst);
                m_SelLstBoxItemLst.Clear();
                SetLabelText(chkLst_SL_Category.CheckedItems.Count, listView_SL_Parameter.Items.Count, listView_SL_Parameter.SelectedItems.Count);
            }
        }
        #endregion

        #region 전체 초기화 버튼 클릭 시 실행되는 이벤트
        /// <summary>
        /// Empties both views and unchecks every category row now shown. SetItemChecked does not
        /// change the selected row, so the parameters are not regathered here. m_chkTextLst and
        /// both backing lists keep their contents until the next category selection change.
        /// </summary>
        private void btn_SL_TotalReset_Click(object sender, EventArgs e)
        {
            listView_SL_SelParameter.Items.Clear();
            listView_SL_Parameter.Items.Clear();
            for (int i = 0; i < chkLst_SL_Category.Items.Count; i++)
            {
                if (chkLst_SL_Category.GetItemChecked(i))
                    chkLst_SL_Category.SetItemChecked(i, false);
            }            
        }   
        #endregion        
        
        #region 불러오기 버튼을 클릭 시 실행되는 이벤트
        /// <summary>
        /// Reads every sheet of a chosen workbook and writes the edited values back to the model.
        /// The dialog starts in the folder stored under SL_FilePath, which the export writes, or in
        /// the library folder when that value is empty.
        /// </summary>
        private void btn_SL_Import_Click(object sender, EventArgs e)
        {
            string initDir = "";
            if (WELBENO.Utils.Reg.getReg("SL_FilePath") != "")
                initDir = WELBENO.Utils.Reg.getReg("SL_FilePath");
            else
                initDir = WELBENO.Utils.Util.GetPELROLINLibraryFolder("Libraries\\SheetLink");

            OpenFileDialog ofd = new OpenFileDialog
            {
                Filter = @"(*.xlsx)|*.xlsx",
                Title = "Open an Excel File",
                InitialDirectory = initDir
            };
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                if (ofd.FileName != "")
                {
                    // Starts Excel through interop. On the normal path it is quit once the values
                    // are copied out; in the catch it is quit when the workbook is still open.
                    Excel.Application xla = new Excel.ApplicationClass();
                    Excel.Workbook wb = null;
                    List<object[,]> sheetLst = new List<object[,]>();

                    try
                    {
                        // 엑셀 3가지 방식중에 1번째 방식 : Sheet 참조하여 바인딩 ( 읽기, 쓰기모드 사용 )
                        wb = xla.Workbooks.Open(ofd.FileName);

                        if (wb.Worksheets != null && wb.Worksheets.Count > 0)
                        {
                            // Sheet의 기본위치가 왼쪽에서 오른쪽으로 배치 되어 있을다는 가정하에 진행되는 프로세스
                            int sheetCnt = wb.Worksheets.Count;
                            // Excel collections are 1-based, so sheets are read from 1 through
                            // Count.
                            for (int s = 1; s <= sheetCnt; s++)
                            {
                                Excel.Worksheet ws = (Excel.Worksheet)wb.Worksheets.get_Item(s);
                                Excel.Range used = ws.UsedRange;
                                // The values come back as a 1-based two-dimensional array, so the
                                // header row is objArr[1, x] and the id column is objArr[x, 1];
                                // the loops below follow that.
                                sheetLst.Add((object[,])used.get_Value(Type.Missing));
                            }

                            // The workbook is closed before the arrays are read, which works because
                            // they already hold copied values.
                            if (wb != null)
                            {
                                wb.Close(Type.Missing, Type.Missing, Type.Missing);
                                xla.Quit();
                                // Clearing wb marks the workbook as closed, so the catch does not
                                // close it or quit Excel a second time.
                                wb = null;
                            }

                            // Each sheet as 저장 writes it: row 1 holds the headers (name, storage type,
                            // Type/Instance, one per line), column 1 the element id. Every row below is
                            // read, the last included; read-only parameters, ElementId values and empty
                            // cells are left alone, Double values come in mm. Only a cell that differs from
                            // the model's value before 열기 is set, so a type's unedited rows don't undo an edit.
                            List<Action> changes = new List<Action>();
                            // An exception before Commit leaves the transaction uncommitted. The
                            // using block then disposes it, which rolls back any sets made, and
                            // the catch shows the message.
                            using (Transaction trans = new Transaction(m_doc, "엑셀 불러오기"))
                            {
                                trans.Start();
                                foreach (object[,] objArr in sheetLst)
                                {
                                    int colCnt = objArr.GetLength(1);
                                    // Row 1 is the header, so data rows start at 2 and run through
                                    // GetLength(0), which is the last row.
                                    for (int i = 2; i <= objArr.GetLength(0); i++)
                                    {
                                        // Column 1 holds the id the export wrote; Convert.ToInt32
                                        // turns the cell back into an integer id for the lookup.
                                        Element elem = m_doc.GetElement(new ElementId(Convert.ToInt32(objArr[i, 1])));
                                        for (int j = 2; j <= colCnt; j++)
                                        {
                                            // Splits the header cell by lines. A header of Width,
                                            // Double and Type on three lines gives the name Width
                                            // and the third part Type, so that value is read from
                                            // and set on the element's type.
                                            string[] header = objArr[1, j].ToString().Split('\n');
                                            Element target = header[2] == "Type" ? m_doc.GetElement(elem.GetTypeId()) : elem;
                                            // Only the first parameter of that name on the target
                                            // is used; a missing target or parameter skips the
                                            // cell.
                                            Parameter param = target?.GetParameters(header[0]).FirstOrDefault();
                                            if (objArr[i, j] == null || param == null || param.IsReadOnly)
                                                continue;
                                            if (param.StorageType == StorageType.Double)
                                            {
                                                // The cell value after Unit.MMToFeet is compared
                                                // with AsDouble to within 1e-6, so a value that
                                                // round-trips unchanged is not queued. Each lambda
                                                // captures its own param and value, both declared
                                                // inside the loop, so the deferred set uses this
                                                // cell's data.
                                                double value = WELBENO.Utils.Unit.MMToFeet(Convert.ToDouble(objArr[i, j]));
                                                if (Math.Abs(value - param.AsDouble()) >= 1e-6) changes.Add(() => param.Set(value));
                                            }
                                            else if (param.StorageType == StorageType.Integer)
                                            {
                                                int value = Convert.ToInt32(objArr[i, j]);
                                                if (value != param.AsInteger()) changes.Add(() => param.Set(value));
                                            }
                                            else if (param.StorageType == StorageType.String)
                                            {
                                                string value = objArr[i, j].ToString();
                                                if (value != (param.AsString() ?? "")) changes.Add(() => param.Set(value));
                                            }
                                        }
                                    }
                                }
                                // Sets run in sheet, row and column order. When several rows
                                // change the same type parameter, the last one queued is the value
                                // left.
                                changes.ForEach(set => set());
                                trans.Commit();
                            }
                            // Reports the number of queued sets, so one type value changed on two
                            // rows counts twice.
                            MessageBox.Show(string.Format("{0}개의 값을 적용했습니다.", changes.Count));
                        }
                    }
                    catch (Exception ex)
                    {
                        // The workbook is closed and Excel quit only while wb is still set, which
                        // means the failure came after opening and before the normal close.
                        if (wb != null)
                        {
                            wb.Close(Type.Missing, Type.Missing, Type.Missing);
                            xla.Quit();
                        }
                        MessageBox.Show(ex.Message);
                    }
                }
            }
        }
        #endregion

        #region 선택한 매개변수 리스트 중 TotalParamLst의 요소 불러오기
        //선택한 매개변수 리스트 중 TotalParamLst의 요소 불러오기
        private List<ParameterInfo> SelParamList_GetParameterInfo()
        {
            //선택한 매게변수 문자열 리스트
            List<string> selectedParamStrList = new List<string>();

            //선택한 매게변수 문자열 리스트에 선택한 매게변수 문자열 리스트 값 할당
            foreach (ListViewItem item in listView_SL_SelParameter.Items)
                selectedParamStrList.Add(item.Text);

            //선택한 매게변수 요소 리스트
            List<ParameterInfo> selectedParamInfoList = new List<ParameterInfo>();

            //선택한 매게변수 문자열 리스트에 선택한 매게변수 문자열 리스트 값 할당
            foreach (string paramStr in selectedParamStrList)
            {
                //매게변수 리스트를 순차적으로 나열하면서
                foreach (ParameterInfo paramInfo in m_TotalParamLst)
                {
                    //선택한 매게변수 문자열 리스트 중 매게변수가 매게변수리스트 중 요소에 포함되어 있으면 선택한 매게변수 요소 리스트에 해당 요소 On
                    if (paramStr == paramInfo.m_ParamName)
                    {
                        // Adds every m_TotalParamLst entry with this name, one per category it
                        // occurs in. With Comments selected and Walls and Doors checked, two
                        // entries come back, ordered by the selected list first and then by
                        // gathering order.
                        selectedParamInfoList.Add(paramInfo);
                    }
                }
            }
            return selectedParamInfoList;
        }
        #endregion

        #region 내보내기 버튼 클릭 시 실행되는 이벤트
        //요구되는 매개변수 리스트를 기반으로 엑셀로 내보내기
        private void btn_SL_Export_Click(object sender, EventArgs e)
        {
            // This static setting turns off cross-thread control checks for every control in the
            // process, not only this form.
            System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = false;
            //선택한 매게변수 요소 리스트
            List<ParameterInfo> selectedParamInfo = SelParamList_GetParameterInfo();

            //선택한 매게변수 요소 리스트 수가 0이면
            if (listView_SL_SelParameter.Items.Count == 0)
            {
                // The check is on the selected view's rows, so a search filter that hides every
                // selected row also stops the export.
                System.Windows.Forms.MessageBox.Show("선택된 데이터가 없습니다.", "Error");
                return;
            }

            #region 커맨드 실행
            // The default file name is the single checked category's name, Result for several, and
            // nothing when no shown category is checked; CheckedItems counts only rows currently
            // in the list.
            SaveFileDialog sfd = new SaveFileDialog();

            //저장 폴더 내 파일 이름 할당
            if (chkLst_SL_Category.CheckedItems.Count == 1)
                sfd.FileName = chkLst_SL_Category.CheckedItems[0] + ".xlsx";
            else if (chkLst_SL_Category.CheckedItems.Count > 1)
            {
                string selectedName = "Result";
                sfd.FileName = selectedName + ".xlsx";
            }
            #endregion            

            //저장 파일 형식
            sfd.Filter = @"(*.xlsx)|*.xlsx";

            //저장 폴더 타이틀
            sfd.Title = "Excel File Location";

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                if (sfd.FileName != "")
                {
                    // Remembers the save folder under SL_FilePath, the key the import reads for
                    // its starting folder.
                    WELBENO.Utils.Reg.setReg("SL_FilePath", Path.GetDirectoryName(sfd.FileName));

                    List<ParameterInfo> tParamInfo = selectedParamInfo;
                    // One entry per category, in first-seen order, gives one sheet per category.
                    List<ParameterInfo> dedupCListTParamInfo = tParamInfo.Distinct(new DistinctCategoryElement()).ToList();

                    try
                    {
                        bool saveBool = false;

                        #region 실행
                        // A new workbook comes with its default sheet or sheets; the one named
                        // Sheet1 is deleted further down.
                        Excel.Application xla = new Excel.ApplicationClass();
                        Excel.Workbook exWb = xla.Workbooks.Add();
                        Excel.Worksheet exWs = null;
                        #endregion

                        //드롭된 요소(카테고리)리스트
                        foreach (ParameterInfo modelCat in dedupCListTParamInfo)
                        {
                            #region 카테고리 리스트 수만큼 시트 삽입
                            // Passing the current last sheet as After appends each category sheet,
                            // so sheets follow category order.
                            exWs = (Excel.Worksheet)exWb.Worksheets.Add(System.Reflection.Missing.Value, exWb.Worksheets.get_Item(exWb.Worksheets.Count), System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                            // The category name becomes the sheet name; a name that Excel refuses
                            // throws into the catch below.
                            exWs.Name = modelCat.m_CategortName;

                            #endregion

                            #region 요소ID 및 매개변수 삽입
                            // The id column's header. The import skips row 1 and reads column 1 as
                            // the element id.
                            exWs.Cells[1, 1] = "Element ID\nCustom Parameter";
                            exWs.get_Range(exWs.Cells[1, 1], exWs.Cells[1, 1]).ColumnWidth = 19.71;

                            int i = 1, j = 2;
                            //카테고리리스트의 요소(매개변수)
                            for (int k = 0; k < tParamInfo.Count; k++)
                            {
                                // Each header cell holds the name, the storage type, and Type or
                                // Instance on three lines, the layout the import splits; for
                                // example Comments, String, Instance. Columns follow the order of
                                // tParamInfo.
                                if (i == 1 && tParamInfo[k].m_CategortName == modelCat.m_CategortName)
                                {
                                    ParameterInfo Param = tParamInfo.ElementAt(k);
                                    if (Param.IsType)
                                        exWs.Cells[i, j] = Param.m_ParamName + "\n" + Param.m_StorageType + "\nType" + "";
                                    else
                                        exWs.Cells[i, j] = Param.m_ParamName + "\n" + Param.m_StorageType + "\nInstance" + "";
                                    // Autofits the column to the header text and then widens it by
                                    // 2.5 character units.
                                    exWs.get_Range(exWs.Cells[1, j], exWs.Cells[1, j]).Columns.AutoFit();
                                    double a = (double)exWs.get_Range(exWs.Cells[1, j], exWs.Cells[1, j]).ColumnWidth;
                                    exWs.get_Range(exWs.Cells[1, j], exWs.Cells[1, j]).ColumnWidth = a + 2.5;
                                    exWs.get_Range(exWs.Cells[1, j], exWs.Cells[1, j]).Interior.Color = ColHeaderClr;
                                    j++;
                                }
                            }

                            // Back to column 1 on row 2 for the first element.
                            j = 1;
                            i++;
                            #endregion

                            #region 요소ID 및 매개변수 값 삽입
                            // Elements are gathered from the scope the radios chose: 전체, 현재 뷰 or 선택 객체.
                            IList<Element> elemLst = GetScopeElemLst(rad_SL_CurView.Checked ? 1 : Rad_SL_SelElem.Checked ? 2 : 0, modelCat.m_ParamElement.Category.Id).ToList<Element>();
                            // Each element fills one row, with its id in the first column.
                            for (int m = 0; m < elemLst.Count; m++)
                            {
                                exWs.Cells[i, j++] = elemLst[m].Id;

                                // Walks tParamInfo with the same category test as the header loop,
                                // writing one cell per matching entry.
                                foreach (ParameterInfo param in tParamInfo)
                                {
                                    if (param.m_CategortName == modelCat.m_CategortName)
                                    {

                                        // The definition is looked up on the element first and on
                                        // its type second. When both have the name, the instance
                                        // value is written.
                                        Definition definition = WELBENO.Utils.Util.GetDefinition(elemLst[m], param.m_ParamName);
                                        Definition definition2 = WELBENO.Utils.Util.GetDefinition(m_doc.GetElement(elemLst[m].GetTypeId()), param.m_ParamName);
                                        //인스턴스 매개변수 값 추가
                                        if (definition != null)
                                        {
                                            Parameter param_inst = elemLst[m].get_Parameter(definition);
                                            // Read-only instance values are shaded red, as are the
                                            // three parameter ids that GetParamLst also marks
                                            // read-only. The import skips any parameter that Revit
                                            // reports as read-only.
                                            if (param_inst.IsReadOnly == true)
                                                exWs.get_Range(exWs.Cells[i, j], exWs.Cells[i, j]).Interior.Color = PastelRed;

                                            if (param_inst.Id.IntegerValue == -1002050 || param_inst.Id.IntegerValue == -1002051 ||
                                                param_inst.Id.IntegerValue == -1002052)
                                                exWs.get_Range(exWs.Cells[i, j], exWs.Cells[i, j]).Interior.Color = PastelRed;

                                            // Non-Double values go out as display text from
                                            // AsValueString. Double values pass through
                                            // Unit.FeetToMM, the counterpart of the Unit.MMToFeet
                                            // call in the import.
                                            if (param_inst.StorageType.ToString() == "Integer" || param_inst.StorageType.ToString() == "String" ||
                                                param_inst.StorageType.ToString() == "ElementId" || param_inst.StorageType.ToString() == "None")
                                                exWs.Cells[i, j] = param_inst.AsValueString();
                                            else if (param_inst.StorageType.ToString() == "Double")
                                                exWs.Cells[i, j] = WELBENO.Utils.Unit.FeetToMM(param_inst.AsDouble());
                                        }
                                        //타입 매개변수 값 추가
                                        else if (definition2 != null)
                                        {
                                            Element Elemtype = m_doc.GetElement(elemLst[m].GetTypeId());
                                            IList<Parameter> parameters = Elemtype.GetParameters(param.m_ParamName);
                                            // The type may have no parameter of this name; the
                                            // null check below skips it.
                                            Parameter param_tye = parameters.FirstOrDefault();

                                            if (param_tye == null)
                                                continue;

                                            if (param_tye.IsReadOnly == true)
                                                exWs.get_Range(exWs.Cells[i, j], exWs.Cells[i, j]).Interior.Color = PastelRed;
                                            else
                                            {
                                                // Writable type values are shaded yellow when this
                                                // entry is flagged as a type parameter.
                                                if (param.IsType)
                                                    exWs.get_Range(exWs.Cells[i, j], exWs.Cells[i, j]).Interior.Color = PastelYellow;
                                            }

                                            if (param_tye.StorageType.ToString() == "Integer" || param_tye.StorageType.ToString() == "ElementId" || param_tye.StorageType.ToString() == "None")
                                                exWs.Cells[i, j] = param_tye.AsValueString();
                                            else if (param_tye.StorageType.ToString() == "String")
                                            {
                                                // For a type String parameter, AsString is written
                                                // when AsValueString gives an empty string.
                                                if (param_tye.AsValueString() == "")
                                                    exWs.Cells[i, j] = param_tye.AsString();
                                                else
                                                    exWs.Cells[i, j] = param_tye.AsValueString();
                                            }
                                            else if (param_tye.StorageType.ToString() == "Double")
                                                exWs.Cells[i, j] = WELBENO.Utils.Unit.FeetToMM(param_tye.AsDouble());
                                        }
                                        else
                                            exWs.Cells[i, j] = null;
                                        j++;
                                    }
                                }
                                j = 1;
                                i++;
                            }

                            //첫 번째 행에 필터 설정
                            Excel.Range range = exWs.get_Range(exWs.Cells[1, 1], exWs.Cells[1, 9999]);
                            var col = range.AutoFilter(1, Type.Missing, Excel.XlAutoFilterOperator.xlAnd, Type.Missing, Type.Missing);
                            #endregion
                        }

                        //기본 시트 'Sheet1' 삭제
                        foreach (Excel.Worksheet ws in exWb.Worksheets)
                        {
                            // Deletes the default sheet named Sheet1 and stops after the first
                            // match.
                            if (ws.Name == "Sheet1")
                            {
                                ws.Delete();
                                break;
                            }
                        }
                        #region 엑셀 파일 저장
                        // Saves to the chosen path; any Excel error here is caught and shown
                        // below.
                        exWb.SaveAs(sfd.FileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                        #endregion
                        saveBool = true;

                        #region 엑셀 객체 메모리 해제
                        if (saveBool)
                        {
                            // Closes the workbook, quits Excel, and releases the sheet, workbook
                            // and application wrappers.
                            exWb.Close(true, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                            xla.Quit();
                            CleanProcess(new List<object> { exWs, exWb, xla });
                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }
        }
        #endregion

        #region 엑셀 객체 메모리 해제
        /// <summary>
        /// Forces a collection and waits for finalizers so unreachable COM wrappers are finalized,
        /// then releases each listed object that still wraps a COM reference. Nulls are skipped,
        /// such as exWs when no sheet was added.
        /// </summary>
        private void CleanProcess(List<object> items)
        {
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            foreach (object item in items)
            {
                // Only Excel's own COM objects have a wrapper to release.
                if (item != null && Marshal.IsComObject(item))
                    Marshal.ReleaseComObject(item);
            }
        }
        #endregion
        #endregion

        #region 함수

        #region Category 분류하기
        /// <summary>
        /// ViewMode 0 looks at the whole document, 1 only at elements visible in the active view,
        /// and 2 only at the elements selected when the command started. A category is kept only if
        /// at least one non-type element of it exists there.
        /// </summary>
        private void GetCategoryLst(int ViewMode, ref List<Category> Modelcatlst, ref List<Category> Annocatlst, ref List<Element> SchduleLst)
        {
            // The three lists are cleared in place. The schedule list is later replaced by a new
            // list, which reaches the caller only because it is passed by ref.
            Modelcatlst.Clear();
            Annocatlst.Clear();
            SchduleLst.Clear();
            if (ViewMode == 0)
            {
                Autodesk.Revit.DB.Categories documentCategory = m_doc.Settings.Categories;
                foreach (Category category in documentCategory)
                {
                    bool hasElements = false;
                    // Stopping at the first element makes this an existence test; no element list
                    // is built.
                    foreach (Element item in new FilteredElementCollector(m_doc).WhereElementIsNotElementType().OfCategoryId(category.Id))
                    {
                        hasElements = true;
                        break;
                    }

                    if (hasElements)
                    {
                        // Annotation categories go to Annocatlst. A model category is kept only if
                        // it allows bound parameters and is not one of the two listed ids, and an
                        // analytical model category is kept unless it has the one listed id.
                        if (category.CategoryType == CategoryType.Annotation)
                            Annocatlst.Add(category);
                        else if (category.CategoryType == CategoryType.Model)
                        {
                            if (category.AllowsBoundParameters)
                            { 
                                if (category.Id.IntegerValue == -2003101 || category.Id.IntegerValue == -2001352)
                                    continue;
                                else
                                    Modelcatlst.Add(category); 
                            }
                            else
                                continue;
                        }
                        else if (category.CategoryType == CategoryType.AnalyticalModel)
                        {
                            if (category.Id.IntegerValue == -2000573)
                                continue;
                            else
                                Modelcatlst.Add(category);                       
                        }
                    }
                }

                SchduleLst = new FilteredElementCollector(m_doc).WhereElementIsNotElementType().OfCategory(BuiltInCategory.OST_Schedules).ToList();

            }
            else
            {
                foreach (Category category in m_doc.Settings.Categories)
                {
                    bool hasElements = false;
                    // GetScopeElemLst is evaluated lazily, so the break stops after the first
                    // element in scope.
                    foreach (Element item in GetScopeElemLst(ViewMode, category.Id))
                    {
                        hasElements = true;
                        break;
                    }

                    if (hasElements)
                    {
                        if (category.CategoryType == CategoryType.Annotation)
                            Annocatlst.Add(category);
                        else if (category.CategoryType == CategoryType.Model)
                        {
                            if (category.AllowsBoundParameters)
                            {
                                if (category.Id.IntegerValue == -2003101 || category.Id.IntegerValue == -2001352)
                                    continue;
                                else
                                    Modelcatlst.Add(category);
                            }
                            else
                                continue;

                        }
                        else if (category.CategoryType == CategoryType.AnalyticalModel)
                        {
                            if (category.Id.IntegerValue == -2000573)
                                continue;
                            else
                                Modelcatlst.Add(category);
                        }
                    }
                }

                SchduleLst = GetScopeElemLst(ViewMode, new ElementId(BuiltInCategory.OST_Schedules)).ToList();
            }

            // All three lists are sorted by name using culture-aware CompareTo.
            Annocatlst.Sort((Category a, Category b) => a.Name.CompareTo(b.Name));
            Modelcatlst.Sort((Category a, Category b) => a.Name.CompareTo(b.Name));
            SchduleLst.Sort((Element a, Element b) => a.Name.CompareTo(b.Name));
        }
        #endregion

        #region 범위(전체 / 현재 뷰 / 선택 객체)의 카테고리 요소
        /// <summary>The non-type elements of a category in the scope; ViewMode as in GetCategoryLst.</summary>
        private IEnumerable<Element> GetScopeElemLst(int ViewMode, ElementId categoryId)
        {
            // Mode 1 uses a collector bound to the active view's id, which returns only elements
            // visible there; the other modes use the whole document. Mode 2 then keeps only ids in
            // m_SelElemIds, so an empty selection yields nothing. The result is evaluated only
            // when it is enumerated.
            FilteredElementCollector collector = ViewMode == 1 ? new FilteredElementCollector(m_doc, m_doc.ActiveView.Id) : new FilteredElementCollector(m_doc);
            return collector.WhereElementIsNotElementType().OfCategoryId(categoryId).Where(e => ViewMode != 2 || m_SelElemIds.Contains(e.Id));
        }
        #endregion

        #region 체크된 카테고리를 기반으로 매개변수 분류
        /// <summary>
        /// Gathers a ParameterInfo for every parameter of every non-type element in each checked
        /// category, and for that element's type. Categories are matched to Model_cat_list by name,
        /// and elements are collected from the whole document whatever the scope radio says. An
        /// element's type parameters are added before its instance ones, so for an element that has
        /// a type, a name found on both is met first as a type parameter.
        /// </summary>
        private void GetParamLst(List<string> ChkCategoryNameLst, List<Category> Model_cat_list, ref List<ParameterInfo> deduplParamLst, ref List<ParameterInfo> TotalParamLst)
        {
            List<ParameterInfo> paramInfoLst = new List<ParameterInfo>();
            foreach (string catStr in ChkCategoryNameLst)
            {
                foreach (Category model_Cat in Model_cat_list)
                {
                    if (catStr == model_Cat.Name)
                    {
                        List<Element> categoryElemLst = new FilteredElementCollector(m_doc).WhereElementIsNotElementType().OfCategoryId(model_Cat.Id).ToList();

                        foreach (var item in categoryElemLst)
                        {
                            ElementId typeElemid = item.GetTypeId();
                            
                            // -1 is the integer value of an invalid element id, so elements
                            // without a type skip the type block.
                            if (item.GetTypeId().IntegerValue != -1)
                            {
                                Element elemType = m_doc.GetElement(item.GetTypeId());
                                if (elemType.Parameters == null) { continue; }
                                foreach (Parameter param in elemType.Parameters)
                                {
                                    ParameterInfo paramInfo = new ParameterInfo();
                                    paramInfo.m_ParamElement = elemType;
                                    paramInfo.m_ParamName = param.Definition.Name;
                                    paramInfo.m_CategortName = catStr;
                                    paramInfo.m_StorageType = param.StorageType.ToString();
                                    paramInfo.IsType = true;
                                    paramInfo.IsReadOnly = param.IsReadOnly;
                                    paramInfoLst.Add(paramInfo);
                                }
                            }

                            ParameterSet linkedParams = item.Parameters;

                            foreach (Parameter param in linkedParams)
                            {
                                // 중복 값이 있기 때문에 값이 없는 매개변수는 pass 처리
                                if (model_Cat.Id.IntegerValue == -2000700)
                                { if (!param.HasValue) continue; }

                                ParameterInfo paramInfo = new ParameterInfo();
                                paramInfo.m_ParamElement = item;
                                paramInfo.m_ParamName = param.Definition.Name;
                                paramInfo.m_CategortName = catStr;
                                paramInfo.m_StorageType = param.StorageType.ToString();
                                paramInfo.IsType = false;
                                /// Revit이 임의로 잠금 설정하는 -1002050 (Single-Valued Annotation Cannot Change),
                                /// -1002051 (Derived Value) 인 -1002052 (Type does not have this parameter)는 예외로 ReadOnly로 놔둔다.
                                ///
                                if (param.Id.IntegerValue == -1002050 || param.Id.IntegerValue == -1002051 || 
                                    param.Id.IntegerValue == -1002052)
                                    paramInfo.IsReadOnly = true;
                                else
                                    paramInfo.IsReadOnly = param.IsReadOnly;
                                paramInfoLst.Add(paramInfo);
                            }
                        }
                    }
                }
            }

            // TotalParamLst keeps one entry per name and category, and deduplParamLst keeps one
            // entry per name, sorted; Distinct keeps the first entry it meets. Example: Comments
            // on Walls and on Doors plus Width on Walls give three total entries and two
            // deduplicated ones, Comments then Width.
            TotalParamLst = paramInfoLst;
            TotalParamLst = TotalParamLst.Distinct(new DistinctElement2()).ToList();
            paramInfoLst = paramInfoLst.Distinct(new DistinctElement()).ToList();
            paramInfoLst.Sort((ParameterInfo a, ParameterInfo b) => a.m_ParamName.CompareTo(b.m_ParamName));

            deduplParamLst = paramInfoLst;
        }
        #endregion

        #region 폼의 라벨 텍스트 설정
        /// <summary>
        /// Shows the checked-category count, the available view's row count and that view's
        /// selected row count.
        /// </summary>
        private void SetLabelText(int CheckedItemCnt, int TotalParamCnt, int SelectParamCnt)
        {
            string LabelText = string.Format("선택된 카테고리 : {0} | 검색된 매개변수 : {1} | 선택된 매개변수 : {2}", CheckedItemCnt, TotalParamCnt, SelectParamCnt);
            lbl_SL_SelCnt.Text = LabelText;
        }
        #endregion

        #region ParameterInfo 구분
        /// <summary>
        /// Returns the first entry with exactly this name, or null when there is none. In lists
        /// built from m_ParamLst names are unique; in m_TotalParamLst the entry of the first
        /// category is the one found.
        /// </summary>
        private ParameterInfo FindParameterInfo(List<ParameterInfo> paramInfoLst, string ParamName)
        {
            ParameterInfo paramInfo = null;
            foreach (ParameterInfo pi in paramInfoLst)
            {
                if (pi.m_ParamName == ParamName)
                {
                    paramInfo = pi;
                    break;
                }
            }

            return paramInfo;
        }

        /// <summary>
        /// True when any entry has exactly this name; an empty list gives false.
        /// </summary>
        private bool ExistParameterInfo(List<ParameterInfo> paramInfoLst, string ParamName)
        {
            return paramInfoLst.Any<ParameterInfo>(ParameterInfo => ParameterInfo.m_ParamName == ParamName);
        }
        #endregion


        #endregion

        #region 라디오 버튼 이벤트

        #region 전체 라디오버튼 체크박스의 유무에따라 실행되는 이벤트
        /// <summary>
        /// Rebuilds the category list for the whole document. It runs whenever this button's
        /// checked state changes, including when it is unchecked, and it does not read Checked. The
        /// memory of checked names is cleared along with the list.
        /// </summary>
        private void rad_SL_Total_CheckedChanged(object sender, EventArgs e)
        {
            GetCategoryLst(0, ref m_Modelcatlst, ref m_Annocatlst, ref m_SchduleLst);

            m_Modelcatlst = m_Modelcatlst.Distinct().ToList();
            m_Annocatlst = m_Annocatlst.Distinct().ToList();
            m_SchduleLst = m_SchduleLst.Distinct().ToList();

            chkLst_SL_Category.Items.Clear();
            m_ChkLstBoxItemLst.Clear();
            m_chkTextLst.Clear();
            foreach (var item in m_Modelcatlst)
            {
                chkLst_SL_Category.Items.Add(item.Name);
                m_ChkLstBoxItemLst.Add(item.Name);
            }
        }
        #endregion

        #region 현재 뷰 라디오버튼 체크박스의 유무에따라 실행되는 이벤트
        /// <summary>
        /// Rebuilds the category list for the active view with mode 1, or for the start-up
        /// selection with mode 2 when the 선택 객체 handler calls it and passes its own button as
        /// sender. Otherwise it takes the same steps as the 전체 handler.
        /// </summary>
        private void rad_SL_CurView_CheckedChanged(object sender, EventArgs e)
        {
            // 선택 객체 (Rad_SL_SelElem) lists the categories of the selected elements the same way.
            GetCategoryLst(sender == Rad_SL_SelElem ? 2 : 1, ref m_Modelcatlst, ref m_Annocatlst, ref m_SchduleLst);

            m_Modelcatlst = m_Modelcatlst.Distinct().ToList();
            m_Annocatlst = m_Annocatlst.Distinct().ToList();
            m_SchduleLst = m_SchduleLst.Distinct().ToList();

            chkLst_SL_Category.Items.Clear();
            m_ChkLstBoxItemLst.Clear();
            m_chkTextLst.Clear();
            foreach (var item in m_Modelcatlst)
            {
                chkLst_SL_Category.Items.Add(item.Name);
                m_ChkLstBoxItemLst.Add(item.Name);
            }
        }
        #endregion

        #region 선택 요소 라디오버튼 체크박스의 유무에따라 실행되는 이벤트
        private void Rad_SL_SelElem_CheckedChanged(object sender, EventArgs e)
        {
            // Passing this button as sender is what makes the shared handler use mode 2.
            rad_SL_CurView_CheckedChanged(sender, e);
        }
        
        #endregion

        #endregion

    }
}
