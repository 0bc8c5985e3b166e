// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): the names of built-in categories and parameters as the model's Revit shows them in its language (model file "names").
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        /// <summary>Shown name by built-in category or parameter, e.g. "OST_DuctFitting": "덕트 부속류", "RBS_CURVE_WIDTH_PARAM": "폭".</summary>
        internal readonly Dictionary<string, string> DisplayNames = new Dictionary<string, string>();

        internal void SetDisplayNames(JObject names)
        {
            foreach (var p in names.Properties())
            {
                DisplayNames[p.Name] = (string)p.Value;
                if (Enum.TryParse(p.Name, out BuiltInCategory bic) && bic != BuiltInCategory.INVALID)
                    Settings.Categories.get_Item(bic).Name = (string)p.Value;
            }
        }

        /// <summary>Gives the element's built-in parameters the names this model shows.</summary>
        internal void ApplyDisplayNames(Element e)
        {
            foreach (var p in e._parameters)
                if (p.Definition is InternalDefinition d && d.BuiltInParameter != BuiltInParameter.INVALID
                    && DisplayNames.TryGetValue(d.BuiltInParameter.ToString(), out var name))
                    d.Name = name;
        }
    }
}
