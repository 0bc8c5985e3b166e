/*
 * Opens the settings dialog as a Revit command when the shared WorkMain instance is valid,
 * returning Cancelled only if the user cancels.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PELROLIN.Revit.Tools;

namespace PELROLIN
{
    [Transaction(TransactionMode.Manual)]
    public class settings : IExternalCommand
    {
        #region IExternalCommand Members
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                if (!WorkMain.GetInstance().IsValid)
                {
                    return Result.Succeeded;
                }
                Form_settings frm = new Form_settings();
                // Every other dialog result falls through to Succeeded.
                if (frm.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                    return Autodesk.Revit.UI.Result.Cancelled;
            }
            catch (System.Exception)
            {
            }

            return Result.Succeeded;
        }



        #endregion
    }
}
