/*
 * Lets the user pick one element in the active document and opens a modal parameter selection
 * dialog for it. The command first checks the shared WorkMain instance. If that instance is not
 * valid, the command ends at once, reports success and does nothing. Cancelling the pick gives
 * Cancelled. Any other exception gives Failed, with the exception text as the message.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI.Selection;

namespace PELROLIN.Revit.Tools.Cmd.Parameter
{
    // 패밀리 매개변수 복사 (ver 21-06-24)
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class CopyParameterCommand : IExternalCommand
    {
        private UIApplication uiapp = null;
        private UIDocument uidoc = null;
        private Autodesk.Revit.DB.Document doc = null;
        private Autodesk.Revit.ApplicationServices.Application app = null;

        List<Element> selectedElement = null;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {

            try 
            { 
                // An invalid WorkMain ends the command as Succeeded, so Revit shows no error and
                // no pick is requested.
                if (!WorkMain.GetInstance().IsValid)
	            {
		            return Result.Succeeded;
	            }
                Element sourceElement = null;
                if (commandData.Application.ActiveUIDocument.Document == null)
                {
                    message = "현재 활성화된 뷰가 없습니다.";
                    return Autodesk.Revit.UI.Result.Failed;
                }

                // These fields are refilled from commandData on every run, after the document
                // check and before any selection.
                uiapp = commandData.Application;
                uidoc = uiapp.ActiveUIDocument;
                app = uiapp.Application;
                doc = uidoc.Document;

                try
                {
                    // PickObject throws OperationCanceledException when the user presses Escape,
                    // and the inner catch maps that to Result.Cancelled rather than Failed.
                    var pickedRef = uidoc.Selection.PickObject(ObjectType.Element, "파라미터를 복사할 기준 패밀리 선택.");

                    if (pickedRef == null)
                        return Result.Failed;

                    sourceElement = doc.GetElement(pickedRef.ElementId);

                    if (sourceElement != null)
                    {
                        // ShowDialog blocks until the dialog closes, so the command returns only
                        // after the user has finished with the picked element's parameters.
                        FormSelectParameter fm = new FormSelectParameter(sourceElement);
                        fm.ShowDialog();
                    }
                
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                    return Result.Cancelled;
                }

                if (sourceElement != null)
                {
                    FormSelectParameter fm = new FormSelectParameter(sourceElement);
                }

            }
            catch (Exception ex)
            {
                message = ex.ToString();
                return Autodesk.Revit.UI.Result.Failed;
            }			

            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
