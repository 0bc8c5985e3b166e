using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PELROLIN.Revit.Tools.Cmd.ColorSort;

namespace PELROLIN
{
    /// <summary>
    /// 색상 지정: collects the active view's elements and categories, opens ColorSortForm, and after
    /// confirm gives each element of the chosen category in the active view the colour of its
    /// value (or of the range holding its value) as a graphics override in that view.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ColorSort : IExternalCommand
    {
        public static Document doc = null;
        public static List<Category> currentViewElementsCatList = new List<Category>();
        public static List<string> currentViewElementsCatName = new List<string>();

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            //권한 체크
            if (!PELROLIN.Revit.Tools.WorkMain.GetInstance().IsValid) return Result.Succeeded;

            UIDocument uidoc = commandData.Application.ActiveUIDocument;
            if (uidoc?.Document == null)
            {
                message = "현재 활성화된 뷰가 없습니다.";
                return Result.Failed;
            }
            doc = uidoc.Document;
            currentViewElementsCatList.Clear();
            currentViewElementsCatName.Clear();

            IList<Element> elementsInView = new FilteredElementCollector(doc, doc.ActiveView.Id).WhereElementIsNotElementType().ToElements();
            foreach (Element element in elementsInView.Where(x => x.Category != null))
            {
                currentViewElementsCatList.Add(element.Category);
                currentViewElementsCatName.Add(element.Category.Name);
            }
            currentViewElementsCatName = currentViewElementsCatName.Distinct().ToList();

            ColorSortForm form = new ColorSortForm();
            form.doc = doc;
            form.ShowDialog();
            if (!form.ConfirmOrCancle || form.selCat == null || form.selParam == null) return Result.Cancelled;

            using (Transaction t = new Transaction(doc, "색상 지정"))
            {
                t.Start();
                foreach (Element element in elementsInView.Where(x => x.Category != null && x.Category.Name == form.selCat))
                {
                    // The value as the form lists it (lengths in whole millimetres).
                    object value = form.GetParameterValue(element.LookupParameter(form.selParam));
                    if (value == null) continue;
                    System.Drawing.Color c = System.Drawing.Color.Empty;
                    if (form.ValueOrRange)
                        c = form.svList.FirstOrDefault(v => v.ValueToShow == value.ToString())?.SelCol ?? c;
                    else if (double.TryParse(value.ToString(), out double d))
                        c = form.scrList.FirstOrDefault(r => r.Down <= d && d <= r.Up)?.SelCol ?? c;
                    if (c.IsEmpty) continue;

                    Color color = new Color(c.R, c.G, c.B);
                    doc.ActiveView.SetElementOverrides(element.Id, new OverrideGraphicSettings()
                        .SetProjectionLineColor(color).SetSurfaceForegroundPatternColor(color).SetCutForegroundPatternColor(color));
                }
                t.Commit();
            }
            return Result.Succeeded;
        }
    }
}
