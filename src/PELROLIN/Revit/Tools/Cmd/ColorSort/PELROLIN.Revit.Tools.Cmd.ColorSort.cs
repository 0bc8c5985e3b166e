/*
 * Implements a dialog for choosing a category from the current view, then one of its editable
 * parameters, and assigning colours either to each distinct value of that parameter or to integer
 * ranges the user types in. Load fills the category list from the static lists on
 * PELROLIN.ColorSort. Picking a category stores selCat and the category's first element, whose
 * writable parameters fill the parameter list. Picking a parameter stores selParamName, and the
 * value/range radio buttons then rebuild the list view from those fields, so the order category,
 * parameter, mode matters. Rows are coloured by click, at random or reset, and Apply packs the
 * rows into a ParameterColor that it stores in the static pcList and dic.
 */
namespace PELROLIN.Revit.Tools.Cmd.ColorSort
{
    #region Namespaces

    using Autodesk.Revit.DB;
    using WELBENO.Utils;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Color = System.Drawing.Color;
    #endregion

    #region Class

    #region ParameterColor
    /// <summary>
    /// Holds one applied colouring: the elements of the selected category, the parameter name, and
    /// either the row value texts (value mode) or the ranges (range mode), as btn_Apply_Click fills
    /// them.
    /// </summary>
    public class ParameterColor
    {
        /// <summary>
        /// Every non-type element of the selected category in the document, taken from
        /// ElementBySelCatList when Apply runs.
        /// </summary>
        public List<Autodesk.Revit.DB.Element> ParamBySelElem = new List<Autodesk.Revit.DB.Element>();
        public string ParameterName;
        /// <summary>
        /// In value mode, the text of each list view row, in row order.
        /// </summary>
        public List<string> ParamValue = new List<string>();
        public List<ParamValueAndColor> paramValueAndColor = new List<ParamValueAndColor>();
        /// <summary>
        /// In range mode, one FromTo per row of the list view.
        /// </summary>
        public List<FromTo> ftList = new List<FromTo>();
        public string Rule;
        public string R;
        public string G;
        public string B;
    }
    #endregion

    #region ParamValueAndColor
    /// <summary>
    /// Pairs a parameter value as shown in the list view with the row's background colour, each
    /// channel stored as a decimal string from 0 to 255.
    /// </summary>
    public class ParamValueAndColor
    {
        public string param;
        public string R;
        public string G;
        public string B;
    }
    #endregion ParamValueAndColor

    #region Fromto
    /// <summary>
    /// An integer range row; rows added through btn_Add_Click always satisfy From &lt; To.
    /// </summary>
    public class FromTo
    {
        public int From;
        public int To;
    }
    #endregion Fromto

    #region ColorDesignationForm
    public partial class ColorDesignationForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Name of the category picked in lb_Category; the element queries match categories against
        /// it by name and return nothing while it is null.
        /// </summary>
        public string selCat = null;

        /// <summary>
        /// First element of the selected category; its parameters fill lb_Parameters and it answers
        /// the lookup in lb_Parameters_SelectedValueChanged.
        /// </summary>
        Autodesk.Revit.DB.Element elemBySelCat = null;

        /// <summary>
        /// Static, so it is shared by every instance of the form and grows by one entry on each
        /// value-mode Apply.
        /// </summary>
        public static List<ParameterColor> pcList = new List<ParameterColor>();

        private List<string> paramValueList = new List<string>();

        /// <summary>
        /// Static map from the element names of the category to a map from parameter name to
        /// coloured rows; Apply clears it first, so it holds at most one entry after an Apply.
        /// </summary>
        public static Dictionary<List<string>, Dictionary<string, List<ParamValueAndColor>>> dic = new Dictionary<List<string>, Dictionary<string, List<ParamValueAndColor>>>();

        /// <summary>
        /// Name of the parameter picked in lb_Parameters; value mode and the per-element lookups
        /// depend on it.
        /// </summary>
        private string selParamName = null;

        /// <summary>
        /// One shared generator for all random colours rather than a new one per call.
        /// </summary>
        private static readonly Random rnd = new Random();

        public ColorDesignationForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// KeyPreview lets the form see Escape and Enter in ColorDesignationForm_KeyDown before the
        /// focused control handles them.
        /// </summary>
        private void ColorDesignationForm_Load(object sender, EventArgs e)
        {
            this.KeyPreview = true;
            lb_CategoryContents();
        }

