/*
 * Lets the user pick a category from the elements in Revit's active view and one of its non-text
 * parameters, then assign a colour to each distinct value of that parameter or to numeric ranges,
 * and import or export these settings as .kins files. Load fills the category grid; a category
 * click lists the parameters of one sample element; a parameter click fills the value list, either
 * from matching entries in tbldt or from the document's elements. Colours come from a colour
 * dialog or a random fill, and RefreshList paints them into the grids. The public lists,
 * ConfirmOrCancle and the ValueOrRange tab flag hold the outcome once the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Exceptions;

using WELBENO.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Color = System.Drawing.Color;
using Form = System.Windows.Forms.Form;
using CategoryInfo = PELROLIN.Revit.Tools.Cmd.Filter.CategoryInfo;

namespace PELROLIN.Revit.Tools.Cmd.ColorSort
{
    using Parameter = Autodesk.Revit.DB.Parameter;

    public partial class ColorSortForm : Form
    {
        /// <summary>
        /// Document that every collector reads; it must be set before the form loads, because Load
        /// queries its active view at once.
        /// </summary>
        public Document doc { get; set; }
        
        /// <summary>
        /// Table of colour entries keyed by category and parameter name; open fills it from a .kins
        /// file and save rebuilds it from the current list before writing.
        /// </summary>
        public TblColor tbldt = new TblColor();
        /// <summary>
        /// Parameter rows bound to the parameter grid, rebuilt on each category click.
        /// </summary>
        public List<ParameterInfo> piList = new List<ParameterInfo>();
        /// <summary>
        /// Value rows bound to the value grid; each holds one distinct parameter value as text and
        /// the colour chosen for it.
        /// </summary>
        public List<ShowValue> svList = new List<ShowValue>();
        /// <summary>
        /// Range rows (lower bound, upper bound, colour) bound to the range grid; the random,
        /// export and confirm handlers rebuild it from the grid's cells.
        /// </summary>
        public List<SelectColorByRange> scrList = new List<SelectColorByRange>();

        /// <summary>
        /// True while the value tab is selected and false on the range tab; it decides which list
        /// RefreshList, open, save and the buttons work on.
        /// </summary>
        public bool ValueOrRange = true;
        /// <summary>
        /// True only after confirm (the button or Enter); any other way of closing leaves it false.
        /// </summary>
        public bool ConfirmOrCancle = false;

        /// <summary>
        /// Names of the category and parameter last clicked, matched by name against categories and
        /// element parameters; import refuses to run while either is null.
        /// </summary>
        public string selCat = null;
        public string selParam = null;

        /// <summary>
        /// Colours already handed out by RandColor, as "r,g,b" strings; kept for the form's
        /// lifetime, so no random colour repeats, even across several random fills.
        /// </summary>
        List<string> UsedColors = new List<string>();
        

        public ColorSortForm()
        {
            InitializeComponent();
        }

        private void ColorSortForm_Load(object sender, EventArgs e) {
            // KeyPreview lets the form's KeyDown see Enter and Escape before the focused grid
            // does.
            this.KeyPreview = true;

            dgv_CategoryData();
            TabControl();
        }

        private void dgv_CategoryData() {
            // The collector is limited to elements shown in the active view, and element types are
            // dropped next, so categories come from placed instances only.
            var c = new FilteredElementCollector(this.doc, this.doc.ActiveView.Id);

            var list = c.WhereElementIsNotElementType().ToElements();

            List<CategoryInfo> selCatList = new List<CategoryInfo>();
            foreach (var elem in list) {
                if (elem.Category == null) continue;

                var ci = new CategoryInfo();
                ci.Name = elem.Category.Name;
                ci.IntegerId = elem.Category.Id.IntegerValue;

                // Nine category names, given as fixed strings, are kept out of the list; any other
                // category is added once, duplicates being found by category id.
                if (ci.Name != "카메라" && ci.Name != "입면도" && ci.Name != "뷰" 
                    && ci.Name != "덕트 시스템" && ci.Name != "배관 시스템" 
                    && ci.Name != "<공간 구분>" && ci.Name != "구획 상자" && ci.Name != "<룸 구분>" && ci.Name != "중심선")
                {
                    if(selCatList.Find(x => x.IntegerId == elem.Category.Id.IntegerValue) == null)
                    {
                        selCatList.Add(ci);
                    }
                }
            }

            // After binding, the name column is widened, the id column hidden and CurrentCell
            // cleared, so no row starts selected and parameters load only on a real click.
            this.CatInfoBindingSource.DataSource = selCatList;
            this.dgv_Category.CurrentCell = null;
            this.dgv_Category.Columns[0].Width = 600;
            this.dgv_Category.Columns[1].Visible = false;
        }

        private void dgv_Category_CellClick(object sender, DataGridViewCellEventArgs e) {
            if (e != null) {
                // Cell 0 is the Name column, so selCat is the category's display name. When e is
                // null the handler does nothing, which is how open calls it.
                this.selCat = this.dgv_Category.Rows[this.dgv_Category.CurrentRow.Index].Cells[0].Value.ToString();

                this.dgv_ParameterData();
            }
        }

        private void dgv_ParameterData() {            
            // One element of the category serves as the sample whose parameters are listed, so a
            // parameter carried only by other elements of that category is not offered.
            var elem = this.ElemBySelCat(this.doc);

            var list = elem.GetOrderedParameters().ToList();

            this.piList.Clear();

            foreach (var parameter in list) {
                // Text parameters (any kind stored as a string) are left out, so only non-text
                // parameters can be chosen.
                if (parameter.StorageType != StorageType.String)
                {
                    var pi = new ParameterInfo();
                    pi.Name = parameter.Definition.Name;
                    pi.ParameterId = parameter.Id.IntegerValue;

                    this.piList.Add(pi);
                    // Sorting after each add keeps the list ordered by name, e.g. Width, Area,
                    // Height end up as Area, Height, Width.
                    this.piList.Sort((a, b) => a.Name.CompareTo(b.Name));
                }                
            }            
            // Bindings are reset and the list rebound, then the columns are set up as in the
            // category grid.
            this.ParamInfoBindingSource.ResetBindings(true);
            this.ParamInfoBindingSource.DataSource = this.piList;

            this.dgv_Parameter.Columns[0].Width = 600;
            this.dgv_Parameter.Columns[1].Visible = false;
            this.dgv_Parameter.CurrentCell = null;
        }

        //선택된 카테고리
        private Element ElemBySelCat(Document doc)
        {
            Element elem = null;
            // Scans the category list held by PELROLIN.ColorSort for the first name match; the
            // collector then spans the whole document, not only the active view. Returns null when
            // no category matches or it has no instance.
            foreach (Category category in PELROLIN.ColorSort.currentViewElementsCatList)
            {
                if(this.selCat != null && category.Name != null && category.Name == this.selCat)
                {
                    ElementCategoryFilter categoryFilter = new ElementCategoryFilter(category.Id);
                    FilteredElementCollector collector = new FilteredElementCollector(doc);

                    IList<Element> list = collector.WherePasses(categoryFilter).WhereElementIsNotElementType().ToElements();

                    elem = list.FirstOrDefault();

                    break;
                }
            }            
            return elem;
        }

        private void dgv_Parameter_CellClick(object sender, DataGridViewCellEventArgs e) {
            // No current row means nothing is chosen. Otherwise the name in cell 0 becomes
            // selParam and the value list is reloaded for it.
            if (this.dgv_Parameter.CurrentRow == null) return;

            this.selParam = this.dgv_Parameter.Rows[this.dgv_Parameter.CurrentRow.Index].Cells[0].Value.ToString();

            this.dgv_ColorSelectByValueData();
        }

        
        //색상탭 컨트롤
        private void TabControl() {
            this.tc_SelectMod.SizeMode = TabSizeMode.Fixed;
            // The tabs share the control's width evenly, less 2 pixels each: at the designer width
            // of 296 with two tabs, each tab is 146 wide.
            this.tc_SelectMod.ItemSize = new Size((this.tc_SelectMod.Width / this.tc_SelectMod.TabCount) - 2, 0);
        }

        private void tc_SelectMod_SelectedIndexChanged(object sender, EventArgs e) {
            // "Value" is the Name of the first tab page; any other tab counts as the range tab.
            if(this.tc_SelectMod.SelectedTab.Name == "Value")
                this.ValueOrRange = true;
            else
                this.ValueOrRange = false;
        }

        private void dgv_ColorSelectByValueData() {
            // Category and parameter are taken from the grids' current rows, not from selCat and
            // selParam.
            CategoryInfo category = this.dgv_Category.CurrentRow.DataBoundItem as CategoryInfo;
            ParameterInfo parameter = this.dgv_Parameter.CurrentRow.DataBoundItem as ParameterInfo;

            // Table entries for this exact category and parameter name pair; when there are any,
            // they decide the values and colours shown instead of the model.
            var list = this.tbldt.m_table_Value
                    .Where(x => x.ds.categoryName.CompareTo(category.Name) == 0
                    && x.ds.parameterName.CompareTo(parameter.Name) == 0).ToList();

            //json 읽어온 list가 비어있으면
            if (list == null || list.Count() == 0 ) {
                // No entries for the pair: the values are read from the elements of the selected
                // category.
                IList<Element> list_element = ElemListBySelCat(this.doc);

                // On the range tab svList is not cleared, so values already in it stay and new
                // distinct ones are appended.
                if(ValueOrRange)
                    svList.Clear();

                foreach (var elem in list_element) {
                    ShowValue sv = new ShowValue();
                    // Looked up by name, so the parameter chosen on the sample element is read
                    // from every element of the category; elements without it, or whose value
                    // comes back null, are skipped.
                    Parameter param = elem.LookupParameter(selParam);

                    if (param != null)
                    {
                        sv.ValueToShow = GetParameterValue(param)?.ToString();

                        if (sv.ValueToShow == null) continue;

                        // Distinct by text: a value is added only if no entry shows the same
                        // string yet, e.g. two walls with length 3000 give a single "3000" row.
                        if (svList.Find(x => x.ValueToShow == GetParameterValue(param).ToString()) == null)
                        {
                            svList.Add(sv);
                        }                        
                    }
                }

                List<double> numericValues = new List<double> { };
                List<string> levelNames = new List<string> { };

                foreach (var v in svList) {

                    string NAME = selParam;


                    // Except for Reference Level (Korean or English name), each value is parsed as
                    // a whole number, matching the text produced for rounded doubles, integers and
                    // element ids; level names are kept as text.
                    if (!NAME.Equals("참조 레벨") && !NAME.Equals("Reference Level"))
                    {
                        double value = Convert.ToInt32(v.ValueToShow);
                        numericValues.Add(value);
                    }
                    else if (this.selParam == "참조 레벨" || selParam == "Reference Level")
                    {
                        levelNames.Add(v.ValueToShow);
                    }
                }

                // Numeric order, not text order: values "12", "3", "7" end as 3, 7, 12, where a
                // text sort would give "12", "3", "7".
                numericValues.Sort((a, b) => a.CompareTo(b));

                // svList is rebuilt from the sorted values; the new entries carry a default
                // colour, so colours set earlier on these rows are dropped.
                svList.Clear();

                // Numbers take precedence; level names are used only when no numeric value was
                // gathered.
                if (numericValues.Count() != 0)
                {
                    foreach (var v in numericValues)
                    {
                        ShowValue sortValue = new ShowValue();
                        sortValue.ValueToShow = v.ToString();
                        svList.Add(sortValue);
                    }
                }
                else if (levelNames.Count() != 0)
                {
                    foreach (var v in levelNames)
                    {
                        ShowValue sortValue = new ShowValue();
                        sortValue.ValueToShow = v;
                        svList.Add(sortValue);
                    }
                }
            }
            else {
                // Entries exist for the pair: the list is built from them with their stored
                // colours.
                svList.Clear();
                foreach (var v in list) {
                    ShowValue ssv = new ShowValue();

                    // A null ParamValue ends the method here, before rebinding, so the grid keeps
                    // its previous rows.
                    if (v.ParamValue == null) return;

                    ssv.ValueToShow = v.ParamValue.ToString();
                    ssv.SelCol = v.SelectedColor;

                    // For a repeated value the first entry's colour wins.
                    if (svList.Find(x => x.ValueToShow == ssv.ValueToShow.ToString()) == null)
                    {
                        svList.Add(ssv);
                    }
                }
                // This branch sorts as text, so "12" comes before "3", unlike the numeric order of
                // the document branch.
                svList.Sort((a, b) => a.ValueToShow.CompareTo(b.ValueToShow));
            }
            // After rebinding, the colour column is hidden, since RefreshList shows each colour as
            // the background of cell 0.
            this.ShowValueBindingSource.ResetBindings(true);
            this.ShowValueBindingSource.DataSource = svList;

            this.dgv_SelectColorByValue.Columns[0].Width = 600;
            this.dgv_SelectColorByValue.Columns[1].Visible = false;
            this.dgv_SelectColorByValue.CurrentCell = null;
        }

        private void dgv_SelectColorByRange_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // The Designer's columns: 0 the colour, 1 the lower bound, 2 the upper bound. This runs
            // only after an upper bound edit on the range tab.
            if (this.dgv_SelectColorByRange.SelectedCells[0].Value != null
               && this.dgv_SelectColorByRange.SelectedCells[0].ColumnIndex == 2
               && !ValueOrRange)
            {
                // Each row i with an upper bound sets row i+1's lower bound to that bound plus
                // one, but only if it already holds a value: an upper bound of 100 in row 0 makes
                // row 1 start at 101. Every row is revisited, not only the edited one.
                for (int i = 0; i < this.dgv_SelectColorByRange.Rows.Count; i++)
                {
                    if (this.dgv_SelectColorByRange.Rows[i].Cells[2].Value != null)
                    {
                        var upperBound = this.dgv_SelectColorByRange.Rows[i].Cells[2].Value.ToString();
                        var nextLowerBound = Convert.ToDouble(upperBound) + 1;

                        if (this.dgv_SelectColorByRange.Rows[i + 1].Cells[1].Value != null)
                        {
                            this.dgv_SelectColorByRange.Rows[i + 1].Cells[1].Value = nextLowerBound;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wired in the designer; colour picking on the range grid happens on mouse-up instead.
        /// </summary>
        private void dgv_SelectColorByRange_CellClick(object sender, DataGridViewCellEventArgs e) {
            
        }

        public IList<Element> ElemListBySelCat(Document doc)
        {
            // Starts empty, so a name that matches no category yields an empty list.
            IList<Element> elems = new List<Element>();

            // There is no break, so if several categories share the name, the elements of the last
            // one are returned; the collector spans the whole document.
            foreach (Category category in PELROLIN.ColorSort.currentViewElementsCatList)
            {
                if (this.selCat != null && category.Name == this.selCat)
                {
                    ElementCategoryFilter categoryFilter = new ElementCategoryFilter(category.Id);
                    FilteredElementCollector collector = new FilteredElementCollector(doc);

                    elems= collector.WherePasses(categoryFilter).WhereElementIsNotElementType().ToElements();
                }
            }
            return elems;
        }

        //파라메터값을 구해서 리턴
        public object GetParameterValue(Parameter parameter)
        {
            object parameterValue = null;

            // A null parameter gives null, and so does any storage type outside the four cases.
            if (parameter != null)
            {
                switch (parameter.StorageType)
                {
                    case StorageType.Double:
                        // Doubles are stored in Revit's internal units. Areas are converted from
                        // square feet to m², volumes from cubic feet to m³, angles from radians to
                        // degrees and other values as lengths from feet to mm, then rounded to a
                        // whole number before being shown or compared.
                        parameterValue = Math.Round(WELBENO.Utils.Unit.FromInternal(parameter.AsDouble(), parameter.Definition.GetDataType()));
                        break;
                    case StorageType.ElementId:
                        // Reference Level yields its display string, the level name, so levels
                        // show and sort by name; any other element id gives its integer value.
                        if (parameter.Definition.Name == "참조 레벨" || parameter.Definition.Name == "Reference Level")
                        {
                            parameterValue = parameter.AsValueString();
                        }
                        else
                            parameterValue = parameter.AsElementId().IntegerValue;
                        break;
                    // String and integer values pass through as stored, without unit conversion or
                    // rounding.
                    case StorageType.String:
                        parameterValue = parameter.AsString();
                        break;
                    case StorageType.Integer:
                        parameterValue = parameter.AsInteger();
                        break;
                }
            }
            return parameterValue;
        }

        private void dgv_SelectColor_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e) {
            // Acts only when a cell is current; after the colour is chosen the grid is rebound and
            // repainted.
            if (dgv_SelectColorByValue.CurrentCell != null) {
                ShowValue si = this.dgv_SelectColorByValue.CurrentRow.DataBoundItem as ShowValue;

                // Cancelling the dialog keeps the value's colour.
                si.SelCol = this.SelColor(si.SelCol);

                this.ShowValueBindingSource.ResetBindings(true);

                this.RefreshList();
            }
        }

        /// <summary>
        /// Paints cell 0 of each row with its colour, the selection colour matching so a selected
        /// cell keeps it; ValueOrRange picks which grid is painted.
        /// </summary>
        public void RefreshList()
        {
            if (ValueOrRange)
            {
                for (int i = 0; i < this.dgv_SelectColorByValue.Rows.Count; i++)
                {
                    ShowValue si = this.dgv_SelectColorByValue.Rows[i].DataBoundItem as ShowValue;

                    this.dgv_SelectColorByValue.Rows[i].Cells[0].Style.BackColor = si.SelCol;
                    this.dgv_SelectColorByValue.Rows[i].Cells[0].Style.SelectionBackColor = si.SelCol;
                    // Text is black on light colours and white on dark ones, cut at 130: pure
                    // green scores about 212 and gets black text, pure red about 125 and gets
                    // white text.
                    this.dgv_SelectColorByValue.Rows[i].Cells[0].Style.ForeColor = PerceivedBrightness(si.SelCol) > 130 ? Color.Black : Color.White;

                    // A colour Name of "0" marks an unnamed colour with ARGB value zero, such as a
                    // default Color, meaning none was chosen; the text is set black to stay
                    // readable on the plain cell.
                    if (this.dgv_SelectColorByValue.Rows[i].Cells[0].Style.BackColor.Name == "0")
                    {
                        this.dgv_SelectColorByValue.Rows[i].Cells[0].Style.ForeColor = Color.Black;
                    }
                }
            }
            else if (!ValueOrRange)
            {
                for (int i = 0; i < this.dgv_SelectColorByRange.Rows.Count; i++)
                {
                    // Only bound rows are painted; the blank new row of an editable grid has no
                    // bound item. Text colour on the range grid is left as it is.
                    SelectColorByRange scr = this.dgv_SelectColorByRange.Rows[i].DataBoundItem as SelectColorByRange;
                    if (scr != null)
                    {
                        this.dgv_SelectColorByRange.Rows[i].Cells[0].Style.BackColor = scr.SelCol;
                        this.dgv_SelectColorByRange.Rows[i].Cells[0].Style.SelectionBackColor = scr.SelCol;

                    }
                }
            }
        }

        private void dgv_SelectColorByRange_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only the colour column opens the dialog; a click elsewhere sets the selection
            // colours to white and black, so a selected bound cell looks unselected.
            if (this.dgv_SelectColorByRange.CurrentCell != null
                && this.dgv_SelectColorByRange.CurrentCell.ColumnIndex == 0)
            {
                SelectColorByRange scr = this.dgv_SelectColorByRange.CurrentRow.DataBoundItem as SelectColorByRange;
                if (scr != null)
                {
                    scr.SelCol = this.SelColor(scr.SelCol);

                    this.selectColorByRangeBindingSource.ResetBindings(true);

                    this.RefreshList();
                }
            }
            else
            {
                this.dgv_SelectColorByRange.DefaultCellStyle.SelectionBackColor = Color.White;
                this.dgv_SelectColorByRange.DefaultCellStyle.SelectionForeColor = Color.Black;
            }
        }

        private void btn_Random_Click(object sender, EventArgs e)
        {
            // The tab is picked by caption, which must equal the Text the designer gives the Value
            // and Range pages.
            if(this.tc_SelectMod.SelectedTab.Text == "값으로 지정")
            {
                if (this.dgv_SelectColorByValue.Rows.Count == 0)
                {
                    return;
                }
                else
                {
                    for (int i = 0; i < this.dgv_SelectColorByValue.RowCount; i++)
                    {
                        ShowValue sv = this.dgv_SelectColorByValue.Rows[i].DataBoundItem as ShowValue;
                        // Every row gets a fresh colour; the bindings are reset once per row.
                        sv.SelCol = this.RandColor();
                        this.ShowValueBindingSource.ResetBindings(true);
                    }

                    this.RefreshList();
                }
            }
            else if (this.tc_SelectMod.SelectedTab.Text == "범위로 지정")
            {
                if (this.dgv_SelectColorByRange.Rows.Count == 0)
                {
                    return;
                }
                else
                {
                    for (int i = 0; i < this.dgv_SelectColorByRange.RowCount; i++)
                    {
                        SelectColorByRange scr = this.dgv_SelectColorByRange.Rows[i].DataBoundItem as SelectColorByRange;
                        // Stops at the first row without a bound item, such as the new row of an
                        // editable grid, and the steps after the loop are then skipped too.
                        if (scr == null) return;
                        scr.SelCol = this.RandColor();
                        // Painted here because the rebuild below reads each colour back from cell
                        // 0's background.
                        this.dgv_SelectColorByRange.Rows[i].Cells[0].Style.BackColor = scr.SelCol;
                    }

                    CategoryInfo category = this.dgv_Category.CurrentRow.DataBoundItem as CategoryInfo;
                    ParameterInfo parameter = this.dgv_Parameter.CurrentRow.DataBoundItem as ParameterInfo;

                    if (category == null && parameter == null)
                    {
                        MessageBox.Show("카테고리 혹은 파라미터를 선택하십시오.", "오류");
                        return;
                    }


                    // The condition below also holds whenever the grid has rows, which is always
                    // so here since an empty grid returned above, so scrList is rebuilt from the
                    // grid.
                    var list = this.tbldt.m_table_Range
                        .Where(x => x.ds.categoryName.CompareTo(category.Name) == 0
                        && x.ds.parameterName.CompareTo(parameter.Name) == 0).ToList();

                    if (list == null || list.Count() == 0 || this.dgv_SelectColorByRange.Rows.Count > 0)
                    {
                        this.scrList.Clear();
                        for (int i = 0; i < this.dgv_SelectColorByRange.Rows.Count; i++)
                        {
                            SelectColorByRange scr = new SelectColorByRange();

                            // Rows with no lower bound are skipped; bound cell values are unboxed
                            // as double.
                            if (this.dgv_SelectColorByRange.Rows[i].Cells[1].Value == null)
                            {

                            }
                            else
                            {
                                double d = (double)this.dgv_SelectColorByRange.Rows[i].Cells[1].Value;
                                double u = (double)this.dgv_SelectColorByRange.Rows[i].Cells[2].Value;
                                Color sc = this.dgv_SelectColorByRange.Rows[i].Cells[0].Style.BackColor;

                                scr.Down = d;
                                scr.Up = u;
                                scr.SelCol = sc;


                                this.scrList.Add(scr);
                            }
                        }
                    }
                    
                    // The list ends ordered by Up, the second sort deciding the order; List.Sort
                    // is not stable, so entries with equal Up have no fixed order between them.
                    this.scrList.Sort((a, b) => a.Down.CompareTo(b.Down));
                    this.scrList.Sort((a, b) => a.Up.CompareTo(b.Up));

                    this.selectColorByRangeBindingSource.ResetBindings(true);

                    this.RefreshList();
                }
            }
        }

        private Color RandColor()
        {            
            // Each channel is drawn from 0 to 254, since Next excludes its upper bound; the draw
            // repeats until the triple is not in UsedColors.
            Random rnd = new Random();

            int red, green, blue;
            Color returnColor = new Color();

            while (true)
            {
                red = rnd.Next(0, 255);
                green = rnd.Next(0, 255);
                blue = rnd.Next(0, 255);

                if(!this.UsedColors.Contains($"{red},{green},{blue}"))
                {
                    this.UsedColors.Add($"{red},{green},{blue}");

                    break;
                }                
            }
            // FromArgb with three values gives a fully opaque colour.
            returnColor = System.Drawing.Color.FromArgb(red, green, blue);
            
            return returnColor;
        }

        private Color SelColor(Color current)
        {
            // Cancelling returns the current colour.
            ColorDialog cd = new ColorDialog();
            // A new dialog opens on each call, without the current colour preselected.
            if(cd.ShowDialog() == DialogResult.OK)
            {
                return cd.Color;
            }
            else
            {
                return current;
            }
        }

        private int PerceivedBrightness(Color c)
        {
            // The squared channels are weighted 0.241, 0.691 and 0.068; the weights sum to 1, so
            // black scores 0 and white 255.
            return (int)Math.Sqrt(
            c.R * c.R * 0.241 +
            c.G * c.G * 0.691 +
            c.B * c.B * 0.068);
        }

        private void btn_Import_Click(object sender, EventArgs e) {
            // Both names must be set, because open reads the grids' current rows and reloads the
            // value list for the chosen parameter.
            if (this.selCat == null)
            {
                MessageBox.Show("카테고리를 선택하십시오.", "오류");
            }
            else if(this.selParam == null)
            {
                MessageBox.Show("파라미터를 선택하십시오.", "오류");
            }
            else
            {
                OpenFileDialog ofd = new OpenFileDialog();

                // Only .kins files are offered.
                ofd.Filter = "kins|*.kins";
                ofd.Title = "Save an kins File";

                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    if (ofd.FileName != "")
                    {
                        
                    }
                }
                // Runs whenever a file name is left, whatever the dialog returned; cancelling a
                // fresh dialog leaves it empty, so nothing loads.
                if (ofd.FileName != "")
                {
                    // open loads the file into tbldt and reloads the value list.
                    this.open(ofd.FileName);

                    if (ValueOrRange)
                    {                                                                     
                        //gui 값이 DB에 들어있는지 확인
                        foreach (var t_Value in this.tbldt.m_table_Value)
                        {
                            // The first entry with a value clears svList so it is rebuilt below
                            // from the table; if every entry's value is null, svList keeps what
                            // open produced.
                            if (t_Value.ParamValue == null)
                            {
                                continue;
                            }
                            else
                            {
                                this.svList.Clear();
                                break;
                            }
                        }
                        
                        if (this.svList.Count() == 0)
                        {
                            // vIsNull turns false as soon as the table has any entry, which
                            // triggers the rebind and repaint.
                            bool vIsNull = true;
                            foreach (var t_Value in this.tbldt.m_table_Value)
                            {
                                ShowValue sv = new ShowValue();

                                vIsNull = false;
                                // Every value entry is taken, whatever its category and parameter
                                // names, as long as it has a value and a colour.
                                if (t_Value.ParamValue != null && t_Value.SelectedColor.Name != "0") {

                                    sv.ValueToShow = t_Value.ParamValue.ToString();
                                    sv.SelCol = t_Value.SelectedColor;

                                    this.svList.Add(sv);
                                }
                            }

                            if (!vIsNull)
                            {
                                this.ShowValueBindingSource.ResetBindings(true);

                                this.RefreshList();

                                // It also opens the range grid to edits and new rows.
                                this.dgv_SelectColorByRange.AllowUserToAddRows = true;
                                this.dgv_SelectColorByRange.ReadOnly = false;
                            }
                        }

                    }
                    else if (!ValueOrRange)
                    {
                        // Only the first range entry is checked: an all-zero entry with no colour
                        // keeps scrList, and any other first entry clears it.
                        foreach (var range in this.tbldt.m_table_Range)
                        {
                            if (range.Down == 0 && range.Up == 0 && range.SelCol.Name == "0")
                            {
                                break;
                            }

                            this.scrList.Clear();
                            break;
                        }
                        
                        bool noneAdded = true;
                        foreach (var t_Range in this.tbldt.m_table_Range)
                        {
                            SelectColorByRange scr = new SelectColorByRange();

                            // An entry with Down equal to Up stops the read and opens the range
                            // grid for editing, so later entries are ignored. If that entry comes
                            // first, noneAdded stays true and nothing is rebound.
                            if (t_Range.Down == t_Range.Up)
                            {
                                this.dgv_SelectColorByRange.AllowUserToAddRows = true;
                                this.dgv_SelectColorByRange.ReadOnly = false;

                                break;
                            }

                            noneAdded = false;
                            scr.Down = t_Range.Down;
                            scr.Up = t_Range.Up;
                            scr.SelCol = t_Range.SelCol;

                            this.scrList.Add(scr);
                            
                        }

                        // Rebinding happens only when at least one entry was read.
                        if (!noneAdded)
                        {
                            this.selectColorByRangeBindingSource.ResetBindings(true);
                            // The range grid is bound straight to scrList, replacing the binding
                            // source as its data source.
                            this.dgv_SelectColorByRange.DataSource = this.scrList;

                            this.RefreshList();
                        }

                    }
                }
            }
        }

        private void btn_Export_Click(object sender, EventArgs e) {

            // On the range tab the grid is read back into scrList before saving, so the cells as
            // typed are what gets written.
            if (!this.ValueOrRange) {                                
                CategoryInfo category = this.dgv_Category.CurrentRow.DataBoundItem as CategoryInfo;
                ParameterInfo parameter = this.dgv_Parameter.CurrentRow.DataBoundItem as ParameterInfo;

                var list = this.tbldt.m_table_Range
                .Where(x => x.ds.categoryName.CompareTo(category.Name) == 0
                && x.ds.parameterName.CompareTo(parameter.Name) == 0).ToList();

                // True whenever the grid has rows, so an existing table entry for the pair does
                // not stop the rebuild.
                if (list == null || list.Count() == 0 || this.dgv_SelectColorByRange.Rows.Count > 0)
                {
                    if (this.dgv_SelectColorByRange.Rows.Count != 0)
                    {
                        this.scrList.Clear();
                        for (int i = 0; i < this.dgv_SelectColorByRange.Rows.Count; i++)
                        {
                            SelectColorByRange scr = new SelectColorByRange();

                            if (this.dgv_SelectColorByRange.Rows[i].Cells[1].Value != null)
                            {
                                double d = (double)this.dgv_SelectColorByRange.Rows[i].Cells[1].Value;
                                double u = (double)this.dgv_SelectColorByRange.Rows[i].Cells[2].Value;
                                Color sc = this.dgv_SelectColorByRange.Rows[i].Cells[0].Style.BackColor;

                                scr.Down = d;
                                scr.Up = u;
                                scr.SelCol = sc;

                                this.scrList.Add(scr);
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                }

                this.scrList.Sort((a, b) => a.Down.CompareTo(b.Down));
                this.scrList.Sort((a, b) => a.Up.CompareTo(b.Up));

                this.selectColorByRangeBindingSource.ResetBindings(true);

                this.RefreshList();
            }          

            SaveFileDialog sfd = new SaveFileDialog();

            // Suggests the document title plus "_settings.kins", starting in the
            // "Libraries\ColorSort" folder that Util resolves.
            sfd.FileName = this.doc.Title + "_settings.kins";
            sfd.Filter = "kins|*.kins";
            sfd.Title = "내보낼 경로 및 이름 지정";

            var libFolder = Util.GetPELROLINLibraryFolder("Libraries\\ColorSort");
            sfd.InitialDirectory = Path.GetFullPath(libFolder);
            sfd.RestoreDirectory = true;      

            if (sfd.ShowDialog() == DialogResult.OK )
            {
                if (sfd.FileName != "")
                {
                    // The library folder is created if missing; the file itself goes to the path
                    // picked in the dialog.
                    var directory = Util.GetPELROLINLibraryFolder("Libraries\\ColorSort");
                    var path = System.IO.Path.Combine(directory, "settings.kins");

                    DirectoryInfo di = new DirectoryInfo(directory);

                    if (!di.Exists)
                    {
                        di.Create();
                    }
                    this.save(sfd.FileName);
                }
            }
        }

        private void btn_Confirm_Click(object sender, EventArgs e) {
            // Confirmation is marked first; on the value tab svList already holds the colours, so
            // only the range tab needs rebuilding.
            this.ConfirmOrCancle = true;

            if (!ValueOrRange)
            {
                if (this.dgv_SelectColorByRange.Rows.Count != 0)
                {
                    CategoryInfo category = this.dgv_Category.CurrentRow.DataBoundItem as CategoryInfo;
                    ParameterInfo parameter = this.dgv_Parameter.CurrentRow.DataBoundItem as ParameterInfo;

                    if (category == null && parameter == null)
                    {
                        MessageBox.Show("카테고리 혹은 파라미터를 선택하십시오.", "오류");
                        return;
                    }

                    var list = this.tbldt.m_table_Range
                            .Where(x => x.ds.categoryName.CompareTo(category.Name) == 0
                                && x.ds.parameterName.CompareTo(parameter.Name) == 0).ToList();

                    // With no entries for this pair, any range entries in the table are copied
                    // whatever their names; with none at all, grid rows are read, skipping rows
                    // missing a bound or whose bounds are equal.
                    if (list == null || list.Count() == 0)
                    {
                        if (this.tbldt.m_table_Range.Count != 0)
                        {
                            this.scrList.Clear();
                            foreach (var tabledt in this.tbldt.m_table_Range)
                            {
                                SelectColorByRange scr = new SelectColorByRange();

                                double d = tabledt.Down;
                                double u = tabledt.Up;
                                Color sc = tabledt.SelCol;

                                scr.Down = d;
                                scr.Up = u;
                                scr.SelCol = sc;

                                this.scrList.Add(scr);
                            }
                        }
                        else
                        {
                            this.scrList.Clear();
                            for (int i = 0; i < this.dgv_SelectColorByRange.RowCount; i++)
                            {
                                SelectColorByRange scr = new SelectColorByRange();

                                var d = this.dgv_SelectColorByRange.Rows[i].Cells[1].Value;
                                var u = this.dgv_SelectColorByRange.Rows[i].Cells[2].Value;
                                Color sc = this.dgv_SelectColorByRange.Rows[i].Cells[0].Style.BackColor;

                                if (d == null || u == null || (double)d == (double)u)
                                {
                                    continue;
                                }

                                scr.Down = (double)this.dgv_SelectColorByRange.Rows[i].Cells[1].Value;
                                scr.Up = (double)this.dgv_SelectColorByRange.Rows[i].Cells[2].Value;
                                scr.SelCol = sc;

                                this.scrList.Add(scr);
                            }
                        }
                    }

                    // Same ordering as the other handlers: the list ends sorted by Up.
                    this.scrList.Sort((a, b) => a.Down.CompareTo(b.Down));
                    this.scrList.Sort((a, b) => a.Up.CompareTo(b.Up));

                    this.selectColorByRangeBindingSource.ResetBindings(true);

                    this.RefreshList();
                }
            }
            // No DialogResult is set here; ConfirmOrCancle is what tells confirm from cancel.
            this.Close();
        }

        private void btn_Close_Click(object sender, EventArgs e) {
            // Cleared, so a caller sees the form as cancelled.
            this.ConfirmOrCancle = false;
            this.Close();
        }
             
        /// <summary>
        /// Json 읽어서 DB에 저장
        /// </summary>
        /// <param name="jsonPath"></param>
        public void open(string jsonPath) {
            CategoryInfo category = this.dgv_Category.CurrentRow.DataBoundItem as CategoryInfo;
            ParameterInfo parameter = this.dgv_Parameter.CurrentRow.DataBoundItem as ParameterInfo;

            // A missing file leaves tbldt unchanged. The root token must be a JSON string, as save
            // writes it; that string's text is the table's JSON, passed to loadJson with the tab
            // flag.
            if (File.Exists(jsonPath)) {
                using (StreamReader r = new StreamReader(jsonPath)) {
                    using (JsonTextReader reader = new JsonTextReader(r)) {
                        JValue jsonValue = (JValue)JToken.ReadFrom(reader);                        
                        string jsonResult = jsonValue.ToString();
                        this.tbldt.loadJson(jsonResult, this.ValueOrRange);
                    }
                }
            }
            // The category handler returns at once for null arguments; the parameter handler
            // reloads the value list for the current parameter row, now finding the loaded
            // entries.
            dgv_Category_CellClick(null, null);
            dgv_Parameter_CellClick(null, null);
        }

        public void save(string path)
        {
            // With no current row in either grid nothing is written and no file is created.
            if (this.dgv_Category.CurrentRow == null) return;
            if (this.dgv_Parameter.CurrentRow == null) return;

            CategoryInfo category = this.dgv_Category.CurrentRow.DataBoundItem as CategoryInfo;
            ParameterInfo parameter = this.dgv_Parameter.CurrentRow.DataBoundItem as ParameterInfo;

            // Each kind of entry is cleared first, so only the current rows are written.
            if (ValueOrRange)
            {
                this.tbldt.m_table_Value.Clear();
                foreach (var s in svList)
                {
                    DataStorage ds = new DataStorage();
                    ds.categoryName = category.Name;
                    ds.parameterName = parameter.Name;
                                              
                    DataByValue dv = new DataByValue();                 
                    dv.ParamValue = s.ValueToShow;
                    dv.SelectedColor = s.SelCol;
                    dv.ds = ds;
                    
                    this.tbldt.m_table_Value.Add(dv);
                }
            }
            else if (!ValueOrRange)
            {
                this.tbldt.m_table_Range.Clear();
                foreach (var scr in scrList)
                {
                    DataStorage ds = new DataStorage();
                    ds.categoryName = category.Name;
                    ds.parameterName = parameter.Name;

                    DataByRange dbr = new DataByRange();
                    dbr.Down = scr.Down;
                    dbr.Up = scr.Up;
                    dbr.SelCol = scr.SelCol;
                    dbr.ds = ds;
                                        
                    this.tbldt.m_table_Range.Add(dbr);                    
                }                
            }
            
            // The tab flag picks which kind of entry toJson turns into JSON.
            string json = null;
            if (ValueOrRange)
            {
                json = tbldt.toJson(true);
            }
            else if (!ValueOrRange)
            {
                json = tbldt.toJson(false);
            }

            using (StreamWriter writer = File.CreateText(path))
            {
                JsonSerializer serializer = new JsonSerializer();

                // Serializing a string writes it as a quoted JSON string with the table JSON
                // escaped inside, the shape open reads back as a JValue.
                serializer.Serialize(writer, json);
            }
        }

        private void ColorSortForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Setting DialogResult closes a form shown with ShowDialog. Enter confirms; Escape
            // leaves ConfirmOrCancle false.
            if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
            }
            else if (e.KeyCode == Keys.Return)
            {
                // Enter marks confirmation like the button does, but without the range-list
                // rebuild that btn_Confirm_Click performs.
                this.ConfirmOrCancle = true;
                this.DialogResult = DialogResult.OK;
            }
        }

    }
}
