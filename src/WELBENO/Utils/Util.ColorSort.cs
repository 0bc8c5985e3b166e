using Autodesk.Revit.DB;

namespace WELBENO.Utils
{
    public static partial class Util
    {
        /// <summary>The parameter's value as text: the string itself, else the value as Revit shows it; "" for no parameter.</summary>
        public static string GetParameterValueAsString(Autodesk.Revit.DB.Parameter parameter)
        {
            if (parameter == null) return "";
            return (parameter.StorageType == StorageType.String ? parameter.AsString() : parameter.AsValueString()) ?? "";
        }
    }
}