        /// <summary>
        /// Copies the category names prepared on PELROLIN.ColorSort; that list has to be filled
        /// before the form loads or the list stays empty.
        /// </summary>
        private void lb_CategoryContents()
        {
            foreach (string str in PELROLIN.ColorSort.currentViewElementsCatName)
            {
                lb_Category.Items.Add(str);
            }
        }


        /// <summary>
        /// Changing the category clears the parameter list first, so parameters of the previous
        /// category never remain.
        /// </summary>
        private void lb_Category_SelectedValueChanged(object sender, EventArgs e)
        {
            selCat = lb_Category.SelectedItem.ToString();
            lb_Parameters.Items.Clear();
            lb_ParametersContents();
        }

        /// <summary>
        /// Parameters are read from one sample element only, so the list reflects that element's
        /// parameters.
        /// </summary>
        private void lb_ParametersContents()
        {
            elemBySelCat = ElemBySelCat(PELROLIN.ColorSort.doc);
            SelectParameters(elemBySelCat);
        }

        /// <summary>
        /// Scans every category of the current view; if more than one carries the selected name,
        /// the last match wins. Returns null when no category matches or the matched category has
        /// no instances.
        /// </summary>
        private Autodesk.Revit.DB.Element ElemBySelCat(Document doc)
        {
            Autodesk.Revit.DB.Element elemBySelCat = null;

            foreach (Autodesk.Revit.DB.Category category in PELROLIN.ColorSort.currentViewElementsCatList)
            {
                if (selCat != null)
                    if (category.Name == selCat)
                    {
                        ElementCategoryFilter filter = new ElementCategoryFilter(category.Id);
                        FilteredElementCollector collector = new FilteredElementCollector(doc);
                        // The collector runs over the whole document, not just the view, and
                        // WhereElementIsNotElementType keeps instances only.
                        IList<Autodesk.Revit.DB.Element> elementsByCategories = collector.WherePasses(filter).WhereElementIsNotElementType().ToElements();

                        elemBySelCat = elementsByCategories.FirstOrDefault();
                    }
            }
            return elemBySelCat;
        }


        /// <summary>
        /// Lists the names of the element's writable parameters in the order GetOrderedParameters
        /// gives; two parameters with the same name both appear.
        /// </summary>
        private void SelectParameters(Autodesk.Revit.DB.Element e)
        {
            List<Autodesk.Revit.DB.Parameter> paramList = e.GetOrderedParameters().ToList();

            foreach (Autodesk.Revit.DB.Parameter param in paramList)
            {
                if (param.IsReadOnly == false)
                {
                    lb_Parameters.Items.Add(param.Definition.Name);
                }
            }
        }

        /// <summary>
        /// Same category match as ElemBySelCat, but returns every matching instance; the result is
        /// empty when selCat is null or unmatched.
        /// </summary>
        private List<Autodesk.Revit.DB.Element> ElementBySelCatList(Document doc)
        {
            List<Autodesk.Revit.DB.Element> elemBySelCatList = new List<Autodesk.Revit.DB.Element>();
            List<string> elementNameBySelCat = new List<string>();

            foreach (Autodesk.Revit.DB.Category category in PELROLIN.ColorSort.currentViewElementsCatList)
            {
                if (selCat != null)
                    if (category.Name == selCat)
                    {
                        ElementCategoryFilter filter = new ElementCategoryFilter(category.Id);
                        FilteredElementCollector collector = new FilteredElementCollector(doc);
                        IList<Autodesk.Revit.DB.Element> elementsByCategories = collector.WherePasses(filter).WhereElementIsNotElementType().ToElements();

                        foreach (Autodesk.Revit.DB.Element e in elementsByCategories)
                        {
                            elemBySelCatList.Add(e);
                        }
                    }
            }
            return elemBySelCatList;
        }

