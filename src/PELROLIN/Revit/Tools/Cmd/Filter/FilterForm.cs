/*
 * Builds a tree of filter rules for the elements of the active Revit view and hands it to a
 * VisibleFilter. Clicking a category lists the non-string parameters of one element of that
 * category, and clicking a parameter fills svStrList with the values found, which every rule's
 * value combo shows. Set and rule controls are rows of tablePanel1, each mirrored by a Frame node
 * under the root "first" and linked to it by uuid; after nested adds and removals the tree is
 * renumbered and each control is moved to the row of its node's Idx. Confirm walks the tree into
 * Bundles plus the root logic, and export and import write and read the same tree as JSON.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevExpress.Utils.Layout;
using Newtonsoft.Json;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Bundle = PELROLIN.Revit.Tools.Cmd.Filter.Bundle;

namespace PELROLIN.Revit.Tools.Cmd.Filter
{
    using Parameter = Autodesk.Revit.DB.Parameter;

    public partial class FilterForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Parameters of the clicked category shown in grd_Parameter; the same list is cleared and
        /// refilled on each category click, and ParamInfoBindingSource points at it.
        /// </summary>
        public List<ParameterInfo> piList = new List<ParameterInfo>();
        /// <summary>
        /// Distinct values of the selected parameter, rebuilt by SetValue; svStrList holds their
        /// text and is the DataSource of every rule value combo created, so all rules share one
        /// list object.
        /// </summary>
        public List<ShowValue> svList = new List<ShowValue>();
        public List<string> svStrList = new List<string>();

        /// <summary>
        /// SetValue first looks here for stored values matching the current category and parameter
        /// names and reads the model only when none match.
        /// </summary>
        public TblFilter tblft = new TblFilter();
        public bool ConfirmOrCancle = true;
        public Document doc { get; set; }

        /// <summary>
        /// Name of the clicked parameter; SetValue looks parameters up on elements by this name,
        /// and export refuses to run while it is null.
        /// </summary>
        public string selParam =null;

        public UserControlSet cs = new UserControlSet();
        public UserControlValue cv = new UserControlValue();

        /// <summary>
        /// Root of the rule tree; its id "first" is also given to the root row's control in
        /// FilterForm_Load, and every root lookup uses that id.
        /// </summary>
        public Frame filterData = new Frame("first");
        public List<Data> lst_Data = new List<Data>();

        /// <summary>
        /// Node of the most recently added rule; later category and parameter clicks rewrite its
        /// data and reload its value combo, and adding a set sets it to null so clicks stop
        /// changing any rule.
        /// </summary>
        private Frame lastRuleFrame;

        /// <summary>
        /// Name of the clicked category; ElemBySelCat and ElemListBySelCat match categories by this
        /// name, not by id.
        /// </summary>
        string selCat = null;
        /// <summary>
        /// Filled by GetFilterBundle and passed to vft on confirm.
        /// </summary>
        List<Bundle> lst_Bundle = new List<Bundle>();
        /// <summary>
        /// Must be assigned by the caller before confirm, which writes the bundles and root logic
        /// into it.
        /// </summary>
        public VisibleFilter vft;
        public FilterForm()
        {
            InitializeComponent();
        }

        private void FilterForm_Load(object sender, EventArgs e)
        {

            // Lets the form see key events before the focused control does.
            KeyPreview = true;
            //UserControlSet에 아이디를 부여한다.
            UserControlSet us = new UserControlSet();
            // The root row's tag is a UserControlSet with uuid "first", so import can pass it as
            // the parent of top-level rows.
            us.uuidString = "first";
            //테이블패널에 포함된 첫번째 TABLEPANELENTITY에 태그를 부여해준다.
            tablePanel1.Rows.First().Tag = us;
            //최초 필터는 And로 정의한다.
            filterData.findNode("first").uuid = us.uuidString;
            // The handler is detached while index 0 is set from code; the root logic is written
            // directly and the handler attached again afterwards.
            cb_Logic.SelectedIndexChanged -= cb_Logic_SelectedIndexChanged;
            this.cb_Logic.SelectedIndex = 0;
            filterData.findNode("first").data.logical = cb_Logic.SelectedIndex;
            cb_Logic.SelectedIndexChanged += cb_Logic_SelectedIndexChanged;
            // The grids read doc and its active view, so doc must be set before the form loads.
            grd_CategoryData();
        }


        /// <summary>
        /// 카테고리 그리도
        /// </summary>
        private void grd_CategoryData()
        {
           
            //그리드에 카테고리를 보여준다.
            FilteredElementCollector collector = new FilteredElementCollector(doc, doc.ActiveView.Id);

            // Only instances visible in the active view are read, not element types.
            IList<Element> elems = collector.WhereElementIsNotElementType().ToElements();
            List<CategoryInfo> catInfoList = new List<CategoryInfo>();
            
            foreach (Element myElem in elems)
            {
                // Elements without a category add no row.
                if (myElem.Category != null)
                {
                    CategoryInfo ci = new CategoryInfo();
                    ci.Name = myElem.Category.Name;
                    ci.IntegerId = myElem.Category.Id.IntegerValue;                    
                    // A fixed list of category names is kept out of the grid.
                    if (ci.Name != "카메라" && ci.Name != "입면도" && ci.Name != "뷰" && ci.Name != "덕트 시스템" && ci.Name != "배관 시스템" && ci.Name != "<공간 구분>"
                        && ci.Name != "구획 상자" && ci.Name != "<룸 구분>" && ci.Name != "중심선")
                    {
                        // One row per category id; the first element met of each category supplies
                        // its row, so rows follow the order of first appearance.
                        if (catInfoList.Find(x => x.IntegerId == myElem.Category.Id.IntegerValue) == null)
                        {
                            catInfoList.Add(ci);
                        }
                    }
                }
            }
            CatInfoBindingSource.DataSource = catInfoList;
            // Clearing the current cell leaves no row selected until the user clicks one.
            grd_Category.CurrentCell = null;
            grd_Category.Columns[0].Width = 600;
            // The id column stays hidden; only the name is shown.
            grd_Category.Columns[1].Visible = false;
        }

        private void grd_Category_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e != null)
            {
                // Cell 0 is the name column, so selCat holds the category name.
                selCat = grd_Category.Rows[grd_Category.CurrentRow.Index].Cells[0].Value.ToString();
                grd_ParameterData();
            }

            // When a rule was added last, clicking a category also retargets that rule's category.
            if(lastRuleFrame != null)
            {   
                lastRuleFrame.data.category = (grd_Category.CurrentRow.DataBoundItem as CategoryInfo).Name;
            }
        }

        /// <summary>
        /// 파라미터 그리드 
        /// </summary>
        private void grd_ParameterData()
        {
            
            // Parameters come from a single element of the category, so a parameter that only
            // other elements carry is not listed.
            Element elem = ElemBySelCat(doc);            
            List<Parameter> il = elem.GetOrderedParameters().ToList();
            piList.Clear();            
            foreach (Parameter p in il)
            {
                ParameterInfo pi = new ParameterInfo();
                // Text parameters (any kind stored as a string) are skipped, leaving only
                // parameters whose values can be compared as numbers.
                if (p.StorageType == StorageType.String)
                {
                }
                else
                {
                    pi.Name = p.Definition.Name;
                    pi.ParameterId = p.Id.IntegerValue;
                    piList.Add(pi);
                    // The list is sorted by name after each add, so it ends alphabetical.
                    piList.Sort((a, b) => a.Name.CompareTo(b.Name));
                }
               
            }
            // The bindings are reset and the refilled list assigned again so the grid shows its
            // new contents.
            ParamInfoBindingSource.ResetBindings(true);
            ParamInfoBindingSource.DataSource = piList;
            grd_Parameter.Columns[0].Width = 600;
            grd_Parameter.CurrentCell = null;

        }

        /// <summary>
        /// Finds the category named selCat in VisibleFilter.currentViewElementsCatList and returns
        /// the first non-type element of it in the whole document; returns null when selCat is null
        /// or no name matches.
        /// </summary>
        private Element ElemBySelCat(Document doc)
        {

            Element elem = null;
            
            foreach (Category c in VisibleFilter.currentViewElementsCatList)
            {
                if (selCat != null && c.Name != null)
                {

                    if (c.Name == selCat)
                    {
                        ElementCategoryFilter filter = new ElementCategoryFilter(c.Id);
                        FilteredElementCollector collector = new FilteredElementCollector(doc);
                        // The collector takes the document without a view id, so elements outside
                        // the active view count too.
                        IList<Element> elements = collector.WherePasses(filter).WhereElementIsNotElementType().ToElements();
                        elem = elements.FirstOrDefault();
                        break;
                    }

                }                
            }

            return elem;
            
        }


        /// <summary>
        /// Collects the non-type elements of the category named selCat from the whole document; the
        /// list stays empty when selCat is null or no category matches.
        /// </summary>
        public IList<Element> ElemListBySelCat(Document doc)
        {
            IList<Element> elements = new List<Element>();
            foreach (Category c in VisibleFilter.currentViewElementsCatList)
            {
                if (selCat != null)
                {
                    if (c.Name == selCat)
                    {
                        ElementCategoryFilter filter = new ElementCategoryFilter(c.Id);
                        FilteredElementCollector collector = new FilteredElementCollector(doc);
                         elements = collector.WherePasses(filter).WhereElementIsNotElementType().ToElements();                        
                    }
                }
            }

            return elements;

        }

        /// <summary>
        /// Turns a parameter value into an object whose text SetValue shows and compares; a null
        /// parameter gives null.
        /// </summary>
        public Object GetParameterValue(Parameter parameter)
        {   
            Object parameterValue = null; 
            if (parameter != null)
            {
                switch (parameter.StorageType)
                {                    
                    case StorageType.Double:
                        // Lengths are stored in feet and shown as whole millimetres, for example
                        // 3.2808 ft becomes 1000; areas in whole m², volumes in whole m³ and
                        // angles in whole degrees.
                        parameterValue = Math.Round(WELBENO.Utils.Unit.FromInternal(parameter.AsDouble(), parameter.Definition.GetDataType()));
                        break;
                    // A reference level is shown by its display text, any other ElementId by its
                    // integer value.
                    case StorageType.ElementId:
                        if (parameter.Definition.Name == "참조 레벨" || parameter.Definition.Name == "Reference Level")
                        {
                            parameterValue = parameter.AsValueString();
                        }
                        else
                            parameterValue = parameter.AsElementId().IntegerValue;
                        break;
                    case StorageType.String:
                        parameterValue = parameter.AsString();
                        break;
                    case StorageType.Integer:
                        parameterValue = parameter.AsInteger();
                        break;
                }
            }
            // A storage type not handled by the switch leaves the result null.
            return parameterValue;
        }

        /// <summary>
        /// Builds the value list for the category and parameter currently selected in the grids;
        /// both grids need a current row.
        /// </summary>
        public void SetValue()
        {
            CategoryInfo category = grd_Category.CurrentRow.DataBoundItem as CategoryInfo;
            ParameterInfo parameter = grd_Parameter.CurrentRow.DataBoundItem as ParameterInfo;

            // Stored entries whose category and parameter names both equal the selected ones take
            // precedence over values read from the model.
            List<DataByValue> list = tblft.m_table_Value.Where(x => x.ds.categoryName.CompareTo(category.Name) == 0 && x.ds.parameterName.CompareTo(parameter.Name) == 0).ToList();
            
            
                if (list == null || list.Count == 0)
                {
                
                // With no stored entries, every instance of the selected category is read.
                IList<Element> ilist = ElemListBySelCat(this.doc);
                svList.Clear();
            
                foreach (Element e in ilist)
                {   
                    ShowValue sv = new ShowValue();                        
                    // Elements lacking a parameter of this name are skipped.
                    Parameter p = e.LookupParameter(selParam);

                    if (p != null)
                    {   
                        sv.ValueToShow = GetParameterValue(p)?.ToString();   
                        
                    
                        // A null value adds nothing to the list.
                        if(sv.ValueToShow == null)
                        {
                            continue;
                        }

                        // Values are kept once by their text, first seen first; 3000, 3000, 2400
                        // gives 3000, 2400.
                        if (svList.Find(x => x.ValueToShow == GetParameterValue(p).ToString()) == null)
                        {
                            svList.Add(sv);   
                        }

                        
                    }

                }
                List<double> numericValues = new List<double>();
                List<string> levelNames = new List<string>();
                foreach (ShowValue svl in svList)
                {
                    // Values other than the reference level are turned into integers so they sort
                    // as numbers: 3000, 2400, 900 becomes 900, 2400, 3000, where sorting the text
                    // would give 2400, 3000, 900.
                    if (selParam != "참조 레벨" && selParam != "Reference Level")
                    {
                        int a = Convert.ToInt32(svl.ValueToShow);
                        numericValues.Add(a);
                    }
                    else if (selParam == "참조 레벨" || selParam == "Reference Level")
                    {
                        // Level names keep the order they were found in.
                        levelNames.Add(svl.ValueToShow);
                    }
                }
                numericValues.Sort((a, b) => a.CompareTo(b));
                svList.Clear();
                // The numeric list is used when it has entries; otherwise the level names are.
                if (numericValues.Count() != 0)
                {
                    foreach (double i in numericValues)
                    {
                        ShowValue sv = new ShowValue();
                        sv.ValueToShow = i.ToString();
                        svList.Add(sv);
                    }
                }
                else if (levelNames.Count() != 0)
                {
                    foreach (string i in levelNames)
                    {
                        ShowValue sv = new ShowValue();
                        sv.ValueToShow = i;
                        svList.Add(sv);
                    }
                }
            }
            else
			{
                // Stored values are deduplicated by text and then sorted as text, so 900 lands
                // after 2400.
                svList.Clear();
                foreach (DataByValue dataToCheck in list)
				{
                    ShowValue sv = new ShowValue();

                    // A null stored value ends the method here, before svStrList is rebuilt.
                    if (dataToCheck.ParamValue == null)
                        return;

                    sv.ValueToShow = dataToCheck.ParamValue.ToString();
                    if (svList.Find(x => x.ValueToShow == sv.ValueToShow.ToString()) == null)
                    {
                        svList.Add(sv);
                    }
                }
                svList.Sort((a, b) => a.ValueToShow.CompareTo(b.ValueToShow));
            }

            // svStrList is cleared and refilled rather than replaced because the rule combos hold
            // this list object as their DataSource.
            svStrList.Clear();
            foreach (ShowValue svl in svList)
            {
                svStrList.Add(svl.ValueToShow.ToString());
            }

        }

        private void grd_Parameter_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // A click before any row is current changes nothing.
            if (grd_Parameter.CurrentRow == null) return;
            selParam = grd_Parameter.Rows[grd_Parameter.CurrentRow.Index].Cells[0].Value.ToString();
            SetValue();

            // Assigning null and then svStrList makes the last rule's combo read the same list
            // object again and show its new values.
            if (lastRuleFrame != null)
            {
                (lastRuleFrame.ctrl as UserControlValue).cb_Values.DataSource = null;
                (lastRuleFrame.ctrl as UserControlValue).cb_Values.DataSource = svStrList;
                // The parameter click also retargets the last added rule's parameter.
                lastRuleFrame.data.parameter = (grd_Parameter.CurrentRow.DataBoundItem as ParameterInfo).Name;
            }
            
        }

        private void cb_Logic_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the all-rules item and 1 the some-rules item of the combo; the value is
            // stored as the root node's logic.
            filterData.findNode("first").data.logical = this.cb_Logic.SelectedIndex;
        }

        /// <summary>
        /// Removes a set with everything under it: first the controls and rows in the table, then
        /// the tree nodes, then renumbers the rows left.
        /// </summary>
        public void removerow(UserControlSet set)
        {
            Frame item = filterData.findNode(set.uuidString);
            List<Frame> flist = new List<Frame>();
            // flist holds the frames of the removed set's subtree.
            filterData.FlattenTreeRecursive(item, flist);
            foreach (var f in flist)
            {
                // Control 0 of the table is panel1 with the root combo and buttons, so the scan
                // starts at 1.
                for (int i = 1; i < tablePanel1.Controls.Count; i++)
                {
                    if (tablePanel1.Controls[i] is UserControlSet)
                    {
                        UserControlSet es = tablePanel1.Controls[i] as UserControlSet;
                        if (es.uuidString == f.uuid)
                        {
                            // The row is found by the uuid of the control stored in its Tag.
                            TablePanelRow foundRow = tablePanel1.Rows.Where(row => row.Tag is UserControlSet).FirstOrDefault(row => ((UserControlSet)row.Tag).uuidString.CompareTo(es.uuidString) == 0);
                            tablePanel1.Controls.Remove(es);
                            tablePanel1.Rows.Remove(foundRow);
                        }
                    }
                    else if (tablePanel1.Controls[i] is UserControlValue)
                    {
                        UserControlValue es = tablePanel1.Controls[i] as UserControlValue;
                        if (es.uuidString == f.uuid)
                        {
                            TablePanelRow foundRow = tablePanel1.Rows.Where(row => row.Tag is UserControlValue).FirstOrDefault(row => ((UserControlValue)row.Tag).uuidString.CompareTo(es.uuidString) == 0);
                            tablePanel1.Controls.Remove(es);
                            tablePanel1.Rows.Remove(foundRow);
                        }
                    }
                }

            }
            // Tree nodes are removed only after their controls, since the scan above matches
            // controls against those nodes.
            filterData.RemoveNodeAndChildrenByUUID(item.uuid);
            int newRow = -1;
            // UpdateIdx renumbers every node from -1 upward in tree order, and Idx is the row each
            // control belongs in.
            filterData.UpdateIdx(ref newRow);

            //Set All Idx Variable to correct index;
            List<Frame> allFrames = new List<Frame>();
            filterData.FlattenTreeRecursive(filterData, allFrames);


            // Each control left is moved to the row of its node's Idx, and row i gets control i as
            // its Tag so later lookups by Tag keep working.
            for (int i = 1; i < tablePanel1.Controls.Count; i++)
            {
                if (tablePanel1.Controls[i] is UserControlSet)
                {
                    UserControlSet es = tablePanel1.Controls[i] as UserControlSet;
                    Frame find = filterData.findNode(es.uuidString);
                    es.rowCount = find.Idx;
                    tablePanel1.SetCell(es, find.Idx, 0);
                    tablePanel1.Rows.ElementAt(i).Tag = es;

                }
                else if (tablePanel1.Controls[i] is UserControlValue)
                {
                    UserControlValue es = tablePanel1.Controls[i] as UserControlValue;
                    Frame find = filterData.findNode(es.uuidString);
                    es.rowCount = find.Idx;
                    tablePanel1.SetCell(es, find.Idx, 0);
                    tablePanel1.Rows.ElementAt(i).Tag = es;
                }
            }

        }
        /// <summary>
        /// Removes a rule the same way removerow removes a set: controls and rows first, then the
        /// node, then renumbering.
        /// </summary>
        public void removeRulerow(UserControlValue set)
        {
            Frame item = filterData.findNode(set.uuidString);
            List<Frame> flist = new List<Frame>();
            filterData.FlattenTreeRecursive(item, flist);
            foreach (var f in flist)
            {
                for (int i = 1; i < tablePanel1.Controls.Count; i++)
                {
                    if (tablePanel1.Controls[i] is UserControlSet)
                    {
                        UserControlSet es = tablePanel1.Controls[i] as UserControlSet;
                        if (es.uuidString == f.uuid)
                        {
                            TablePanelRow foundRow = tablePanel1.Rows.Where(row => row.Tag is UserControlSet).FirstOrDefault(row => ((UserControlSet)row.Tag).uuidString.CompareTo(es.uuidString) == 0);
                            tablePanel1.Controls.Remove(es);
                            tablePanel1.Rows.Remove(foundRow);
                        }
                    }
                    else if (tablePanel1.Controls[i] is UserControlValue)
                    {
                        UserControlValue es = tablePanel1.Controls[i] as UserControlValue;
                        if (es.uuidString == f.uuid)
                        {
                            TablePanelRow foundRow = tablePanel1.Rows.Where(row => row.Tag is UserControlValue).FirstOrDefault(row => ((UserControlValue)row.Tag).uuidString.CompareTo(es.uuidString) == 0);
                            tablePanel1.Controls.Remove(es);
                            tablePanel1.Rows.Remove(foundRow);
                        }
                    }
                }

            }
            filterData.RemoveNodeAndChildrenByUUID(item.uuid);
            int newRow = -1;
            filterData.UpdateIdx(ref newRow);
             
            //Set All Idx Variable to correct index;
            List<Frame> allFrames = new List<Frame>();
            filterData.FlattenTreeRecursive(filterData, allFrames);


            for (int i = 1; i < tablePanel1.Controls.Count; i++)
            {
                if (tablePanel1.Controls[i] is UserControlSet)
                {
                    UserControlSet es = tablePanel1.Controls[i] as UserControlSet;
                    Frame find = filterData.findNode(es.uuidString);
                    es.rowCount = find.Idx;
                    tablePanel1.SetCell(es, find.Idx, 0);
                    tablePanel1.Rows.ElementAt(i).Tag = es;

                }
                else if (tablePanel1.Controls[i] is UserControlValue)
                {
                    UserControlValue es = tablePanel1.Controls[i] as UserControlValue;
                    Frame find = filterData.findNode(es.uuidString);
                    es.rowCount = find.Idx;
                    tablePanel1.SetCell(es, find.Idx, 0);
                    tablePanel1.Rows.ElementAt(i).Tag = es;
                }
            }

        }

        /// <summary>
        /// Adds one Bundle per set that has rules directly under it, parent before nested sets, and
        /// returns the set's logic index; 99 signals an invalid rule or unknown control and stops
        /// the walk.
        /// </summary>
        public int GetFilterBundle(string uuid)
        {

            Bundle sBundle = new Bundle();
            List<UserControlSet> setlst = new List<UserControlSet>();

            int logic = filterData.findNode(uuid).data.logical;

            foreach (Frame item in filterData.findNode(uuid).child)
            {
                if (item.ctrl is UserControlValue)
                {                    
                    double output;
                    // Every rule value must parse as a number; the first one that does not shows a
                    // message and returns 99, leaving the bundles gathered so far in lst_Bundle.
                    bool isNumber = double.TryParse(item.data.value, out output);
                    if(isNumber == true)
					{
                        sBundle.data.Add(item.data);
                    }
                    else
					{
                        MessageBox.Show("해당 카테고리는 조건으로 사용 할 수 없습니다.");
                        return 99;
					}
                }
                else if (item.ctrl is UserControlSet)
                {
                    // Each nested set makes a bundle of its own, with its own logic.
                    setlst.Add(item.ctrl as UserControlSet);
                }
                else
                {
                    // An unexpected control type is shown by name before failing.
                    MessageBox.Show(item.ctrl.GetType().ToString());
                    MessageBox.Show("Err");
                    return 99;
                }
            }
         
 
            // The rules directly under this set form its bundle.
            sBundle.logical = logic;
            // A set with no direct rules adds no bundle, though its nested sets still can: root
            // with rule A and set S holding rules B and C gives [A] with the root logic, then [B,
            // C] with S's logic.
            if (sBundle.data.Count > 0) lst_Bundle.Add(sBundle);
            foreach (UserControlSet co in setlst)
            {
                // A failure anywhere below passes 99 up to the caller.
                if (GetFilterBundle(co.uuidString) == 99) return 99;
            }

            // Only the top call's result is used, by confirm, as the root logic.
            return logic;
        }

        /// <summary>
        /// Adds an empty set nested under the given set and renumbers every row; ImportRows uses it
        /// to rebuild nested sets.
        /// </summary>
        public void AddSetItem(UserControlSet set)
        {
            //이전 세트 아래에 아이디 부여
            UserControlSet add = new UserControlSet();
            add.Dock = DockStyle.Fill;
            add.filter = this;
            // Each nesting level is indented 20 pixels more than its parent.
            add.Margin = new Padding(set.Margin.Left + 20, 5, 5, 5);
            // The control is appended to the table; the loop below moves it to its row.
            tablePanel1.Controls.Add(add);
            // The new node is keyed by the control's uuidString so findNode reaches it later.
            filterData.findNode(set.uuidString).AddChild(new Frame(add.uuidString));
            filterData.findNode(add.uuidString).ctrl = add;
            filterData.findNode(add.uuidString).data.logical = add.cb_Logic.SelectedIndex;
            int newRow = -1;
            // Renumbering gives the new node its place in tree order, after the children already
            // under its parent.
            filterData.UpdateIdx(ref newRow);        

            // Every new row copies the first row's style with size 50.
            TablePanelRow row = new TablePanelRow(tablePanel1.Rows.First().Style, 50, true);
            tablePanel1.Rows.Add(row);


            // After a set is added, grid clicks no longer rewrite any rule.
            lastRuleFrame = null;
            //Set All Idx Variable to correct index;
            List<Frame> allFrames = new List<Frame>();
            filterData.FlattenTreeRecursive(filterData, allFrames);

           
            // Rows are reassigned so a nested item shows right under its parent although its
            // control was appended last.
            for(int i = 1; i < tablePanel1.Controls.Count; i++)
            {
                if (tablePanel1.Controls[i] is UserControlSet)
                {
                    UserControlSet es = tablePanel1.Controls[i] as UserControlSet;
                    Frame find = filterData.findNode(es.uuidString);
                    es.rowCount = find.Idx;
                    tablePanel1.SetCell(es, find.Idx, 0);
                    tablePanel1.Rows.ElementAt(i).Tag = es;

                }
                else if (tablePanel1.Controls[i] is UserControlValue)
                {
                    UserControlValue es = tablePanel1.Controls[i] as UserControlValue;
                    Frame find = filterData.findNode(es.uuidString);
                    es.rowCount = find.Idx;
                    tablePanel1.SetCell(es, find.Idx, 0);
                    tablePanel1.Rows.ElementAt(i).Tag = es;
                }
            }

        }

        /// <summary>
        /// Adds a rule nested under the given set, bound to the current value list, and renumbers
        /// every row.
        /// </summary>
        public void AddRuleItem(UserControlSet set)
        {

            UserControlValue add = new UserControlValue();
            add.Dock = DockStyle.Fill;
            add.filter = this;
            add.Margin = new Padding(set.Margin.Left + 20, 5, 5, 5);
            add.cb_Values.DataSource = svStrList;            
            tablePanel1.Controls.Add(add);            
            filterData.findNode(set.uuidString).AddChild(new Frame(add.uuidString));
            filterData.findNode(add.uuidString).ctrl = add;
            // The rule starts with the combo's selected value, if there is one.
            if (add.cb_Values.SelectedItem != null) filterData.findNode(add.uuidString).data.value = add.cb_Values.SelectedItem.ToString();
            // The new rule becomes the one later grid clicks rewrite.
            lastRuleFrame = filterData.findNode(add.uuidString);
            // Category and parameter are copied only when a parameter row is current.
            if (grd_Parameter.CurrentRow != null)
            {
                filterData.findNode(add.uuidString).data.category = (grd_Category.CurrentRow.DataBoundItem as CategoryInfo).Name;
                filterData.findNode(add.uuidString).data.parameter = (grd_Parameter.CurrentRow.DataBoundItem as ParameterInfo).Name;
            }

            int newRow = -1;
            filterData.UpdateIdx(ref newRow);

            //Set All Idx Variable to correct index;
            TablePanelRow row = new TablePanelRow(tablePanel1.Rows.First().Style, 50, true);
            tablePanel1.Rows.Add(row);           
            List<Frame> allFrames = new List<Frame>();
            filterData.FlattenTreeRecursive(filterData, allFrames);
            
            for (int i = 1; i < tablePanel1.Controls.Count; i++)
            {
                if (tablePanel1.Controls[i] is UserControlSet)
                {
                    UserControlSet es = tablePanel1.Controls[i] as UserControlSet;
                    Frame find = filterData.findNode(es.uuidString);
                    es.rowCount = find.Idx;
                    tablePanel1.SetCell(es, find.Idx, 0);
                    tablePanel1.Rows.ElementAt(i).Tag = es;

                }
                else if (tablePanel1.Controls[i] is UserControlValue)
                {
                    UserControlValue es = tablePanel1.Controls[i] as UserControlValue;
                    Frame find = filterData.findNode(es.uuidString);
                    es.rowCount = find.Idx;
                    tablePanel1.SetCell(es, find.Idx, 0);
                    tablePanel1.Rows.ElementAt(i).Tag = es;
                }
            }

        }

        /// <summary>
        /// Adds a set directly under the root at the last row; no renumbering is needed since the
        /// last child of the root is also last in tree order.
        /// </summary>
        private void btn_AddSet_Click(object sender, EventArgs e)
        {
            // A category and parameter must be selected first.
            if (grd_Parameter.CurrentRow == null)
            {
                MessageBox.Show("필터링 할 카테고리와 파라미터를 선택해주세요.");
                return;
            }
            TablePanelRow row = this.tablePanel1.Rows.Add(this.tablePanel1.Rows.First().Style, 50, true);
            //UserControlSet을 정의해서 tablepanel에 컨트롤을 추가해줌 
            UserControlSet add = new UserControlSet();
            add.Margin = new Padding(20, 5, 5, 5);
            row.Tag = add;
            // rowCount is the index of the row just added.
            add.rowCount = this.tablePanel1.Rows.Count - 1;
            add.Dock = DockStyle.Fill;
            add.filter = this;            
            tablePanel1.Controls.Add(add);

            filterData.findNode("first").AddChild(new Frame (add.uuidString));
            filterData.findNode(add.uuidString).ctrl = add;
            filterData.findNode(add.uuidString).data.logical = add.cb_Logic.SelectedIndex;

            // After a set is added, grid clicks no longer rewrite any rule.
            lastRuleFrame = null;
            this.tablePanel1.SetCell(add, this.tablePanel1.Rows.Count - 1, 0);//최신
        }

        /// <summary>
        /// Adds a rule directly under the root at the last row, bound to the current value list.
        /// </summary>
        private void btn_AddRule_Click(object sender, EventArgs e)
        {
            if (grd_Parameter.CurrentRow == null)
            {
                MessageBox.Show("필터링 할 카테고리와 파라미터를 선택해주세요.");
                return;
            }

            //value
            TablePanelRow row = this.tablePanel1.Rows.Add(this.tablePanel1.Rows.First().Style, 50, true);
            UserControlValue add = new UserControlValue();
            add.Margin = new Padding(20, 5, 5, 5);
            row.Tag = add;
            add.rowCount = this.tablePanel1.Rows.Count - 1;
            add.Dock = DockStyle.Fill;
            add.filter = this;
            add.cb_Values.DataSource = svStrList;
            tablePanel1.Controls.Add(add);

            filterData.findNode("first").AddChild(new Frame(add.uuidString));
            filterData.findNode(add.uuidString).ctrl = add;
            // The new rule becomes the one later grid clicks rewrite.
            lastRuleFrame = filterData.findNode(add.uuidString);
            if(add.cb_Values.SelectedItem != null) filterData.findNode(add.uuidString).data.value = add.cb_Values.SelectedItem.ToString();
            // The rule takes the category and parameter selected in the grids.
            filterData.findNode(add.uuidString).data.category = (grd_Category.CurrentRow.DataBoundItem as CategoryInfo).Name;
            filterData.findNode(add.uuidString).data.parameter = (grd_Parameter.CurrentRow.DataBoundItem as ParameterInfo).Name;

            this.tablePanel1.SetCell(add, this.tablePanel1.Rows.Count - 1, 0);
        }

        public void save(string Path)
        {   if (grd_Category.CurrentRow == null) return;
            if (grd_Parameter.CurrentRow == null) return;
            CategoryInfo category = grd_Category.CurrentRow.DataBoundItem as CategoryInfo;
            ParameterInfo parameter = grd_Parameter.CurrentRow.DataBoundItem as ParameterInfo;
        
            
            List<DataStorage> dslist = new List<DataStorage>();
            Frame node = filterData.findNode("first");
            while (true)
            {
                if (node == null)
                    return;
                DataStorage ds = new DataStorage();
                ds.categoryName = node.data.category;
                ds.parameterName = node.data.parameter;
                DataByValue dbv = new DataByValue();
                break;
            }
        }
        private void btn_Import_Click(object sender, EventArgs e)
        {   
            OpenFileDialog ofd = new OpenFileDialog();
            // Only .ftr files are offered, the extension export writes.
            ofd.Filter = "ftr|*.ftr";
            // The dialog opens in the library folder the export writes to.
            ofd.InitialDirectory = System.IO.Path.GetFullPath(WELBENO.Utils.Util.GetPELROLINLibraryFolder(@"Libraries\Filter"));
            if (ofd.ShowDialog() != DialogResult.OK) return;

            // The export writes the tree as a JSON string, so it is deserialized twice.
            Frame root = null;
            try { root = JsonConvert.DeserializeObject<Frame>(JsonConvert.DeserializeObject<string>(System.IO.File.ReadAllText(ofd.FileName))); }
            catch (Exception) { }
            // A missing or unparsable file leaves root null and the form unchanged.
            if (root == null)
            {
                MessageBox.Show("필터 파일을 읽을 수 없습니다.", "오류");
                return;
            }

            // The file's rows replace the rows shown.
            foreach (Frame f in filterData.child.ToList())
            {
                if (f.ctrl is UserControlSet) removerow(f.ctrl as UserControlSet);
                else removeRulerow(f.ctrl as UserControlValue);
            }
            // Setting the combo fires its handler, which writes the file's root logic into the
            // tree.
            cb_Logic.SelectedIndex = root.data.logical;
            // The root row's tag is the control with uuid "first" set in FilterForm_Load, so read
            // rows hang under the root.
            ImportRows(root, tablePanel1.Rows.First().Tag as UserControlSet);
        }

        /// <summary>
        /// Rebuilds the sets and rules read under a node as 세트 추가 and 규칙 추가 build them; each
        /// rule's category and parameter are then clicked in the grids, which list its values.
        /// </summary>
        private void ImportRows(Frame node, UserControlSet set)
        {
            foreach (Frame item in node.child)
            {
                // Only rules carry a category.
                if (item.data.category == null) AddSetItem(set); else AddRuleItem(set);
                // Both add methods append, so the new node is the last child of the parent set's
                // node.
                Frame added = filterData.findNode(set.uuidString).child.Last();
                if (added.ctrl is UserControlSet)
                {
                    (added.ctrl as UserControlSet).cb_Logic.SelectedIndex = item.data.logical;
                    // Nested sets are rebuilt by recursion before the next sibling is read.
                    ImportRows(item, added.ctrl as UserControlSet);
                    continue;
                }
                // Clicking the category lists its parameters; clicking the parameter then fills
                // svStrList and rebinds the new rule's combo, since that rule is lastRuleFrame; a
                // name missing from a grid leaves that click undone.
                ClickRow(grd_Category, item.data.category, grd_Category_CellClick);
                ClickRow(grd_Parameter, item.data.parameter, grd_Parameter_CellClick);
                (added.ctrl as UserControlValue).cb_Comparison.SelectedIndex = item.data.comparison;
                (added.ctrl as UserControlValue).cb_Values.SelectedItem = item.data.value;
                // The rule filters as read, also where this view lists other values.
                added.data = item.data;
            }
        }

        /// <summary>
        /// Finds the first row whose first cell text equals name; the current cell is set first
        /// because the handlers read CurrentRow, and the handler is then called as a click would
        /// call it.
        /// </summary>
        private void ClickRow(DataGridView grid, string name, DataGridViewCellEventHandler click)
        {
            DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => r.Cells[0].Value?.ToString() == name);
            if (row == null) return;
            grid.CurrentCell = row.Cells[0];
            click(grid, new DataGridViewCellEventArgs(0, row.Index));
        }

        
        private void btn_Export_Click(object sender, EventArgs e)
        {
            

            // Export needs a category and a parameter clicked.
            if (selCat == null)
            {
                System.Windows.Forms.MessageBox.Show("카테고리를 선택하십시오.", "오류");
                return;
            }

            if (selParam == null)
            {
                System.Windows.Forms.MessageBox.Show("파라미터를 선택하십시오.", "오류");
                return;
            }

            SaveFileDialog sfd = new SaveFileDialog();

            // The default file name is the document title followed by "_settings.ftr".
            sfd.FileName = doc.Title + "_settings.ftr";
            sfd.Title = "내보낼 경로 및 이름 지정";



            var path = WELBENO.Utils.Util.GetPELROLINLibraryFolder(@"Libraries\Filter");
            sfd.InitialDirectory = System.IO.Path.GetFullPath(path);


            // The working directory is restored after the dialog closes.
            sfd.RestoreDirectory = true;

            
            

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                if (sfd.FileName != "")
                {

                    // The library folder is created when missing; the file itself goes to the path
                    // chosen in the dialog.
                    var libFolder = WELBENO.Utils.Util.GetPELROLINLibraryFolder(@"Libraries\Filter");
                    var Config_Path = System.IO.Path.Combine(libFolder, "settings.ftr");

                    System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(libFolder);
                    if (!di.Exists)
                    {
                        di.Create();

                    }

                    // The tree becomes a JSON text, which the serializer then writes as a JSON
                    // string: {"a":1} is stored as "{\"a\":1}", which import undoes by
                    // deserializing twice.
                    String data = JsonConvert.SerializeObject(filterData);
                    using (System.IO.StreamWriter writer = System.IO.File.CreateText(sfd.FileName))
                    {
                        JsonSerializer serializer = new JsonSerializer();
                        serializer.Serialize(writer, data);
                    }


                }

                
            }

        }

        private void btn_Close_Click(object sender, EventArgs e)
        {            
            // Closing here leaves vft untouched, since DialogResult is not set to OK.
            this.Close();
        }

        private void btn_Confirm_Click(object sender, EventArgs e)
        {
            
            // Bundles from an earlier confirm are dropped first.
            lst_Bundle.Clear();
            int rootLogic = GetFilterBundle("first");
            // An invalid rule keeps the form open.
            if (rootLogic == 99) return;

            // The running command receives the bundles gathered by GetFilterBundle and the root
            // logic index.
            vft.bundles = lst_Bundle;
            vft.rootLogic = rootLogic;

            // Setting DialogResult closes a modal form with OK.
            DialogResult = DialogResult.OK;
        }
    }
}
