/*
 * Writes parameter values held in the shared WorkMain instance onto elements the user picks one
 * after another. The source element and its copied parameter list are read from WorkMain. If no
 * source element is held, or it is no longer valid, the command stops with a message box. Each
 * pick gets its own transaction: target parameters are indexed by group label and name, and copied
 * values are written to the matching writable ones. That transaction is committed before the next
 * pick. The loop ends when SelectSingleElement returns null.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using WELBENO.Utils;

namespace PELROLIN.Revit.Tools.Cmd.Parameter
{
    using Parameter = Autodesk.Revit.DB.Parameter;

    // 패밀리 매개변수 붙여넣기 (ver 21-06-24)
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)] 
    [Journaling(JournalingMode.UsingCommandData)]
    public class PasteParameterCommand : IExternalCommand
    {
        private UIApplication uiapp = null;
        private UIDocument uidoc = null;
        private Autodesk.Revit.DB.Document doc = null;
        private Autodesk.Revit.ApplicationServices.Application app = null;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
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
           
            uiapp = commandData.Application;
            uidoc = uiapp.ActiveUIDocument;
            app = uiapp.Application;
            doc = uidoc.Document;

            WorkMain main = WorkMain.GetInstance();
            // Both the element and the parameter list come from WorkMain, so they must already be
            // stored there when this command runs.
            sourceElement = main.CopiedParametersElement;
            try
            {
                if (sourceElement == null)
                {
                    MessageBox.Show("이 명령을 실행하기 전에 매개변수를 복사해야 합니다.");

                    return Autodesk.Revit.UI.Result.Failed;
                }
                // IsValidObject is false when the source element has been deleted or its document
                // closed since the copy.
                if (!sourceElement.IsValidObject)
                {
                    MessageBox.Show("복사한 파라미터의 소유자(패밀리요소)가 더이상 유효하지 않습니다.");
                    return Autodesk.Revit.UI.Result.Failed;
                }
                var copiedParams = main.CopiedParameters;

                string prompt = "매개변수 값을 붙여넣을 패밀리를 선택하십시오.";
                Element destElement = null;
                // Picking repeats until the user cancels or the active view is internal. Each
                // accepted pick is committed on its own, so earlier pastes stay even if a later
                // one throws.
                while ((destElement = SelectSingleElement(uidoc, prompt)) != null)
                {
                    if (destElement == null)
                        return Autodesk.Revit.UI.Result.Succeeded;

                    // Picking the source element itself writes nothing and simply asks for the
                    // next element.
                    if (destElement == sourceElement)
                        continue;

                    using (Transaction transaction = new Transaction(doc))
                    {
                        transaction.Start("update-parameter-value");
                        Hashtable dicParam = new Hashtable();
                        var destParams = destElement.GetOrderedParameters().ToList();
                        dicParam.Clear();
                        foreach (var destParam in destParams)
                        {
                        var groupLabel = LabelUtils.GetLabelFor(destParam.Definition.ParameterGroup);
                        // Keys join the group label and the name, e.g. "Dimensions/Width", so
                        // same-named parameters in different groups stay apart. When two
                        // parameters share a key, only the first in GetOrderedParameters order is
                        // kept.
                        var key = $"{groupLabel}/{destParam.Definition.Name}";
                            if (!dicParam.Contains(key))
                            {
                                dicParam.Add(key, destParam);
                            }
                        }
                        foreach (var copiedParam in copiedParams)
                        {

                            var copiedGroupLabel = LabelUtils.GetLabelFor(copiedParam.Definition.ParameterGroup);
                            var copiedKey = $"{copiedGroupLabel}/{copiedParam.Definition.Name}";
                            // The Hashtable indexer yields null for a missing key, so copied
                            // parameters with no match on the target element are skipped.
                            object found = dicParam[copiedKey];
                            if (found != null)
                            {
                                var targetParam = found as Parameter;
                                // Read-only target parameters are left unchanged, while the value
                                // of every writable match is read from the copied parameter and
                                // set on the target.
                                if (!targetParam.IsReadOnly)
                                {
                                    Util.SetParameterValue(targetParam, Util.GetParameterValue(copiedParam));
                                }
                            }
                        }

                        transaction.Commit();
                    }

                }
            }
            catch (Exception ex)
            {
                // An exception inside the loop leaves the current transaction uncommitted, and the
                // command ends as Failed with the full exception text.
                message = ex.ToString();
                return Autodesk.Revit.UI.Result.Failed;
            }

            return Autodesk.Revit.UI.Result.Succeeded;
        }
        /// <summary>
        /// Returns the picked element, or null in two cases: the active view is internal (an error
        /// dialog naming the view is shown first), or the user cancels. A null return is what ends
        /// the paste loop.
        /// </summary>
        public static Element SelectSingleElement(UIDocument uidoc, string description)
        {
            if (ViewType.Internal == uidoc.ActiveView.ViewType)
            {
                var str = "현재 보기에서 요소를 선택할 수 없습니다.";
                TaskDialog.Show("Error", str + uidoc.ActiveView.Name);
                return null;
            }
            try
            {
                var reference =  uidoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, description);
                return uidoc.Document.GetElement(reference);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return null;
            }
        }      
    }
}