        /// <summary>
        /// Returns e.ToString() for each element of the selected category; the element and name
        /// lists it also builds are not returned.
        /// </summary>
        private List<string> ElementBySelCatStrList(Document doc)
        {
            List<string> elemStrBySelCat = new List<string>();
            List<Autodesk.Revit.DB.Element> elemBySelCat = new List<Autodesk.Revit.DB.Element>();
            List<string> elementNameBySelCat = new List<string>();

            foreach (Autodesk.Revit.DB.Category category in PELROLIN.ColorSort.currentViewElementsCatList)
            {
                if (selCat != null)
                    if (category.Name == selCat)
                    {
                        ElementCategoryFilter filter = new ElementCategoryFilter(category.Id);
                        FilteredElementCollector collector = new FilteredElementCollector(doc);
                        IList<Autodesk.Revit.DB.Element> elementsByCategories = collector.WherePasses(filter).WhereElementIsNotElementType().ToElements();

                        foreach (Autodesk.Revit.DB.Element e in elementsByCategories)
                        {
                            elemBySelCat.Add(e);
                            string elemStr = e.ToString();
                            elemStrBySelCat.Add(elemStr);
                            string eName = e.Name;
                            elementNameBySelCat.Add(eName);
                        }
                    }
            }
            return elemStrBySelCat;
        }

        /// <summary>
        /// Returns Element.Name for each element of the selected category in collector order,
        /// duplicates kept; Apply uses it as the key of dic.
        /// </summary>
        private List<string> ElementNameBySelCatStrList(Document doc)
        {
            List<string> elemStrBySelCat = new List<string>();
            List<Autodesk.Revit.DB.Element> elemBySelCat = new List<Autodesk.Revit.DB.Element>();
            List<string> elementNameBySelCat = new List<string>();

            foreach (Autodesk.Revit.DB.Category category in PELROLIN.ColorSort.currentViewElementsCatList)
            {
                if (selCat != null)
                    if (category.Name == selCat)
                    {
                        ElementCategoryFilter filter = new ElementCategoryFilter(category.Id);
                        FilteredElementCollector collector = new FilteredElementCollector(doc);
                        IList<Autodesk.Revit.DB.Element> elementsByCategories = collector.WherePasses(filter).WhereElementIsNotElementType().ToElements();

                        foreach (Autodesk.Revit.DB.Element e in elementsByCategories)
                        {
                            elemBySelCat.Add(e);
                            string elemStr = e.ToString();
                            elemStrBySelCat.Add(elemStr);
                            string eName = e.Name;
                            elementNameBySelCat.Add(eName);
                        }
                    }
            }
            return elementNameBySelCat;
        }

        /// <summary>
        /// Reads the picked parameter from the stored sample element, appends its string form to
        /// paramValueList on every selection, and empties the list view so rows from the previous
        /// parameter do not stay.
        /// </summary>
        private void lb_Parameters_SelectedValueChanged(object sender, EventArgs e)
        {
            if (lb_Parameters.SelectedItem == null)
                return;

            selParamName = lb_Parameters.SelectedItem.ToString();
            // LookupParameter matches by name, so it relies on elemBySelCat having been set by a
            // prior category selection.
            Autodesk.Revit.DB.Parameter parameter = elemBySelCat.LookupParameter(selParamName);
            string paramValueStr = Util.GetParameterValueAsString(parameter);
            paramValueList.Add(paramValueStr);
            lv_ColorDesignation.Items.Clear();
        }

        /// <summary>
        /// Both radio buttons route through the same method, which reads which one is now checked.
        /// </summary>
        private void rb_Value_Click(object sender, EventArgs e)
        {
            lv_ColorDesignationContents();
        }

        private void rb_Range_Click(object sender, EventArgs e)
        {
            lv_ColorDesignationContents();
        }

        /// <summary>
        /// Value mode disables the range inputs and shows one row per distinct value; range mode
        /// enables them and shows three detail columns from, ~ and to, with the middle column only
        /// holding a separator.
        /// </summary>
        private void lv_ColorDesignationContents()
        {
            if (rb_Value.Checked)
            {
                tb_From.Enabled = false;
                tb_To.Enabled = false;
                btn_del.Enabled = false;
                btn_Add.Enabled = false;

                // The List view shows no columns, so they are removed before switching.
                lv_ColorDesignation.Columns.Clear();

                if (selParamName != null)
                {
                    lv_ColorDesignation.View = System.Windows.Forms.View.List;
                    lv_ColorDesignation.FullRowSelect = true;
                    // Gives value rows a height of 20 pixels through a dummy image list.
                    SetHeight(lv_ColorDesignation, 20);
                    lv_ColorDesignationByVlaueContents();
                }
            }

            else if (rb_Range.Checked)
            {
                tb_From.Enabled = true;
                tb_To.Enabled = true;
                btn_del.Enabled = true;
                btn_Add.Enabled = true;

                lv_ColorDesignation.Columns.Add("from", 100, System.Windows.Forms.HorizontalAlignment.Center);
                lv_ColorDesignation.Columns.Add("~", 30, System.Windows.Forms.HorizontalAlignment.Center);
                lv_ColorDesignation.Columns.Add("to", 100, System.Windows.Forms.HorizontalAlignment.Center);
                // Range rows are typed by the user, so any value rows are discarded.
                lv_ColorDesignation.Items.Clear();
                lv_ColorDesignation.View = System.Windows.Forms.View.Details;
            }

        }

