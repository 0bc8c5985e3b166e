// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): a view's element graphics overrides as the model file shows them.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    public partial class View
    {
        /// <summary>The overridden colours by element id ("r,g,b"), or null when the view has none.</summary>
        internal JObject OverridesJson()
        {
            if (_overrides.Count == 0) return null;
            string C(Color c) => c.Red + "," + c.Green + "," + c.Blue;
            return new JObject(_overrides.OrderBy(kv => kv.Key.IntegerValue).Select(kv => new JProperty(kv.Key.IntegerValue.ToString(), new JObject
            {
                ["projectionLineColor"] = C(kv.Value.ProjectionLineColor),
                ["surfaceForegroundPatternColor"] = C(kv.Value.SurfaceForegroundPatternColor),
                ["cutForegroundPatternColor"] = C(kv.Value.CutForegroundPatternColor),
            })));
        }
    }
}
