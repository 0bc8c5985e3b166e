 /*
  * Lays out a heating coil in Revit inside a four-cornered room the user picks, then turns the
  * path into pipes joined by elbows. The path is a double spiral: a forward spiral runs inward
  * from one corner, a second spiral runs one pitch inside it, and the two are joined at the centre
  * so the path goes in along one and back out along the other. DrawTorCoil2 drives the whole
  * command. It collects the corners and draws a temporary outline. It measures a trial layout and
  * shows its length in FormCoilZone. For one zone it lets the user mark up to two outline sides
  * for half spacing and asks how many out-air laps to lay; for several zones it cuts the room into
  * strips along one side and gives each strip its own spiral and feed runs. PLINE_DRW_TORCOIL1 and
  * WYN_PLINE_DRW2 build the point lists from shared fields (pch*, FLG*, welNum, OrgRem*), which
  * must be set first. PtsElevation, then PIPE_ELEM_LIST or END_PLINE_DRW2, and then CreatePipe1
  * turn the points into model lines and then pipes.
  */
 using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.Exceptions;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB.Architecture;



namespace PELROLIN
{
    /// <summary>
    /// Manual mode: the class opens and commits its own Transaction for every drawing step instead
    /// of running inside one supplied by Revit.
    /// </summary>
    [Transaction(TransactionMode.Manual)]

    class CM_TORCOIL2
    {
        /// <summary>
        /// In feet once DrawTorCoil2 has converted it from mm; every spiral step, margin, zone
        /// width and size check below is a multiple of it.
        /// </summary>
        private double cdst = 0; //코일간격
        /// <summary>
        /// In feet; when it is larger than half of a leftover margin, one fewer spacing fits and
        /// the leftover grows by one spacing.
        /// </summary>
        private double wdst = 0; //벽체간격
        private double wdst2 = 0; //벽체간격2 
        private double tdst = 0; //전체간격
        private double xdst = 0; //수직간격

        /// <summary>
        /// The four pch fields start at cdst and are halved for a side picked as an out-air side;
        /// both spiral builders read them for first-lap setbacks and for the laps below welNum.
        /// </summary>
        private double pch12 = 0;//1-2구간간격
        private double pch23 = 0;//2-3구간간격
        private double pch34 = 0;//3-4구간간격
        private double pch41 = 0;//4-1구간간격

        /// <summary>
        /// Set when the matching outline side is picked; PLINE_DRW_TORCOIL1 counts them to choose
        /// how the leftover margin is computed, and DrawTorCoil2 clears all four after the trial
        /// layout.
        /// </summary>
        private bool FLG12 = false;
        private bool FLG23 = false;
        private bool FLG34 = false;
        private bool FLG41 = false;

        /// <summary>
        /// Side lengths in feet for the current corner order; the multi-zone branch recomputes them
        /// after it rotates the corners.
        /// </summary>
        private double dst12 = 0;//1-2 구간거리
        private double dst23 = 0;//2-3 구간거리
        private double dst34 = 0;//3-4 구간거리
        private double dst41 = 0;//4-1 구간거리
        /// <summary>
        /// Holds first the trial length in metres for FormCoilZone, later the final single-zone
        /// length in feet.
        /// </summary>
        private double dst_to = 0;//총 배관길이

        /// <summary>
        /// Number of out-air laps: half the count from FormCoilOutAir, rounded down, and 0 when no
        /// count is taken. The spiral builders compare each lap index KNum / 4 against it to choose
        /// the step between laps.
        /// </summary>
        private double welNum = 0;
        /// <summary>
        /// Cleared when the first side pick is cancelled, which skips FormCoilOutAir and leaves
        /// welNum at 0, or when the dialog count halves to zero.
        /// </summary>
        private bool useOutAirZone = true;
        /// <summary>
        /// Loop guards for the two side picks; each is cleared once its pick hits an outline line,
        /// and nothing in the class sets them back to true.
        /// </summary>
        private bool pickingFirstSide = true;
        private bool pickingSecondSide = true;
        /// <summary>
        /// The corners as picked; the multi-zone branch rotates rm1..rm4 but keeps reading these
        /// for the picked room sides.
        /// </summary>
        private XYZ trm1 = null;
        private XYZ trm2 = null;
        private XYZ trm3 = null;
        private XYZ trm4 = null;

        /// <summary>
        /// Unit vectors of the current corner order; the multi-zone branch uses vec21, vec23 and
        /// vec34 to place zone corners, while the spiral builders compute their own local copies.
        /// </summary>
        private XYZ vec12 = null;//1-2구간 단위벡터
        private XYZ vec23 = null;//2-3구간 단위벡터
        private XYZ vec34 = null;//3-4구간 단위벡터
        private XYZ vec41 = null;//4-1구간 단위벡터

        private XYZ vec21 = null;//1-2구간 역 단위벡터
        private XYZ vec32 = null;//2-3구간 역 단위벡터
        private XYZ vec43 = null;//3-4구간 역 단위벡터
        private XYZ vec14 = null;//4-1구간 역 단위벡터

        /// <summary>
        /// Single-zone path points; filled for the trial length, cleared, then filled again for the
        /// pipes.
        /// </summary>
        private List<XYZ> PntLst = null;//좌표 리스트(도면요소를 이룸)
        /// <summary>
        /// Current zone's path in the multi-zone branch; replaced for every zone.
        /// </summary>
        private List<XYZ> PntLst2 = null;//좌표 리스트(도면요소를 이룸)

        /// <summary>
        /// Set in the multi-zone branch before any zone is built; WYN_PLINE_DRW2 uses it as the
        /// margin on all four sides of every zone.
        /// </summary>
        private double OrgRem23 = 0;
        /// <summary>
        /// Set in the multi-zone branch; it insets the first zone from rm2 and rm3 and is the base
        /// offset of every feed run in END_PLINE_DRW2.
        /// </summary>
        private double OrgRem12 = 0;

        /// <summary>
        /// Set by DrawTorCoil2 and read by PtsElevation, so PtsElevation only works after
        /// DrawTorCoil2 has started.
        /// </summary>
        private Document doc;

