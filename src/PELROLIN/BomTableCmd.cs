/*
 * Shows a bill-of-materials dialog for the active Revit document and, when the user confirms,
 * hands the dialog's category-to-field map to a schedule utility that creates the schedules.
 * Nothing runs unless the shared WorkMain instance reports itself valid, and any exception becomes
 * a Failed result carrying its text.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.Windows;
using System.Windows.Forms;
using PELROLIN.Revit.Tools;
using Revit.SDK.Samples.ScheduleCreation.CS;
using PELROLIN.Revit.Tools.Cmd.BomTable;

namespace PELROLIN
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class BomTableCmd : IExternalCommand
    {


        #region IExternalCommand Members

        public Result Execute(
      ExternalCommandData commandData,
      ref string message,
      ElementSet elements)
        {
            try
            {
                // When the validity check fails the command still returns Succeeded, so Revit
                // shows no error and no dialog opens.
                if (!WorkMain.GetInstance().IsValid)
                {
                    return Result.Succeeded;
                }
                // Get the handle of current document.
                UIApplication uiapp = commandData.Application;
                UIDocument uidoc = uiapp.ActiveUIDocument;
                Document doc = uidoc.Document;

                FormBom frmBom = new FormBom(uidoc);
                // Any dialog result other than OK skips schedule creation but still ends in
                // Succeeded.
                if (frmBom.ShowDialog() == DialogResult.OK)
                {
                    // build dictionary
                    Dictionary<ElementId, List<SchedulableField>> dictCats = frmBom.SchCategories;

                    // Create aNew ScheduleCreationUtility Object
                    ScheduleCreationUtility myScheduleCreationUtility = new ScheduleCreationUtility();
                    // Create Schedules
                    myScheduleCreationUtility.CreateAndAddSchedules(uidoc, dictCats);
                }

                return Result.Succeeded;
            }
            catch (Exception e)
            {
                // Revit shows the message text alongside the Failed result.
                message = e.Message;
                return Result.Failed;
            }
        }

        #endregion
    }
}
