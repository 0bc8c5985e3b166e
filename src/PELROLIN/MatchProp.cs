/*
 * Copies chosen parameter values from one picked element onto many other picked elements, all in
 * one Revit transaction. Execute picks the source and shows a form. It then takes the source
 * element and its parameter list from the WorkMain singleton and lets the user pick targets.
 * Transitions and levels are dropped, and each copied value is written to the target parameter
 * with the same group label and name. For fittings and accessories, the size values are also
 * passed to ChangePipeProperties and ChangeDuctProperties, which read the family part type and
 * write named radius, width or height parameters. The static helpers pick elements, list
 * connectors and test a family's part type.
 */
#region Namespaces
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELROLIN.Revit.Tools;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB.Structure;
using Parameter = Autodesk.Revit.DB.Parameter;
using StructuralType = Autodesk.Revit.DB.Structure.StructuralType;
using DialogResult = System.Windows.Forms.DialogResult;
using View = Autodesk.Revit.DB.View;
using Spreadsheet = Microsoft.Office.Interop.Excel.Application;
using WELBENO.Utils;
using PELROLIN.Revit.Tools.Cmd.MatchProp;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
#endregion

namespace PELROLIN
{
    /// <summary>
    /// Manual transaction mode means Revit opens no transaction for this command, so Execute has to
    /// start and commit its own before any parameter is written.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class MatchProp : IExternalCommand
    {
        /// <summary>
        /// These are filled at the start of Execute from commandData; the helper methods below take
        /// the document or UI document as arguments and do not read these fields.
        /// </summary>
        private UIApplication uiapp = null;
        private UIDocument uidoc = null;
        private Autodesk.Revit.ApplicationServices.Application app = null;
        private Document doc = null;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // When the WorkMain instance reports not valid, the command ends at once with
                // Succeeded and shows nothing.
                if (!PELROLIN.Revit.Tools.WorkMain.GetInstance().IsValid) return Autodesk.Revit.UI.Result.Succeeded;

                Element e = null;

                if (commandData.Application.ActiveUIDocument.Document == null)
                {
                    message = "현재 활성화된 뷰가 없습니다.";
                    return Result.Failed;
                }

                // step.1 파라미터를 복사할 엘리멘트
                uiapp = commandData.Application;
                uidoc = uiapp.ActiveUIDocument;
                app = uiapp.Application;
                doc = uidoc.Document;
                try
                {
                    //첫번째, 파라미터를 복사할 엘리멘트 선택
                    Reference reference = uidoc.Selection.PickObject(ObjectType.Element, "파라미터를 복사할 기준 패밀리 선택: ");
                    // The first pick cancelled by Esc throws and returns Cancelled; the form shown
                    // here lets the user pick which parameters to copy, and its Cancel ends the command.
                    if (reference == null) return Result.Succeeded;

                    // The picked reference is resolved to the element that the parameter form is
                    // built from.
                    e = doc.GetElement(reference.ElementId);
                    
                    //파라미터 리스트 리턴 FormSelectParameter1
                    if( e != null)
                    {
                        FormSelectParameter1 fsp1 = new FormSelectParameter1(e);
                        // Closing the form with anything but OK ends the command as Cancelled,
                        // before any target is picked.
                        if (fsp1.ShowDialog() != DialogResult.OK) return Result.Cancelled;
                    }
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                    return Result.Cancelled;
                }
                
                if(e != null) {FormSelectParameter1 fsp1 = new FormSelectParameter1(e);}
                
                //이전 선택했던 파라미터의 패밀리 유효성 확인
                if (e == null)
                {
                    MessageBox.Show("이 명령을 실행하기 전에 매개변수를 복사해야 합니다.");
                    return Result.Failed;
                }
                else
                {
                    // This validity test applies to the element picked above; the element used for
                    // the copy is read from WorkMain on the next lines.
                    if (!e.IsValidObject)
                    {
                        MessageBox.Show("복사한 파라미터의 소유자(패밀리요소)가 더이상 유효하지 않습니다.");
                        return Result.Failed;
                    }
                }

                // step.2 파라미터를 복사할 엘리멘트를 기존의 파라미터에 선택
                //WorkMain를 통해 복사한 element 불러오고
                WorkMain wrkMain = PELROLIN.Revit.Tools.WorkMain.GetInstance();
                // From here on, e is the element stored on WorkMain, not necessarily the one just
                // picked, and param_group holds the parameters whose values will be copied.
                e = wrkMain.CopiedParametersElement;

                //WorkMain를 통해 복사한 list<parameter> 불러오고
                List<Parameter> param_group = wrkMain.CopiedParameters;

                //두번째, 파라미터를 붙여넣을 엘리멘트 선택
                string description = "매개변수 값을 붙여넣을 패밀리 선택: ";
                // A null result ends the command with Succeeded; SelectMultipleElements returns
                // null for Esc and for any other exception during picking.
                List<Element> selectElements = SelectMultipleElements(uidoc, doc, description);
                List<Parameter> copyPrams = new List<Parameter>();
                //esc를 누르면 선택된게 없어서 반환된 값이 null
                if (selectElements == null) return Result.Succeeded;
                //복사할 파라미터
                copyPrams = GetCopyParameterList(new List<Element> { e });

                //선택요소의 패밀리 및 Symbol type 구하기 및 값변경하기
                List<Element> targetElements;//덕트 파이프 변경후 다시 선택하게 하기 위함
                targetElements = new List<Element>();
                foreach (Element item in selectElements)
                {
                    #region 레벨과 트랜지션 일때

                    // GetFamilyPartType only tests family instances through their first connector,
                    // so pipes, ducts and elements without connectors pass, while transition
                    // fittings and levels are skipped.
                    if (GetFamilyPartType(item, PartType.Transition) || item is Level)
                    {
                        continue;
                    }                    

                    #endregion

                    targetElements.Add(item);
                }
                
                using (Transaction transaction = new Transaction(doc))
                {
                    transaction.Start("update-parameter-value");
                    // Every target is handled inside the one transaction, so a single Commit at
                    // the end applies all changes together.
                    foreach (Element myElement in targetElements)
                    {
                        // 시공-241010 update-parameter-value에 대해 잘못 매치되는 값이 들어가지 않게.
                        // 그래서 graph model을 다시 설정해줌.
                        if (myElement == null) return Result.Succeeded;

                        doc.Regenerate();

                        // The source element is skipped so it is not rewritten from its own
                        // values.
                        if (myElement == e)
                        {
                            continue;
                        }

                        // The table is rebuilt for each target and maps "group label/parameter
                        // name" to that target's parameter.
                        Hashtable ht = new Hashtable();
                        FamilyInstance targetFamilyInst = null;
                        List<Parameter> fileParams = myElement.GetOrderedParameters().ToList();

                        #region 특수 요소의 속성 체크 (예: 파이프, 덕트는 서로 속성을 가질 수 없게 한다.)

                        //파이프에서 덕트 속성 체크
                        if (e is Pipe && myElement is Duct)
                        {
                            // Returning here skips Commit, so disposing the transaction at the end
                            // of the using block discards the changes already made to earlier
                            // targets in this run.
                            System.Windows.Forms.MessageBox.Show("파이프 특성을 덕트에 매치할 수 없습니다.", "오류");
                            return Result.Succeeded;
                        }
                        //덕트에서 파이프 속성 체크
                        if (e is Duct && myElement is Pipe)
                        {
                            System.Windows.Forms.MessageBox.Show("덕트 특성을 파이프에 매치할 수 없습니다.", "오류");
                            return Result.Succeeded;
                        }
                        //파이프, 덕트 및 부속류 중 트랜지션은 제외
                        if (myElement is Pipe || myElement is Duct || myElement.Category.Name.ToString() == "배관 부속류" || myElement.Category.Name.ToString() == "덕트 부속류")
                        {
                            // Pipes, ducts and the two fitting categories named in the literals
                            // are tested again for the Transition part type and skipped when they
                            // match.
                            if (WELBENO.Utils.Util.GetFamilyPartType(myElement, PartType.Transition))
                            {
                                continue;
                            }
                        }

                        #endregion

                        //속성 비우기
                        //정렬기준에서 실제 패밀리 속성에 정보가 있는지 체크
                        ht.Clear();
                        foreach (Parameter p in fileParams)
                        {
                            string pName = p.Definition.Name;
                            string pGroup = LabelUtils.GetLabelFor(p.Definition.ParameterGroup);
                            string key = pGroup + "/" + pName;

                            // Only the first parameter with a given key is kept, in
                            // GetOrderedParameters order. For example, two parameters both keyed
                            // "Dimensions/Length" leave only the earlier one in the table.
                            if (!ht.Contains(key))
                            {
                                ht.Add(key, p);
                            }
                        }

                        //선택한 속성 전체 list 돌면서 속성이랑 비교 후 같으면 set
                        foreach (Parameter cParam in param_group)
                        {
                            string copyGroup = LabelUtils.GetLabelFor(cParam.Definition.ParameterGroup);
                            string copyDefname = cParam.Definition.Name;
                            //선택한 속성에서 새롭게 만들어진 key
                            string key = copyGroup + "/" + copyDefname;
                            // Hashtable's indexer gives null for a missing key, so a copied
                            // parameter the target lacks is simply passed over.
                            object o = ht[key];
                            //선택한 속성이 file에 있는지 ex) 기본ID, 편집정보, 인스턴스 길이
                            if (o != null)
                            {
                                Parameter rParam = o as Parameter;
                                //읽기전용 속성과 그룹명에 ID가 있는 속성은 제외
                                if (!rParam.IsReadOnly && !copyGroup.Contains("ID"))
                                {
                                    // The value is read from the source parameter and written
                                    // through the shared utility, so the storage-type handling
                                    // lives in WELBENO.Utils.
                                    WELBENO.Utils.Util.SetParameterValue(rParam, WELBENO.Utils.Util.GetParameterValue(cParam));
                                }
                            }

                            #region 붙여넣기 속성이 pipe이고 element가 connector인 경우

                            //파이프에서 커넥터 속성 매치
                            if (e is Pipe || e is Duct || e is FamilyInstance)
                            {
                                // Both source and target must be a pipe, duct or family instance
                                // before the connector-based size copy is tried.
                                if (myElement is Pipe || myElement is Duct || myElement is FamilyInstance)
                                {
                                    List<Connector> connectors = new List<Connector>();
                                    connectors = WELBENO.Utils.Util.GetElementConnectors(myElement);

                                    // Only the three size names in the literals trigger the
                                    // fitting update; other copied parameters rely only on the
                                    // keyed match above.
                                    if (copyDefname == "지름" || copyDefname == "높이" || copyDefname == "폭")
                                    {
                                        if (myElement is FamilyInstance)
                                        {
                                            targetFamilyInst = myElement as FamilyInstance;
                                            foreach (Connector item in connectors)
                                            {
                                                // Both calls repeat once per connector with the same
                                                // arguments, so the result is the same as calling
                                                // them once. Each method acts only when the target's
                                                // category name matches its own literal.
                                                ChangePipeProperties(myElement, copyPrams, targetFamilyInst);
                                                ChangeDuctProperties(myElement, copyPrams, targetFamilyInst);
                                            }
                                        }
                                    }
                                }
                            }
                            #endregion
                        }
                    }

                    transaction.Commit();
                }
            }
            catch (Exception)
            {
                // Any exception ends with Failed and leaves message unset; the transaction, if
                // started and not committed, is rolled back when it is disposed.
                return Result.Failed;
            }
            return Result.Succeeded;
        }

        public static Element SelectSingleElement(UIDocument uidoc, string description)
        {
            // Internal views cannot host a pick, so a dialog names the view and null is returned;
            // Esc also gives null.
            if (uidoc.ActiveView.ViewType == ViewType.Internal)
            {
                string message = "현재 보기에서 요소를 선택할 수 없습니다.";
                TaskDialog.Show("Error", message + uidoc.ActiveView.Name);
                return null;
            }
            else
            {
                try
                {
                    Reference element = uidoc.Selection.PickObject(ObjectType.Element, description);
                    return uidoc.Document.GetElement(element);
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                    return null;
                }
            }
        }
        public static List<Element> SelectMultipleElements(UIDocument uidoc, Document doc, string description)
        {
            // Unlike SelectSingleElement, this shows the dialog but still continues to the
            // PickObjects prompt.
            if (uidoc.ActiveView.ViewType == ViewType.Internal)
            {
                string message = "현재 보기에서 요소를 선택할 수 없습니다,";
                TaskDialog.Show("Error", message + uidoc.ActiveView.Name);
            }

            List<Element> selectedElements = new List<Element>();
            try
            {
                IList<Reference> elements = new List<Reference>();
                // PickObjects returns after the user finishes the selection; each reference is
                // then resolved to its element, in pick order.
                elements = uidoc.Selection.PickObjects(ObjectType.Element, description);
                foreach (Reference item in elements)
                {
                    selectedElements.Add(doc.GetElement(item.ElementId));
                }
                return selectedElements;
            }
            catch
            {
                // Every exception, including Revit's cancel exception, is turned into null, and
                // the caller treats null as the end of the command.
                return null;
            }
        }
        
        /// <summary>
        /// The target is found by name with LookupParameter, which gives the first match. When
        /// isRadius is true, half the source value is written: a diameter of 0.5 in internal units
        /// becomes a radius of 0.25. Values stay in Revit's internal units, so no conversion is
        /// needed.
        /// </summary>
        public void SetParameterValue(Parameter copyParam, FamilyInstance targetFamily,string targeParameterName,bool isRadius)
        {
            //define the value you are looking for
            Parameter targetParam = targetFamily.LookupParameter(targeParameterName);

            //set the parameter value if it is found
            if (targetParam != null)
            {
                //check if paramater is radius or diameter
                if(isRadius)
                {
                    targetParam.Set(copyParam.AsDouble() / 2);
                }
                else
                {
                    targetParam.Set(copyParam.AsDouble());
                }
            }
        }

        public List<Parameter> GetCopyParameterList(List<Element> eList)
        {
            // The order of this list is what ChangeDuctProperties relies on when it reads
            // positions 0 and 1.
            List<Parameter> pa = new List<Parameter>();
            foreach (Element item in eList)
            {
                if (item is Pipe)
                {
                    //지름
                    Parameter diaByParam = item.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM);
                    // A pipe contributes only its diameter, added without a null check.
                    pa.Add(diaByParam);
                }
                else if (item is Duct)
                {
                    //직사각형 덕트
                    //폭,높이
                    Parameter widthParam = item.get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM);
                    Parameter heightParam = item.get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM);
                    //둥근덕트
                    //지름
                    Parameter diameterParam = item.get_Parameter(BuiltInParameter.RBS_CURVE_DIAMETER_PARAM);
                    
                    // For a duct, width, height and diameter are added in that order, each only
                    // when present. A duct that has width and height gives [width, height]; a duct
                    // that has only a diameter gives [diameter].
                    if (widthParam != null)
                    {
                        pa.Add(widthParam);
                    }
                    if (heightParam != null)
                    {
                        pa.Add(heightParam);
                    }
                    if (diameterParam != null)
                    {
                        pa.Add(diameterParam);
                    }
                }
            }
            // Elements that are neither pipes nor ducts add nothing, so a family-instance source
            // yields an empty list.
            return pa;
        }

        public static bool GetFamilyPartType(Element element, PartType partType)
        {
            // Only the first connector is examined, and an element with no connectors, or no
            // connector set, is never reported as the given part type.
            List<Connector> conList = GetElementConnectors(element);

            if (conList != null && conList.Count() > 0)
            {
                // 1. Select the first connector
                Connector connector = conList.First();

                // 2. Get elbow parameter type
                if (connector.Owner is FamilyInstance)
                {
                    FamilyInstance famInst = connector.Owner as FamilyInstance;
                    // The part type is a family-level built-in parameter read as an integer and
                    // compared with the PartType enum value. Connectors owned by pipes or ducts
                    // are not family instances, so they give false.
                    Parameter eParameter_partType = famInst.Symbol.Family.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE);
                    if ((int)partType == eParameter_partType.AsInteger()) return true;
                    else return false;
                }
                else return false;
            }
            else return false;
        }

        public static List<Connector> GetElementConnectors(Element elem)
        {
            List<Connector> con = new List<Connector>();

            ConnectorSet connectorSet = null;

            if (elem is Pipe)
                connectorSet = (elem as Pipe).ConnectorManager.Connectors;
            else if (elem is Duct)
                connectorSet = (elem as Duct).ConnectorManager.Connectors;
            else if (elem is FamilyInstance)
                connectorSet = (elem as FamilyInstance).MEPModel?.ConnectorManager?.Connectors;

            // Other element kinds, and family instances without an MEP model, have no connector set
            // and return null rather than an empty list.
            if (connectorSet == null)
                return null;

            // The ConnectorSet is copied into a List so callers can use Count and First on it.
            foreach (Connector item in connectorSet)
            {
                con.Add(item);
            }

            return con;
        }

        public void ChangePipeProperties(Element eTarget, List<Parameter> pa, FamilyInstance famInst)
        {
            // Only the pipe fitting category named in the literal is handled; all other targets
            // leave this method without changes.
            if (eTarget.Category.Name.ToString() == "배관 부속류")
            {
                foreach (Parameter item in pa)
                {
                    Parameter eParameter_partType = famInst.Symbol.Family.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE);
                    // The part type is read again for each entry in pa and matched by enum name.
                    // Elbow, tee, cross and wye all write half the copied value to the nominal
                    // radius parameter, and other part types are left unchanged.
                    PartType partType_code = (PartType)eParameter_partType.AsInteger();
                    switch (partType_code.ToString())
                    {
                        //엘보밴드
                        case "Elbow":
                            // Each entry overwrites the same parameter, so the last one in pa
                            // decides the result. With a pipe source that is the single diameter:
                            // a diameter of 0.5 sets a radius of 0.25.
                            SetParameterValue(item, famInst, "공칭 반지름", true);
                            break;
                        //분기밴드
                        case "Tee":
                            SetParameterValue(item, famInst, "공칭 반지름", true);
                            break;
                        //크로스밴드
                        case "Cross":
                            SetParameterValue(item, famInst, "공칭 반지름", true);
                            break;
                        //와이밴드
                        case "Wye":
                            SetParameterValue(item, famInst, "공칭 반지름", true);
                            break;
                            //end of switch
                    }
                }
            }
        }

        public void ChangeDuctProperties(Element eTarget, List<Parameter> pa, FamilyInstance famInst)
        {
            //덕트 부속
            if (eTarget.Category.Name.ToString() == "덕트 부속류")
            {
                // For duct fittings, the part type chooses which named size parameters are
                // written. Each parameter is written only if LookupParameter finds it on the
                // instance, and a cross is left unchanged.
                Parameter eParameter_partType = famInst.Symbol.Family.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE);
                PartType partType_code = (PartType)eParameter_partType.AsInteger();
                switch (partType_code.ToString())
                {
                    //엘보밴드
                    case "Elbow":
                        //직사각형
                        if (famInst.LookupParameter("덕트 높이") != null)
                        {
                            // Height comes from pa[1] and width from pa[0], matching the [width,
                            // height] order GetCopyParameterList builds for a duct that has both.
                            SetParameterValue(pa[1], famInst, "덕트 높이", false);
                        }
                        if (famInst.LookupParameter("덕트 폭") != null)
                        {
                            SetParameterValue(pa[0], famInst, "덕트 폭", false);
                        }
                        //둥근
                        if (famInst.LookupParameter("덕트 반지름") != null)
                        {
                            // For a round elbow, pa[0] is taken as the diameter and halved into
                            // the radius, which fits a source duct whose list holds only the
                            // diameter.
                            SetParameterValue(pa[0], famInst, "덕트 반지름", true);
                        }
                        break;
                    //분기밴드
                    case "Tee":
                        //직사각형
                        if (famInst.LookupParameter("덕트 높이") != null)
                        {
                            SetParameterValue(pa[1], famInst, "덕트 높이", false);
                        }
                        if (famInst.LookupParameter("덕트 폭") != null)
                        {
                            SetParameterValue(pa[0], famInst, "덕트 폭", false);
                        }
                        //둥근
                        if (famInst.LookupParameter("덕트 반지름 1") != null)
                        {
                            // A round tee writes the radius parameter named in the literal, again
                            // halving pa[0].
                            SetParameterValue(pa[0], famInst, "덕트 반지름 1", true);
                        }
                        break;
                    //크로스밴드
                    case "Cross":

                        break;
                    // Dampers receive only height and width, with no radius case.
                    case "Damper":
                        //직사각형
                        if (famInst.LookupParameter("덕트 높이") != null)
                        {
                            SetParameterValue(pa[1], famInst, "덕트 높이", false);
                        }
                        if (famInst.LookupParameter("덕트 폭") != null)
                        {
                            SetParameterValue(pa[0], famInst, "덕트 폭", false);
                        }
                        break;
                        //end of switch
                }
            }
            else if (eTarget.Category.Name.ToString() == "덕트 액세서리")
            {
                // Duct accessories ignore the part type and take height from pa[1] and width from
                // pa[0] whenever those parameters exist.
                if (famInst.LookupParameter("덕트 높이") != null)
                {
                    SetParameterValue(pa[1], famInst, "덕트 높이", false);
                }
                if (famInst.LookupParameter("덕트 폭") != null)
                {
                    SetParameterValue(pa[0], famInst, "덕트 폭", false);
                }
            }
        }
    }
    /// <summary>
    /// Plain holder that pairs a Pipe with two XYZ points and a double distance.
    /// </summary>
    class DimPipe
    {
        public Pipe Pipe { get; set; }
        public XYZ Pt { get; set; }
        public XYZ TagPt { get; set; }
        public double Distance { get; set; }
    }
}