        /// <summary>
        /// Adds a row only when both boxes are filled, both parse as whole numbers and From is
        /// strictly below To; for example 10 and 20 add the row 10 ~ 20 and clear the boxes, while
        /// 20 and 10, or 5 and 5, show the range error.
        /// </summary>
        private void btn_Add_Click(object sender, EventArgs e)
        {
            if (tb_From.Text.Length != 0 && tb_To.Text.Length != 0)
            {
                int temp = 0;
                // temp only serves the parse check; the values are parsed again by Convert.ToInt32
                // below.
                if (int.TryParse(tb_From.Text, out temp) && int.TryParse(tb_To.Text, out temp))
                {
                    int fromText = Convert.ToInt32(tb_From.Text);
                    int toText = Convert.ToInt32(tb_To.Text);

                    if (fromText < toText)
                    {
                        string[] rdDt = { tb_From.Text, "~", tb_To.Text };
                        var lvItem = new System.Windows.Forms.ListViewItem(rdDt);
                        lv_ColorDesignation.Items.Add(lvItem);
                        tb_From.Text = "";
                        tb_To.Text = "";

                    }
                    else if (!(fromText < toText))
                    {
                        MessageBox.Show("범위 값이 잘못 되었습니다.\rTo값은 From값보다 커야합니다.", "오류");
                    }
                }
                else
                {
                    MessageBox.Show("숫자를 입력하세요.", "오류");
                }
            }
            else if (tb_From.Text.Length == 0 || tb_To.Text.Length == 0)
            {
                MessageBox.Show("빈 값이 있습니다. 확인해 주십시오.", "오류");
            }

        }

        /// <summary>
        /// Gathers the distinct parameter values over all elements of the category and fills the
        /// list view. The list is cleared and refilled for each value, so the type of the last
        /// value decides what remains: doubles rounded and sorted, the text values, or every value
        /// through Convert.ToString. With no values the list is left untouched.
        /// </summary>
        private void lv_ColorDesignationByVlaueContents()
        {
            List<Autodesk.Revit.DB.Element> elements = ElementBySelCatList(PELROLIN.ColorSort.doc);
            List<object> paramvalues = GetSameElementsParametersValue(elements);
            List<string> paramvaluesStr = GetSameElementsParametersValueAsString(elements);

            paramvalues = paramvalues.Distinct().ToList();
            // Double values are converted with Unit.FeetToMM and rounded before display, so the
            // rows show rounded numbers, not the stored doubles.
            List<double> dblist = GetDoubleListFromObjList(paramvalues);
            List<string> strlist = GetStrListFromObjList(paramvalues);


            foreach (object pValue in paramvalues)
            {
                lv_ColorDesignation.Items.Clear();

                if (pValue is double)
                {
                    foreach (double db in dblist)
                    {
                        lv_ColorDesignation.Items.Add(db.ToString());
                    }
                }
                else if (pValue is string)
                {
                    foreach (string paramvalue in strlist)
                    {
                        lv_ColorDesignation.Items.Add(paramvalue);
                    }
                }
                else
                {
                    foreach (object paramvalue in paramvalues)
                    {
                        lv_ColorDesignation.Items.Add(Convert.ToString(paramvalue));
                    }
                }
            }

        }

        /// <summary>
        /// Boxes one value per element with GetParameterValue; elements without the parameter give
        /// null. Distinct compares the boxed values with Equals, so equal numbers collapse into one
        /// entry.
        /// </summary>
        private List<object> GetSameElementsParametersValue(List<Autodesk.Revit.DB.Element> elemList)
        {
            List<object> paramValueList = new List<object>();

            foreach (Autodesk.Revit.DB.Element element in elemList)
            {
                Autodesk.Revit.DB.Parameter param = element.LookupParameter(selParamName);
                object value = GetParameterValue(param);
                paramValueList.Add(value);
            }

            paramValueList = paramValueList.Distinct().ToList(); //Remove Duplicated Value

            return paramValueList;
        }

