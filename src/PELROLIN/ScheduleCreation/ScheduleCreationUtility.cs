using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Revit.SDK.Samples.ScheduleCreation.CS
{
    /// <summary>Creates BOM schedules: one schedule view per category, with the chosen fields in order.</summary>
    public class ScheduleCreationUtility
    {
        public void CreateAndAddSchedules(UIDocument uiDocument, Dictionary<ElementId, List<SchedulableField>> categories)
        {
            Document document = uiDocument.Document;

            using (Transaction t = new Transaction(document, "Create Schedules"))
            {
                t.Start();
                foreach (KeyValuePair<ElementId, List<SchedulableField>> category in categories)
                {
                    ViewSchedule schedule = ViewSchedule.CreateSchedule(document, category.Key);
                    foreach (SchedulableField field in category.Value)
                        schedule.Definition.AddField(field);
                }
                t.Commit();
            }
        }
    }
}
