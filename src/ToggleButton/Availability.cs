/*
 * Makes the toggle command available in every Revit context by always answering true.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ToggleButton
{
    public class Availability : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication a, CategorySet b)
        {
            return true;
        }
    }
}