        /// <summary>
        /// String form of each element's parameter through Util.GetParameterValueAsString, with
        /// duplicates removed.
        /// </summary>
        private List<string> GetSameElementsParametersValueAsString(List<Autodesk.Revit.DB.Element> elemList)
        {
            List<object> paramValueList = new List<object>();
            List<string> paramValueListStr = new List<string>();

            foreach (Autodesk.Revit.DB.Element element in elemList)
            {
                Autodesk.Revit.DB.Parameter param = element.LookupParameter(selParamName);
                string paramStr = Util.GetParameterValueAsString(param);
                paramValueListStr.Add(paramStr);
            }

            paramValueListStr = paramValueListStr.Distinct().ToList(); //Remove Duplicated Value

            return paramValueListStr;
        }

        /// <summary>
        /// Opens a colour dialog for the first selected row only; cancelling the dialog gives
        /// white, which paints the row white with black text.
        /// </summary>
        private void lv_ColorDesignation_MouseUp(object sender, MouseEventArgs e)
        {
            if (lv_ColorDesignation.SelectedItems.Count != 0)
            {
                Color pickedCol = SelColor();
                lv_ColorDesignation.SelectedItems[0].BackColor = pickedCol;
                // Text colour follows brightness: above 130 the text is black, otherwise white, so
                // it stays readable on the chosen background.
                lv_ColorDesignation.SelectedItems[0].ForeColor = (PerceivedBrightness(pickedCol) > 130 ? Color.Black : Color.White);
            }
        }