        /// <summary>
        /// Returns false when a corner pick or a dialog is cancelled, a side is too short or the
        /// view has no level. It returns true otherwise, including when the second side pick is
        /// cancelled or a zone spiral cannot be built, in which cases nothing more is drawn. All
        /// length arguments arrive in mm.
        /// </summary>
        public bool DrawTorCoil2(UIApplication uiapp, double coildst, double walldst, double walldst2, double totaldst, double outdst,
            double offset, double coilDia, PipeType CoilType, PipingSystemType CoilSysType)
        {
            UIDocument uidoc = uiapp.ActiveUIDocument;
            Autodesk.Revit.ApplicationServices.Application app = uiapp.Application;
            doc = uidoc.Document;
            Autodesk.Revit.Creation.Application ca = uiapp.Application.Create;
            Autodesk.Revit.Creation.Document cd = doc.Create;

            Autodesk.Revit.DB.View curView = doc.ActiveView;

            // Everything below works in feet, Revit's internal length unit; only the size checks
            // and the shown coil length are turned back into mm.
            cdst = WELBENO.Utils.Unit.MMToFeet(coildst);
            wdst = WELBENO.Utils.Unit.MMToFeet(walldst);
            wdst2 = WELBENO.Utils.Unit.MMToFeet(walldst2);
            tdst = WELBENO.Utils.Unit.MMToFeet(totaldst);
            xdst = WELBENO.Utils.Unit.MMToFeet(outdst);
            coilDia = WELBENO.Utils.Unit.MMToFeet(coilDia);
            offset = WELBENO.Utils.Unit.MMToFeet(offset);

            XYZ rm1 = new XYZ();
            XYZ rm2 = new XYZ();
            XYZ rm3 = new XYZ();
            XYZ rm4 = new XYZ();

            ModelCurve modelcurve;
            List<Autodesk.Revit.DB.Element> ModelCurveList = new List<Autodesk.Revit.DB.Element>();

            // Cancelling either of the first two picks returns false before anything is drawn, so
            // there is no outline to clean up yet.
            if (!WELBENO.Utils.Util.PickPoint(uidoc, PELROLIN.Revit.Tools.Properties.Resources.HCoil_Select_1st, ref rm1)) return false;
            if (!WELBENO.Utils.Util.PickPoint(uidoc, PELROLIN.Revit.Tools.Properties.Resources.HCoil_Select_2nd, ref rm2)) return false;
            // FeetToMM gives the side in mm rounded to 4 places; each side must be at least four
            // spacings, e.g. 800 mm for a 200 mm spacing.
            if (FeetToMM(rm1, rm2) < WELBENO.Utils.Unit.FeetToMM(cdst) * 4)
            {
                TaskDialog.Show("오류", "지정된 방의 크기가 작아서 작도할 수 없습니다.");
                return false;
            }
            // Each outline side is committed at once so it shows while the next corner is picked
            // and can later be picked as an element.
            using (Transaction TR = new Transaction(doc))
            {
                TR.Start("Start");
                modelcurve = WELBENO.Utils.Util.NewModelLine(uiapp, curView.SketchPlane.GetPlane(), rm1, rm2);
                ModelCurveList.Add(modelcurve);
                TR.Commit();
            }
            // From this pick on, every early exit deletes the outline lines already committed.
            if (!WELBENO.Utils.Util.PickPoint(uidoc, PELROLIN.Revit.Tools.Properties.Resources.HCoil_Select_3rd, ref rm3)) { WELBENO.Utils.Util.DeleteElement(doc, ModelCurveList); return false; }
            if (FeetToMM(rm2, rm3) < WELBENO.Utils.Unit.FeetToMM(cdst) * 4)
            {
                TaskDialog.Show("오류", "지정된 방의 크기가 작아서 작도할 수 없습니다.");
                WELBENO.Utils.Util.DeleteElement(doc, ModelCurveList);
                return false;
            }
            using (Transaction TR = new Transaction(doc))
            {
                TR.Start("Start");
                modelcurve = WELBENO.Utils.Util.NewModelLine(uiapp, curView.SketchPlane.GetPlane(), rm2, rm3);
                ModelCurveList.Add(modelcurve);
                TR.Commit();
            }

            if (!WELBENO.Utils.Util.PickPoint(uidoc, PELROLIN.Revit.Tools.Properties.Resources.HCoil_Select_4th, ref rm4)) { WELBENO.Utils.Util.DeleteElement(doc, ModelCurveList); return false; }
            if (FeetToMM(rm3, rm4) < WELBENO.Utils.Unit.FeetToMM(cdst) * 4)
            {
                TaskDialog.Show("오류", "지정된 방의 크기가 작아서 작도할 수 없습니다.");
                WELBENO.Utils.Util.DeleteElement(doc, ModelCurveList);
                return false;
            }
            // The last transaction also closes the outline from rm4 back to rm1; that closing side
            // gets no size check. ModelCurveList now holds sides 1-2, 2-3, 3-4 and 4-1 at indexes
            // 0 to 3, which the side picks rely on.
            using (Transaction TR = new Transaction(doc))
            {
                TR.Start("Start");
                modelcurve = WELBENO.Utils.Util.NewModelLine(uiapp, curView.SketchPlane.GetPlane(), rm3, rm4);
                ModelCurveList.Add(modelcurve);
                modelcurve = WELBENO.Utils.Util.NewModelLine(uiapp, curView.SketchPlane.GetPlane(), rm4, rm1);
                ModelCurveList.Add(modelcurve);
                TR.Commit();
            }
            // Every side starts at full spacing; the side picks may halve some of them.
            pch12 = cdst;
            pch23 = cdst;
            pch34 = cdst;
            pch41 = cdst;

            trm1 = rm1;
            trm2 = rm2;
            trm3 = rm3;
            trm4 = rm4;

            dst12 = rm1.DistanceTo(rm2);
            vec12 = (rm2 - rm1).Normalize();
            dst23 = rm2.DistanceTo(rm3);
            vec23 = (rm3 - rm2).Normalize();
            dst34 = rm3.DistanceTo(rm4);
            vec34 = (rm4 - rm3).Normalize();
            dst41 = rm4.DistanceTo(rm1);
            vec41 = (rm1 - rm4).Normalize();

            vec21 = (rm1 - rm2).Normalize();
            vec43 = (rm3 - rm4).Normalize();
            vec32 = (rm2 - rm3).Normalize();
            vec14 = (rm4 - rm1).Normalize();

            // Trial layout with all flags false and welNum still 0, used only to measure the coil
            // length for the dialog.
            PntLst = PLINE_DRW_TORCOIL1(rm1, rm2, rm3, rm4, 0, uiapp, doc);

            dst_to = VRT_PL_DRW1(uiapp, doc, PntLst);// 도면에 그리지는 않고 PntLst로 길이 계산만
            // Feet to mm, then divided by 1000, gives metres: e.g. 120 ft is 36576 mm, shown as
            // 36.576.
            dst_to = WELBENO.Utils.Unit.FeetToMM(dst_to) / 1000;

            // Flags are cleared so the real layout depends only on the picks made below.
            PntLst.Clear();
            FLG12 = false;
            FLG23 = false;
            FLG34 = false;
            FLG41 = false;

            // The dialog shows the trial length and returns how many equal zones to use; its
            // default of 1 keeps a single spiral.
            FormCoilZone form = new FormCoilZone();
            form.CoilLength = dst_to;
            form.ZoneCount = 1;
            if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                WELBENO.Utils.Util.DeleteElement(doc, ModelCurveList);
                return false; //정보입력에 대한 다이얼로그 박스 실행
            }
            // zonesLeft counts down in the multi-zone loop while zoneTotal keeps the original
            // count.
            int zonesLeft = form.ZoneCount; //동일구간의 개수
            int zoneTotal = zonesLeft;
            // One zone: the user may pick up to two outline sides as out-air sides, which get half
            // spacing.
            if (zonesLeft == 1)
            {
                // PickObject throws when the user presses ESC; the empty catch leaves the
                // reference null, which the check below treats as cancel.
                while (pickingFirstSide)
                {
                    Reference pickElementRef = null;
                    try
                    {
                        pickElementRef = uidoc.Selection.PickObject(ObjectType.Element, "외기부분 코일간격을 조정할 면을 선택 또는 명령취소(ESC) : ");
                    }
                    catch
                    {

                    }
                    // Cancelling the first pick draws with no out-air side and no out-air laps.
                    if (pickElementRef == null)
                    {
                        useOutAirZone = false;
                        break;
                    }

                    Autodesk.Revit.DB.Element pElement = doc.GetElement(pickElementRef.ElementId);
                    // The pick is matched to a side by comparing its id with the outline lines at
                    // indexes 0 to 3; anything else shows an error and leaves pickingFirstSide
                    // set.
                    if (pElement.Id == ModelCurveList[0].Id)
                    {
                        pch12 = cdst * 0.5;
                        FLG12 = true;
                        pickingFirstSide = false;
                    }
                    else if (pElement.Id == ModelCurveList[1].Id)
                    {
                        pch23 = cdst * 0.5;
                        FLG23 = true;
                        pickingFirstSide = false;
                    }
                    else if (pElement.Id == ModelCurveList[2].Id)
                    {
                        pch34 = cdst * 0.5;
                        FLG34 = true;
                        pickingFirstSide = false;
                    }
                    else if (pElement.Id == ModelCurveList[3].Id)
                    {
                        pch41 = cdst * 0.5;
                        FLG41 = true;
                        pickingFirstSide = false;
                    }
                    else
                    {
                        TaskDialog.Show("오류", "잘못 선택된 면입니다. 다시 선택하세요.");
                    }
                    // The second pick runs in the same pass as the first, whether or not the first
                    // pick hit a side. Once it has succeeded, later passes of the outer loop skip
                    // it.
                    while (pickingSecondSide)
                    {
                        Reference pickElementRef2 = null;
                        try
                        {
                            pickElementRef2 = uidoc.Selection.PickObject(ObjectType.Element, "외기부분 코일간격을 조정할 면을 선택 또는 명령취소(esc) : ");
                        }
                        catch
                        {

                        }
                        // Cancelling the second pick deletes the outline and returns true without
                        // drawing any pipe.
                        if (pickElementRef2 == null)
                        {
                            WELBENO.Utils.Util.DeleteElement(doc, ModelCurveList); //중간에 종료 시 그린 배관 라인 삭제
                            return true;
                        }

                        Autodesk.Revit.DB.Element pElement2 = doc.GetElement(pickElementRef2.ElementId);
                        // Picking the same side as the first pick only sets the same flag again,
                        // leaving one half-spaced side.
                        if (pElement2.Id == ModelCurveList[0].Id)
                        {
                            pch12 = cdst * 0.5;
                            FLG12 = true;
                            pickingSecondSide = false;
                        }
                        else if (pElement2.Id == ModelCurveList[1].Id)
                        {
                            pch23 = cdst * 0.5;
                            FLG23 = true;
                            pickingSecondSide = false;
                        }
                        else if (pElement2.Id == ModelCurveList[2].Id)
                        {
                            pch34 = cdst * 0.5;
                            FLG34 = true;
                            pickingSecondSide = false;
                        }
                        else if (pElement2.Id == ModelCurveList[3].Id)
                        {
                            pch41 = cdst * 0.5;
                            FLG41 = true;
                            pickingSecondSide = false;
                        }
                        else
                        {
                            TaskDialog.Show("오류", "잘못 선택된 면입니다. 다시 선택하세요.");
                        }
                    }
                }
                // The outline lines are only needed for picking, so they go before the coil is
                // drawn.
                WELBENO.Utils.Util.DeleteElement(doc, ModelCurveList);

                if (useOutAirZone)
                {
                    // The dialog starts at 2 coils. A count whose half is zero turns the out-air
                    // zone off.
                    FormCoilOutAir frm = new FormCoilOutAir();
                    frm.OutAirCoilCnt = 2;
                    frm.ShowDialog();
                    if (frm.OutAirCoilCnt / 2 == 0)
                    {
                        useOutAirZone = false;
                    }
                    welNum = frm.OutAirCoilCnt;//외기부분 쪼갬수 (1개당 2개의 코일이 생성된다)
                }
                // Each lap adds two coil runs, so the count is halved and rounded down: 5 gives 2
                // laps, 2 gives 1.
                if (welNum != 0) welNum = Math.Floor(welNum / 2);

                List<Autodesk.Revit.DB.Element> ElemLS = new List<Autodesk.Revit.DB.Element>();
                // All pipes are made in one transaction. Returning inside it when the view has no
                // level leaves it uncommitted.
                using (Transaction TR = new Transaction(doc))
                {
                    TR.Start("Start");
                    // Rebuilt with the picked flags, halved pitches and welNum, so margins and lap
                    // steps now follow the out-air sides.
                    PntLst = PLINE_DRW_TORCOIL1(rm1, rm2, rm3, rm4, 0, uiapp, doc);
                    dst_to = VRT_PL_DRW1(uiapp, doc, PntLst);

                    // Points get the level elevation plus offset as Z before lines and pipes are
                    // made from them.
                    List<XYZ> PntLst_Elevation = PtsElevation(PntLst, offset);
                    if (PntLst_Elevation == null) return false;

                    // The points become temporary model lines in path order; CreatePipe1 replaces
                    // them with pipes and deletes them.
                    ElemLS = PIPE_ELEM_LIST(uiapp, doc, PntLst_Elevation);
                    CreatePipe1(uidoc, doc, ElemLS, coilDia, CoilType, CoilSysType);

                    PntLst.Clear();

                    // dst_to is in feet; dividing by 1000 before the mm conversion gives metres,
                    // rounded to 2 places.
                    TaskDialog.Show("결과", "코일 길이 : " + Math.Round(WELBENO.Utils.Unit.FeetToMM(dst_to / 1000), 2).ToString() + "m ");
                    TR.Commit();
                }
            }
            else
            {
                // Several zones: there is no side picking here, so every FLG flag stays false,
                // every pitch stays cdst and welNum stays 0.
                List<Autodesk.Revit.DB.Element> ElemLS = new List<Autodesk.Revit.DB.Element>();
                WELBENO.Utils.Util.DeleteElement(doc, ModelCurveList);

                // The corners are rotated by one, so the new side 1-2 is the picked side 2-3 and
                // the zones are laid side by side along it; trm1..trm4 still hold the picked
                // order.
                rm1 = trm2;
                rm2 = trm3;
                rm3 = trm4;
                rm4 = trm1;

                dst12 = rm1.DistanceTo(rm2);
                vec12 = (rm2 - rm1).Normalize();
                dst23 = rm2.DistanceTo(rm3);
                vec23 = (rm3 - rm2).Normalize();
                dst34 = rm3.DistanceTo(rm4);
                vec34 = (rm4 - rm3).Normalize();
                dst41 = rm4.DistanceTo(rm1);
                vec41 = (rm1 - rm4).Normalize();

                vec21 = (rm1 - rm2).Normalize();
                vec43 = (rm3 - rm4).Normalize();
                vec32 = (rm2 - rm3).Normalize();
                vec14 = (rm4 - rm1).Normalize();

                XYZ m_P1, m_P2, m_P3, m_P4, m_Pot;
                double BanNum;
                double CenNum;
                double RemainLen;

                // Spacings per zone along the new side 1-2 after reserving two spacings per zone:
                // e.g. a 6000 mm side, 200 mm spacing and 2 zones give (6000 - 800) / 2 / 200 =
                // 13. zonesLeft still equals zoneTotal here.
                double OrgNum1 = Math.Floor((rm1.DistanceTo(rm2) - cdst * zoneTotal * 2) / zonesLeft / cdst);

                /// 라인입력
                if (FLG41) pch41 = cdst;
                // m_P1 is a first guess at the first zone's far corner, OrgNum1 spacings from rm2
                // toward rm1; the m_Pot set here is replaced further down.
                m_P1 = rm2 + vec21 * (cdst * OrgNum1);
                m_Pot = m_P1 + vec23 * dst23;

                // If that first zone is longer than the room is deep along side 2-3, side 1-2 as
                // picked gets the leftover after whole spacings and the other side gets half a
                // spacing. Otherwise the roles swap. E.g. a 6050 mm picked side 2-3 with 200 mm
                // spacing leaves 50 mm, so OrgRem12 is 25 mm.
                if (m_P1.DistanceTo(rm2) > rm2.DistanceTo(rm3))
                {
                    OrgRem12 = cdst / 2;
                    OrgRem23 = trm1.DistanceTo(trm2) % cdst / 2;
                }
                else
                {
                    OrgRem12 = trm2.DistanceTo(trm3) % cdst / 2;
                    OrgRem23 = cdst / 2;
                }

                BanNum = Math.Floor((dst12 - OrgRem12 * 2) / cdst);

                // If the wall gap exceeds half of OrgRem12, OrgRem12 grows by half a spacing, e.g.
                // from 25 mm to 125 mm with 200 mm spacing.
                if ((wdst) > OrgRem12 / 2)
                {
                    BanNum = BanNum - 1;
                    OrgRem12 = (OrgRem12 * 2 + cdst) / 2;
                }

                // m_P2 and m_P3 are the near corners of the first zone, OrgRem12 in from rm2 along
                // side 1-2 and from rm3 along side 3-4.
                m_P2 = rm2 + vec21 * OrgRem12;
                m_P3 = rm3 + vec34 * OrgRem12;

                // CenNum counts whole spacings from rm2 to the first-guess m_P1.
                CenNum = Math.Floor(m_P1.DistanceTo(rm2) / cdst);

                XYZ vec_214 = (m_P1 - m_P2).Normalize();
                // m_P1 is moved to an odd number of spacings from m_P2. With 2 zones this is
                // CenNum or CenNum - 1; with more zones it is CenNum - 2 or CenNum - 3. E.g.
                // CenNum 13 gives 13 or 11, and CenNum 10 gives 9 or 7.
                if (zoneTotal == 2)
                {
                    if (CenNum % 2 == 0)
                        m_P1 = m_P2 + vec_214 * (cdst * (CenNum - 1));
                    else
                        m_P1 = m_P2 + vec_214 * (cdst * (CenNum));
                }
                else
                {
                    if (CenNum % 2 == 0)
                        m_P1 = m_P2 + vec_214 * (cdst * (CenNum - 3));
                    else
                        m_P1 = m_P2 + vec_214 * (cdst * (CenNum - 2));
                }
                // m_P4 only gives a second point on the line through m_P1 parallel to side 2-3;
                // where that line crosses the picked side 4-1 (the rotated side 3-4) is the fourth
                // zone corner m_Pot.
                m_P4 = m_P1 + vec23 * cdst;

                m_Pot = GetIntersectionPoint(trm4, trm1, m_P1, m_P4);

                RemainLen = OrgRem12 + cdst * CenNum;

                // Builds the zone's double spiral with corners m_P1, m_P2, m_P3, m_Pot. A null
                // result, when a zone side is under four spacings, ends the command with true and
                // draws nothing.
                PntLst2 = WYN_PLINE_DRW2(m_P1, m_P2, m_P3, m_Pot, zonesLeft, uiapp, doc);
                if (PntLst2 == null || PntLst2.Count() == 0) return true;

                using (Transaction TR = new Transaction(doc))
                {
                    TR.Start("CreatePipe");

                    List<XYZ> PntLst_Elevation = PtsElevation(PntLst2, offset);
                    if (PntLst_Elevation == null) return false;

                    // END_PLINE_DRW2 adds this zone's feed runs and returns the model lines that
                    // CreatePipe1 converts and deletes.
                    ElemLS = END_PLINE_DRW2(PntLst_Elevation, zonesLeft, zoneTotal, rm2, m_P1, trm1, trm2, trm3, trm4, uiapp, doc, offset);
                    CreatePipe1(uidoc, doc, ElemLS, coilDia, CoilType, CoilSysType);

                    TR.Commit();
                }

                if (FLG23) pch23 = cdst;
                // The first zone is done; each pass below builds the next zone from the corners of
                // the one before.
                zonesLeft = zonesLeft - 1;
                while (zonesLeft > 0)
                {
                    if (FLG41 && zonesLeft == 1) pch41 = cdst * 0.5;

                    XYZ vec_la = null;

                    // The next zone's near corners: m_P2 is one spacing past the previous m_Pot
                    // along side 3-4, and m_P3 is one spacing past the previous m_P1 and two
                    // spacings into the room.
                    m_P2 = m_Pot + vec34 * cdst;
                    m_P3 = m_P1 + vec34 * cdst;
                    m_P3 = m_P3 + vec23 * (cdst * 2);

                    // Last zone: both far corners are found on the rotated side 4-1 (the picked
                    // side 1-2) and pulled back toward rm2 by zoneTotal·2·cdst + OrgRem12. E.g. 3
                    // zones, 200 mm spacing and 25 mm give 1225 mm, one spacing beyond the
                    // outermost feed run END_PLINE_DRW2 places at 1025 mm.
                    if (zonesLeft == 1)
                    {
                        vec_la = (trm3 - trm2).Normalize();
                        m_P4 = m_P3 + vec_la * cdst;
                        m_P1 = GetIntersectionPoint(trm1, trm2, m_P3, m_P4);

                        vec_la = (trm1 - trm4).Normalize();
                        m_P4 = m_P2 + vec_la * cdst;
                        m_Pot = GetIntersectionPoint(trm1, trm2, m_P2, m_P4);

                        vec_la = (trm3 - trm2).Normalize();
                        m_P1 = m_P1 + vec_la * (cdst * zoneTotal * 2 + OrgRem12);
                        m_Pot = m_Pot + vec_la * (cdst * zoneTotal * 2 + OrgRem12);
                    }
                    else
                    {
                        // Middle zones: CenNum is made even, and m_P1 is placed CenNum - 1
                        // spacings from m_P3 toward rm1, or CenNum + 1 for the second-to-last zone
                        // when there are more than 3, which is odd either way.
                        if (CenNum % 2 == 1) CenNum--;
                        if (zoneTotal > 3 && zonesLeft == 2)
                        {
                            vec_la = (trm2 - trm3).Normalize();
                            m_P1 = m_P3 + vec_la * (cdst * (CenNum + 1));
                        }
                        else
                        {
                            vec_la = (trm2 - trm3).Normalize();
                            m_P1 = m_P3 + vec_la * (cdst * (CenNum - 1));
                        }

                        // The far corner m_Pot is where the line from m_P1 parallel to m_P3→m_P2
                        // meets the rotated side 3-4.
                        vec_la = (m_P2 - m_P3).Normalize();
                        m_P4 = m_P1 + vec_la * cdst;
                        m_Pot = GetIntersectionPoint(trm4, trm1, m_P1, m_P4);
                    }

                    RemainLen = RemainLen + cdst * (CenNum + 1);
                    PntLst2.Clear();
                    // The corner order differs from the first call, m_P1, m_P3, m_P2, m_Pot, so
                    // this zone's side 1-2 runs from m_P1 to m_P3 along the room side. A null or
                    // empty result stops the loop.
                    PntLst2 = WYN_PLINE_DRW2(m_P1, m_P3, m_P2, m_Pot, zonesLeft, uiapp, doc);
                    if (PntLst2 == null || PntLst2.Count == 0) break;
                    using (Transaction TR = new Transaction(doc))
                    {
                        TR.Start("CreatePipe");

                        List<XYZ> PntLst_Elevation = PtsElevation(PntLst2, offset);
                        if (PntLst_Elevation == null) return false;

                        ElemLS.Clear();
                        // The previous zone's lines were already deleted by CreatePipe1, so the
                        // list is cleared and replaced by this zone's lines.
                        ElemLS = END_PLINE_DRW2(PntLst_Elevation, zonesLeft, zoneTotal, m_P3, m_P1, trm1, trm2, trm3, trm4, uiapp, doc, offset);
                        CreatePipe1(uidoc, doc, ElemLS, coilDia, CoilType, CoilSysType);

                        TR.Commit();
                    }
                    zonesLeft = zonesLeft - 1;
                }
            }
            return true;
        }

