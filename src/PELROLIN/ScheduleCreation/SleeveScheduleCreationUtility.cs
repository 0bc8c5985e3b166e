using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Revit.SDK.Samples.ScheduleCreation.CS
{
    /// <summary>
    /// Creates the sleeve schedule: the generic models the sleeve command places, with the
    /// parameters it writes on them. Fields no sleeve in the model has are left out.
    /// </summary>
    public class SleeveScheduleCreationUtility
    {
        private static readonly string[] SleeveFields =
        {
            "Slv_Slv_Type", "Slv_Slv_Level", "Slv_Slv_InstallType", "Slv_Slv_Length", "Diameter", "Width", "Height",
        };

        public void CreateAndAddSchedules(UIDocument uiDocument)
        {
            Document document = uiDocument.Document;

            using (Transaction t = new Transaction(document, "Create Sleeve Schedules"))
            {
                t.Start();
                ViewSchedule schedule = ViewSchedule.CreateSchedule(document, new ElementId(BuiltInCategory.OST_GenericModel));
                schedule.Name = "슬리브 일람표";

                IList<SchedulableField> fields = schedule.Definition.GetSchedulableFields();
                foreach (string name in SleeveFields)
                {
                    SchedulableField field = fields.FirstOrDefault(f => f.GetName(document) == name);
                    if (field != null)
                        schedule.Definition.AddField(field);
                }
                t.Commit();
            }
        }
    }
}