        /// <summary>
        /// Each row gets its own random colour, with the same brightness rule for its text as a
        /// picked colour.
        /// </summary>
        private void btn_Random_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < lv_ColorDesignation.Items.Count; i++)
            {
                Color Rand_Col = RandColor();
                lv_ColorDesignation.Items[i].BackColor = Rand_Col;
                lv_ColorDesignation.Items[i].ForeColor = (PerceivedBrightness(Rand_Col) > 130 ? Color.Black : Color.White);
            }
        }

        /// <summary>
        /// Each channel comes from Next(0, 255), whose upper bound is exclusive, so channels range
        /// from 0 to 254.
        /// </summary>
        private Color RandColor()
        {
            List<string> colorList = new List<string>();

            int r, g, b;
            while (true)
            {
                r = rnd.Next(0, 255);
                g = rnd.Next(0, 255);
                b = rnd.Next(0, 255);
                if (!colorList.Contains(r.ToString() + "," + g.ToString() + "," + b.ToString()))
                {
                    colorList.Add(r.ToString() + "," + g.ToString() + "," + b.ToString());
                    break;
                }
            }

            return Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// Returns the picked colour on OK and white for any other result.
        /// </summary>
        private Color SelColor()
        {
            ColorDialog aDialog = new System.Windows.Forms.ColorDialog();

            if (aDialog.ShowDialog() == DialogResult.OK)
            {
                return aDialog.Color;
            }
            return Color.White;
        }

        /// <summary>
        /// Takes the low three bytes of the integer as red, green and blue in that order. On a
        /// little-endian machine 255 becomes the bytes 255, 0, 0, 0 and so red 255, green 0, blue
        /// 0; on a big-endian machine the same integer gives bytes 0, 0, 0, 255 and so red 0, green
        /// 0, blue 255.
        /// </summary>
        public static Autodesk.Revit.DB.Color ConvertInt(int rgb)
        {

            var colBytes = BitConverter.GetBytes(rgb);

            if (BitConverter.IsLittleEndian)
                return new Autodesk.Revit.DB.Color(colBytes[0], colBytes[1], colBytes[2]);
            return new Autodesk.Revit.DB.Color(colBytes[1], colBytes[2], colBytes[3]);

        }

        /// <summary>
        /// Returns the raw value by storage type: double, int, string, or for element ids the
        /// integer id. Null comes back for a missing parameter or any other storage type.
        /// </summary>
        private object GetParameterValue(Autodesk.Revit.DB.Parameter parameter)
        {
            object currentValue = null;
            if (parameter == null)
                return currentValue;
            switch (parameter.StorageType)
            {
                case Autodesk.Revit.DB.StorageType.Double:
                    currentValue =
                      parameter.AsDouble();
                    break;
                case Autodesk.Revit.DB.StorageType.ElementId:
                    // Reference level parameters, matched by their Korean or English name, give
                    // their display string instead of the id number, so the level name shows in
                    // the list.
                    if (parameter.Definition.Name == "참조 레벨" || parameter.Definition.Name == "Reference Level")
                    {
                        currentValue = parameter.AsValueString();
                    }
                    else
                        currentValue =
                            parameter.AsElementId().IntegerValue;
                    break;
                case Autodesk.Revit.DB.StorageType.String:
                    currentValue =
                      parameter.AsString();
                    break;
                case Autodesk.Revit.DB.StorageType.Integer:
                    currentValue =
                      parameter.AsInteger();
                    break;
            }

            return currentValue;
        }

        /// <summary>
        /// Keeps only double entries, converts each through Unit.FeetToMM and rounds with
        /// Math.Round, whose default rounds halves to even (2.5 gives 2), then removes duplicates
        /// that rounding creates and sorts ascending.
        /// </summary>
        private List<double> GetDoubleListFromObjList(List<object> objList)
        {
            List<double> dbList = new List<double>();

            foreach (object obj in objList)
            {
                if (obj is double)
                {
                    double db =Math.Round(Unit.FeetToMM((double)obj));
                    dbList.Add(db);
                }
            }

            dbList = dbList.Distinct().ToList(); //Remove Duplicated Value
            dbList.Sort();
            return dbList;
        }

        /// <summary>
        /// Keeps only string entries; null entries are skipped because null is not a string.
        /// </summary>
        private List<string> GetStrListFromObjList(List<object> objList)
        {
            List<string> strList = new List<string>();

            foreach (object obj in objList)
            {
                if (obj is string)
                {
                    strList.Add(obj.ToString());
                }
            }

            strList = strList.Distinct().ToList(); //Remove Duplicated Value
            return strList;
        }

        /// <summary>
        /// ListView row height follows the small image size, so a 1-pixel-wide image list of the
        /// given height sets the row height.
        /// </summary>
        private void SetHeight(System.Windows.Forms.ListView LV, int height)
        {
            System.Windows.Forms.ImageList imgList = new System.Windows.Forms.ImageList();
            imgList.ImageSize = new System.Drawing.Size(1, height);
            LV.SmallImageList = imgList;
        }

        /// <summary>
        /// Weighted brightness from 0 to 255; white gives 255, pure green gives sqrt(65025 × 0.691)
        /// ≈ 211 (black text) and pure blue gives sqrt(65025 × 0.068) ≈ 66 (white text). Each
        /// squared channel is at most 65025, so the int products cannot overflow.
        /// </summary>
        private int PerceivedBrightness(System.Drawing.Color c)
        {
            return (int)Math.Sqrt(
               c.R * c.R * .241 +
               c.G * c.G * .691 +
               c.B * c.B * .068);
        }

        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Resets every row to white background and black text, the same look a cancelled colour
        /// pick gives.
        /// </summary>
        private void btn_Clear_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < lv_ColorDesignation.Items.Count; i++)
            {
                lv_ColorDesignation.Items[i].BackColor = Color.White;
                lv_ColorDesignation.Items[i].ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// Does nothing unless a parameter is selected. Value mode records each row's text and
        /// background colour, adds the ParameterColor to pcList and replaces the content of dic.
        /// Range mode parses each row's from and to columns into pc.ftList only, leaving pcList and
        /// dic unchanged.
        /// </summary>
        private void btn_Apply_Click(object sender, EventArgs e)
        {
            ParameterColor pc = new ParameterColor();
            List<ParamValueAndColor> paramValueAndColorList = new List<ParamValueAndColor>();
            List<FromTo> ftl = new List<FromTo>();

            if (lb_Parameters.SelectedItem == null)
                return;

            pc.ParamBySelElem = ElementBySelCatList(PELROLIN.ColorSort.doc);
            pc.ParameterName = lb_Parameters.SelectedItem.ToString();

            if (rb_Value.Checked)
            {
                List<string> paramValK = new List<string>();

                for (int i = 0; i < lv_ColorDesignation.Items.Count; i++)
                {
                    string para = lv_ColorDesignation.Items[i].Text;

                    // Colours are read from the row's BackColor, so rows never coloured by click,
                    // random or clear carry whatever colour that property returns.
                    string R = lv_ColorDesignation.Items[i].BackColor.R.ToString();
                    string G = lv_ColorDesignation.Items[i].BackColor.G.ToString();
                    string B = lv_ColorDesignation.Items[i].BackColor.B.ToString();

                    ParamValueAndColor paramValAndCol = new ParamValueAndColor();
                    paramValAndCol.param = para;
                    paramValAndCol.R = R;
                    paramValAndCol.G = G;
                    paramValAndCol.B = B;

                    paramValueAndColorList.Add(paramValAndCol);

                    paramValK.Add(para);
                }

                //=================== For Dict =======================//
                pc.ParamValue = paramValK;

                pcList.Add(pc);

                List<Autodesk.Revit.DB.ElementId> eltIdList = new List<Autodesk.Revit.DB.ElementId>();

                foreach (Autodesk.Revit.DB.Element elt in pc.ParamBySelElem)
                {
                    Autodesk.Revit.DB.ElementId eltId = elt.Id;
                    eltIdList.Add(eltId);
                }

                // These element names, not the element ids, become the key of the only dic entry.
                List<string> values = ElementNameBySelCatStrList(PELROLIN.ColorSort.doc);

                dic.Clear();

                Dictionary<string, List<ParamValueAndColor>> colorRowsByParam = new Dictionary<string, List<ParamValueAndColor>>();
                colorRowsByParam.Add(pc.ParameterName, paramValueAndColorList);
                dic.Add(values, colorRowsByParam);
            }

            else if (rb_Range.Checked)
            {
                List<int> FromLists = new List<int>();
                List<int> ToLists = new List<int>();

                for (int i = 0; i < lv_ColorDesignation.Items.Count; i++)
                {
                    // SubItems 0 and 2 hold from and to; 1 is the "~" separator. The texts were
                    // validated as integers in btn_Add_Click.
                    int from = Convert.ToInt32(lv_ColorDesignation.Items[i].SubItems[0].Text);
                    int to = Convert.ToInt32(lv_ColorDesignation.Items[i].SubItems[2].Text);

                    FromLists.Add(from);
                    ToLists.Add(to);

                    FromTo fromToObj = new FromTo();

                    fromToObj.From = from;
                    fromToObj.To = to;

                    ftl.Add(fromToObj);

                    pc.ftList = ftl;

                }
            }

        }


        private void btn_Import_Click(object sender, EventArgs e)
        {

        }

        private void btn_Export_Click(object sender, EventArgs e)
        {

        }

        private void dgv_RangeView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        } // Range Viwe

        private void btn_del_Click(object sender, EventArgs e)
        {

        }

        private void tb_From_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// lb_Category is owner-drawn, so this paints the background, the item text in black, and
        /// the focus rectangle for each row.
        /// </summary>
        private void lb_Category_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            e.Graphics.DrawString(lb_Category.Items[e.Index].ToString(), e.Font, System.Drawing.Brushes.Black, e.Bounds, System.Drawing.StringFormat.GenericDefault);
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Same owner drawing for lb_Parameters, so both lists share the 20-pixel rows set in the
        /// designer.
        /// </summary>
        private void lb_Parameters_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            e.Graphics.DrawString(lb_Parameters.Items[e.Index].ToString(), e.Font, System.Drawing.Brushes.Black, e.Bounds, System.Drawing.StringFormat.GenericDefault);
            e.DrawFocusRectangle();
        }

        private void lb_Category_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void label_Parameter_Click(object sender, EventArgs e)
        {

        }

        private void lb_Parameters_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void lb_ColorDesignation_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void lv_ColorDesignation_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void lb_ColorDesignation_SelectedValueChanged(object sender, EventArgs e)
        {

        }

        private void lv_ColorDesignation_Refresh(Color selCol)
        {
        }

        /// <summary>
        /// Escape sets Cancel and Enter sets OK; when the form is shown with ShowDialog, setting
        /// DialogResult closes it.
        /// </summary>
        private void ColorDesignationForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }
            else if (e.KeyCode == Keys.Return)
            {
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }
    }
    #endregion ColorDesignationForm
    #endregion Class
}
