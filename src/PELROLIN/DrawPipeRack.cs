/*
 * Places pipe rack supports under Revit pipes the user selects. After the selection and a settings
 * dialog, it finds the level and floor the rack stands on, either from a named level or from the
 * nearest floor below the pipes, and then loads the channel support, U-bolt and guide shoe
 * families. A pick loop then asks for a position on a pipe each time. For each pick it places one
 * rack plus a shoe or U-bolt per pipe inside its own transaction, and hands the new instances to
 * FamilyOption for sizing. FamilyOption works out width, host offset and leg heights from the pipe
 * with the largest insulated size and the pipe with the lowest offset, which getMaxPipe and
 * getMinOffsetPipe pick out. The doc field and m_MarginWidth are set in Execute and read by the
 * helpers, so the helpers depend on Execute having run first.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using WELBENO.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace PELROLIN
{
    /// <summary>
    /// Manual mode lets the command open its own transactions: one in LoadFamilys for each family
    /// and one for each placed rack.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class DrawPipeRack : IExternalCommand
    {
        UIApplication uiapp;
        UIDocument uidoc;
        /// <summary>
        /// Set once in Execute and used by every helper below, including LoadFamilys, getMaxPipe
        /// and FamilyOption.
        /// </summary>
        Document doc;
        Autodesk.Revit.Creation.Application creApp;
        Autodesk.Revit.Creation.Document creDoc;
        /// <summary>
        /// Margin in millimetres taken from the dialog; FamilyOption converts it to feet and adds
        /// it to the rack's Support_Width.
        /// </summary>
        public double m_MarginWidth = 0.0;
        /// <summary>
        /// Returns Cancelled for an empty selection, a cancelled dialog, a model without floors in
        /// floor mode, or pipes too close to the chosen level. Returns Failed, with the exception
        /// text in message, for any other exception. Returns Succeeded once the user ends the
        /// placement loop, and racks committed before that stay in the model.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            uiapp = commandData.Application;
            uidoc = uiapp.ActiveUIDocument;
            Autodesk.Revit.ApplicationServices.Application app = uiapp.Application;
            doc = uidoc.Document;

            creApp = uiapp.Application.Create;
            creDoc = doc.Create;

            View docView = doc.ActiveView;

            Level SelectLevel = null;
            int BoltType = 0;
            // pipeInfo1 and pipeInfo2 live across every click of the placement loop. With a single
            // selected pipe only pipeInfo1 is filled, so pipeInfo2.pipe stays null and the
            // single-pipe branch is taken at placement and in FamilyOption.
            PipeInfo pipeInfo1 = new PipeInfo();
            PipeInfo pipeInfo2 = new PipeInfo();

            try
            {
                // Cancelling this first pick throws OperationCanceledException, which ends the
                // command as Succeeded without placing anything.
                IList<Reference> pickObjs = commandData.Application.ActiveUIDocument.Selection.PickObjects(Autodesk.Revit.UI.Selection.ObjectType.Element, new PipeSelectionFilter(), "가대 설치할 배관 선택 : ");
                if (pickObjs.Count == 0)
                {
                    System.Windows.Forms.MessageBox.Show("선택한 파이프가 없습니다.", "오류");
                    return Result.Cancelled;
                }

                List<Pipe> pickPipeLst = new List<Pipe>();
                foreach (Reference r in pickObjs)
                {
                    // The selection filter admits only pipe-curve elements, so each reference is
                    // expected to resolve to a Pipe.
                    pickPipeLst.Add(doc.GetElement(r) as Pipe);
                }

                // maxDiaPipe is the pipe with the largest diameter plus twice its insulation.
                // minOffPipe is null whenever all pipes share one level offset, which includes a
                // single-pipe selection.
                Pipe maxDiaPipe = getMaxPipe(pickPipeLst);
                Pipe minOffPipe = getMinOffsetPipe(pickPipeLst);

                // The dialog receives the command data and both chosen pipes, and minOffPipe may
                // be null when it does.
                Form_PipeRack frm = new Form_PipeRack();
                frm.revit = commandData;
                frm.MaxDiaPipe = maxDiaPipe;
                frm.MinOffPipe = minOffPipe;
                frm.ShowDialog();

                if (frm.DialogResult == System.Windows.Forms.DialogResult.Cancel)
                    return Result.Cancelled;

                m_MarginWidth = frm.m_MarginDist;

                double floorHeight = 0.0;
                double selLvl_Height = 0.0;
                // PipeRack 레벨 설정
                string preInstallBase = Reg.getReg("PipeRackInstallBase");

                // The stored base name decides the mode. If it equals the Level enum name, the
                // rack stands on the level chosen in the dialog; any other value means the floor
                // is found geometrically below the pipes.
                bool IsInstallBase = (preInstallBase.CompareTo(EnumPipeRackInstallBase.Level.ToString()) == 0);
                if (IsInstallBase)
                {
                    FilteredElementCollector cl = new FilteredElementCollector(doc);
                    ICollection<Element> levelElems = cl.OfClass(typeof(Level)).ToElements();
                    // The loop does not stop at a match, so if several levels carry the chosen
                    // name, the last one in collector order is kept.
                    foreach (Element lvlElem in levelElems)
                    {
                        Level lvl = lvlElem as Level;
                        if (lvl.Name == frm.m_LvlSet)
                            SelectLevel = lvl;
                    }

                    FilteredElementCollector collecter = new FilteredElementCollector(doc);
                    ICollection<ElementId> floorIds = collecter.OfClass(typeof(Floor)).ToElementIds();

                    // Only the first floor hosted on the chosen level supplies its height offset
                    // above the level and the level elevation. With no such floor, both values
                    // stay 0.
                    foreach (ElementId eleId in floorIds)
                    {
                        Floor flr = doc.GetElement(eleId) as Floor;
                        if (flr.LevelId == SelectLevel.Id)
                        {
                            Parameter depth_Floor = flr.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM);
                            floorHeight = depth_Floor.AsDouble();
                            selLvl_Height = SelectLevel.Elevation;
                            break;
                        }
                    }
                }
                else
                {
                    Autodesk.Revit.DB.Element sel = null;
                    double diff = Double.MaxValue;
                    // diff and sel are declared outside the pipe loop, so a later pipe replaces
                    // sel only with a floor closer than any found so far. Example: floor gaps of
                    // 1.0 ft under the first pipe and 2.0 ft under the second leave the first
                    // pipe's floor selected.
                    foreach (Pipe pi in pickPipeLst)
                    {
                        BoundingBoxXYZ pipeObb = pi.get_BoundingBox(null);
                        FilteredElementCollector structCl = new FilteredElementCollector(doc);
                        IList<Element> structs = structCl.OfCategory(BuiltInCategory.OST_Floors).WhereElementIsNotElementType().ToList();
                        if (structs.Count <= 0)
                        {
                            System.Windows.Forms.MessageBox.Show("가대를 설치 할 구조체 (바닥)이 존재하지 않습니다.", "오류");
                            return Result.Cancelled;
                        }
                        foreach (Element st in structs)
                        {
                            BoundingBoxXYZ stObb = st.get_BoundingBox(null);
                            // Picks the floor under each pipe in plan whose top lies closest
                            // below the bottom of the pipe's bounding box. Floors above or touching
                            // the pipe are skipped. Because of the loop, the last pipe's result
                            // wins. If no floor lies below, sel stays null.
                            double vDiff = pipeObb.Min.Z - stObb.Max.Z;
                            if (vDiff > 0 && stObb.Min.X <= pipeObb.Max.X && pipeObb.Min.X <= stObb.Max.X && stObb.Min.Y <= pipeObb.Max.Y && pipeObb.Min.Y <= stObb.Max.Y)
                            {
                                if (vDiff < diff)
                                {
                                    diff = vDiff;
                                    sel = st;
                                }
                            }
                        }
                        // floorHeight is the chosen floor's height offset above its own level, and
                        // that level becomes SelectLevel for the height formulas in FamilyOption.
                        Parameter depth_Floor = sel.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM);
                        floorHeight = depth_Floor.AsDouble();
                        ElementId idLevel = sel.LevelId;

                        Level lv = (doc.GetElement(idLevel) as Level);
                        SelectLevel = lv;
                        selLvl_Height = lv.Elevation;
                    }
                }

                // Support type from the dialog: 0 places guide shoes, 1 places U-bolts, and any
                // other value places neither.
                BoltType = frm.m_SupportType;

                // The clearance checks run only in level mode; in floor mode no minimum gap is
                // checked here.
                if (IsInstallBase == true)
                {
                    foreach (Pipe pi in pickPipeLst)
                    {
                        // A pipe's centre elevation is its reference level elevation plus its
                        // level offset. A rack level above that point is rejected.
                        if (SelectLevel.Elevation > pi.ReferenceLevel.Elevation + pi.LevelOffset)
                        {
                            System.Windows.Forms.MessageBox.Show("배치 레벨과 파이프 간격이 좁습니다.", "오류");
                            return Result.Cancelled;
                        }

                        // When the dialog's current level matches the chosen level, or is
                        // "Unknown", the pipe's own offset is the gap to the rack level and must
                        // be at least 200 mm. Example: an offset of 150 mm is about 0.49 ft, below
                        // the 0.66 ft limit, so the command cancels.
                        if ((frm.m_LvlCurrent != "Unknown" && frm.m_LvlCurrent == frm.m_LvlSet) ||
                            frm.m_LvlCurrent == "Unknown")
                        {
                            if (pi.LevelOffset < Unit.MMToFeet(200.0))
                            {
                                System.Windows.Forms.MessageBox.Show("배치 레벨과 파이프 간격이 좁습니다.", "오류");
                                return Result.Cancelled;
                            }
                        }
                    }
                }

                // LoadFamilys returns null when LoadFamily reports false. The symbol is then
                // looked up by family name among the symbols already in the document.
                FamilySymbol pipeRack = LoadFamilys("Chanel_Support_lower.rfa", null);
                if (pipeRack == null) pipeRack = getNameByFamily("Chanel_Support_lower");

                FamilySymbol Bolt = LoadFamilys("U_bolt.rfa", null);
                if (Bolt == null) Bolt = getNameByFamily("U_bolt");

                FamilySymbol GuideShoe = LoadFamilys("Guide_Shoe.rfa", null);
                if (GuideShoe == null) GuideShoe = getNameByFamily("Guide_Shoe");

                // The user can place racks one after another. Each click commits its own
                // transaction, and cancelling the pick throws an exception, which the catch for it
                // turns into Succeeded.
                while (true)
                {
                    // GlobalPoint is the point on the picked pipe where the user clicked, and it
                    // is then projected onto the pipe axes.
                    Reference pickObj = commandData.Application.ActiveUIDocument.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, new PipeSelectionFilter(), "가대 위치 지정 : ");
                    XYZ pickPt = pickObj.GlobalPoint;


                    // Rebuilt on every click; each entry later receives its placed shoe or bolt in
                    // its family field, which FamilyOption sizes.
                    List<PipeInfo> sidePipeLst = new List<PipeInfo>();

                    // With one selected pipe, the click is projected onto the picked pipe's line
                    // and keeps its real Z. getSidePipe, used for several pipes, flattens its
                    // points to Z = 0 instead.
                    if (pickPipeLst.Count == 1)
                    {
                        pipeInfo1.pipe = doc.GetElement(pickObj) as Pipe;
                        Line crvLine = (pipeInfo1.pipe.Location as LocationCurve).Curve as Line;
                        IntersectionResult result = crvLine.Project(pickPt);
                        pipeInfo1.InterPt = result.XYZPoint;
                        sidePipeLst.Add(pipeInfo1);
                    }
                    else
                    {
                        sidePipeLst = this.getSidePipe(pickPipeLst, pickPt, ref pipeInfo1, ref pipeInfo2);
                    }

                    // Without a rack symbol, the loop ends after one pick and the command returns
                    // Succeeded with nothing placed.
                    if (pipeRack != null)
                    {
                        using (Transaction tr = new Transaction(doc))
                        {
                            tr.Start("symbol");

                            // Revit requires a symbol to be active before instances of it can be
                            // created, so each of the three is activated inside the transaction.
                            if (pipeRack.IsActive == false)
                                pipeRack.Activate();

                            if (Bolt.IsActive == false)
                                Bolt.Activate();

                            if (GuideShoe.IsActive == false)
                                GuideShoe.Activate();

                            // Both directions come from the first selected pipe, whichever pipe is
                            // clicked. The rack takes the rotated direction as its reference
                            // direction, while shoes and bolts follow the pipe direction itself.
                            Pipe p = doc.GetElement(pickObjs.First()) as Pipe;
                            XYZ ptStart = null;
                            XYZ ptEnd = null;
                            Util.GetStartEndPoint(p, ref ptStart, ref ptEnd);
                            XYZ dirPipe = (ptEnd - ptStart).Normalize();
                            XYZ dirPipe1 = Util.RotateVector(dirPipe, Util.DTR(90));
                            FamilyInstance Pre_Rack = null;
                            FamilyInstance Suf = null;
                            List<FamilyInstance> boltLst = new List<FamilyInstance>();
                            if (pipeInfo2.pipe == null)
                            {
                                XYZ tPt = new XYZ(0, 0, 0);
                                // The rack is hosted on the clicked pipe at the projected point.
                                // BoltType 0 adds a guide shoe, 1 adds a U-bolt, and any other
                                // value adds neither.
                                Pre_Rack = doc.Create.NewFamilyInstance(pipeInfo1.InterPt, pipeRack, dirPipe1, doc.GetElement(pickObj), StructuralType.NonStructural);

                                if (BoltType == 0)
                                {
                                    Suf = doc.Create.NewFamilyInstance(pipeInfo1.InterPt, GuideShoe, dirPipe, doc.GetElement(pickObj), StructuralType.NonStructural);
                                    sidePipeLst.First<PipeInfo>().family = Suf;
                                }
                                else if (BoltType == 1)
                                {
                                    Suf = doc.Create.NewFamilyInstance(pipeInfo1.InterPt, Bolt, dirPipe, doc.GetElement(pickObj), StructuralType.NonStructural);
                                    sidePipeLst.First<PipeInfo>().family = Suf;
                                }
                            }
                            else
                            {
                                // With several pipes, the rack goes to the point Util.Polar
                                // returns for the two side points and half their distance, and
                                // each pipe in the list gets its own shoe or bolt.
                                XYZ t = Util.Polar(pipeInfo1.InterPt, pipeInfo1.InterPt, pipeInfo2.InterPt, pipeInfo1.InterPt.DistanceTo(pipeInfo2.InterPt) / 2);
                                Pre_Rack = doc.Create.NewFamilyInstance(t, pipeRack, dirPipe1, doc.GetElement(pickObj), StructuralType.NonStructural);
                                foreach (PipeInfo pi in sidePipeLst)
                                {
                                    // X and Y come from the flattened projection and Z from the
                                    // pipe's centre elevation. Example: a reference level at 10 ft
                                    // and an offset of 3 ft give Z = 13 ft.
                                    XYZ suf_Pt = new XYZ(pi.InterPt.X, pi.InterPt.Y, pi.pipe.ReferenceLevel.Elevation + pi.pipe.LevelOffset);
                                    if (BoltType == 0)
                                    {
                                        Suf = doc.Create.NewFamilyInstance(suf_Pt, GuideShoe, dirPipe, doc.GetElement(pickObj), StructuralType.NonStructural);
                                        pi.family = Suf;
                                        // Regenerating first makes the shoe's connector report its
                                        // placed position. The shoe is then moved so that its
                                        // first connector lands on the pipe centre point. Only
                                        // guide shoes in the multi-pipe case get this move.
                                        doc.Regenerate();
                                        List<Connector> Suf_Connectors = Util.GetElementConnectors(Suf);
                                        Connector Suf_Connector = Suf_Connectors.First();
                                        doc.Regenerate();
                                        XYZ move = suf_Pt - Suf_Connector.Origin;
                                        ElementTransformUtils.MoveElement(doc, Suf.Id, move);
                                    }
                                    else if (BoltType == 1)
                                    {
                                        Suf = doc.Create.NewFamilyInstance(suf_Pt, Bolt, dirPipe, doc.GetElement(pickObj), StructuralType.NonStructural);
                                        pi.family = Suf;
                                    }
                                }
                            }
                            // Regenerate so FamilyOption reads the parameters of the instances as
                            // just created.
                            doc.Regenerate();

                            FamilyOption(Pre_Rack, sidePipeLst, pipeInfo1, pipeInfo2,
                                pickPipeLst, SelectLevel, BoltType, floorHeight, selLvl_Height);

                            tr.Commit();
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {

            }
            catch (Exception ex)
            {
                message = ex.Message;
                return Result.Failed;
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Sizes the rack and its shoes or bolts inside the caller's open transaction, in Revit's
        /// internal feet. When the pipes differ in offset, the heights are anchored at the lowest
        /// pipe's outer radius and insulation; when they share one offset, they are anchored at the
        /// largest insulated pipe.
        /// </summary>
        private void FamilyOption(FamilyInstance Rack, List<PipeInfo> pipeInfoLst,
            PipeInfo pipeInfo1, PipeInfo pipeInfo2,
            List<Pipe> pipeLst, Level SelectLevel, int BoltType, double flr_Height, double selLvl_Height)
        {
            Definition definition = null;
            double nPipeDiameter = 0;
            double nPipeInsulThick = 0;
            // nPipeDiameter is the outer diameter of the largest insulated pipe, and it stays 0
            // when that parameter is missing.
            Pipe maxPipe = this.getMaxPipe(pipeLst);
            Parameter diameterParam = maxPipe.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
            if (diameterParam != null)
                nPipeDiameter = diameterParam.AsDouble();

            Pipe minPipe = this.getMinOffsetPipe(pipeLst);
            double dMinPipeOuterDia = 0;
            double dMinPipeInsul = 0;
            if (minPipe != null)
            {
                // dMinPipeInsul holds the insulation thickness of the lowest pipe, and
                // dMinPipeOuterDia holds that pipe's outer diameter. nPipeInsulThick stays zero
                // whenever minPipe is not null.
                dMinPipeInsul = Util.GetPipeInsulationThickness(doc, minPipe);
                Parameter diameterParam2 = minPipe.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
                if (diameterParam2 != null)
                    dMinPipeOuterDia = diameterParam2.AsDouble();
            }
            else
                nPipeInsulThick = Util.GetPipeInsulationThickness(doc, maxPipe);


            if (Rack != null)
            {
                // First_Chanel is set to 1 only when the rack family defines it. Every family
                // parameter below is likewise skipped silently when absent.
                definition = GetDefinition(Rack, "First_Chanel");
                if (definition != null)
                {
                    Parameter get_First_Chanel = Rack.get_Parameter(definition);
                    if (get_First_Chanel != null)
                        get_First_Chanel.Set(1);
                }
                definition = GetDefinition(Rack, "Support_Width");
                if (definition != null)
                {
                    Parameter width_Pre_Suf = Rack.get_Parameter(definition);
                    if (width_Pre_Suf != null)
                    {
                        // With one pipe, the width is its diameter plus the margin. With several,
                        // it is both side pipes' diameters plus the flattened distance between
                        // their projected centres plus the margin. Example: diameters of 0.33 ft
                        // each, 1.0 ft apart, with a 100 mm (0.328 ft) margin give about 1.99 ft.
                        if (pipeInfo2.pipe == null)
                        {
                            double dia = pipeInfo1.pipe.Diameter;
                            width_Pre_Suf.Set(dia + Unit.MMToFeet(m_MarginWidth));
                        }
                        else
                        {
                            double dia1 = pipeInfo1.pipe.Diameter;
                            double dia2 = pipeInfo2.pipe.Diameter;
                            width_Pre_Suf.Set(dia1 + dia2 + pipeInfo1.InterPt.DistanceTo(pipeInfo2.InterPt) + Unit.MMToFeet(m_MarginWidth));
                        }
                    }
                }

                double sHeight = 0;
                Parameter SBoltLevel = Rack.get_Parameter(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM);
                if (SBoltLevel != null)
                {
                    // The value read here is replaced at once by the anchor pipe's level offset,
                    // and sHeight keeps that offset for the leg height formulas below.
                    sHeight = SBoltLevel.AsDouble();
                    if (minPipe == null)
                        sHeight = maxPipe.LevelOffset;
                    else
                        sHeight = minPipe.LevelOffset;
                    if (minPipe != null)
                    {
                        // The host offset is measured from the level: the lowest pipe's
                        // offset less its outer radius and insulation thickness. The
                        // shoe stack is taken off this value again after the shoes are sized.
                        SBoltLevel.Set(minPipe.LevelOffset - dMinPipeOuterDia / 2 - dMinPipeInsul);
                    }
                    else
                    {
                        // The host offset is set to the bottom of the pipe's insulation. Example:
                        // an offset of 3.0 ft, a diameter of 0.375 ft and insulation of 0.08 ft
                        // give 3.0 − 0.1875 − 0.08 = 2.7325 ft.
                        SBoltLevel.Set(maxPipe.LevelOffset - maxPipe.Diameter / 2 - nPipeInsulThick);
                    }
                }

                // Regenerate so the new host offset takes effect before the leg heights are
                // written.
                doc.Regenerate();

                definition = GetDefinition(Rack, "Support_Height1");
                if (definition != null)
                {
                    Parameter height1_Pre_Suf = Rack.get_Parameter(definition);
                    if (height1_Pre_Suf != null)
                    {
                        SBoltLevel = Rack.get_Parameter(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM);
                        if (minPipe != null)
                        {
                            // The anchor pipe's insulation bottom, less the floor's height offset,
                            // is measured from SelectLevel. The gap between the pipe's reference
                            // level and SelectLevel is therefore added. Example: pipe level at 10
                            // ft, SelectLevel at 0 ft, offset 2 ft, radius 0.2 ft, insulation 0.1
                            // ft and floor offset 0.5 ft give 2 − 0.2 − 0.1 + 10 − 0.5 = 11.2 ft.
                            height1_Pre_Suf.Set(sHeight - dMinPipeOuterDia / 2 - dMinPipeInsul + (minPipe.ReferenceLevel.Elevation - SelectLevel.Elevation) - flr_Height);
                        }
                        else
                        {
                            height1_Pre_Suf.Set(sHeight - nPipeDiameter / 2 - nPipeInsulThick + (maxPipe.ReferenceLevel.Elevation - SelectLevel.Elevation) - flr_Height);
                        }
                    }
                }

                definition = GetDefinition(Rack, "Support_Height2");
                if (definition != null)
                {
                    Parameter height2_Pre_Suf = Rack.get_Parameter(definition);
                    if (height2_Pre_Suf != null)
                    {
                        if (minPipe != null)
                        {
                            // Support_Height2 gets the same value as Support_Height1, so both legs
                            // start equal.
                            height2_Pre_Suf.Set(sHeight - dMinPipeOuterDia / 2 - dMinPipeInsul + (minPipe.ReferenceLevel.Elevation - SelectLevel.Elevation) - flr_Height);
                        }
                        else
                        {
                            height2_Pre_Suf.Set(sHeight - nPipeDiameter / 2 - nPipeInsulThick + (maxPipe.ReferenceLevel.Elevation - SelectLevel.Elevation) - flr_Height);
                        }
                    }
                }
            }

            // These three keep only the values from the last pipe in the loop. The guide shoe step
            // at the end subtracts them from the rack once, not once per pipe.
            double dPre = 0;
            double dSuf = 0;
            double dSuf_Insul = 0;
            // Each pipe's shoe or bolt from the placement step is sized here, and entries whose
            // family is null are skipped.
            foreach (PipeInfo pi in pipeInfoLst)
            {
                double dInsul = Util.GetPipeInsulationThickness(doc, pi.pipe);
                Parameter diameterParam2 = pi.pipe.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
                double dDia = 0;
                if (diameterParam2 != null)
                    dDia = diameterParam2.AsDouble();
                if (BoltType == 0)
                {
                    if (pi.family != null)
                    {
                        // The cover inner radius and the connector radius both take the pipe's
                        // insulated radius, which is the outer radius plus the insulation
                        // thickness. Cover width, gap and thickness are fixed at 25, 3 and 5 mm.
                        definition = GetDefinition(pi.family, "GuideShoeCoverInRad");
                        if (definition != null)
                        {
                            Parameter GuideShoeCoverInRad = pi.family.get_Parameter(definition);
                            if (GuideShoeCoverInRad != null)
                                GuideShoeCoverInRad.Set((dDia / 2.0) + dInsul);
                        }

                        definition = GetDefinition(pi.family, "ConRad");
                        if (definition != null)
                        {
                            Parameter ConRad = pi.family.get_Parameter(definition);
                            if (ConRad != null)
                                ConRad.Set((dDia / 2.0) + dInsul);
                        }
                        definition = GetDefinition(pi.family, "HalfGuideShoeCoverWidth");
                        if (definition != null)
                        {
                            Parameter HalfGuideShoeCoverWidth = pi.family.get_Parameter(definition);
                            if (HalfGuideShoeCoverWidth != null)
                                HalfGuideShoeCoverWidth.Set(Unit.MMToFeet(25));
                        }
                        definition = GetDefinition(pi.family, "GuideShoeCoverGap");
                        if (definition != null)
                        {
                            Parameter GuideShoeCoverGap = pi.family.get_Parameter(definition);
                            if (GuideShoeCoverGap != null)
                                GuideShoeCoverGap.Set(Unit.MMToFeet(3));
                        }
                        definition = GetDefinition(pi.family, "GuideShoeCoverThk");
                        if (definition != null)
                        {
                            Parameter GuideShoeCoverThk = pi.family.get_Parameter(definition);
                            if (GuideShoeCoverThk != null)
                            {
                                GuideShoeCoverThk.Set(Unit.MMToFeet(5));
                            }
                        }

                        // Regenerate so the cover thickness and support thickness read back below
                        // reflect the values just written.
                        doc.Regenerate();

                        definition = GetDefinition(pi.family, "GuideShoeCoverThk");
                        if (definition != null)
                        {
                            Parameter GuideShoeCoverThk = pi.family.get_Parameter(definition);
                            if (GuideShoeCoverThk != null)
                                dSuf_Insul = GuideShoeCoverThk.AsDouble();
                        }

                        definition = GetDefinition(pi.family, "SupportThk");
                        if (definition != null)
                        {
                            Parameter suppThk = pi.family.get_Parameter(definition);
                            if (suppThk != null)
                                dSuf = suppThk.AsDouble();
                        }

                        definition = GetDefinition(pi.family, "SupportHeight");
                        if (definition != null)
                        {
                            Parameter suppHeight = pi.family.get_Parameter(definition);
                            if (suppHeight != null)
                            {
                                // dPre keeps the shoe's height from before it is raised. The raise
                                // adds the lowest pipe's insulated radius minus this pipe's, plus
                                // this pipe's offset above the lowest. Example: an insulated
                                // radius of 0.3 ft for the lowest pipe and 0.2 ft for this one, an
                                // offset 0.5 ft higher and a dPre of 0.1 ft give 0.1 + 0.1 + 0.5 =
                                // 0.7 ft.
                                dPre = suppHeight.AsDouble();
                                if (minPipe != null)
                                {
                                    suppHeight.Set(dPre + (dMinPipeOuterDia / 2.0 + dMinPipeInsul - ((dDia / 2.0) + dInsul))
                                    + (pi.pipe.LevelOffset - minPipe.LevelOffset));
                                }
                                else
                                {
                                    // With equal offsets, the shoe instead makes up the difference
                                    // between the largest insulated radius and this pipe's.
                                    suppHeight.Set(dPre + ((nPipeDiameter / 2.0 + nPipeInsulThick) - ((dDia / 2.0) + dInsul)));
                                }
                            }
                        }
                    }
                }
                else if (BoltType == 1)
                {
                    if (pi.family != null)
                    {
                        double curHeight = 0;
                        // The bolt's host offset drops by the anchor pipe's insulated radius and
                        // by this pipe's offset above the lowest pipe. Example: a host offset of
                        // 13 ft, a lowest insulated radius of 0.3 ft and this pipe 0.5 ft higher
                        // give 12.2 ft.
                        Parameter offsetParam = pi.family.get_Parameter(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM);
                        if (offsetParam != null)
                        {
                            curHeight = offsetParam.AsDouble();
                            if (minPipe != null)
                                offsetParam.Set(curHeight - dMinPipeOuterDia / 2.0 - dMinPipeInsul - (pi.pipe.LevelOffset - minPipe.LevelOffset));
                            else
                                offsetParam.Set(curHeight - nPipeDiameter / 2.0 - nPipeInsulThick);
                        }

                        // Diameter and OutDiameter both add twice this pipe's insulation thickness
                        // to the pipe's diameter.
                        definition = GetDefinition(pi.family, "Diameter");
                        if (definition != null)
                        {
                            Parameter Diameter = pi.family.get_Parameter(definition);
                            if (Diameter != null)
                            {
                                Diameter.Set((pi.pipe.Diameter) + (dInsul * 2));
                            }
                        }

                        definition = GetDefinition(pi.family, "OutDiameter");
                        if (definition != null)
                        {
                            Parameter OutDiameter = pi.family.get_Parameter(definition);
                            if (OutDiameter != null)
                            {
                                Parameter pOut = pi.pipe.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
                                // The outer diameter takes this pipe's own insulation, as Diameter
                                // above does.
                                OutDiameter.Set(pOut.AsDouble() + (dInsul * 2));
                            }
                        }

                        double dValue = 0.0;
                        // The key is the insulated outer size converted to millimetres, so
                        // insulation moves a pipe into a larger rod band. A 100 mm pipe with 25 mm
                        // insulation gives 150 and a 16 mm rod. Keys below 15, or exactly zero,
                        // fall to the 8 mm default in the final else.
                        double dKey = Unit.FeetToMM(pi.pipe.Diameter + (dInsul * 2));
                        // Each band includes its upper bound: a key of 50 gives 10 mm, 50.1 gives
                        // 12 mm, and 175 still gives 16 mm.
                        if (dKey >= 15 && dKey <= 50)
                            dValue = Unit.MMToFeet(10);
                        else if (dKey > 50 && dKey <= 90)
                            dValue = Unit.MMToFeet(12);
                        else if (dKey > 90 && dKey <= 175)
                            dValue = Unit.MMToFeet(16);
                        else if (dKey > 175 && dKey <= 250)
                            dValue = Unit.MMToFeet(20);
                        else if (dKey > 250 && dKey <= 400)
                            dValue = Unit.MMToFeet(24);
                        else if (dKey > 400 && dKey <= 500)
                            dValue = Unit.MMToFeet(30);
                        else if (dKey > 500)
                            dValue = Unit.MMToFeet(32);
                        else
                            dValue = Unit.MMToFeet(8);

                        definition = GetDefinition(pi.family, "Bolt_Diameter");
                        if (definition != null)
                        {
                            Parameter Bolt_Diameter = pi.family.get_Parameter(definition);
                            if (Bolt_Diameter != null)
                                Bolt_Diameter.Set(dValue);
                        }


                        definition = GetDefinition(pi.family, "Support_Height");
                        if (definition != null)
                        {
                            Parameter sHeight = pi.family.get_Parameter(definition);
                            if (sHeight != null)
                            {
                                // Support_Height is the lowest pipe's insulated radius plus this
                                // pipe's offset above it, so pipes set higher get a larger value.
                                // With equal offsets it is the largest pipe's insulated radius.
                                if (minPipe != null)
                                    sHeight.Set((dMinPipeOuterDia / 2.0) + dMinPipeInsul + (pi.pipe.LevelOffset - minPipe.LevelOffset));
                                else
                                    sHeight.Set(nPipeDiameter / 2.0 + nPipeInsulThick);
                            }
                        }

                        // Regenerate after each bolt so the next pipe's parameters are set against
                        // an updated model.
                        doc.Regenerate();
                    }
                }
            }

            // For guide shoes, the rack drops by the last pipe's shoe stack: cover thickness plus
            // support thickness plus its original shoe height. Example: 5 mm + 10 mm + 50 mm
            // lowers the host offset and both legs by 65 mm.
            if (BoltType == 0)
            {
                doc.Regenerate();
                Parameter firPipeLevel = Rack.get_Parameter(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM);
                double elev = 0.0;
                if (firPipeLevel != null)
                {
                    elev = firPipeLevel.AsDouble();
                    firPipeLevel.Set(elev - (dSuf_Insul + dSuf + dPre));
                }
                definition = GetDefinition(Rack, "Support_Height1");
                if (definition != null)
                {
                    Parameter height1 = Rack.get_Parameter(definition);
                    if (height1 != null)
                    {
                        double origin = height1.AsDouble();
                        height1.Set(origin - (dSuf_Insul + dSuf + dPre));
                    }
                }

                definition = GetDefinition(Rack, "Support_Height2");
                if (definition != null)
                {
                    Parameter height2 = Rack.get_Parameter(definition);
                    if (height2 != null)
                    {
                        double origin = height2.AsDouble();
                        height2.Set(origin - (dSuf_Insul + dSuf + dPre));
                    }
                }
            }
        }

        /// <summary>
        /// Ranks pipes by diameter plus twice the insulation thickness. Ties keep the earlier pipe,
        /// and an empty list returns null. Example: a 0.5 ft pipe without insulation beats a 0.33
        /// ft pipe with 0.05 ft insulation, which counts as 0.43 ft.
        /// </summary>
        private Pipe getMaxPipe(List<Pipe> pipeLst)
        {
            double nDiameter = 0.0;
            Pipe maxPipe = null;
            foreach (Pipe pipe in pipeLst)
            {
                double dia = pipe.Diameter;

                double nInsulThick = Util.GetPipeInsulationThickness(doc, pipe);
                if (nDiameter < dia + nInsulThick * 2)
                {
                    nDiameter = (dia + nInsulThick * 2);
                    maxPipe = pipe;
                }
            }

            return maxPipe;
        }

        /// <summary>
        /// Compares level offsets only, not reference level elevations, so pipes on different
        /// levels are ranked by offset alone. Returns null for an empty list or when every pipe has
        /// the first pipe's offset. Otherwise the lowest offset wins, and ties keep the earlier
        /// pipe.
        /// </summary>
        private Pipe getMinOffsetPipe(List<Pipe> pipeLst)
        {
            double min = double.MaxValue;
            Pipe minPipe = null;
            bool bMin = false;
            foreach (Pipe p in pipeLst)
            {
                if (pipeLst.First<Pipe>().LevelOffset != p.LevelOffset)
                {
                    bMin = true;
                    break;
                }
            }

            if (bMin)
            {
                foreach (Pipe p in pipeLst)
                {
                    double dOff = p.LevelOffset;
                    if (min > dOff)
                    {
                        min = dOff;
                        minPipe = p;
                    }
                }
            }
            return minPipe;
        }

        /// <summary>
        /// Projects the click onto each pipe's axis and flattens the point to Z = 0, giving one
        /// entry per pipe in input order. A reference point from Util.Polar, built from the first
        /// projection, the direction from the last projection to the first, and 10000 mm, then
        /// orders the entries. The entry farthest from it becomes sideInfo1 and the nearest becomes
        /// sideInfo2, with ties keeping the earlier pipe.
        /// </summary>
        private List<PipeInfo> getSidePipe(List<Pipe> pipeList, XYZ DirPt, ref PipeInfo sideInfo1, ref PipeInfo sideInfo2)
        {
            double nDist = double.MaxValue;
            double dDist = 0.0;
            List<PipeInfo> pipeInfoLst = new List<PipeInfo>();

            foreach (Pipe pipe in pipeList)
            {
                Line crvLine = (pipe.Location as LocationCurve).Curve as Line;
                IntersectionResult result = crvLine.Project(DirPt);

                XYZ pt = new XYZ(result.XYZPoint.X, result.XYZPoint.Y, 0);
                PipeInfo pi1 = new PipeInfo();
                pi1.pipe = pipe;
                pi1.InterPt = pt;
                pipeInfoLst.Add(pi1);
            }

            XYZ dir = (pipeInfoLst.First<PipeInfo>().InterPt -
                       pipeInfoLst.Last<PipeInfo>().InterPt).Normalize();
            XYZ refPt = Util.Polar(pipeInfoLst.First<PipeInfo>().InterPt, dir, Unit.MMToFeet(10000));
            foreach (PipeInfo pi in pipeInfoLst)
            {
                if (dDist < refPt.DistanceTo(pi.InterPt))
                {
                    sideInfo1 = pi;
                    dDist = refPt.DistanceTo(pi.InterPt);
                }

                if (nDist > refPt.DistanceTo(pi.InterPt))
                {
                    sideInfo2 = pi;
                    nDist = refPt.DistanceTo(pi.InterPt);
                }
            }

            return pipeInfoLst;
        }
        /// <summary>
        /// Returns the first symbol in collector order whose category is set and whose family has
        /// the given name, or null when none matches.
        /// </summary>
        private FamilySymbol getNameByFamily(string name)
        {
            List<Autodesk.Revit.Creation.FamilyInstanceCreationData> creationDatas
                = new List<Autodesk.Revit.Creation.FamilyInstanceCreationData>();

            FilteredElementCollector cl = new FilteredElementCollector(doc);
            ICollection<Element> elements = cl.OfClass(typeof(FamilySymbol)).ToElements();
            FamilySymbol fs = null;
            FamilySymbol fsRes = null;
            foreach (Element elem in elements)
            {
                fs = elem as FamilySymbol;
                if (fs.Category != null)
                {
                    if (name == fs.Family.Name)
                    {
                        fsRes = fs;
                        break;
                    }
                }
            }

            return fsRes;
        }
        /// <summary>
        /// Builds the path from the library folder, the running Revit version number and the file
        /// name, then loads it in its own committed transaction. It therefore must not run while
        /// another transaction is open. Returns the first symbol of the loaded family, or null when
        /// loading reports false or the family has no types.
        /// </summary>
        private FamilySymbol LoadFamilys(String famroot, String famname)
        {
            string RvtVersion = doc.Application.VersionNumber.ToString();
            string fileDir = Util.GetPELROLINLibraryFolder("Libraries\\PipeRack");
            Level level = doc.GetElement(doc.ActiveView.LevelId) as Level;

            FamilySymbol familysymbol = null;

            string dir = fileDir + "\\" + RvtVersion + "\\" + famroot;
            string symbolName = famname;

            Autodesk.Revit.DB.Family family = null;
            bool blLoaded = false;

            using (var transaction = new Transaction(doc))
            {
                transaction.Start("LoadFamily");
                blLoaded = doc.LoadFamily(dir, out family);
                transaction.Commit();
            }

            if (blLoaded)
            {
                ISet<ElementId> famTypeIds = family.GetFamilySymbolIds();

                List<string> sTypeLst = new List<string>();
                if (famTypeIds.Count() == 0) return null;

                familysymbol = doc.GetElement(famTypeIds.ElementAt(0)) as FamilySymbol;
            }

            return familysymbol;
        }

        /// <summary>
        /// Returns the definition of the first parameter with that name, or null when the element
        /// has none. In debug builds, more than one match trips the assertion.
        /// </summary>
        static Definition GetDefinition(Element elem, string parameter_name)
        {
            IList<Parameter> a = elem.GetParameters(parameter_name);
            int n = a.Count;
            Debug.Assert(1 >= n,
              "expected maximum one shared parametersnamed "
              + parameter_name);
            Definition definition = 0 == n
              ? null
              : a[0].Definition;
            return definition;
        }
        /// <summary>
        /// Limits picks to pipe segments. Elements without a category and all other categories are
        /// refused, and AllowReference refuses every reference.
        /// </summary>
        public class PipeSelectionFilter : Autodesk.Revit.UI.Selection.ISelectionFilter
        {
            public bool AllowElement(Element element)
            {
                if (element.Category == null)
                    return false;

                if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeCurves)
                {
                    return true;
                }
                else
                    return false;
            }

            public bool AllowReference(Reference refer, XYZ point)
            {
                return false;
            }
        }
    }
}
