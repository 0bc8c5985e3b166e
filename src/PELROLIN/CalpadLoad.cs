/*
 * Opens the calculation pad dialog as a Revit command and reports Succeeded however it closes, or
 * Failed with the exception text if anything throws.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PELROLIN.Revit.Tools.Cmd.Calculation_pad;
using System;
using System.Windows.Forms;

namespace PELROLIN
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CalpadLoad : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            try
            {
                Form_Calpad pad = new Form_Calpad();
                // The early return and the final return both give Succeeded, so the dialog result
                // does not change the outcome.
                if (pad.ShowDialog() != DialogResult.OK)
                    return Result.Succeeded;
                
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return Result.Failed;
            }
            return Result.Succeeded;
        }

    }
}
