/*
 * Revit external command with manual transaction and regeneration modes that opens a window held
 * by the add-in's application object for the active document. It first checks the WorkMain
 * instance, then the active document, then stores the UI handles in fields and passes the UI
 * document to the window before showing it. Any exception becomes the failure message Revit shows
 * to the user.
 */
using System;
using System.Windows;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;
using System.Windows.Forms;
using Autodesk;

using Autodesk.Revit.Creation;
using Autodesk.Revit.DB.Mechanical;

using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using System.Web;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using Application = Autodesk.Revit.ApplicationServices.Application;
using MessageBox = System.Windows.MessageBox;
using System.Net.Http;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
namespace PELROLIN
{
    [Autodesk.Revit.Attributes.TransactionAttribute(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.RegenerationAttribute(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    [Autodesk.Revit.Attributes.JournalingAttribute(Autodesk.Revit.Attributes.JournalingMode.UsingCommandData)]
    public class AvoidObstructionCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData,
            ref string message, ElementSet elements)
        {
            try
            {
                #region Preconditions
                // An invalid WorkMain instance ends the command as Succeeded, so the user sees no
                // error and no window opens.
                if(!Revit.Tools.WorkMain.GetInstance().IsValid)
                    return Result.Succeeded;
                if (commandData.Application.ActiveUIDocument.Document == null)
                {
                    // The text comes from a resource string; Revit displays message only because
                    // the result is Failed.
                    message = Revit.Tools.Properties.Resources.ActiveViewIsNull;
                    return Result.Failed;
                }



                #endregion Preconditions
                #region Creators
                uiapp = commandData.Application;
                uidoc = uiapp.ActiveUIDocument;
                app = uiapp.Application;
                doc = uidoc.Document;
                createDoc = uidoc.Document.Create;
                #endregion Creators
                // The window reference is read only after this call and is given the UI document
                // before the show call, so the show step runs after uidoc has been assigned.
                Revit.Tools.App.thisApp.OpenFormAvoidObstruction(uiapp);
                var form = Revit.Tools.App.thisApp.m_wfAvoidObstruction;
                form.uidoc = uidoc;
                Revit.Tools.App.thisApp.ShowFormAvoidObstruction(uiapp);

            }
            
            catch (Exception e)
            {
                // ToString includes the exception type and stack trace, not just its message.
                message = e.ToString();
                return Result.Failed;
            }
            return Result.Succeeded;
        }
        /// <summary>
        /// These handles are set only after both precondition checks pass, so they stay null when
        /// Execute returns early.
        /// </summary>
        UIApplication uiapp = null;
        UIDocument uidoc = null;
        Autodesk.Revit.ApplicationServices.Application app = null;
        Autodesk.Revit.DB.Document doc = null;
        Autodesk.Revit.Creation.Document createDoc = null;
    }
}
