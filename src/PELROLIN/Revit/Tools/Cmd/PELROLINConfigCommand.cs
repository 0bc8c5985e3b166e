/*
 * Implements a Revit external command that opens FormAuth modally and then adjusts the PELROLIN
 * ribbon. It reads IsValid from the WorkMain singleton before and after the dialog and walks the
 * tab's panels only when that flag flipped. Items are matched by Name: a fixed set stays enabled
 * in both license states, split button containers are always enabled, and every other item takes
 * the new validity.
 */
namespace PELROLIN.Revit.Tools.Cmd {
    using System;
    using System.Windows.Forms;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Mechanical;
    using Autodesk.Revit.DB.Plumbing;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Selection;
    using PELROLIN.Revit.Tools.AvoidObstruction;
    using PELROLIN.Revit.Tools.License;
    using PELROLIN.Revit.Tools.Properties;
    using PELROLIN.Revit.Tools.Utils;
    using WELBENO;
    using WELBENO.Utils;



    /// <summary>
    /// Shows the license dialog and, only when validity changed across it, re-enables or disables
    /// the buttons on the "PELROLIN" ribbon tab.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class PELROLINConfigCommand : IExternalCommand {
        private UIApplication uiapp = null;
        private UIDocument uidoc = null;
        private Autodesk.Revit.ApplicationServices.Application app = null;
        private Autodesk.Revit.Creation.Document doc = null;
        private Autodesk.Revit.Creation.Document createDoc = null;
        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {
            try {
                WorkMain main = WorkMain.GetInstance();
                // Captured before the dialog so the comparison below can tell whether FormAuth
                // changed validity.
                bool bBeforeValid = main.IsValid;

                FormAuth f = new FormAuth();
                f.ShowDialog();

                bool bAfterValid = main.IsValid;

                // True exactly when the two flags differ, for example false before and true after;
                // when nothing changed, the ribbon is left untouched.
                if ((!bBeforeValid && bAfterValid) || (bBeforeValid && !bAfterValid)) {

                    // Only panels of the PELROLIN tab are visited, since GetRibbonPanels with a
                    // tab name returns that tab's panels.
                    foreach (RibbonPanel ribbonPanel in commandData.Application.GetRibbonPanels("PELROLIN")) {
                        foreach (RibbonItem ribbonItem in ribbonPanel.GetItems()) {
                            RibbonItemType type = ribbonItem.ItemType;
                            SplitButton split = ribbonItem as SplitButton;
                            string text = ribbonItem.ItemText;
                            if (ribbonItem.ItemType == RibbonItemType.SplitButton) {
                                SplitButton sbtnSplit = ribbonItem as SplitButton;
                                // The split button container is always enabled, so its
                                // always-available members stay reachable while its other members
                                // are disabled.
                                sbtnSplit.Enabled = true;
                                foreach (PushButton obj in sbtnSplit.GetItems()) {
                                    // Members are matched by Name, not by the displayed ItemText.
                                    if (obj.Name == "높이")
                                        obj.Enabled = true;
                                    else if (obj.Name == "레벨연장")
                                        obj.Enabled = true;
                                    else {
                                        obj.Enabled = bAfterValid;
                                    }
                                }
                            }
                            else {
                                // These named items stay enabled in both states, including when
                                // the license becomes invalid; all other items take the new
                                // validity.
                                if (ribbonItem.Name == "계산")
                                    ribbonItem.Enabled = true;
                                else if (ribbonItem.Name == "가대")
                                    ribbonItem.Enabled = true;
                                else if (ribbonItem.Name == "높이")
                                    ribbonItem.Enabled = true;
                                else if (ribbonItem.Name == "신축")
                                    ribbonItem.Enabled = true;
                                else if (ribbonItem.Name == "레벨연장")
                                    ribbonItem.Enabled = true;
                                else if (ribbonItem.Name == "묶음")
                                    ribbonItem.Enabled = true;
                                else if (ribbonItem.Name == "인증")
                                    ribbonItem.Enabled = true;
                                else {
                                    ribbonItem.Enabled = bAfterValid;
                                }
                            }
                        }
                    }
                }

            }
            catch (System.Exception Ex1) {
                // The full exception text goes back to Revit through message, and Failed marks the
                // command as failed.
                message = Ex1.ToString();
                return Autodesk.Revit.UI.Result.Failed;
            }

            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
