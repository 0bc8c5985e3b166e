using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace WELBENO.Utils
{
    public static partial class Util
    {
        /// <summary>The duct's cross-section shape, read from its connectors.</summary>
        public static ConnectorProfileType GetShape(Duct duct)
        {
            return duct.ConnectorManager.Connectors.Cast<Connector>().Select(c => c.Shape).FirstOrDefault();
        }
    }
}
