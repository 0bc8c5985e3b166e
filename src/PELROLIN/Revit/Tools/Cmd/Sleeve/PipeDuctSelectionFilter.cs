/*
 * Selection filter that admits only duct and pipe curve elements, matched by category id. Elements
 * with no category are refused.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using System.Resources;

namespace PELROLIN.Revit.Tools.Cmd.Sleeve
{
    public class PipeDuctSelectionFilter : ISelectionFilter
    {
        public bool AllowElement(Element element)
        {
            if (element.Category == null)
                return false;
            if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctCurves)
                return true;
            if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeCurves)
                return true;

            return false;        
        }

        /// <summary>
        /// Every reference is refused, so only whole-element picks judged by AllowElement can pass.
        /// </summary>
        public bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
    }
}
