using Autodesk.Revit.DB;

namespace WELBENO.Utils
{
    public static partial class Util
    {
        /// <summary>The definition of the element's parameter of that name; null when the element is null or has none.</summary>
        public static Definition GetDefinition(Element element, string parameterName)
        {
            return element?.LookupParameter(parameterName)?.Definition;
        }
    }
}
