using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace WELBENO.Utils
{
    public static partial class Util
    {
        /// <summary>Asks the user for a point; false when the pick is cancelled (Esc).</summary>
        public static bool PickPoint(UIDocument uidoc, string prompt, ref XYZ pt)
        {
            try
            {
                pt = uidoc.Selection.PickPoint(prompt);
                return true;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return false;
            }
        }

        /// <summary>
        /// A model line from start to end on a sketch plane parallel to plane through start
        /// (the plane itself when it holds the line). Call it inside an open transaction.
        /// </summary>
        public static ModelCurve NewModelLine(UIApplication uiapp, Plane plane, XYZ start, XYZ end)
        {
            Document doc = uiapp.ActiveUIDocument.Document;
            Plane pl = Plane.CreateByNormalAndOrigin(plane.Normal, start);
            SketchPlane sp = new FilteredElementCollector(doc).OfClass(typeof(SketchPlane)).Cast<SketchPlane>()
                .FirstOrDefault(s => s.GetPlane().Normal.CrossProduct(pl.Normal).IsZeroLength()
                    && System.Math.Abs((start - s.GetPlane().Origin).DotProduct(pl.Normal)) < 1e-9)
                ?? SketchPlane.Create(doc, pl);
            return doc.Create.NewModelCurve(Line.CreateBound(start, end), sp);
        }

        /// <summary>Deletes the elements still in the model, in a transaction of its own.</summary>
        public static void DeleteElement(Document doc, List<Element> elements)
        {
            using (Transaction tr = new Transaction(doc))
            {
                tr.Start("Delete");
                foreach (Element e in elements)
                    if (e != null && e.IsValidObject)
                        doc.Delete(e.Id);
                tr.Commit();
            }
        }
    }
}