        //<summary>
        //코일 작도 프로시져(1구간)
        //<summary>
        public List<XYZ> PLINE_DRW_TORCOIL1(XYZ rm11, XYZ rm22, XYZ rm33, XYZ rm44, int wyn,
         UIApplication uiapp, Document doc)
        {
            // Builds the single-zone path: a forward spiral F and a back spiral B one pitch inside
            // it, joined at the centre. It returns null only when sides 1-2 and 2-3 are both under
            // four spacings. The local vectors shadow the fields of the same names.
            if (FeetToMM(rm11, rm22) < WELBENO.Utils.Unit.FeetToMM(cdst) * 4 && FeetToMM(rm22, rm33) < WELBENO.Utils.Unit.FeetToMM(cdst) * 4)
            {
                TaskDialog.Show("오류", "지정된 방의 크기가 작아서 작도할 수 없습니다.");
                return null;
            }

            double Ydst12; //rm11, rm22 간의 거리
            double Ydst23; //rm22, rm33 간의 거리
            double Xdst34; //rm33, rm44 간의 거리
            double Xdst41; //rm44, rm11 간의 거리

            double Offdst; //여유거리 일
            double Banyn; //짧은 쪽 구간 거리
            double rem; //Banyn에서 코일간격 단위를 제외한 남은 거리
            double BanNum; //코일간격 단위 개수
            double LLpach;
            double RRpach;
            double UUpach;
            double DDpach;

            double LLOrgRem;
            double RRemOrgRem;
            double UUOrgRem;
            double DDOrgRem;

            XYZ m_P1 = null;
            XYZ m_P2 = null;
            XYZ m_P4 = null;
            XYZ m_P5 = null;
            XYZ m_P6 = null;
            XYZ m_P7 = null;
            XYZ m_P8 = null;
            XYZ m_P9 = null;
            XYZ m_P0 = null;
            XYZ m_Pt1 = null;
            XYZ m_Pt2 = null;
            XYZ m_Pt = null;
            XYZ m_Pte = null;
            XYZ m_Pot = null;

            XYZ m_B1 = null;
            XYZ m_B2 = null;
            XYZ m_B3 = null;
            XYZ m_B4 = null;
            XYZ m_B5 = null;
            XYZ m_B6 = null;
            XYZ m_B7 = null;
            XYZ m_B8 = null;

            List<XYZ> FPntLST = new List<XYZ>();
            List<XYZ> BPntLST = new List<XYZ>();

            Ydst12 = rm11.DistanceTo(rm22);
            XYZ vec12 = (rm22 - rm11).Normalize();
            Ydst23 = rm22.DistanceTo(rm33);
            XYZ vec23 = (rm33 - rm22).Normalize();
            Xdst34 = rm33.DistanceTo(rm44);
            XYZ vec34 = (rm44 - rm33).Normalize();
            Xdst41 = rm44.DistanceTo(rm11);
            XYZ vec41 = (rm11 - rm44).Normalize();

            XYZ vec21 = (rm11 - rm22).Normalize();
            XYZ vec32 = (rm22 - rm33).Normalize();
            XYZ vec43 = (rm33 - rm44).Normalize();
            XYZ vec14 = (rm44 - rm11).Normalize();

            // Banyn is the shorter of sides 1-2 and 2-3; what is left of it after whole spacings
            // becomes the margin on the two sides that bound that direction.
            if (Ydst12 > Ydst23) Banyn = Ydst23;
            else Banyn = Ydst12;

            // All four sides flagged: the out-air width comes off both ends, Offdst = Banyn -
            // cdst·(2·welNum - 1).
            if (FLG12 && FLG34 && FLG23 && FLG41)
            {
                Offdst = Banyn - cdst * 0.5 * (welNum * 2 - 1) * 2;
                BanNum = Math.Floor(Offdst / cdst);
                rem = Offdst - BanNum * cdst;
                // If the wall gap exceeds half the leftover, one fewer spacing fits and rem grows
                // by one spacing.
                if ((wdst) > rem / 2)
                {
                    BanNum = BanNum - 1;
                    rem = Offdst - BanNum * cdst;
                }
                BanNum = BanNum + welNum * 4;
            }
            else if (!(!FLG12 && !FLG23 && !FLG34) || FLG41)
            {
                Offdst = Banyn - cdst * 0.5 * (welNum * 2 - 1);
                BanNum = Math.Floor(Offdst / cdst);
                rem = Offdst - BanNum * cdst;
                if ((wdst) > rem / 2)
                {
                    BanNum = BanNum - 1;
                    rem = Offdst - BanNum * cdst;
                }
                BanNum = BanNum + welNum * 2;
            }
            else
            {
                // No flags: rem is what is left after whole spacings. E.g. 4050 mm with 200 mm
                // spacing gives 20 spacings and 50 mm. A 100 mm wall gap is over 25 mm, so the
                // count drops to 19 and rem becomes 250 mm.
                BanNum = Math.Floor(Banyn / cdst);
                rem = Banyn - BanNum * cdst;
                if (wdst > rem / 2)
                {
                    BanNum = BanNum - 1;
                    rem = Banyn - BanNum * cdst;
                }
            }

            // The two sides crossing the shorter direction each get half of rem, and the other two
            // get the wall gap; the OrgRem copies keep these for the first-lap stop tests.
            if (Ydst12 > Ydst23)
            {
                LLpach = wdst;
                RRpach = wdst;
                UUpach = rem / 2;
                DDpach = rem / 2;
                LLOrgRem = wdst;
                RRemOrgRem = wdst;
                UUOrgRem = rem / 2;
                DDOrgRem = rem / 2;
            }
            else
            {
                LLpach = rem / 2;
                RRpach = rem / 2;
                UUpach = wdst;
                DDpach = wdst;
                LLOrgRem = rem / 2;
                RRemOrgRem = rem / 2;
                UUOrgRem = wdst;
                DDOrgRem = wdst;
            }

            //** 정사각형 라인 작도
            m_P1 = rm11 + vec14 * DDpach;
            // F starts on side 4-1, DDpach from rm11. B starts one pitch further along the same
            // side, so it runs between F's rows.
            m_B1 = rm11 + vec14 * (pch12 + DDpach);
            FPntLST.Add(m_P1);
            BPntLST.Add(m_B1);
            // Each pass adds one corner. KNum % 4 picks the leg: 0 toward side 2-3, 1 toward 3-4,
            // 2 toward 4-1 and 3 toward 1-2. KNum < 4 marks the first lap, which is set back from
            // the room sides.
            bool continueSpiral = true;
            int KNum = 0;
            while (continueSpiral)
            {
                if (KNum % 4 == 0)
                {
                    if (KNum < 4)
                    {
                        // First lap: CRS_DST_PNT runs the leg to LLpach short of side 2-3. The
                        // spiral stops if the side left after the margin cannot hold the pitches
                        // of both crossing sides.
                        m_P2 = CRS_DST_PNT(rm22, rm33, m_P1, vec21, LLpach, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(Ydst12 - LLpach)) > WELBENO.Utils.Unit.FeetToMM(pch23 + pch41))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                        m_P1 = m_P2;
                    }
                    else
                    {
                        // Later laps: the line from the last corner m_Pot meets the previous lap's
                        // leg toward side 3-4 at m_Pt2, and the new corner stops short of it by
                        // the lap step. The step is 2·pch23 below lap welNum, cdst + pch23 on it
                        // and 2·cdst after. On a half-pitch side with 200 mm spacing that is 200,
                        // then 300, then 400 mm.
                        m_Pt2 = GetIntersectionPoint(m_P1, m_Pt1, m_Pot, WELBENO.Utils.Util.Polar(m_Pot, rm11, rm22, Ydst12));
                        if (Math.Floor((double)KNum / 4) == welNum)
                            m_P2 = WELBENO.Utils.Util.Polar(m_Pt2, vec21, cdst + pch23);
                        else if (Math.Floor((double)KNum / 4) > welNum)
                            m_P2 = WELBENO.Utils.Util.Polar(m_Pt2, vec21, cdst * 2);
                        else
                            m_P2 = WELBENO.Utils.Util.Polar(m_Pt2, vec21, pch23 * 2);

                        // tDst3 is the new leg's length in whole mm; once it is at most 2·cdst,
                        // within 0.01 mm, this corner is the spiral's last.
                        double tDst1 = WELBENO.Utils.Unit.FeetToMM(m_Pt2.DistanceTo(m_P2));
                        double tDst2 = WELBENO.Utils.Unit.FeetToMM(m_Pt2.DistanceTo(m_Pot));
                        double tDst3 = Math.Floor(tDst2 - tDst1);

                        if (tDst3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(tDst3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        m_P1 = m_P2;
                    }
                    FPntLST.Add(m_P1);
                }
                else if (KNum % 4 == 1)
                {
                    if (KNum < 4)
                    {
                        // First lap leg toward side 3-4, UUpach short of it; the test removes both
                        // margins from side 2-3 before comparing.
                        m_P4 = CRS_DST_PNT(rm33, rm44, m_P1, vec32, UUpach, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(Ydst23 - (DDpach + UUpach))) > WELBENO.Utils.Unit.FeetToMM(pch34 + pch12))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                        m_Pt1 = m_P4;
                    }
                    else
                    {
                        // Later laps meet the previous lap's leg toward side 4-1, the segment
                        // m_Pt1 to m_P8.
                        m_Pte = GetIntersectionPoint(m_Pt1, m_P8, m_P1, WELBENO.Utils.Util.Polar(m_P1, rm22, rm33, Ydst23));
                        if (Math.Floor((double)KNum / 4) == welNum)
                            m_P4 = WELBENO.Utils.Util.Polar(m_Pte, vec32, cdst + pch34);
                        else if (Math.Floor((double)KNum / 4) > welNum)
                            m_P4 = WELBENO.Utils.Util.Polar(m_Pte, vec32, cdst * 2);
                        else
                            m_P4 = WELBENO.Utils.Util.Polar(m_Pte, vec32, pch34 * 2);

                        double tDst1 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_P4));
                        double tDst2 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_P1));
                        double tDst3 = Math.Floor(tDst2 - tDst1);

