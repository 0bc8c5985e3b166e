/*
 * Draws drain branches from selected plumbing fixtures down to a picked main drain pipe, and joins
 * each branch to the main with a tee or a Y fitting. Execute collects the loaded Wye family types
 * for a dialog and reads the layout index, the D1 offset and the Y family from it. It then lets
 * the user pick the main and the fixtures, and keeps each fixture's lowest connector. One of four
 * layout methods walks those connectors in order inside its own transaction: it routes pipes
 * through Util.CreatePipe2, splits the main at the branch end, places the fitting, and moves on to
 * whichever split piece of the main the next fixture projects onto. Fixtures that fail a geometry
 * check are counted and reported in one message box.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using System.Windows.Forms;

using System.Windows.Media.Media3D;
using WELBENO.Utils;
using PELROLIN.Revit.Tools;

//*****************************************************************************
//---배수 메인배관에 배수브랜치와 기구를 선택하여 연결시켜 준다.
//*****************************************************************************
namespace PELROLIN
{
    /// <summary>
    /// Manual transaction mode means Revit opens no transaction for the command, so each layout
    /// method starts, commits or abandons its own Transaction around every element it creates,
    /// splits, mirrors or reconnects.
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class DrainConnect : IExternalCommand
    {
        /// <summary>
        /// The Revit handles below are filled at the start of every Execute call, and the layout
        /// methods read doc, uidoc and uiapp from them, so those methods can only run after Execute
        /// has set them.
        /// </summary>
        UIApplication uiapp;
        UIDocument uidoc;
        Document doc;
        Autodesk.Revit.Creation.Application creApp;
        Autodesk.Revit.Creation.Document creDoc;
        ExternalCommandData m_commandData;

        /// <summary>
        /// Gathers the dialog input and the two picks, reduces each picked fixture to its lowest
        /// connector, and hands the main pipe, the click point and those connectors to the layout
        /// chosen by Rad_Idx. The layouts are 0 for tee T1, 1 for tee T2, 2 for Y1 and 3 for Y2.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            m_commandData = commandData;
            this.uiapp = commandData.Application;
            this.uidoc = uiapp.ActiveUIDocument;
            this.doc = uidoc.Document;
            this.creApp = uiapp.Application.Create;
            this.creDoc = doc.Create;

            // Any exception lands in the empty catch below and the command still returns
            // Succeeded. This includes the exception Revit throws when the user presses Esc during
            // PickObject or PickObjects. A WorkMain instance that is not valid also ends the
            // command at once with Succeeded and draws nothing.
            try
            {
                //------------------------------------------------------------
                // ---PELROLIN 프로그램을 실행했는지 검사
                if (!WorkMain.GetInstance().IsValid)
                    return Result.Succeeded;

                //-----------------------------------------------------------------------
                // Y CONECTOR를 찾음.
                List<FamilySymbol> YFamSymLst = new List<FamilySymbol>();
                // Gathers every loaded FamilySymbol so the dialog can offer the Wye families as Y
                // fitting choices.
                ICollection<Element> FamilySymbols = (new FilteredElementCollector(doc)).OfClass(typeof(FamilySymbol)).ToElements();
                // Each loaded FamilySymbol is tested, and only those that Util.GetFamilyPartType
                // reports as PartType.Wye go into YFamSymLst, which the dialog offers as Y fitting
                // choices.
                foreach (Element symbolElem in FamilySymbols)
                {
                    FamilySymbol Sym = symbolElem as FamilySymbol;
                    if (Sym == null) continue;

                    //---배관부속
                    bool isWye = Util.GetFamilyPartType(Sym, PartType.Wye);
                    if (isWye)
                    {
                        YFamSymLst.Add(Sym);
                    }
                }

                //-------------------------------------------------------------
                //---배수피팅 다이얼 로그
                Form_DrainConnect dlg = new Form_DrainConnect();
                // The dialog gets the Wye list and the document before it is shown. Cancel returns
                // Cancelled before any pick is requested, so nothing is selected or drawn.
                dlg.YFamSymLst = YFamSymLst;
                dlg.document = doc;
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                    return Result.Cancelled;

                //---------------------------------------------------------------------
                int Rad_Idx = dlg.Rad_Idx;
                // m_D1 is treated as millimetres: each layout that uses it passes it through
                // Unit.MMToFeet, and TeeType1Process does not take it at all.
                double dist_D1 = dlg.m_D1;
                string YfamName = dlg.m_YFamName;
                FamilySymbol Ysymbol = null;
                // The match is by family name, and the loop does not stop at the first hit, so
                // when several symbols share the chosen family name the last one in YFamSymLst is
                // used. If none matches, Ysymbol stays null.
                foreach (FamilySymbol symbol in YFamSymLst)
                {
                    if (YfamName == symbol.FamilyName)
                        Ysymbol = symbol;
                }
                //--------------------------------------------------------------
                // ---- 메인배관을 선택
                Reference pickedref = commandData.Application.ActiveUIDocument.Selection.PickObject(ObjectType.Element,
                                                                        new PipeSelectionFilter(), "배수관 연결할 메인관 선택 : ");
                // PipeSelectionFilter lets only pipe-category elements be picked, and the pick's
                // GlobalPoint later decides which end of the main counts as the clicked end.
                Pipe mainPipe = this.doc.GetElement(pickedref) as Pipe;
                //----------------------------------------------------------------
                // ---- 위생기기들을 선택
                IList<Reference> bottomPickedref = commandData.Application.ActiveUIDocument.Selection.PickObjects(ObjectType.Element,
                                                                        new HygienicSelectionFilter(), "위생기기 선택 : ");

                //-----------------------------------------------------------------------
                // ---고유번호 배열로 family형으로 바꿈
                List<FamilyInstance> bottomFamilyLst = new List<FamilyInstance>();

                // Picked references that do not resolve to a FamilyInstance are dropped, so
                // bottomFamilyLst can be shorter than the selection but keeps its order.
                foreach (Reference r in bottomPickedref)
                {
                    Element e = this.doc.GetElement(r);
                    if (e is FamilyInstance)
                        bottomFamilyLst.Add(e as FamilyInstance);
                }
                //--기구 하부로 연결시킬 커넥터 찾기.
                List<Connector> bottomConLst = new List<Connector>();
                // Fixtures whose GetBottonConnector result is null, meaning they have no
                // connectors, are skipped. The layouts take bottomConLst in this order and look at
                // entry i + 1 to choose the next piece of the split main.
                foreach (FamilyInstance bottomFamily in bottomFamilyLst)
                {
                    Connector bottomConnector = GetBottonConnector(bottomFamily);

                    if (bottomConnector != null)
                        bottomConLst.Add(bottomConnector);
                }

                //------------------------------------------------
                // ---선택한 부분.
                XYZ pickedPoint = pickedref.GlobalPoint;
                //------------------------------------------------
                // ---방향벡터
                XYZ dirSp = null;
                XYZ dirEp = null;
                Util.GetStartEndPoint(this.doc.GetElement(pickedref) as Pipe, ref dirSp, ref dirEp);
                // Unit direction from end to start of the main.
                XYZ tp = (dirSp - dirEp).Normalize();
                //-----------------------------------------------
                // ---작도한다.
                //-----------------------------------------------
                //---T1
                if (Rad_Idx == 0)
                    TeeType1Process(mainPipe, pickedPoint, bottomConLst);
                //---T2
                else if (Rad_Idx == 1)
                    TeeType2Process(mainPipe, pickedPoint, dist_D1, bottomConLst);
                //-----------------------------------------------
                //---Y1
                else if (Rad_Idx == 2)
                    YTeeType1Process(mainPipe, dist_D1, pickedPoint, bottomConLst, Ysymbol);
                //---Y2
                else if (Rad_Idx == 3)
                    YTeeType2Process(mainPipe, dist_D1, pickedPoint, bottomConLst, Ysymbol);
            }
            catch (Exception)
            {

            }
            // Reached after a layout returns or after the catch, so a Rad_Idx outside 0 to 3 draws
            // nothing and still reports success.
            return Result.Succeeded;
        }
        //*************************************************************************************
        //--티 마주보기 처리.
        //*************************************************************************************
        private void TeeType1Process(Pipe mainPipe, XYZ Dirpt, List<Connector> bottomConLst)
        {
            // T1 layout: each fixture gets a vertical drop from its connector to the main's
            // height, then a run straight to the point where the fixture projects onto the main.
            // The main is split there and a tee joins the two pieces with the drop's last pipe.
            // System type, pipe type and level are copied from the main so every new pipe matches
            // it.
            ElementId MEPId = mainPipe.MEPSystem.GetTypeId();
            ElementId pipetypeId = mainPipe.PipeType.Id;
            ElementId levelid = mainPipe.ReferenceLevel.Id;
            // Counters for skipped fixtures, one per rejection reason, which are reported together
            // after the transaction commits.
            int cnt_usage = 0;
            int cnt_hight = 0;
            int cnt_distance = 0;

            XYZ mainPipeSp = null;
            XYZ mainPipeEp = null;
            Util.GetStartEndPoint(mainPipe, ref mainPipeSp, ref mainPipeEp);
            bool isSp = false; //--마우스 클릭한 시작점이 연결된 커넥터 끝점 방향 설정.
            // isSp is true when the click lies nearer the main's second end point than its first.
            // It only decides which split piece is passed first to NewTeeFitting.
            if(Dirpt.DistanceTo(mainPipeEp) < Dirpt.DistanceTo(mainPipeSp)) isSp = true;

            try
            {
                // All fixtures are drawn in one transaction. An exception leaves the using block
                // without Commit, and disposing an uncommitted Revit transaction rolls back every
                // pipe and tee made so far.
                using (Transaction trans = new Transaction(doc))
                {
                    trans.Start("t");
                    //---- 파이프를 작도하기 위해 위생기기와 메인배관의 교차하는 부분 계산
                    List<XYZ> plst = new List<XYZ>();
                    // The main's line and end points are read again on each pass only through
                    // mainPipe, which is reassigned after each split. A later fixture is therefore
                    // tested against the piece chosen for it, while mainPipeSp and mainPipeEp keep
                    // the original main's ends.
                    for (int i = 0; i < bottomConLst.Count; i++)
                    {
                        plst.Clear();
                        Connector bottomConnector = bottomConLst[i];
                        Line intersectline = (mainPipe.Location as LocationCurve).Curve as Line;
                        // Projecting onto the bound pipe line gives the closest point on the pipe.
                        // A fixture lying beyond either end therefore projects onto that end
                        // point, which the next check treats as not crossing the main.
                        IntersectionResult iret = intersectline.Project(bottomConnector.Origin);
                        if (iret == null)
                            continue;
                        //------------------------------------
                        //--기본 시작점, 끝점.
                        //------------------------------------
                        XYZ curvests = iret.XYZPoint;
                        //---메인배관 끝점이면 작도하지 않는다.
                        if (curvests.IsAlmostEqualTo(mainPipeSp) || curvests.IsAlmostEqualTo(mainPipeEp))
                        {
                            // A projection at an end of the original main cannot take a tee in the
                            // middle of the pipe, so the fixture is counted as not intersecting
                            // and skipped.
                            cnt_usage++;
                            continue;
                        }
                        //--파이프가 생성될 높이보다 현재 j_position 높이가 작으면 생산불가.
                        if (curvests.Z + Unit.MMToFeet(79) > bottomConnector.Origin.Z)
                        {
                            // The fixture connector must be more than 79 mm above the projected
                            // point on the main. For example, with the main at Z 0 and the
                            // connector 60 mm up, 0 + 79 > 60, so the fixture is counted as too
                            // low. At 200 mm up it passes.
                            cnt_hight++;
                            continue;
                        }

                        // Util.Polar gets the connector origin, a point 1 mm straight below it,
                        // and the absolute height gap to the projection. This places connectpt
                        // under the connector at the main's height, which is the corner between
                        // the vertical drop and the run to the main.
                        var connectpt = Util.Polar(bottomConnector.Origin, bottomConnector.Origin,
                                            new XYZ(bottomConnector.Origin.X, bottomConnector.Origin.Y, bottomConnector.Origin.Z - Unit.MMToFeet(1)), Math.Abs(curvests.Z - bottomConnector.Origin.Z));

                        //--만약 관 두개가 인접해 있다면...
                        if (connectpt.DistanceTo(curvests) < Unit.MMToFeet(140))
                        {
                            // The distance from connectpt to the projected point is the horizontal
                            // offset between fixture and main. Below 140 mm there is no room for
                            // the run and the tee, so for example a fixture 100 mm to the side of
                            // the main is counted and skipped.
                            cnt_distance++;
                            continue;
                        }

                        //--------------------------------------------------
                        //--기존의 배관 끝(線)과 점을 안연결 시켜준다.
                        Parameter tParam = mainPipe.get_Parameter(BuiltInParameter.RBS_PIPING_GEN_CONNECTION_TYPE_PARAM);

                        // r1, r2
                        plst.Add(bottomConnector.Origin);
                        // The three points form the branch polyline in order, fixture, corner,
                        // main. CreatePipe2 therefore returns the pipes in that order, and the
                        // last one ends on the main.
                        plst.Add(connectpt);
                        plst.Add(curvests);

                        // create pipe
                        List<Pipe> createpipe_lst = Util.CreatePipe2(uiapp,doc, plst, bottomConnector.Radius * 2, MEPId, pipetypeId, levelid);

                        // c2 is taken as the end of the last pipe that lies on the main. The split
                        // point and the tee's branch connector both come from it.
                        Pipe generated_pipe = createpipe_lst.Last();
                        Connector c1 = null;
                        Connector c2 = null;
                        Util.GetStartEndConnector(generated_pipe, ref c1, ref c2);

                        // The main is split at the branch end, and the pieces' ids come back in
                        // elementids. Regenerate runs before their connectors are read so the new
                        // ends exist at c2's position.
                        List<ElementId> elementids = Util.DivideElement(doc, mainPipe, c2.Origin);
                        doc.Regenerate();
                        List<Connector> cnrs = new List<Connector>();
                        // Only connectors sitting exactly at the split point are kept, so cnrs
                        // holds the two facing ends of the split pieces that the tee joins.
                        foreach (ElementId element in elementids)
                        {
                            List<Connector> connectors = Util.GetElementConnectors(doc.GetElement(element));
                            foreach (Connector connector in connectors)
                            {
                                if(c2.Origin.IsAlmostEqualTo(connector.Origin))
                                    cnrs.Add(connector);
                            }
                        }

                        FamilyInstance fInstance = null;
                        // The first two NewTeeFitting arguments are the run connectors and the
                        // third is the branch. Swapping the run pair by isSp sets how the tee is
                        // oriented along the main relative to the clicked end.
                        if (isSp)
                            fInstance = doc.Create.NewTeeFitting(cnrs.Last(), cnrs.First(), c2);
                        else
                            fInstance = doc.Create.NewTeeFitting(cnrs.First(), cnrs.Last(), c2);
                        //------------------------------------------------------------
                        // ---다시 분할 시킨다.
                        //------------------------------------------------------------
                        doc.Regenerate();

                        //------------------------------------------------------------
                        mainPipe = this.doc.GetElement(elementids.First()) as Pipe;
                        //------------------------------------------------------------
                        // ---분할된 메인관과 위생기기가 2개 이상일 경우 연결처리.
                        //------------------------------------------------------------
                        if (bottomConLst.Count > (i + 1))
                        {
                            // The next fixture is projected onto the first split piece. When the
                            // projection coincides with one of that piece's connectors, the
                            // fixture lies past the piece's end, so the loop switches mainPipe to
                            // the last piece returned by the split.
                            Line l = (mainPipe.Location as LocationCurve).Curve as Line;
                            Connector bt = bottomConLst[i + 1];
                            IntersectionResult intsector = l.Project(bt.Origin);
                            if (intsector != null)
                            {
                                XYZ intersectionpt = intsector.XYZPoint;
                                List<Connector> cnts = Util.GetElementConnectors(mainPipe);
                                foreach (Connector c in cnts)
                                {
                                    if (intersectionpt.IsAlmostEqualTo(c.Origin))
                                    {
                                        mainPipe = doc.GetElement(elementids.Last()) as Pipe;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Commit happens before the message, so fixtures that were drawn are kept even
                    // when others are reported as skipped.
                    trans.Commit();
                    //------------------------
                    // ---메세지 처리.
                    string msg = "";
                    // The Korean texts report, in order, fixtures not crossing the main, too
                    // little height, and too little horizontal distance, each with its count.
                    if(cnt_usage > 0)
                        msg = msg + cnt_usage.ToString() + "개의 위생기기와 메인배관이 교차하지 않습니다.";
                    if (cnt_hight > 0)
                        msg = msg + "\n" + cnt_hight.ToString() + "개의 위생기기와 배관사이 연결할 높이가 좁습니다.";
                    if (cnt_distance > 0)
                        msg = msg + "\n" + cnt_distance.ToString() + "개의 위생기기와 배관사이 연결할 거리가 좁습니다.";

                    // The dialog appears only when at least one fixture was skipped.
                    if (msg != "")
                        MessageBox.Show(msg, "오류");
                }
            }
            catch (Exception ex)
            {
                
            }
        }

        //*************************************************************************************
        //--티 직각보기 처리.
        //*************************************************************************************
        private void TeeType2Process(Pipe mainPipe, XYZ Dirpt, double dist_D1, List<Connector> bottomConLst)
        {
            // T2 layout: each fixture drops D1 mm from its connector, runs horizontally to a point
            // above its projection on the main, then drops into the main. The main is split and
            // tee'd in the same way as in TeeType1Process.
            ElementId MEPId = mainPipe.MEPSystem.GetTypeId();
            ElementId pipetypeId = mainPipe.PipeType.Id;
            ElementId levelid = mainPipe.ReferenceLevel.Id;
            int cnt_distance = 0;
            int cnt_usage = 0;

            XYZ mainPipeSp = null;
            XYZ mainPipeEp = null;
            Util.GetStartEndPoint(mainPipe, ref mainPipeSp, ref mainPipeEp);
            bool isSp = false; //--마우스 클릭한 시작점이 연결된 커넥터 끝점 방향 설정.
            // isSp is true when the click is nearer the main's second end point, and it only swaps
            // the run connectors passed to NewTeeFitting.
            if (Dirpt.DistanceTo(mainPipeEp) < Dirpt.DistanceTo(mainPipeSp)) isSp = true;

            try
            {
                using (Transaction trans = new Transaction(doc))
                {
                    trans.Start("t");

                    //---- 파이프를 작도하기 위해 위생기기와 메인배관의 교차하는 부분 계산
                    List<XYZ> plst = new List<XYZ>();
                    // Fixtures are handled in selection order, and mainPipe is replaced after each
                    // split by the piece the next fixture projects onto.
                    for (int i = 0; i < bottomConLst.Count; i++)
                    {
                        plst.Clear();
                        Connector bottomConnector = bottomConLst[i];
                        Line intersectline = (mainPipe.Location as LocationCurve).Curve as Line;
                        IntersectionResult iret = intersectline.Project(bottomConnector.Origin);
                        if (iret == null)
                            continue;
                        //--------------------------------
                        // ---점들을 만든다.
                        XYZ interptn_sp = iret.XYZPoint;                                        //--Tee부분
                        // A point 1 mm straight below the connector, passed to Util.Polar next as
                        // the second point together with the connector origin.
                        XYZ interptn_sp_bot = new XYZ(bottomConnector.Origin.X, bottomConnector.Origin.Y, bottomConnector.Origin.Z - Unit.MMToFeet(1));
                        // interptn_ep is the first bend, D1 mm (converted to feet) down the line
                        // from the connector origin through the 1 mm lower point.
                        XYZ interptn_ep = Util.Polar(bottomConnector.Origin, bottomConnector.Origin, interptn_sp_bot, Unit.MMToFeet(dist_D1));    //--Tee와 다음 꺽이는 부분

                        // interptn_ep_bot is taken along the same line by the height of the
                        // connector above the tee point. Its distance from the connector therefore
                        // equals that height, which is the quantity the check below measures.
                        XYZ interptn_ep_bot = Util.Polar(bottomConnector.Origin, bottomConnector.Origin,
                                          interptn_ep, bottomConnector.Origin.Z - interptn_sp.Z);                //--아래 Trap부분.
                        // interptn_ep_left sits straight above the tee point at the first bend's
                        // height, so the run between the two bends is horizontal and the last pipe
                        // drops vertically into the main.
                        XYZ interptn_ep_left = new XYZ(interptn_sp.X, interptn_sp.Y, interptn_ep.Z);                        //--마우스로 클릭한 Tee 부분의 커넥터 움직여지는 점.
                        XYZ dir = (interptn_ep_left - interptn_ep).Normalize();  
                        //--------------------------------
                        // ---배관 높이랑 사이랑 체크한다.
                        //--------------------------------
                        //--amount 값보다 더 크면 배관을 만들 수 없다.
                        if (bottomConnector.Origin.DistanceTo(interptn_ep_bot) <= Unit.MMToFeet(dist_D1 + 100))
                        {
                            // The connector must stand more than D1 + 100 mm above the tee point.
                            // For example, with D1 = 150 a fixture 200 mm above the main is
                            // counted, because 200 ≤ 250, while one 300 mm above is drawn.
                            cnt_distance++;
                            continue;
                        }

                        //--파이프의 시작점이나 끝점이랑 일치하면 안된다.
                        if (interptn_sp.IsAlmostEqualTo(mainPipeSp) || interptn_sp.IsAlmostEqualTo(mainPipeEp))
                        {
                            // A tee point at either end of the original main is rejected and
                            // counted as not crossing.
                            cnt_usage++;
                            continue;
                        }
                        //----------------------------------
                        // ---기본 파이프를 연장해 메인배관에 연달아 생산시킨다.
                        //----------------------------------

                        // r1, r2
                        plst.Add(bottomConnector.Origin);
                        // The polyline runs fixture, first bend, point above the tee, tee point.
                        // The last created pipe therefore ends on the main, and its end connector
                        // c2 marks the split.
                        plst.Add(interptn_ep);
                        plst.Add(interptn_ep_left);
                        plst.Add(interptn_sp);
                        // create pipe
                        List<Pipe> createpipe_lst = Util.CreatePipe2(uiapp, doc, plst, bottomConnector.Radius * 2, MEPId, pipetypeId, levelid);

                        Pipe generated_pipe = createpipe_lst.Last();
                        Connector c1 = null;
                        Connector c2 = null;
                        Util.GetStartEndConnector(generated_pipe, ref c1, ref c2);

                        // After the split and Regenerate, only the piece connectors lying at c2's
                        // origin are collected as the tee's run pair.
                        List<ElementId> elements = Util.DivideElement(doc, mainPipe, c2.Origin);
                        doc.Regenerate();
                        List<Connector> connectors = new List<Connector>();
                        foreach (ElementId element in elements)
                        {
                            List<Connector> Lstconnector = Util.GetElementConnectors(doc.GetElement(element));
                            foreach (Connector lc in Lstconnector)
                            {
                                if (c2.Origin.IsAlmostEqualTo(lc.Origin))
                                    connectors.Add(lc);
                            }
                        }
                        
                        FamilyInstance fInstance = null;
                        // Passing the pieces in swapped order when isSp is true sets the tee's run
                        // direction relative to the clicked end.
                        if(isSp)
                            fInstance = doc.Create.NewTeeFitting(connectors.Last(), connectors.First(), c2);
                        else
                            fInstance = doc.Create.NewTeeFitting(connectors.First(), connectors.Last(), c2);
                        //------------------------------------------------------------
                        // ---다시 분할 시킨다.
                        //------------------------------------------------------------
                        doc.Regenerate();

                        //------------------------------------------------------------
                        mainPipe = doc.GetElement(elements.First()) as Pipe;
                        //------------------------------------------------------------
                        // ---분할된 메인관과 위생기기가 2개 이상일 경우 연결처리.
                        //------------------------------------------------------------
                        if (bottomConLst.Count > (i + 1))
                        {
                            // When the next fixture projects onto an end connector of the first
                            // piece, it lies beyond that piece, so mainPipe moves to the last
                            // piece of the split.
                            Line l = (mainPipe.Location as LocationCurve).Curve as Line;
                            Connector bt = bottomConLst[i + 1];
                            IntersectionResult intsector = l.Project(bt.Origin);
                            if (intsector != null)
                            {
                                XYZ intersectionpt = intsector.XYZPoint;
                                List<Connector> cnts = Util.GetElementConnectors(mainPipe);
                                foreach (Connector c in cnts)
                                {
                                    if (intersectionpt.IsAlmostEqualTo(c.Origin))
                                    {
                                        mainPipe = doc.GetElement(elements.Last()) as Pipe;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Changes are committed before any message, so the fixtures that passed stay
                    // drawn.
                    trans.Commit();
                    //------------------------
                    // ---메세지 처리.
                    string msg = "";
                    // Because of the else-if, only the distance message is shown when both
                    // counters are non-zero. The not-crossing count appears only when no fixture
                    // failed the distance check.
                    if (cnt_distance > 0)
                        msg = msg + cnt_distance.ToString() + "개의 위생기기와 배관사이 연결할 거리가 좁습니다.";
                    else if(cnt_usage > 0)
                        msg = msg + "\n" + cnt_usage.ToString() + "개의 파이프와 메인배관이 교차하지 않습니다.";

                    if (msg != "")
                        MessageBox.Show(msg, "오류");
                }
            }
            catch
            {

            }
        }
        //*************************************************************************************
        //--Y 마주보기 처리.
        //*************************************************************************************
        private void YTeeType1Process(Pipe mainPipe, double dist_D1, XYZ Dirpt, List<Connector> bottomConLst, FamilySymbol Ysymbol)
        {
            // Y1 layout: each fixture drops to the main's height beside it, runs D1 mm
            // horizontally toward the main, then turns 45 degrees to meet the main. A Y family
            // instance is placed at that meeting point, turned to match, and connected to the
            // split main pieces and the 45 degree pipe.
            ElementId MEPId = mainPipe.MEPSystem.GetTypeId();
            ElementId pipetypeId = mainPipe.PipeType.Id;
            ElementId levelid = mainPipe.ReferenceLevel.Id;
            //-------------------------------------
            // ---카운트수
            int cnt_distance = 0;
            int cnt_usage = 0;

            XYZ mainPipeSp = null;
            XYZ mainPipeEp = null;
            Util.GetStartEndPoint(mainPipe, ref mainPipeSp, ref mainPipeEp);

            // isSp is true when the click is nearer the main's second end point. It picks both tp
            // and the end used to choose between the two 45 degree candidates.
            bool isSp = false;  //--메인배관의 앞쪽(Sp점)이 클릭된 값일경우.
                                //--마우스 클릭의 벡터방향.
            if (Dirpt.DistanceTo(mainPipeEp) < Dirpt.DistanceTo(mainPipeSp)) isSp = true;

            XYZ tp = null;   //--Y 메인커넥터 끝점 좌표 + 밑으로 내려가는 벡터방향.
            // tp is the unit vector along the main, from the end nearer the click toward the other
            // end. It is the reference direction for every Y instance and the mirror normal along
            // the main.
            if (isSp)
                tp = (mainPipeSp - mainPipeEp).Normalize();
            else
                tp = (mainPipeEp - mainPipeSp).Normalize();

            try
            {
                //---- 파이프를 작도하기 위해 위생기기와 메인배관의 교차하는 부분 계산
                List<XYZ> plst = new List<XYZ>();
                //------------------------------
                // ---베셀업 뺀 파이프들.
                List<ElementId> eleidLst = new List<ElementId>();
                //------------------------------
                // ---선 타입 생성.
                Line plane_line = null;
                //------------------------------
                // ---트랜젝션
                using (Transaction trans = new Transaction(doc))
                {
                    // Unlike the tee layouts, the message below is built after the using block
                    // ends. A committed run reports its counts, while an exception skips the
                    // message and the uncommitted transaction is rolled back on dispose.
                    trans.Start("start");

                    for (int i = 0; i < bottomConLst.Count; i++)
                    {
                        plst.Clear();
                        Connector bottomConnector = bottomConLst[i];
                        // plane_line and the end points are read again for the current mainPipe on
                        // each pass, because the split pieces replace the original main as
                        // fixtures are processed.
                        plane_line = (mainPipe.Location as LocationCurve).Curve as Line;
                        XYZ mainPipeSp1 = null;
                        XYZ mainPipeEp1 = null;
                        Util.GetStartEndPoint(mainPipe, ref mainPipeSp1, ref mainPipeEp1);
                        IntersectionResult iret = plane_line.Project(bottomConnector.Origin);
                        if (iret == null)
                            continue;

                        //--------------------------------
                        // ---점들을 만든다.
                        XYZ interptn_sp = iret.XYZPoint;                                        //--Tee부분
                        // interptn_ep_bot is the trap point under the connector at the main's
                        // height, reached by going down the vertical gap between connector and tee
                        // point.
                        XYZ interptn_ep_bot = Util.Polar(bottomConnector.Origin, bottomConnector.Origin,
                                            new XYZ(bottomConnector.Origin.X, bottomConnector.Origin.Y, bottomConnector.Origin.Z - Unit.MMToFeet(1)), Math.Abs(interptn_sp.Z - bottomConnector.Origin.Z));                          //--Trap부분.
                        //--------------------------------
                        // ---배관 높이랑 사이랑 체크한다.
                        //--------------------------------
                        //--amount 값보다 더 크면 배관을 만들 수 없다.
                        if (interptn_ep_bot.DistanceTo(interptn_sp) <= Unit.MMToFeet(dist_D1 + 100))
                        {
                            // interptn_ep_bot and interptn_sp are at the same height, so this is
                            // the horizontal offset to the main. With D1 = 150 the offset must
                            // exceed 250 mm, since D1 plus the 45 degree leg need room.
                            cnt_distance++;
                            continue;
                        }
                        //--------------------------------
                        // ---메인배관 고정되는 시작점, 끝점.

                        //--점 추가.
                        plst.Add(bottomConnector.Origin);
                        // The branch polyline starts with the vertical drop from the connector to
                        // the trap point.
                        plst.Add(interptn_ep_bot);

                        iret = plane_line.Project(interptn_ep_bot);
                        // closepoint is where the trap point projects onto the main, so veu below
                        // is the horizontal unit vector from the trap toward the main.
                        XYZ closepoint = iret.XYZPoint;

                        XYZ veu = (closepoint - interptn_ep_bot).Normalize();
                        // ptn_ep_left is the bend D1 mm from the trap toward the main, where the
                        // branch turns 45 degrees.
                        XYZ ptn_ep_left = Util.Polar(interptn_ep_bot, veu, Unit.MMToFeet(dist_D1));
                        plst.Add(ptn_ep_left);

                        XYZ veu1 = (ptn_ep_left - interptn_ep_bot).Normalize();
                        XYZ veu2 = (interptn_ep_bot - ptn_ep_left).Normalize();

                        //--- 회전 벡터.
                        XYZ veu1_rt45 = Util.RotateVector(veu1, Util.DTR(45));
                        // The 200 here is passed without MMToFeet, so it is in the document's
                        // internal length units. The point only needs to lie far enough along the
                        // turned direction to fix a line for the projections below.
                        XYZ pt_side_55_veu1 = Util.Polar(ptn_ep_left, veu1_rt45, 200);

                        // The same direction is turned the other way, so the two candidates lean
                        // toward opposite ends of the main.
                        XYZ veu1_rt45_rv = Util.RotateVector(veu1, Util.DTR(-45));
                        XYZ pt_side_55_veu1_rv = Util.Polar(ptn_ep_left, veu1_rt45_rv, 200);
                        //--------------
                        // 교차점. x55, x-55
                        //--------------
                        XYZ xpt_55 = null;      //--45도.
                        XYZ xpt_m55 = null;     //--(-45)도

                        // Either failed projection abandons the fixture without increasing any
                        // counter.
                        iret = plane_line.Project(pt_side_55_veu1);
                        if (iret != null)
                            xpt_55 = iret.XYZPoint;
                        else
                            continue;
                        iret = plane_line.Project(pt_side_55_veu1_rv);
                        if (iret != null)
                            xpt_m55 = iret.XYZPoint;
                        else
                            continue;
                        //---------------------------------
                        // ---배관의 시작점과 끝이 연결된 녀석을 비교해서 아무것도 배관처리가 되지 않았을 경우.
                        XYZ xpt_comp = null;
                        // For the first fixture mainPipeSp1 and mainPipeEp1 are the original ends.
                        // With isSp true the comparison end is the second end point, nearer the
                        // click, so the 45 degree leg leans toward the clicked end.
                        if (isSp)
                            xpt_comp = mainPipeEp1;
                        else
                            xpt_comp = mainPipeSp1;

                        //--x55가 시작점과 더 큰 경우
                        XYZ xpt = null;
                        // Compares where the two candidate lines reach the main. For example, with
                        // the main from x = 0 to x = 10 and the click at x = 9, the candidate
                        // whose projection is nearer x = 10 is chosen.
                        if (xpt_comp.DistanceTo(xpt_55) < xpt_comp.DistanceTo(xpt_m55))
                            xpt = pt_side_55_veu1;
                        else
                            xpt = pt_side_55_veu1_rv;

                        // xpt_ck is where the line from the bend through the chosen 45 degree
                        // point meets the main's line. It becomes the end of the last pipe and the
                        // Y insertion point.
                        XYZ xpt_ck = Util.GetIntersectionPoint(mainPipeSp1, mainPipeEp1, ptn_ep_left, xpt);
                        // The intersection is mapped onto the main's curve. A meeting point beyond
                        // the main then lands on an end point and is caught by the next check.
                        XYZ xpt_pt_ck = Util.GetPointOnLine(plane_line, xpt_ck);        //--연장선상에 있음.

                        //--배관의 시작점이랑 같으면 종료시킨다.
                        if (xpt_pt_ck.IsAlmostEqualTo(mainPipeEp1) || xpt_pt_ck.IsAlmostEqualTo(mainPipeSp1))
                        {
                            // A meeting point at either end of the current piece leaves no room to
                            // split there, so the fixture is counted and skipped.
                            cnt_usage++;
                            continue;
                        }

                        //-------------
                        // 점등록.
                        plst.Add(xpt_ck);
                        //-------------------------------------
                        // ---1. 파이프 생산.
                        List<Pipe> createpipe_lst = new List<Pipe>();
                        //-----------------------------------------------
                        // ---작도 실행
                        createpipe_lst = Util.CreatePipe2(uiapp, doc, plst, bottomConnector.Radius * 2, MEPId, pipetypeId, levelid);

                        //------------------
                        // ---최종배관.             
                        Pipe LastGenPipe = createpipe_lst.Last();
                        //-----------------------------------------------
                        // ---2. 엘보만들기.
                        Connector lc1 = null;
                        Connector lc2 = null;
                        // lc1 and lc2 are the start and end connectors of the 45 degree pipe. lc2
                        // sits at xpt_ck, and lc1 is the bend used to test which side the Y's
                        // branch faces.
                        Util.GetStartEndConnector(LastGenPipe, ref lc1, ref lc2);

                        Curve LastGenPipeLine = (LastGenPipe.Location as LocationCurve).Curve;
                        FamilyInstance YFam = null;

                        //--다이얼로그에서 오는 방식에 따라 baseface가 달라진다.
                        if (!Ysymbol.IsActive)
                            Ysymbol.Activate();

                        // Revit requires a symbol to be activated before an instance of it is
                        // placed, which is done just above. The Y is hosted on the 45 degree pipe
                        // with tp as its reference direction.
                        YFam = uidoc.Document.Create.NewFamilyInstance(xpt_ck, Ysymbol, tp, LastGenPipe, StructuralType.NonStructural);
                        //------------------
                        // ---NomRad1, NomRad2 파라메타 넣기.
                        doc.Regenerate();
                        // NomRad1 takes the main's radius and NomRad2 the branch radius.
                        // GetDefinition returns null when the family lacks a parameter, and that
                        // parameter is then simply not set.
                        Definition def = GetDefinition(YFam, "NomRad1");
                        Parameter param = def == null ? null : YFam.get_Parameter(def);
                        if (param != null)
                            param.Set(mainPipe.Diameter / 2);

                        def = GetDefinition(YFam, "NomRad2");
                        param = def == null ? null : YFam.get_Parameter(def);
                        if (param != null)
                            param.Set(LastGenPipe.Diameter / 2);
                        //------------------
                        doc.Regenerate();

                        XYZ dirSp_VeuughYpipe = (lc2.Origin - lc1.Origin).Normalize();                                          //---Y패밀리 엘보 시작점 -> 끝점 벡터.
                        // The first connector returned by Util.GetBranchConnector serves as the
                        // Y's branch end in both side tests below.
                        List<Connector> pcns = Util.GetBranchConnector(YFam, mainPipe);                                         //---각 T의 방향 엘보 컨넥터 점.
                        XYZ dirSp_VeuughMainpipe = ((YFam.Location as LocationPoint).Point - pcns.First().Origin).Normalize();  //---T->Y 엘보 Main컨넥터 방향.                 
                        // isRightPoint tells on which side of the main's line a point lies. If the
                        // Y's branch connector and the bend lie on opposite sides, the Y points
                        // away from the branch pipe.
                        bool rightpt_line1 = Util.isRightPoint(pcns.First().Origin, mainPipeSp1, mainPipeEp1);                   //---방향성을 알수 있는 벡터.
                        bool rightpt_line2 = Util.isRightPoint(lc1.Origin, mainPipeSp1, mainPipeEp1);
                        XYZ BasePoint1 = (YFam.Location as LocationPoint).Point;

                        // The first mirror flips the Y across the main. vrt2 is perpendicular to
                        // tp and the plane passes through BasePoint1, so the location point stays
                        // where it was.
                        if (rightpt_line1 != rightpt_line2)
                        {
                            XYZ vrt1 = dirSp_VeuughMainpipe.CrossProduct(tp);
                            XYZ vrt2 = tp.CrossProduct(vrt1);
                            Plane pln1 = Plane.CreateByNormalAndOrigin(vrt2, BasePoint1);

                            ElementTransformUtils.MirrorElements(doc, new List<ElementId>() {YFam.Id}, pln1, false);
                            doc.Regenerate();
                        }

                        //--Y->Y 방향성에 따라서 L 반전.
                        XYZ sub_YpipePt = Util.Polar(lc2.Origin, lc2.Origin, 
                            lc1.Origin, lc1.Origin.DistanceTo(lc2.Origin) / 2);      //---Y500 이후 중간 지점.
                        // The midpoint of the 45 degree pipe and its projection onto the main give
                        // the horizontal direction from the main toward the branch.
                        IntersectionResult intsector = plane_line.Project(sub_YpipePt);

                        if (intsector != null)
                        {
                            XYZ pt_Yto1 = intsector.XYZPoint;                                       //---Y500 Main과 교차지점.
                            XYZ vrt_Yto1 = (sub_YpipePt - pt_Yto1).Normalize();                     //---Y500 이후 지점 - Main 교차지점 -> Vector
                            XYZ vrt_Yto2 = vrt_Yto1.Negate();                                       //---Y500 이후 지점 - Main 교차지점 -> Vector 반대
 
                            // The 500 here is again in internal units. These two points, on either
                            // side of the Y's location, form a line across the main for a second
                            // side test along the main's run.
                            XYZ pt_Yto1_pos = Util.Polar(BasePoint1, vrt_Yto1, 500);
                            XYZ pt_Yto1_neg = Util.Polar(BasePoint1, vrt_Yto2, 500);                //---방향에 따른 2개의점.

                            bool rightpt_YL1 = Util.isRightPoint(pcns.First().Origin, pt_Yto1_pos, pt_Yto1_neg);
                            bool rightpt_YL2 = Util.isRightPoint(lc1.Origin, pt_Yto1_pos, pt_Yto1_neg);
                            
                            //--방향성이 다르다면 180도 X축 미러.
                            if (rightpt_YL1 != rightpt_YL2)
                            {
                                //--직교 벡터.
                                Plane pln1 = Plane.CreateByNormalAndOrigin(tp, BasePoint1);
                                // A plane with normal tp through BasePoint1 flips the Y end for
                                // end along the main and leaves its location unchanged.
                                ElementTransformUtils.MirrorElements(doc, new List<ElementId>() {YFam.Id}, pln1, false);
                                doc.Regenerate();
                            }
                        }

                        //--------------------------------
                        // ---메인배관을 연결 시킨 후 다시 새로운 배관을 생산하게 만듬.
                        List<ElementId> divelement = new List<ElementId>();             //---설치된 메인배관의 Element_id
                        // The current piece is split at the Y point. An empty result means no
                        // split happened, and the fixture is left with its pipes and Y but without
                        // the reconnection below.
                        divelement = Util.DivideElement(doc, mainPipe, xpt_ck);

                        if (divelement.Count == 0)  //--분할되지 않는다면.
                            continue;

                        // eleidLst collects every piece id from all splits so far without
                        // duplicates. The search below can therefore move mainPipe to any piece
                        // seen, not only one from this split.
                        foreach (ElementId id in divelement)
                        {
                            //--Exceiption 허용
                            bool isFind = eleidLst.Contains(id);
                            if (isFind == false)
                                eleidLst.Add(id);
                        }
                        //------------------------------
                        doc.Regenerate();
                        //------------------------------
                        // ---다른 다음 메인배관이랑 연결을 시킨다.
                        for (int iii = 0; iii < eleidLst.Count; iii++)
                        {
                            // Each pass tests the current mainPipe. Whenever the next fixture's
                            // projection lands on one of its connectors, mainPipe becomes the
                            // piece at that pass's index, and later passes then test that
                            // replacement.
                            if (bottomConLst.Count > (i + 1))
                            {
                                Line l = (mainPipe.Location as LocationCurve).Curve as Line;
                                Connector bt = bottomConLst[i + 1];
                                IntersectionResult intsector1 = l.Project(bt.Origin);
                                if (intsector1 != null)
                                {
                                    XYZ intersectionpt = intsector1.XYZPoint;
                                    List<Connector> cnts = Util.GetElementConnectors(mainPipe);
                                    foreach (Connector c in cnts)
                                    {
                                        if (intersectionpt.IsAlmostEqualTo(c.Origin))
                                        {
                                            mainPipe = doc.GetElement(eleidLst[iii]) as Pipe;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        //-----------------------------------------
                        // ---설치된 배관의 끝과 Y패밀리 엘보 끝과 연결(수정할때를 대비해서)
                        List<ElementId> conElemlst = new List<ElementId>();
                        // The main pieces from this split and the 45 degree pipe all have an end
                        // at the Y point, so each is reattached to the Y below.
                        conElemlst.AddRange(divelement);
                        conElemlst.Add(LastGenPipe.Id);

                        foreach (ElementId id in conElemlst)
                        {
                            Pipe p = doc.GetElement(id) as Pipe;
                            List<Connector> cnts = Util.GetElementConnectors(p);   /////////////// 파이프 좌표
                            foreach (Connector cr in cnts)
                            {
                                //--분할된 메인배관의 원점 꼭지점좌표 == BasePoint1.
                                if (cr.Origin.IsAlmostEqualTo(BasePoint1))
                                {
                                    // sp is the unit vector from the end at the Y point toward the
                                    // pipe's other end, pointing into the pipe.
                                    XYZ sp = null;
                                    Connector csp = null;
                                    Connector cep = null;
                                    Util.GetStartEndConnector(cr.Owner as Pipe, ref csp, ref cep);
                                    if (cr.Origin.IsAlmostEqualTo(csp.Origin))
                                        sp = (cep.Origin - csp.Origin).Normalize();
                                    else
                                        sp = (csp.Origin - cep.Origin).Normalize();
                                    //--분할 시킨 것과  100mm 벡터.
                                    XYZ pt = Util.Polar(cr.Origin, sp, Unit.MMToFeet(100));
                                    // Pulling the end 100 mm into its own pipe makes the nearest Y
                                    // connector the one on that pipe's side. For example, a piece
                                    // running +X from the Y looks for the Y connector nearest
                                    // BasePoint1 + 100 mm in X, not the one facing -X.
                                    cr.Origin = pt;

                                    //--family의 가까운 connector를 찾아. 
                                    double dist = double.MaxValue;
                                    Connector con = null;
                                    // A nearest-connector search over all the Y's connectors, with
                                    // the first closest kept on ties.
                                    foreach (Connector connector in Util.GetElementConnectors(YFam))
                                    {
                                        if (connector.Origin.DistanceTo(pt) < dist)
                                        {
                                            dist = connector.Origin.DistanceTo(pt);
                                            con = connector;
                                        }
                                    }
                                    // The pipe end is moved onto the chosen Y connector before
                                    // ConnectTo, so the joined connectors share one position.
                                    cr.Origin = con.Origin;
                                    cr.ConnectTo(con);
                                    break;
                                }
                            }
                        }
                    }
                    // All drawn fixtures are committed together. Only one match per pipe is
                    // joined, because of the break.
                    trans.Commit();
                }
                //------------------------
                // ---메세지 처리.
                string msg = "";
                // The Korean texts report fixtures too close to the main and 45 degree pipes that
                // do not cross the main, each with its count.
                if (cnt_distance > 0)
                    msg = msg + cnt_distance.ToString() + "개의 위생기기와 메인배관 사이 거리가 좁습니다.";
                if (cnt_usage > 0)
                    msg = msg + "\n" + cnt_usage.ToString() + "개의 45도 파이프가 메인관에 교차하지 않습니다.";

                if (msg != "")
                    MessageBox.Show(msg, "오류");
            }
            catch (Exception ex)
            {
            
            }
        }
        //*************************************************************************************
        //--Y 직각보기 처리.
        //*************************************************************************************
        private void YTeeType2Process(Pipe mainPipe, double dist_D1, XYZ Dirpt,
            List<Connector> bottomConLst, FamilySymbol Ysymbol)
        {
            // Y2 layout: each fixture drops D1 mm, runs horizontally to a point above the main,
            // then descends at 45 degrees to meet it. A Y family instance is placed there and
            // checked against a fixed list of diameters. It is then mirrored and turned about the
            // main's axis, and connected to the split pieces.
            ElementId MEPId = mainPipe.MEPSystem.GetTypeId();
            ElementId pipetypeId = mainPipe.PipeType.Id;
            ElementId levelid = mainPipe.ReferenceLevel.Id;
            int cnt_distance = 0;
            int cnt_usage = 0;
            // cnt_paramet counts 45 degree legs with too little height, and cnt_Elbow counts Y
            // instances removed for an unsupported size. Size texts accumulate in msg without
            // repeats.
            int cnt_paramet = 0;
            int cnt_Elbow = 0;
            string msg = "";
            //------------------------
            // ---NomRad1, NomRad2
            double dv1 = 0;   //---Main
            double dv2 = 0;
            XYZ mainPipeSp = null;
            XYZ mainPipeEp = null;
            Util.GetStartEndPoint(mainPipe, ref mainPipeSp, ref mainPipeEp);

            bool isSp = false;  //--메인배관의 앞쪽(Sp점)이 클릭된 값일경우.
            //--마우스 클릭의 벡터방향.
            if (Dirpt.DistanceTo(mainPipeEp) < Dirpt.DistanceTo(mainPipeSp)) isSp = true;

            XYZ tp = null;   //--Y 메인커넥터 끝점 좌표 + 밑으로 내려가는 벡터방향.
            if (isSp)
                tp = (mainPipeSp - mainPipeEp).Normalize();
            else
                tp = (mainPipeEp - mainPipeSp).Normalize();

            // The transaction is opened outside the try and Commit ends the try, so an exception
            // rolls back the pipes made before it, as in the other layouts.
            using (Transaction trans = new Transaction(doc))
            {
                // Start runs before the try, and Commit is its last step. The message box is
                // therefore shown while the transaction is still open.
                trans.Start("Start");
                try
                {
                    //---- 파이프를 작도하기 위해 위생기기와 메인배관의 교차하는 부분 계산
                    List<XYZ> plst = new List<XYZ>();

                    //------------------------------
                    // ---연결할 메인배관리스트
                    List<ElementId> ids = new List<ElementId>();
                    //------------------------------
                    // ---선체크
                    Line pt_c = null;


                    // Fixtures are processed in selection order, and mainPipe moves to the piece
                    // the next fixture lies on after each split.
                    for (int i = 0; i < bottomConLst.Count; i++)
                    {
                        plst.Clear();
                        Connector bottomConnector = bottomConLst[i];
                        // pt_c is the current piece's own bound line. It later maps the chosen
                        // meeting point onto the pipe and serves as the axis for turning the Y.
                        pt_c = (mainPipe.Location as LocationCurve).Curve as Line;

                        XYZ mainPipeSp1 = null;
                        XYZ mainPipeEp1 = null;
                        Util.GetStartEndPoint(mainPipe, ref mainPipeSp1, ref mainPipeEp1);

                        //--메인배관 무한 선 만들기.
                        XYZ p1 = Util.Polar(mainPipeSp1, mainPipeEp1, mainPipeSp1, 200);
                        // Both ends are pushed outward by 200 internal units, so the extended line
                        // lets the projection and the 45 degree intersections reach past the
                        // current piece's ends.
                        XYZ p2 = Util.Polar(mainPipeEp1, mainPipeSp1, mainPipeEp1, 200);

                        Line plane_line = Line.CreateBound(p1, p2);

                        IntersectionResult iret2 = plane_line.Project(bottomConnector.Origin);
                        if (iret2 == null)
                            continue;
                        //--------------------------------
                        // ---점들을 만든다.

                        XYZ interptn_spxy = iret2.XYZPoint;                                        //--Tee부분
                        // A point 1 mm straight below the connector, passed to Util.Polar next as
                        // the second point.
                        XYZ interptn_spz = new XYZ(bottomConnector.Origin.X, bottomConnector.Origin.Y, bottomConnector.Origin.Z - Unit.MMToFeet(1));

                        // interptn_sp is the first bend, D1 mm below the connector.
                        XYZ interptn_sp = Util.Polar(bottomConnector.Origin, bottomConnector.Origin, interptn_spz,
                                                                    Unit.MMToFeet(dist_D1));    //--Tee와 다음 꺽이는 부분

                        // interptn_last sits above the fixture's projection on the extended main,
                        // at the first bend's height, so the run between them is horizontal.
                        XYZ interptn_last = new XYZ(interptn_spxy.X, interptn_spxy.Y, interptn_sp.Z);    //--마우스 커넥터 움직여지는 점.
                        // The horizontal direction from bend toward the main is used later to
                        // build the side test for the Y.
                        XYZ interptn_last_ddir = (interptn_last - interptn_sp).Normalize();

                        //--------------------------------
                        // ---배관 높이랑 사이랑 체크한다.
                        //--------------------------------
                        //--amount 값보다 더 크면 배관을 만들 수 없다.
                        if (interptn_sp.DistanceTo(interptn_last) <= Unit.MMToFeet(dist_D1 + 100))
                        {
                            // The horizontal run must exceed D1 + 100 mm. For example, with D1 =
                            // 150 a fixture 250 mm or less from the main's line is counted and
                            // skipped.
                            cnt_distance++;
                            continue;
                        }

                        //------------------------------
                        // 점등록.
                        plst.Add(bottomConnector.Origin);
                        // The polyline so far runs fixture, bend, point above the main, and the 45
                        // degree meeting point is added after the checks.
                        plst.Add(interptn_sp);
                        plst.Add(interptn_last);

                        //--- 45도 회전 벡터.
                        XYZ veu_down = (interptn_sp - bottomConnector.Origin).Normalize();
                        // The downward direction is turned by plus and minus 45 degrees with
                        // Util.RotateVectorX. Each turned direction gives a 200-unit side line
                        // from interptn_last that should reach down to the main.
                        XYZ veu_rt45 = Util.RotateVectorX(veu_down, Util.DTR(45));
                        XYZ pt_side_45 = Util.Polar(interptn_last, veu_rt45, 200);
                        XYZ veu_rt45_rv = Util.RotateVectorX(veu_down, Util.DTR(-45));
                        XYZ pt_side_45_rv = Util.Polar(interptn_last, veu_rt45_rv, 200);

                        p1 = Util.Polar(mainPipeSp1, mainPipeEp1, mainPipeSp1, 200);
                        p2 = Util.Polar(mainPipeEp1, mainPipeSp1, mainPipeEp1, 200);
                        //--------------
                        // 교차점. x45, x-45
                        //--------------
                        XYZ xpt_45 = null;      //--45도.
                        XYZ xpt_m45 = null;     //--(-45)도
                        // Both the main line and the side lines are bound, so an intersection
                        // exists only where the turned line actually reaches the extended main.
                        Line main_line = Line.CreateBound(p1, p2);
                        Line side_line = Line.CreateBound(interptn_last, pt_side_45);
                        Line side_line_rv = Line.CreateBound(interptn_last, pt_side_45_rv);
                        // If the first turn gives no intersection, the same tilt is retried with
                        // Util.RotateVectorY, and the fixture is dropped without a count only if
                        // that also misses. The minus 45 degree side is handled the same way
                        // below.
                        xpt_45 = Util.GetCurvesIntersectionPoint(main_line, side_line);
                        if (xpt_45 == null)
                        {
                            XYZ veu_rt45_y = Util.RotateVectorY(veu_down, Util.DTR(45));
                            pt_side_45 = Util.Polar(interptn_last, veu_rt45_y, 200);
                            side_line = Line.CreateBound(interptn_last, pt_side_45);
                            xpt_45 = Util.GetCurvesIntersectionPoint(main_line, side_line);
                            if (xpt_45 == null)
                                continue;
                        }
                        xpt_m45 = Util.GetCurvesIntersectionPoint(main_line, side_line_rv);
                        if (xpt_m45 == null)
                        {
                            XYZ veu_rt45_y_rv = Util.RotateVectorY(veu_down, Util.DTR(-45));
                            pt_side_45_rv = Util.Polar(interptn_last, veu_rt45_y_rv, 200);
                            side_line_rv = Line.CreateBound(interptn_last, pt_side_45_rv);
                            xpt_m45 = Util.GetCurvesIntersectionPoint(main_line, side_line_rv);
                            if (xpt_m45 == null)
                                continue;
                        }
                        //---------------------------------
                        // ---클릭된 방향의 반대쪽 끝점과 가까운 교차점을 선택.
                        XYZ xpt_comp = null;
                        // With isSp true the comparison end is the current piece's second end,
                        // nearer the click. The 45 degree leg therefore leans toward the clicked
                        // end.
                        if (isSp)
                            xpt_comp = mainPipeEp1;
                        else
                            xpt_comp = mainPipeSp1;

                        XYZ xpt = null;
                        // Between the two intersections, the one closer to the comparison end is
                        // kept.
                        if (xpt_comp.DistanceTo(xpt_45) < xpt_comp.DistanceTo(xpt_m45))
                            xpt = xpt_45;
                        else
                            xpt = xpt_m45;
                        // The chosen point is mapped onto the piece's own curve. An intersection
                        // beyond the piece then lands on an end point and is rejected next.
                        xpt = Util.GetPointOnLine(pt_c, xpt);

                        //--파이프의 시작점이나 끝점이랑 일치하면 안된다.
                        if (xpt.IsAlmostEqualTo(mainPipeEp1) || xpt.IsAlmostEqualTo(mainPipeSp1))
                        {
                            // A meeting point at either end of the current piece cannot be split
                            // and is counted as not crossing.
                            cnt_usage++;
                            continue;
                        }
                        //--45도 파이프가 작도할 높이 체크.
                        if (Math.Abs(interptn_sp.Z - xpt.Z) <= Unit.MMToFeet(100))
                        {
                            // The 45 degree leg drops as far as it runs. A drop of 100 mm or less
                            // from the bend to the main is counted as too little height, for
                            // example when the main lies only 80 mm below the bend.
                            cnt_paramet++;
                            continue;
                        }

                        plst.Add(xpt);         //--Main과 Y가 교차하는점

                        //-------------------------------------
                        // ---1. 파이프 생산.
                        List<Pipe> createpipe_lst = new List<Pipe>();
                        //-----------------------------------------------
                        // ---작도 실행
                        createpipe_lst = Util.CreatePipe2(uiapp,doc, plst, bottomConnector.Radius * 2, MEPId, pipetypeId, levelid);
                        // Regenerate runs so the new pipes and their connectors are current before
                        // the last pipe's ends are read.
                        doc.Regenerate();

                        //------------------
                        // ---최종배관.             
                        Pipe LastGenPipe = createpipe_lst.Last();

                        //-----------------------------------------------
                        // ---2. 엘보만들기.
                        Connector lc1 = null;
                        Connector lc2 = null;
                        Util.GetStartEndConnector(LastGenPipe, ref lc1, ref lc2);
                        Curve LastGenPipeLine = (LastGenPipe.Location as LocationCurve).Curve;

                        FamilyInstance YFam = null;

                        //--다이얼로그에서 오는 방식에 따라 baseface가 달라진다.
                        if (!Ysymbol.IsActive)
                            Ysymbol.Activate();

                        // The Y is hosted on the 45 degree pipe at the meeting point, with tp as
                        // its reference direction.
                        YFam = uidoc.Document.Create.NewFamilyInstance(xpt, Ysymbol, tp, LastGenPipe, StructuralType.NonStructural);
                        //------------------
                        // ---NomRad1, NomRad2 파라메타 넣기.

                        //--mm단위 변경.
                        dv1 = Unit.FeetToMM(mainPipe.Diameter / 2);
                        dv2 = Unit.FeetToMM(LastGenPipe.Diameter / 2);        //--ypipe 반경

                        // The main's diameter must equal one of 35, 40, 50, 75, 80, 100 or 125 mm
                        // converted to feet, compared exactly. Only then is NomRad1 set to the
                        // main's radius.
                        if (mainPipe.Diameter == Unit.MMToFeet(35) || mainPipe.Diameter == Unit.MMToFeet(40) || 
                            mainPipe.Diameter == Unit.MMToFeet(50) || mainPipe.Diameter == Unit.MMToFeet(75) ||
                            mainPipe.Diameter == Unit.MMToFeet(80) || mainPipe.Diameter == Unit.MMToFeet(100) || mainPipe.Diameter == Unit.MMToFeet(125))
                        {
                            Definition def = GetDefinition(YFam, "NomRad1");
                            Parameter param = def == null ? null : YFam.get_Parameter(def);
                            if (param != null)
                                param.Set(mainPipe.Diameter / 2);
                        }
                        else
                        {
                            // For an unlisted size the Y is deleted, counted, and a size text made
                            // of the main and branch diameters in millimetres is added once. The
                            // pipes already drawn for this fixture stay, and the main is not
                            // split.
                            Util.Delete(doc, YFam);
                            cnt_Elbow++;
                            string strMatch = Unit.FeetToMM(mainPipe.Diameter) + "x" +
                                              Unit.FeetToMM(LastGenPipe.Diameter) + " Y관은 지원하지 않습니다.";
                            if (msg.Contains(strMatch) == false)
                                msg = msg + strMatch;
                            continue;
                        }

                        // The branch diameter must also be in the same list for NomRad2 to be set.
                        // Otherwise the Y is removed and reported in the same way, for example a
                        // 65 mm branch on a 100 mm main.
                        if (LastGenPipe.Diameter == Unit.MMToFeet(35) || LastGenPipe.Diameter == Unit.MMToFeet(40) ||
                            LastGenPipe.Diameter == Unit.MMToFeet(50) || LastGenPipe.Diameter == Unit.MMToFeet(75) ||
                            LastGenPipe.Diameter == Unit.MMToFeet(80) || LastGenPipe.Diameter == Unit.MMToFeet(100) || LastGenPipe.Diameter == Unit.MMToFeet(125))
                        {
                            Definition def1 = GetDefinition(YFam, "NomRad2");
                            Parameter param1 = def1 == null ? null : YFam.get_Parameter(def1);
                            if (param1 != null)
                                param1.Set(LastGenPipe.Diameter / 2);
                        }
                        else
                        {
                            Util.Delete(doc, YFam);
                            cnt_Elbow++;
                            string strMatch = Unit.FeetToMM(mainPipe.Diameter) + "x" +
                                              Unit.FeetToMM(LastGenPipe.Diameter) + " Y관은 지원하지 않습니다.";
                            if (msg.Contains(strMatch) == false)
                                msg = msg + strMatch;
                            continue;
                        }

                        doc.Regenerate();
                        //-----------------------------
                        // Y커넥터 방향 벡터.
                        XYZ dirSp_VeuughYpipe = (lc2.Origin - lc1.Origin).Normalize();                        //---Y패밀리 엘보 시작점 -> 끝점 벡터.
                        // con.First() is taken as the Y's branch connector for the side test and
                        // for the turning loop.
                        List<Connector> con = Util.GetBranchConnector(YFam, mainPipe);                        //---각 T의 방향 엘보 컨넥터 점.
                        XYZ BasePoint1 = (YFam.Location as LocationPoint).Point;           //---Y 원점 시작. T 분기, dirSp_VeuughMainpipe 의 벡터 시작.
                        iret2 = pt_c.Project(lc1.Origin);

                        //--Y 방향성에 따라서 반전.
                        XYZ interptn_last_ddir_rv = interptn_last_ddir.Negate();
                        // The two points lie 500 mm either side of the Y along the horizontal run
                        // direction, forming a line across the main. The Y is mirrored along the
                        // main when its branch connector and the bend fall on different sides of
                        // it.
                        XYZ pt_dir_pos = Util.Polar(BasePoint1, interptn_last_ddir, Unit.MMToFeet(500));
                        XYZ pt_dir_neg = Util.Polar(BasePoint1, interptn_last_ddir_rv, Unit.MMToFeet(500));
                        bool rightpt_Y1 = Util.isRightPoint(con.First().Origin, pt_dir_pos, pt_dir_neg);
                        bool rightpt_Y2 = Util.isRightPoint(lc1.Origin, pt_dir_pos, pt_dir_neg);
                        // The mirror plane has normal tp and passes through BasePoint1, so the Y
                        // flips end for end along the main and its location stays put.
                        if (rightpt_Y1 != rightpt_Y2)
                        {
                            Plane pln1 = Plane.CreateByNormalAndOrigin(tp, BasePoint1);
                            ElementTransformUtils.MirrorElements(doc, new List<ElementId>() { YFam.Id }, pln1, false);
                            doc.Regenerate();
                        }

                        //--회전 값 계산.
                        int turnCnt = 0;
                        // The Y is turned 90 degrees about the main's axis at least once. The loop
                        // stops when the direction from the branch connector to the Y's location
                        // matches the 45 degree pipe's direction, or after the fourth turn. Four
                        // turns make a full circle, so no match ends at the starting orientation.
                        while (true)
                        {
                            ElementTransformUtils.RotateElement(doc, YFam.Id, pt_c, Util.DTR(90));
                            doc.Regenerate();
                            XYZ BasePoint11 =
               (YFam.Location as LocationPoint).Point;           //---Y 원점 시작. T 분기, dirSp_VeuughMainpipe 의 벡터 시작.
                            XYZ dirSp_VeuughMainpipe = (BasePoint11 - con.First().Origin).Normalize();

                            if (dirSp_VeuughYpipe.IsAlmostEqualTo(dirSp_VeuughMainpipe))
                                break;
                            // turnCnt goes 0, 1, 2, 3 across passes, so this break comes after the
                            // fourth rotation if no match was found.
                            if (turnCnt >= 3)
                                break;
                            turnCnt++;
                        }

                        //------------------
                        // ---메인배관을 연결 시킨 후 다시 새로운 배관을 생산하게 만듬.
                        List<ElementId> div_ids = new List<ElementId>();  //---설치된 배관의 Element_id.

                        // lc2 is the 45 degree pipe's end at the meeting point. An empty split
                        // result skips the reconnection for this fixture.
                        div_ids = Util.DivideElement(doc, mainPipe, lc2.Origin);

                        if (div_ids.Count == 0)  //--파괴되지 않으면 다음 for문으로 넘어간다.
                            continue;

                        // ids keeps every piece id from all splits so far without duplicates, as
                        // candidates for the next fixture's piece.
                        foreach (ElementId id in div_ids)
                        {
                            //--Exceiption 허용.
                            bool isFind = ids.Contains(id);
                            if (isFind == false)
                                ids.Add(id);
                        }

                        //-----------------------------
                        doc.Regenerate();

                        //-----------------------------
                        // 다른 연속된 메인배관과의 연관 관계 설정.
                        //-----------------------------
                        for (int iii = 0; iii < ids.Count; iii++)
                        {
                            //--------------
                            // 연속되는 메인배관
                            if (bottomConLst.Count > (i + 1))
                            {
                                Line l = (mainPipe.Location as LocationCurve).Curve as Line;
                                Connector bt = bottomConLst[i + 1];
                                IntersectionResult intsectortmp = l.Project(bt.Origin);
                                if (intsectortmp != null)
                                {
                                    XYZ intersectionpt = intsectortmp.XYZPoint;
                                    List<Connector> cnts = Util.GetElementConnectors(mainPipe);
                                    foreach (Connector c in cnts)
                                    {
                                        if (intersectionpt.IsAlmostEqualTo(c.Origin))
                                        {
                                            mainPipe = doc.GetElement(ids[iii]) as Pipe;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        //---------------------------
                        // 설비치된 배관의 끝과 Y패밀리 엘보 끝과 연결(수정할때를 대비해서)
                        //---------------------------
                        List<ElementId> conElemlst = new List<ElementId>();
                        // The split pieces and the 45 degree pipe each have an end at BasePoint1.
                        // Each such end is reattached to the Y connector on its own side.
                        conElemlst.AddRange(div_ids);
                        conElemlst.Add(LastGenPipe.Id);

                        //--분할된 배관을 추출 루프
                        foreach (ElementId id in conElemlst)
                        {
                            Pipe p = doc.GetElement(id) as Pipe;
                            //------------------
                            //--연결된 컨넥터를 찾도록 만든다.
                            List<Connector> cnts = Util.GetElementConnectors(p);   /////////////// 파이프 좌표
                            foreach (Connector cr in cnts)
                            {
                                if (cr.Origin.IsAlmostEqualTo(BasePoint1))
                                {
                                    XYZ sp = null;
                                    Connector csp = null;
                                    Connector cep = null;
                                    Util.GetStartEndConnector(cr.Owner as Pipe, ref csp, ref cep);

                                    if (cr.Origin.IsAlmostEqualTo(csp.Origin))
                                        sp = (cep.Origin - csp.Origin).Normalize();
                                    else
                                        sp = (csp.Origin - cep.Origin).Normalize();
                                    //--분할 시킨 것과  100mm 벡터.
                                    XYZ pt = Util.Polar(cr.Origin, sp, Unit.MMToFeet(100));
                                    // The end is first pulled 100 mm into its own pipe, so the
                                    // nearest-connector search below picks the Y connector on that
                                    // pipe's side, not the one facing the other way.
                                    cr.Origin = pt;

                                    //--family의 가까운 connector를 찾아. 
                                    double dist = double.MaxValue;
                                    Connector c2 = null;
                                    foreach (Connector connector in Util.GetElementConnectors(YFam))
                                    {
                                        if (connector.Origin.DistanceTo(pt) < dist)
                                        {
                                            dist = connector.Origin.DistanceTo(pt);
                                            c2 = connector;
                                        }
                                    }
                                   
                                    // The pipe end is moved onto the nearest Y connector and then
                                    // connected to it, so both share one position.
                                    cr.Origin = c2.Origin;
                                    cr.ConnectTo(c2);
                                    break;
                                }
                            }
                        }
                    }
                    // The Korean texts report too little height, 45 degree pipes not crossing the
                    // main, and 45 degree pipes with too little height, followed by the collected
                    // unsupported size texts when any Y was removed.
                    string msgTmp = "";
                    if (cnt_distance > 0)
                        msgTmp = msgTmp + cnt_distance.ToString() + "개의 위생기기와 배관사이 연결할 높이가 좁습니다.";
                    if (cnt_usage > 0)
                        msgTmp = msgTmp + "\n" + cnt_usage.ToString() + "개의 45도 파이프와 메인배관이 교차하지 않습니다.";
                    if (cnt_paramet > 0)
                        msgTmp = msgTmp + "\n" + cnt_paramet.ToString() + "개의 45도 파이프가 작도할 높이가 좁습니다.";
                    if (cnt_Elbow > 0)
                        msgTmp = msgTmp + "\n" + msg;

                    if (msgTmp != "")
                        MessageBox.Show(msgTmp, "오류");
                    // The commit comes after the dialog is closed. An exception before this point
                    // skips it, and disposing the transaction rolls back the whole run.
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    
                }
            }
        }
        //**************************************************************************************
        //--최종 배관에 연결되어 있는 녀석을 때서 꺽임을 시켜준다.
        //**************************************************************************************
        Connector GetBottonConnector(FamilyInstance family)
        {
            // Returns the connector with the smallest Z as the fixture's drain outlet. The first
            // one wins on equal heights, and null is returned when the fixture has no connectors.
            List<Connector> cnts = Util.GetElementConnectors(family);
            double minheight = double.MaxValue;
            Connector c = null;
            foreach (Connector connector in cnts)
            {
                if (connector.Origin.Z < minheight)
                {
                    c = connector;
                    minheight = connector.Origin.Z;
                }
            }
            return c;
        }

        /// <summary>
        /// Retrieve the definition for a named parameter
        /// on a given element.
        /// </summary>
        static Definition GetDefinition(Element elem,
                                        string parameter_name)
        {
            // GetParameters returns every parameter on the element that carries this name. An
            // empty list makes the result null, so callers skip setting the value.
            IList<Parameter> a = elem.GetParameters(parameter_name);

            int n = a.Count;

            // In debug builds the assertion flags a family with more than one parameter of this
            // name. In release builds the first one is used.
            Debug.Assert(1 >= n,
                "expected maximum one shared parameters"
                + "named " + parameter_name);
            Definition d = (0 == n)
                ? null
                : a[0].Definition;

            return d;
        }
        //--선택필터
        public class PipeSelectionFilter : ISelectionFilter
        {
            /// <summary>
            /// Lets only elements in the pipe category be picked as the main, and rejects elements
            /// without a category.
            /// </summary>
            public bool AllowElement(Element element)
            {
                if (element.Category == null)
                    return false;

                else if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeCurves)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// Returning false accepts no sub-element references, so only whole elements qualify.
            /// </summary>
            public bool AllowReference(Reference refer, XYZ point)
            {
                return false;
            }
        }
        public class HygienicSelectionFilter : ISelectionFilter
        {
            /// <summary>
            /// Lets only plumbing fixture elements be picked, and rejects elements that have no
            /// category.
            /// </summary>
            public bool AllowElement(Element element)
            {
                if (element.Category == null)
                    return false;

                else if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PlumbingFixtures)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            public bool AllowReference(Reference refer, XYZ point)
            {
                return false;
            }
        }
    }
}
