/*
 * Creates sleeve schedules in the active Revit document by passing its UI document straight to a
 * schedule utility, with no dialog first. The command does nothing unless the shared WorkMain
 * instance is valid, and it turns any exception into a Failed result whose message is the
 * exception text.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.Windows;
using System.Windows.Forms;
using PELROLIN.Revit.Tools;
using Revit.SDK.Samples.ScheduleCreation.CS;

namespace PELROLIN
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class SleeveTableCommand : IExternalCommand
    {

        #region IExternalCommand Members

        public Result Execute(
      ExternalCommandData commandData,
      ref string message,
      ElementSet elements)
        {
            try
            {
                // A failed validity check returns Succeeded, so Revit reports no error and no
                // schedule is made.
                if (!WorkMain.GetInstance().IsValid)
                {
                    return Result.Succeeded;
                }
                // Get the handle of current document.
                UIApplication uiapp = commandData.Application;
                UIDocument uidoc = uiapp.ActiveUIDocument;
                Document doc = uidoc.Document;

                // The utility gets only the UI document, so what it schedules is decided inside it
                // rather than by user input here.
                SleeveScheduleCreationUtility myScheduleCreationUtility = new SleeveScheduleCreationUtility();

                myScheduleCreationUtility.CreateAndAddSchedules(uidoc);

                return Result.Succeeded;
            }
            catch (Exception e)
            {
                message = e.Message;
                return Result.Failed;
            }
        }

        #endregion
    }
}