                        if (tDst3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(tDst3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        m_Pt1 = m_P4;
                    }
                    FPntLST.Add(m_Pt1);
                }
                else if (KNum % 4 == 2)
                {
                    if (KNum < 4)
                    {
                        // First lap leg toward side 4-1, RRpach short of it.
                        m_P6 = CRS_DST_PNT(rm44, rm11, m_Pt1, vec43, RRpach, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(Xdst34 - (LLOrgRem + RRemOrgRem))) > WELBENO.Utils.Unit.FeetToMM(pch23 + pch41))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                        m_P8 = m_P6;
                    }
                    else
                    {
                        m_Pte = GetIntersectionPoint(m_P8, m_Pot, m_Pt1, WELBENO.Utils.Util.Polar(m_Pt1, rm33, rm44, Xdst34));
                        if (Math.Floor((double)KNum / 4) == welNum)
                            m_P6 = WELBENO.Utils.Util.Polar(m_Pte, vec43, cdst + pch41);
                        else if (Math.Floor((double)KNum / 4) > welNum)
                            m_P6 = WELBENO.Utils.Util.Polar(m_Pte, vec43, cdst * 2);
                        else
                            m_P6 = WELBENO.Utils.Util.Polar(m_Pte, vec43, pch41 * 2);

                        double tDst1 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_P6));
                        double tDst2 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_Pt1));
                        double tDst3 = Math.Floor(tDst2 - tDst1);

                        if (tDst3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(tDst3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        m_P8 = m_P6;
                    }
                    FPntLST.Add(m_P8);
                }
                else if (KNum % 4 == 3)
                {
                    if (KNum < 4)
                    {
                        // The closing leg of the first lap stops DDpach + 2·pch12 short of side
                        // 1-2, two pitches before F's own first row, which leaves B's lane between
                        // them.
                        m_P0 = CRS_DST_PNT(rm11, rm22, m_P8, vec14, DDpach + pch12 * 2, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(Xdst41 - (UUOrgRem + DDOrgRem + pch12 * 2))) > WELBENO.Utils.Unit.FeetToMM(pch34 + pch12))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                        m_Pot = m_P0;
                    }
                    else
                    {
                        m_Pte = GetIntersectionPoint(m_Pot, m_P1, m_P8, WELBENO.Utils.Util.Polar(m_P8, rm44, rm11, Xdst41));
                        if (Math.Floor((double)KNum / 4) == welNum)
                            m_P0 = WELBENO.Utils.Util.Polar(m_Pte, vec14, cdst + pch12);
                        else if (Math.Floor((double)KNum / 4) > welNum)
                            m_P0 = WELBENO.Utils.Util.Polar(m_Pte, vec14, cdst * 2);
                        else
                            m_P0 = WELBENO.Utils.Util.Polar(m_Pte, vec14, pch12 * 2);

                        double tDst1 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_P0));
                        double tDst2 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_P8));
                        double tDst3 = Math.Floor(tDst2 - tDst1);

                        if (tDst3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(tDst3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        m_Pot = m_P0;
                    }
                    FPntLST.Add(m_Pot);
                }
                KNum = KNum + 1;
            }

            // B repeats the walk from m_B1. Every first-lap setback is one pitch larger, so B
            // stays one pitch inside F. On later laps B steps 2·cdst from lap welNum on, where F
            // steps cdst + pitch on that lap.
            continueSpiral = true;
            KNum = 0;
            while (continueSpiral)
            {
                if (KNum % 4 == 0)
                {
                    if (KNum < 4)
                    {
                        // First lap leg toward side 2-3 for B, stopping LLpach + pch23 short of
                        // it.
                        m_B1 = CRS_DST_PNT(rm22, rm33, m_B1, vec21, LLpach + pch23, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(Ydst12 - (LLpach + pch23))) > WELBENO.Utils.Unit.FeetToMM(pch23 + pch41))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                    }
                    else
                    {
                        // Later laps use the same intersect-then-step scheme as F, measured from
                        // B's own previous corners.
                        m_Pte = GetIntersectionPoint(m_B1, m_B3, m_B7, WELBENO.Utils.Util.Polar(m_B7, rm11, rm22, Ydst12));
                        if (Math.Floor((double)KNum / 4) == welNum)
                            m_B2 = WELBENO.Utils.Util.Polar(m_Pte, vec21, cdst * 2);
                        else if (Math.Floor((double)KNum / 4) > welNum)
                            m_B2 = WELBENO.Utils.Util.Polar(m_Pte, vec21, cdst * 2);
                        else
                            m_B2 = WELBENO.Utils.Util.Polar(m_Pte, vec21, pch23 * 2);
                        double tDst1 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_B2));
                        double tDst2 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_B7));
                        double tDst3 = Math.Floor(tDst2 - tDst1);

                        if (tDst3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(tDst3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        m_B1 = m_B2;
                    }
                    BPntLST.Add(m_B1);
                }

                if (KNum % 4 == 1)
                {
                    if (KNum < 4)
                    {
                        // First lap leg toward side 3-4 for B, DDpach + pch34 short of it.
                        m_B3 = CRS_DST_PNT(rm33, rm44, m_B1, vec32, DDpach + pch34, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(Ydst23 - (UUpach + DDpach + pch34 + pch12))) > WELBENO.Utils.Unit.FeetToMM(pch34 + pch12))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                    }
                    else
                    {
                        m_Pte = GetIntersectionPoint(m_B3, m_B5, m_B1, WELBENO.Utils.Util.Polar(m_B1, rm22, rm33, Ydst23));
                        if (Math.Floor((double)KNum / 4) == welNum)
                            m_B4 = WELBENO.Utils.Util.Polar(m_Pte, vec32, cdst * 2);
                        else if (Math.Floor((double)KNum / 4) > welNum)
                            m_B4 = WELBENO.Utils.Util.Polar(m_Pte, vec32, cdst * 2);
                        else
                            m_B4 = WELBENO.Utils.Util.Polar(m_Pte, vec32, pch34 * 2);
                        double tDst1 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_B4));
                        double tDst2 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_B1));
                        double tDst3 = Math.Floor(tDst2 - tDst1);

                        if (tDst3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(tDst3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        m_B3 = m_B4;
                    }
                    BPntLST.Add(m_B3);
                }

                if (KNum % 4 == 2)
                {
                    if (KNum < 4)
                    {
                        // First lap leg toward side 4-1 for B, RRpach + pch41 short of it.
                        m_B5 = CRS_DST_PNT(rm44, rm11, m_B3, vec43, RRpach + pch41, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(Xdst34 - (LLOrgRem + RRemOrgRem + pch23 + pch41))) > WELBENO.Utils.Unit.FeetToMM(pch23 + pch41))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                    }
                    else
                    {
                        m_Pte = GetIntersectionPoint(m_B5, m_B7, m_B3, WELBENO.Utils.Util.Polar(m_B3, rm33, rm44, Xdst34));
                        if (Math.Floor((double)KNum / 4) == welNum)
                            m_B6 = WELBENO.Utils.Util.Polar(m_Pte, vec43, cdst * 2);
                        else if (Math.Floor((double)KNum / 4) > welNum)
                            m_B6 = WELBENO.Utils.Util.Polar(m_Pte, vec43, cdst * 2);
                        else
                            m_B6 = WELBENO.Utils.Util.Polar(m_Pte, vec43, pch41 * 2);
                        double tDst1 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_B6));
                        double tDst2 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_B3));
                        double tDst3 = Math.Floor(tDst2 - tDst1);

                        if (tDst3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(tDst3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        m_B5 = m_B6;
                    }
                    BPntLST.Add(m_B5);
                }

                if (KNum % 4 == 3)
                {
                    if (KNum < 4)
                    {
                        // B's closing leg stops DDpach + 3·pch12 short of side 1-2, one pitch
                        // before B's first row. It also ends the spiral if that leg is 2·cdst or
                        // shorter, within 0.0000328084 ft, which is 0.01 mm.
                        m_B7 = CRS_DST_PNT(rm11, rm22, m_B5, vec14, DDpach + pch12 * 3, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(Xdst41 - (UUOrgRem + DDOrgRem + pch12 * 3))) > WELBENO.Utils.Unit.FeetToMM(pch34 + pch12))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                        if (WELBENO.Utils.Unit.FeetToMM(m_B5.DistanceTo(m_B7)) < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(m_B5.DistanceTo(m_B7) - cdst * 2) < 0.0000328084)
                            continueSpiral = false;
                    }
                    else
                    {
                        m_Pte = GetIntersectionPoint(m_B7, m_B1, m_B5, WELBENO.Utils.Util.Polar(m_B5, rm44, rm11, Xdst41));
                        if (Math.Floor((double)KNum / 4) == welNum)
                            m_B8 = WELBENO.Utils.Util.Polar(m_Pte, vec14, cdst * 2);
                        else if (Math.Floor((double)KNum / 4) > welNum)
                            m_B8 = WELBENO.Utils.Util.Polar(m_Pte, vec14, cdst * 2);
                        else
                            m_B8 = WELBENO.Utils.Util.Polar(m_Pte, vec14, pch12 * 2);
                        double tDst1 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_B8));
                        double tDst2 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_B5));
                        double tDst3 = Math.Floor(tDst2 - tDst1);

                        if (tDst3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(tDst3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        m_B7 = m_B8;
                    }
                    BPntLST.Add(m_B7);
                }
                KNum = KNum + 1;
            }

            // If the last corners of F and B are less than 2·cdst apart, the last corner of each
            // list is dropped.
            m_Pt = FPntLST.Last();
            m_Pte = BPntLST.Last();
            if (WELBENO.Utils.Unit.FeetToMM(cdst * 2) > WELBENO.Utils.Unit.FeetToMM(m_Pt.DistanceTo(m_Pte)))
            {
                FPntLST.RemoveAt(FPntLST.Count() - 1);
                BPntLST.RemoveAt(BPntLST.Count() - 1);
            }
            // Each list needs at least three points here; m_P5 to m_Pt is F's last leg and m_P8 to
            // m_Pte is B's.
            m_Pt = FPntLST.Last();
            m_P5 = FPntLST[FPntLST.Count() - 2];
            m_P6 = FPntLST[FPntLST.Count() - 3];
            m_Pte = BPntLST.Last();
            m_P8 = BPntLST[BPntLST.Count() - 2];
            m_P9 = BPntLST[BPntLST.Count() - 3];

            // Each last leg is cut to half its length plus half a spacing, e.g. 1100 mm for a 2000
            // mm leg with 200 mm spacing, and the last corner is replaced by that point.
            m_P1 = WELBENO.Utils.Util.Polar(m_P5, m_P5, m_Pt, (m_Pt.DistanceTo(m_P5) + cdst) / 2);
            m_P7 = WELBENO.Utils.Util.Polar(m_P8, m_P8, m_Pte, (m_Pte.DistanceTo(m_P8) + cdst) / 2);

            FPntLST.RemoveAt(FPntLST.Count() - 1);
            FPntLST.Add(m_P1);
            BPntLST.RemoveAt(BPntLST.Count() - 1);
            BPntLST.Add(m_P7);

            // B is reversed and appended, so the path runs in along F, crosses from F's end to B's
            // end at the centre and runs back out along B to its start next to F's start.
            BPntLST.Reverse();
            FPntLST.AddRange(BPntLST);

            return FPntLST;
        }

        /// <summary>
        /// Finds where the line through t1 along tVec meets line tp1-tp2, then returns the point
        /// tPach from there along tVec. With tVec pointing from that line back toward t1, the
        /// result lies tPach short of it. tVec is normalised so tPach is a true length.
        /// </summary>
        public XYZ CRS_DST_PNT(XYZ tp1, XYZ tp2, XYZ t1, XYZ tVec, double tPach, UIApplication uiapp, Document doc)
        {
            tVec = tVec.Normalize();
            XYZ KPNT1 = t1 + tVec * tPach;

            XYZ KPNT0 = GetIntersectionPoint(tp1, tp2, KPNT1, t1);
            return KPNT0 + tVec * tPach;
        }

        //<summary>
        //도면상에 그리는 X,Y의 길이
        //<summary>
        public double VRT_PL_DRW1(UIApplication uiapp, Document doc, List<XYZ> VAPP) //입력되는 라인의 좌표
        {
            Autodesk.Revit.DB.View curView = doc.ActiveView;

            // Adds the distances between consecutive points, in the points' units (feet here), and
            // draws nothing; an empty or one-point list gives 0.
            double FEEDST = 0;
            double SDISTANCE = 0;
            for (int AA = 0; AA < VAPP.Count - 1; AA++)
            {
                SDISTANCE = VAPP[AA].DistanceTo(VAPP[AA + 1]);
                FEEDST = FEEDST + SDISTANCE;
            }
            return FEEDST;
        }

        public List<Autodesk.Revit.DB.Element> PIPE_ELEM_LIST(UIApplication uiapp, Document doc, List<XYZ> VAPP) //입력되는 라인의 좌표
        {
            // Makes one model line on the active view's sketch plane for each consecutive pair, in
            // order, so CreatePipe1 receives the pipes in path order; it needs an open
            // transaction.
            Autodesk.Revit.DB.View curView = doc.ActiveView;

            double FEEDST = 0;
            double SDISTANCE = 0;

            List<Autodesk.Revit.DB.Element> ELEMLS = new List<Autodesk.Revit.DB.Element>();

            for (int AA = 0; AA < VAPP.Count - 1; AA++)
            {
                ModelCurve modelcurve;
                modelcurve = WELBENO.Utils.Util.NewModelLine(uiapp, curView.SketchPlane.GetPlane(), VAPP[AA], VAPP[AA + 1]);

                SDISTANCE = VAPP[AA].DistanceTo(VAPP[AA + 1]);
                FEEDST = FEEDST + SDISTANCE;

                ELEMLS.Add(modelcurve);
            }

            return ELEMLS;
        }

        /// <summary>
        /// 코일 작도 프로시져(와이어 부분)
        /// </summary>
        public List<XYZ> WYN_PLINE_DRW2(XYZ rm11, XYZ rm22, XYZ rm33, XYZ rm44, int wyn,
           UIApplication uiapp, Document doc)
        {
            // Builds one zone's double spiral like PLINE_DRW_TORCOIL1, but every margin is
            // OrgRem23, and the first-lap legs toward sides 2-3 and 4-1 run right up to those
            // lines. It returns null when either side 1-2 or side 2-3 is under four spacings,
            // comparing in feet.
            if (rm11.DistanceTo(rm22) < cdst * 4 || rm22.DistanceTo(rm33) < cdst * 4)
            {
                TaskDialog.Show("오류", "지정된 방의 크기가 작아서 작도할 수 없습니다.");
                return null;
            }
            double Ydst12; //rm11, rm22 간의 거리
            double Ydst23; //rm22, rm33 간의 거리
            double Xdst34; //rm33, rm44 간의 거리
            double Xdst41; //rm44, rm11 간의 거리
            double Banyn; //짧은 쪽 구간 거리
            double LLpach;
            double RRpach;
            double UUpach;

            double LLOrgRem;
            double RRemOrgRem;
            double UUOrgRem;
            double DDOrgRem;

            XYZ m_P1 = null;
            XYZ m_P2 = null;
            XYZ m_P4 = null;
            XYZ m_P5 = null;
            XYZ m_P6 = null;
            XYZ m_P7 = null;
            XYZ m_P8 = null;
            XYZ m_P9 = null;
            XYZ m_P0 = null;

            XYZ m_Pt1 = null;
            XYZ m_Pt2 = null;
            XYZ m_Pt = null;
            XYZ m_Pte = null;
            XYZ m_Pot = null;

            XYZ m_B1 = null;
            XYZ m_B2 = null;
            XYZ m_B3 = null;
            XYZ m_B4 = null;
            XYZ m_B5 = null;
            XYZ m_B6 = null;
            XYZ m_B7 = null;
            XYZ m_B8 = null;

            List<XYZ> FPntLST = new List<XYZ>();
            List<XYZ> BPntLST = new List<XYZ>();

            Ydst12 = rm11.DistanceTo(rm22);
            XYZ m_vec12 = (rm22 - rm11).Normalize();
            Ydst23 = rm22.DistanceTo(rm33);
            XYZ m_vec23 = (rm33 - rm22).Normalize();
            Xdst34 = rm33.DistanceTo(rm44);
            XYZ m_vec34 = (rm44 - rm33).Normalize();
            Xdst41 = rm44.DistanceTo(rm11);
            XYZ m_vec41 = (rm11 - rm44).Normalize();

            XYZ m_vec21 = (rm11 - rm22).Normalize();
            XYZ m_vec32 = (rm22 - rm33).Normalize();
            XYZ m_vec43 = (rm33 - rm44).Normalize();
            XYZ m_vec14 = (rm44 - rm11).Normalize();

            if (Ydst12 > Ydst23) Banyn = Ydst23; else Banyn = Ydst12;

            LLpach = 0;
            RRpach = 0;
            UUpach = 0;
            // All four margins come from OrgRem23, so DrawTorCoil2 must set it before any zone is
            // built.
            LLOrgRem = OrgRem23;
            RRemOrgRem = OrgRem23;
            UUOrgRem = OrgRem23;
            DDOrgRem = OrgRem23;

            m_P1 = rm11 + m_vec14 * DDOrgRem;
            m_B1 = rm11 + m_vec14 * (pch12 + DDOrgRem);
            FPntLST.Add(m_P1);
            BPntLST.Add(m_B1);
            bool continueSpiral = true;
            int KNum = 0;
            while (continueSpiral)
            {
                if (KNum % 4 == 0)
                {
                    if (KNum < 4)
                    {
                        // The first leg ends on side 2-3 itself: the Polar point only gives a
                        // second point on the line through m_P1 along side 1-2.
                        m_P2 = GetIntersectionPoint(rm22, rm33, m_P1, WELBENO.Utils.Util.Polar(m_P1, m_vec12, pch23));
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(Ydst12 - LLpach)) > WELBENO.Utils.Unit.FeetToMM(pch23 + pch41))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                        m_P1 = m_P2;

                    }
                    else
                    {
                        m_Pt2 = GetIntersectionPoint(m_P1, m_Pt1, m_Pot, WELBENO.Utils.Util.Polar(m_Pot, m_vec12, Ydst12));
                        // Below welNum this leg steps 2·cdst rather than 2·pch23. In the
                        // multi-zone path welNum is 0, so every lap from KNum 4 on is above it and
                        // every later step is 2·cdst.
                        if (Math.Floor((double)KNum / 4) == welNum)
                            m_P2 = WELBENO.Utils.Util.Polar(m_Pt2, m_vec21, cdst + pch23);
                        else if (Math.Floor((double)KNum / 4) > welNum)
                            m_P2 = WELBENO.Utils.Util.Polar(m_Pt2, m_vec21, cdst * 2);
                        else
                            m_P2 = WELBENO.Utils.Util.Polar(m_Pt2, m_vec21, cdst * 2);

                        double tDst1 = WELBENO.Utils.Unit.FeetToMM(m_Pt2.DistanceTo(m_P2));
                        double tDst2 = WELBENO.Utils.Unit.FeetToMM(m_Pt2.DistanceTo(m_Pot));
                        double tDst3 = Math.Floor(tDst2 - tDst1);

                        if (tDst3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(tDst3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        m_P1 = m_P2;

                    }
                    FPntLST.Add(m_P1);
                }

                if (KNum % 4 == 1)
                {
                    if (KNum < 4)
                    {
                        // First lap leg toward side 3-4, UUOrgRem short of it.
                        m_P4 = CRS_DST_PNT(rm33, rm44, m_P1, m_vec32, UUOrgRem, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(Ydst23 - (LLOrgRem + UUOrgRem))) > WELBENO.Utils.Unit.FeetToMM(pch34 + pch12))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                        m_Pt1 = m_P4;
                    }
                    else
                    {
                        m_Pte = GetIntersectionPoint(m_Pt1, m_P8, m_P1, WELBENO.Utils.Util.Polar(m_P1, m_vec23, Ydst23));
                        if (Math.Floor((double)KNum / 4) == welNum)
                            m_P4 = WELBENO.Utils.Util.Polar(m_Pte, m_vec32, cdst + pch34);
                        else if (Math.Floor((double)KNum / 4) > welNum)
                            m_P4 = WELBENO.Utils.Util.Polar(m_Pte, m_vec32, cdst * 2);
                        else
                            m_P4 = WELBENO.Utils.Util.Polar(m_Pte, m_vec32, pch34 * 2);

                        double tDst1 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_P4));
                        double tDst2 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_P1));
                        double tDst3 = Math.Floor(tDst2 - tDst1);

                        if (tDst3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(tDst3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        m_Pt1 = m_P4;
                    }
                    FPntLST.Add(m_Pt1);
                }

                if (KNum % 4 == 2)
                {
                    if (KNum < 4)
                    {
                        // The first lap leg toward side 4-1 also ends on that line itself.
                        m_P6 = GetIntersectionPoint(rm44, rm11, m_Pt1, WELBENO.Utils.Util.Polar(m_Pt1, m_vec34, pch41));
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(Xdst34 - (RRpach + UUpach))) > WELBENO.Utils.Unit.FeetToMM(pch23 + pch41))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                        m_P8 = m_P6;
                    }
                    else
                    {
                        m_Pte = GetIntersectionPoint(m_P8, m_Pot, m_Pt1, WELBENO.Utils.Util.Polar(m_Pt1, m_vec34, Xdst34));
                        if (Math.Floor((double)KNum / 4) == welNum)
                            m_P6 = WELBENO.Utils.Util.Polar(m_Pte, m_vec43, cdst + pch41);
                        else if (Math.Floor((double)KNum / 4) > welNum)
                            m_P6 = WELBENO.Utils.Util.Polar(m_Pte, m_vec43, cdst * 2);
                        else
                            m_P6 = WELBENO.Utils.Util.Polar(m_Pte, m_vec43, pch41 * 2);

                        double tDst1 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_P6));
                        double tDst2 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_Pt1));
                        double tDst3 = Math.Floor(tDst2 - tDst1);

                        if (tDst3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(tDst3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        m_P8 = m_P6;
                    }
                    FPntLST.Add(m_P8);
                }

                if (KNum % 4 == 3)
                {
                    if (KNum < 4)
                    {
                        // Closing leg of the first lap, DDOrgRem + 2·pch12 short of side 1-2,
                        // leaving B's lane.
                        m_P0 = CRS_DST_PNT(rm11, rm22, m_P8, m_vec14, DDOrgRem + pch12 * 2, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(Xdst41 - (RRemOrgRem + DDOrgRem + pch12 * 2))) > WELBENO.Utils.Unit.FeetToMM(pch34 + pch12))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                        m_Pot = m_P0;
                    }
                    else
                    {
                        m_Pte = GetIntersectionPoint(m_Pot, m_P1, m_P8, WELBENO.Utils.Util.Polar(m_P8, m_vec41, Xdst41));
                        if (Math.Floor((double)KNum / 4) == welNum)
                            m_P0 = WELBENO.Utils.Util.Polar(m_Pte, m_vec14, cdst + pch12);
                        else if (Math.Floor((double)KNum / 4) > welNum)
                            m_P0 = WELBENO.Utils.Util.Polar(m_Pte, m_vec14, cdst * 2);
                        else
                            m_P0 = WELBENO.Utils.Util.Polar(m_Pte, m_vec14, pch12 * 2);

                        double tDst1 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_P0));
                        double tDst2 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_P8));
                        double tDst3 = Math.Floor(tDst2 - tDst1);

                        if (tDst3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(tDst3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        m_Pot = m_P0;
                    }
                    FPntLST.Add(m_Pot);
                }

                KNum = KNum + 1;
            }

            continueSpiral = true;
            KNum = 0;
            while (continueSpiral)
            {
                if (KNum % 4 == 0)
                {
                    if (KNum < 4)
                    {
                        // B's first leg stops pch23 short of side 2-3, one pitch inside F's leg
                        // that ends on the line.
                        m_B1 = CRS_DST_PNT(rm22, rm33, m_B1, m_vec21, pch23, uiapp, doc);

                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(Ydst12 - (LLpach + pch23))) > WELBENO.Utils.Unit.FeetToMM(pch23 + pch41))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                    }
                    else
                    {
                        m_Pte = GetIntersectionPoint(m_B1, m_B3, m_B7, WELBENO.Utils.Util.Polar(m_B7, m_vec12, Ydst12));

                        if (Math.Floor((double)KNum / 4) == welNum)
                            m_B2 = WELBENO.Utils.Util.Polar(m_Pte, m_vec21, cdst * 2);
                        else if (Math.Floor((double)KNum / 4) > welNum)
                            m_B2 = WELBENO.Utils.Util.Polar(m_Pte, m_vec21, cdst * 2);
                        else
                            m_B2 = WELBENO.Utils.Util.Polar(m_Pte, m_vec21, pch23 * 2);

                        double tDst1 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_B2));
                        double tDst2 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_B7));
                        double tDst3 = Math.Floor(tDst2 - tDst1);

                        if (tDst3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(tDst3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        m_B1 = m_B2;
                    }
                    BPntLST.Add(m_B1);
                }

                if (KNum % 4 == 1)
                {
                    if (KNum < 4)
                    {
                        // B's leg toward side 3-4, UUOrgRem + pch34 short of it.
                        m_B3 = CRS_DST_PNT(rm33, rm44, m_B1, m_vec32, UUOrgRem + pch34, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(Ydst23 - (LLOrgRem + UUOrgRem + pch34 + pch12))) > WELBENO.Utils.Unit.FeetToMM(pch34 + pch12))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                    }
                    else
                    {
                        m_Pte = GetIntersectionPoint(m_B3, m_B5, m_B1, WELBENO.Utils.Util.Polar(m_B1, m_vec23, Ydst23));

                        if (Math.Floor((double)KNum / 4) == welNum)
                            m_B4 = WELBENO.Utils.Util.Polar(m_Pte, m_vec32, cdst * 2);
                        else if (Math.Floor((double)KNum / 4) > welNum)
                            m_B4 = WELBENO.Utils.Util.Polar(m_Pte, m_vec32, cdst * 2);
                        else
                            m_B4 = WELBENO.Utils.Util.Polar(m_Pte, m_vec32, pch34 * 2);

                        double tDst1 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_B4));
                        double tDst2 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_B1));
                        double tDst3 = Math.Floor(tDst2 - tDst1);

                        if (tDst3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(tDst3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        m_B3 = m_B4;
                    }
                    BPntLST.Add(m_B3);
                }

                if (KNum % 4 == 2)
                {
                    if (KNum < 4)
                    {
                        // B's leg toward side 4-1 stops pch41 short of that line.
                        m_B5 = CRS_DST_PNT(rm44, rm11, m_B3, m_vec43, pch41, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(Xdst34 - (RRpach + UUpach + pch23 + pch41))) > WELBENO.Utils.Unit.FeetToMM(pch23 + pch41))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                    }
                    else
                    {
                        m_Pte = GetIntersectionPoint(m_B5, m_B7, m_B3, WELBENO.Utils.Util.Polar(m_B3, m_vec34, Xdst34));

                        if (Math.Floor((double)KNum / 4) == welNum)
                            m_B6 = WELBENO.Utils.Util.Polar(m_Pte, m_vec43, cdst * 2);
                        else if (Math.Floor((double)KNum / 4) > welNum)
                            m_B6 = WELBENO.Utils.Util.Polar(m_Pte, m_vec43, cdst * 2);
                        else
                            m_B6 = WELBENO.Utils.Util.Polar(m_Pte, m_vec43, pch41 * 2);

                        double tDst1 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_B6));
                        double tDst2 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_B3));
                        double tDst3 = Math.Floor(tDst2 - tDst1);

                        if (tDst3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(tDst3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        m_B5 = m_B6;
                    }
                    BPntLST.Add(m_B5);
                }

                if (KNum % 4 == 3)
                {
                    if (KNum < 4)
                    {
                        // B's closing leg stops DDOrgRem + 3·pch12 short of side 1-2, one pitch
                        // before B's first row.
                        m_B7 = CRS_DST_PNT(rm11, rm22, m_B5, m_vec14, DDOrgRem + pch12 * 3, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(Xdst41 - (RRemOrgRem + DDOrgRem + pch12 * 3 + pch34))) > WELBENO.Utils.Unit.FeetToMM(pch34 + pch12))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                    }
                    else
                    {
                        m_Pte = GetIntersectionPoint(m_B7, m_B1, m_B5, WELBENO.Utils.Util.Polar(m_B5, m_vec41, Xdst41));

                        if (Math.Floor((double)KNum / 4) == welNum)
                            m_B8 = WELBENO.Utils.Util.Polar(m_Pte, m_vec14, cdst * 2);
                        else if (Math.Floor((double)KNum / 4) > welNum)
                            m_B8 = WELBENO.Utils.Util.Polar(m_Pte, m_vec14, cdst * 2);
                        else
                            m_B8 = WELBENO.Utils.Util.Polar(m_Pte, m_vec14, pch12 * 2);

                        double tDst1 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_B8));
                        double tDst2 = WELBENO.Utils.Unit.FeetToMM(m_Pte.DistanceTo(m_B5));
                        double tDst3 = Math.Floor(tDst2 - tDst1);

                        if (tDst3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(tDst3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        m_B7 = m_B8;
                    }
                    BPntLST.Add(m_B7);
                }

                KNum = KNum + 1;
            }

            m_Pt = FPntLST.Last();
            m_Pte = BPntLST.Last();
            // If the last corners of F and B are less than 2·cdst apart, both last corners are
            // dropped.
            if (WELBENO.Utils.Unit.FeetToMM(cdst * 2) > WELBENO.Utils.Unit.FeetToMM(m_Pt.DistanceTo(m_Pte)))
            {
                FPntLST.RemoveAt(FPntLST.Count() - 1);
                BPntLST.RemoveAt(BPntLST.Count() - 1);
            }

            // A last point that repeats the one before within 0.0000328084 ft (0.01 mm) is dropped
            // from each list.
            if (FPntLST.Last().IsAlmostEqualTo(FPntLST[FPntLST.Count() - 2], 0.0000328084))
                FPntLST.RemoveAt(FPntLST.Count() - 1);

            if (BPntLST.Last().IsAlmostEqualTo(BPntLST[BPntLST.Count() - 2], 0.0000328084))
                BPntLST.RemoveAt(BPntLST.Count() - 1);

            m_Pt = FPntLST.Last();
            m_P5 = FPntLST[FPntLST.Count() - 2];
            m_P6 = FPntLST[FPntLST.Count() - 3];
            m_Pte = BPntLST.Last();
            m_P8 = BPntLST[BPntLST.Count() - 2];
            m_P9 = BPntLST[BPntLST.Count() - 3];
            double myDst1 = m_Pt.DistanceTo(m_P5);
            double myDst2 = m_P5.DistanceTo(m_P6);
            // If F's last leg is longer than the leg before it, the last corner of both lists is
            // dropped and the leg before is shortened instead. Otherwise the current last legs are
            // shortened to half plus half a spacing. Each list needs at least three points, four
            // in the first case.
            if (myDst1 > myDst2)
            {
                FPntLST.RemoveAt(FPntLST.Count() - 1);
                BPntLST.RemoveAt(BPntLST.Count() - 1);

                m_Pt = FPntLST.Last();
                m_P5 = FPntLST[FPntLST.Count() - 2];
                m_P6 = FPntLST[FPntLST.Count() - 3];
                m_Pte = BPntLST.Last();
                m_P8 = BPntLST[BPntLST.Count() - 2];
                m_P9 = BPntLST[BPntLST.Count() - 3];

                m_P1 = WELBENO.Utils.Util.Polar(m_P5, m_P5, m_Pt, (m_Pt.DistanceTo(m_P5) + cdst) / 2);
                m_P7 = WELBENO.Utils.Util.Polar(m_P8, m_P8, m_Pte, (m_Pte.DistanceTo(m_P8) + cdst) / 2);

                FPntLST.RemoveAt(FPntLST.Count() - 1);
                FPntLST.Add(m_P1);
                BPntLST.RemoveAt(BPntLST.Count() - 1);
                BPntLST.Add(m_P7);

            }
            else
            {
                m_Pt = FPntLST.Last();
                m_P5 = FPntLST[FPntLST.Count() - 2];
                m_P6 = FPntLST[FPntLST.Count() - 3];
                m_Pte = BPntLST.Last();
                m_P8 = BPntLST[BPntLST.Count() - 2];
                m_P9 = BPntLST[BPntLST.Count() - 3];

                m_P1 = WELBENO.Utils.Util.Polar(m_P5, m_P5, m_Pt, (m_Pt.DistanceTo(m_P5) + cdst) / 2);
                m_P7 = WELBENO.Utils.Util.Polar(m_P8, m_P8, m_Pte, (m_Pte.DistanceTo(m_P8) + cdst) / 2);

                FPntLST.RemoveAt(FPntLST.Count() - 1);
                FPntLST.Add(m_P1);
                BPntLST.RemoveAt(BPntLST.Count() - 1);
                BPntLST.Add(m_P7);

            }
            // B is reversed and appended so the zone path goes in along F and back out along B.
            BPntLST.Reverse();
            FPntLST.AddRange(BPntLST);

            return FPntLST;
        }

        //<summary>
        //와이어 쪽 라인 그림
        //<summary>
        public List<Autodesk.Revit.DB.Element> END_PLINE_DRW2(List<XYZ> stripPoints, int zonesLeft, int zoneTotal, XYZ rm2, XYZ prm1, 
            XYZ trm1, XYZ trm2, XYZ trm3, XYZ trm4, UIApplication uiapp, Document doc, double offset)
        {
            // Turns a zone's elevated spiral into model lines with supply and return runs out to
            // the picked side 4-1 (trm1-trm4). It changes stripPoints in place and needs an open
            // transaction.
            Level lev = doc.ActiveView.GenLevel;
            XYZ m_P1;
            XYZ m_P2;
            XYZ m_P3;
            XYZ m_P4;
            XYZ m_P5;
            XYZ m_P6;
            XYZ m_Pot;
            XYZ direction;

            List<Autodesk.Revit.DB.Element> ELEMLS = new List<Autodesk.Revit.DB.Element>();
            // The spiral's two ends are dropped; the feed runs below attach to the new first and
            // last points.
            stripPoints.RemoveAt(0);
            stripPoints.RemoveAt(stripPoints.Count() - 1);

            if (zonesLeft > 1)
            {
                // Supply end: the line through the last point parallel to the picked side 2-3
                // meets the picked side 1-2. That point is moved into the room by (zoneTotal -
                // zonesLeft)·2·cdst + OrgRem12 + cdst to give m_Pot.
                m_P2 = stripPoints.Last();

                direction = (trm3 - trm2).Normalize();
                m_P1 = m_P2 + direction * 1;
                m_Pot = GetIntersectionPoint(trm1, trm2, m_P2, m_P1);

                direction = (trm3 - trm2).Normalize();
                m_Pot = m_Pot + direction * ((zoneTotal - zonesLeft) * 2 * cdst + OrgRem12 + cdst);

                direction = (trm1 - trm2).Normalize();
                m_P1 = m_Pot + direction * cdst;

                // m_P5 is on the picked side 4-1, on the line through m_Pot parallel to the picked
                // side 1-2.
                m_P5 = GetIntersectionPoint(trm1, trm4, m_Pot, m_P1);

                // Return end: the same construction from the first point but one spacing nearer
                // side 1-2, so the two runs lie a spacing apart. With 200 mm spacing and 25 mm
                // OrgRem12, the first zone's runs are at 25 and 225 mm and the second zone's at
                // 425 and 625 mm.
                m_P3 = stripPoints.First();
                direction = (trm3 - trm2).Normalize();
                m_P1 = m_P3 + direction * 1;
                m_P4 = GetIntersectionPoint(trm1, trm2, m_P3, m_P1);

                direction = (trm3 - trm2).Normalize();
                m_P4 = m_P4 + direction * ((zoneTotal - zonesLeft) * 2 * cdst + OrgRem12);

                direction = (trm1 - trm2).Normalize();
                m_P1 = m_P4 + direction * cdst;

                m_P6 = GetIntersectionPoint(trm1, trm4, m_P4, m_P1);

                // The intersections carry trm1's Z, so all four points are set to level elevation
                // plus offset to match the strip from PtsElevation.
                m_Pot = new XYZ(m_Pot.X, m_Pot.Y, lev.Elevation + offset);
                m_P5 = new XYZ(m_P5.X, m_P5.Y, lev.Elevation + offset);
                m_P4 = new XYZ(m_P4.X, m_P4.Y, lev.Elevation + offset);
                m_P6 = new XYZ(m_P6.X, m_P6.Y, lev.Elevation + offset);

                // After the two Reverse calls the order is m_P6, m_P4, the strip, m_Pot, m_P5, so
                // the path starts and ends on the picked side 4-1.
                stripPoints.Add(m_Pot);
                stripPoints.Add(m_P5);
                stripPoints.Reverse();
                stripPoints.Add(m_P4);
                stripPoints.Add(m_P6);
                stripPoints.Reverse();


            }
            else if (zoneTotal > zonesLeft)
            {
                // Last zone of several: the opposite direction and the 1 ft step still give the
                // same lines as above, so the runs sit at (zoneTotal - 1)·2·cdst + OrgRem12 and
                // one spacing further.
                m_P2 = stripPoints.Last();

                direction = (trm2 - trm3).Normalize();
                m_P1 = m_P2 + direction * 1;
                m_Pot = GetIntersectionPoint(trm1, trm2, m_P2, m_P1);

                direction = (trm3 - trm2).Normalize();
                m_Pot = m_Pot + direction * ((zoneTotal - zonesLeft) * 2 * cdst + OrgRem12 + cdst);

                direction = (trm1 - trm2).Normalize();
                m_P1 = m_Pot + direction * 1;

                m_P5 = GetIntersectionPoint(trm1, trm4, m_Pot, m_P1);

                m_P3 = stripPoints.First();

                direction = (trm2 - trm3).Normalize();
                m_P1 = m_P3 + direction * 1;
                m_P4 = GetIntersectionPoint(trm1, trm2, m_P3, m_P1);

                direction = (trm3 - trm2).Normalize();
                m_P4 = m_P4 + direction * ((zoneTotal - zonesLeft) * 2 * cdst + OrgRem12);

                direction = (trm1 - trm2).Normalize();
                m_P1 = m_P4 + direction * 1;

                m_P6 = GetIntersectionPoint(trm1, trm4, m_P4, m_P1);

                m_Pot = new XYZ(m_Pot.X, m_Pot.Y, lev.Elevation + offset);
                m_P5 = new XYZ(m_P5.X, m_P5.Y, lev.Elevation + offset);
                m_P4 = new XYZ(m_P4.X, m_P4.Y, lev.Elevation + offset);
                m_P6 = new XYZ(m_P6.X, m_P6.Y, lev.Elevation + offset);

                stripPoints.Add(m_Pot);
                stripPoints.Add(m_P5);
                stripPoints.Reverse();
                stripPoints.Add(m_P4);
                stripPoints.Add(m_P6);
                stripPoints.Reverse();

            }

            Autodesk.Revit.DB.View curView = doc.ActiveView;

            // One model line per consecutive pair, in path order, for CreatePipe1.
            for(int i=0; i<stripPoints.Count - 1; i++)
            {
                ModelCurve modelcurve;
                modelcurve = WELBENO.Utils.Util.NewModelLine(uiapp, curView.SketchPlane.GetPlane(),
                    stripPoints.ElementAt(i), stripPoints.ElementAt(i + 1));


                ELEMLS.Add(modelcurve);

            }
            return ELEMLS;
        }

        //<summary>
        //Feet->MM변환
        //<summary>
        public double FeetToMM(XYZ spt, XYZ ept)
        {
            // Distance between the two points, converted from feet to mm and rounded to 4 places;
            // the size checks compare it with four spacings in mm.
            double pDst = 0;
            pDst = spt.DistanceTo(ept);
            pDst = Math.Round(WELBENO.Utils.Unit.FeetToMM(pDst), 4);
            return pDst;
        }

        /// <summary>
        /// mm-> feet 변환
        /// <summary>
        public double MMToFeet(XYZ spt, XYZ ept)
        {
            // Treats the distance as mm and converts it to feet, rounded to 4 places.
            double pDst = 0;
            pDst = spt.DistanceTo(ept);
            pDst = Math.Round(WELBENO.Utils.Unit.MMToFeet(pDst), 4);
            return pDst;
        }

        /// <summary>
        /// X축을 기준으로 벡터의 각도를 구함
        /// </summary>
        public double Angle2D(XYZ spt, XYZ ept)
        {
            // AngleTo gives the unsigned angle to the X axis, from 0 to π, so a vector and its
            // mirror across the X axis give the same value; the Util.RTD result is rounded to 3
            // places.
            double myAgl = 0; //X축을 기준으로 벡터의 각도를 구함
            XYZ vecAgl = (ept - spt).Normalize();
            myAgl = Math.Round(WELBENO.Utils.Util.RTD(vecAgl.AngleTo(XYZ.BasisX)), 3);
            return myAgl;
        }

        //'<summary>
        //'두 선분의 교차점 계한
        //'<summary>
        public XYZ GetIntersectionPoint(XYZ p1, XYZ p2, XYZ p3, XYZ p4)
        {
            // Intersects the infinite lines through p1-p2 and p3-p4 in plan, ignoring Z. D is the
            // 2x2 determinant and is zero for parallel or coincident lines, which return null.
            // E.g. p1 (0,0), p2 (2,0), p3 (1,-1), p4 (1,1) give D = 4, A = 0, B = 2, so the result
            // is (1,0).
            double D = (p1.X - p2.X) * (p3.Y - p4.Y) - (p1.Y - p2.Y) * (p3.X - p4.X);
            if (D == 0)
            {
                return null;
            }
            double A = p1.X * p2.Y - p1.Y * p2.X;
            double B = p3.X * p4.Y - p3.Y * p4.X;
            double newX = (A * (p3.X - p4.X) - (p1.X - p2.X) * B) / D;
            double newY = (A * (p3.Y - p4.Y) - (p1.Y - p2.Y) * B) / D;
            // The result takes p1's Z, so callers that need another height set it themselves.
            XYZ tPnt2 = new XYZ(newX, newY, p1.Z);
            return tPnt2;
        }

        /// <summary>
        /// Line 선택 했을 때 Line 의 끝점에 Pipe 생성
        /// </summary>
        public void CreatePipe1(UIDocument uidoc, Document document, List<Autodesk.Revit.DB.Element> elementlist, double Coil_Dia,
            PipeType pipeType, PipingSystemType pipeSysType)
        {
            // Makes one pipe per ModelLine in list order on the active view's level, each with
            // diameter Coil_Dia. It then joins each pipe to the next with an elbow and deletes
            // every element in the list. Elements that are not model lines get no pipe but are
            // still deleted, and a null pipeType makes no pipes.
            Level level = document.ActiveView.GenLevel;
            Pipe Ipipe = null;
            XYZ pnt_start = null;
            XYZ pnt_end = null;

            List<Autodesk.Revit.DB.Curve> curvelist = new List<Autodesk.Revit.DB.Curve>();
            for (int j = 0; j < elementlist.Count(); j++)
            {
                if (elementlist[j] is ModelLine)
                {
                    ModelLine milin_a = elementlist[j] as ModelLine;
                    Autodesk.Revit.DB.Curve ucurve = milin_a.GeometryCurve;
                    curvelist.Add(ucurve);
                }
            }
            try
            {
                List<Pipe> Pipelist = new List<Pipe>();
                List<Autodesk.Revit.DB.Element> pipelist = new List<Autodesk.Revit.DB.Element>();

                foreach (Autodesk.Revit.DB.Curve aline in curvelist)
                {
                    pnt_start = aline.GetEndPoint(0);
                    pnt_end = aline.GetEndPoint(1);

                    if (pipeType != null)
                    {
                        // Each pipe runs from the line's start to its end, so the pipes follow the
                        // path order.
                        Ipipe = Pipe.Create(document, pipeSysType.Id, pipeType.Id, level.Id, pnt_start, pnt_end);
                        Pipelist.Add(Ipipe);

                        // 배관 ID를 얻는다.
                        Autodesk.Revit.DB.Element eLine = document.GetElement(Ipipe.Id);
                        pipelist.Add(eLine);
                        ElementId pid = Ipipe.Id;

                        // Pipe의 Diameter 조정하기
                        Ipipe.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM).Set(Coil_Dia);
                    }
                }
                // Regenerate updates the model so the new pipes' connectors are read at their
                // final positions.
                document.Regenerate();

                // Connection(연결)
                for (int i = 0; i < Pipelist.Count() - 1; i++)
                {
                    // Neighbouring pipes come from neighbouring path segments, so their closest
                    // connector pair is at the shared point, at distance 0 when the ends match.
                    ConnectorManager cm1 = Pipelist.ElementAt(i).ConnectorManager;
                    ConnectorSet cset1 = cm1.Connectors;

                    ConnectorManager cm2 = Pipelist.ElementAt(i + 1).ConnectorManager;
                    ConnectorSet cset2 = cm2.Connectors;

                    Autodesk.Revit.DB.Connector mincon1 = null;
                    Autodesk.Revit.DB.Connector mincon2 = null;
                    double mindist = Double.MaxValue;

                    foreach (Autodesk.Revit.DB.Connector con1 in cset1)
                    {
                        foreach (Autodesk.Revit.DB.Connector con2 in cset2)
                        {
                            double dist = con1.Origin.DistanceTo(con2.Origin);

                            if (dist < mindist)
                            {
                                mincon1 = con1;
                                mincon2 = con2;
                                mindist = dist;
                            }
                        }
                    }
                    // A failed elbow is ignored and leaves those two pipes unjoined.
                    try
                    {
                        FamilyInstance ElbowS = document.Create.NewElbowFitting(mincon1, mincon2);
                    }
                    catch
                    {

                    }
                }

                // line Delete
                foreach (Autodesk.Revit.DB.Element element in elementlist)
                {
                    // Null entries are skipped. If anything above throws, this deletion is skipped
                    // too and only the message box appears.
                    if (element == null)
                        continue;

                    ElementId elementId = element.Id;
                    document.Delete(elementId);
                }
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show("Pipe 간의 각도가 너무 크거나 작습니다. \n조정 후 다시 시도해주세요");
            }
        }

        /// <summary>
        /// Returns copies of the points with Z set to the active view's level elevation plus
        /// offset, both in feet. It shows a message and returns null when the view has no level. It
        /// reads the doc field, so DrawTorCoil2 must have set it.
        /// </summary>
        public List<XYZ> PtsElevation(List<XYZ> m_Ptlst, double offset)
        {
            List<XYZ> mylist = new List<XYZ>();

            // 현재 뷰의 레벨을 얻기!!
            Level curLevel = doc.ActiveView.GenLevel;
            if (curLevel == null)
            {
                TaskDialog.Show("뷰 오류", "현재 뷰에서 레벨을 참조할 수 없습니다.");
                return null;
            }
            foreach (XYZ apt in m_Ptlst)
            {
                XYZ lnpt = new XYZ(apt.X, apt.Y, curLevel.Elevation + offset);
                mylist.Add(lnpt);
            }

            return mylist;
        }

    }
}
