/*
 * Lays out a serpentine pipe coil inside a four-sided area the user picks, and turns that path
 * into connected Revit pipes. DrawOutCoil picks the corners and draws a temporary outline. It then
 * counts whole pitches and remainders, previews the coil length, and asks for a zone count and an
 * out-air count. Band points come from EX1_BAND_DRW_PNT, or from the Excd_ walkers through
 * Exceed_Excoil1 when side 2-3 is over the outdst limit. PtsElevation lifts the points to the view
 * level plus offset, model lines join them, and CreatePipe1 replaces those lines with pipes and
 * elbows. Pitch, clearance, corners, counts and the working pitch live in fields that DrawOutCoil
 * sets, and later steps read and change them, so the call order matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;

using WELBENO.Utils;

namespace PELROLIN
{
    /// <summary>
    /// Holds the picked corners, pitch, clearance, counts and working point list shared across one
    /// run. DrawOutCoil fills doc, uidoc, cdst, wdst, ptch and OrgPtch, which the band walkers and
    /// PtsElevation read.
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    internal class CM_OUTCOIL
    {
        //내방향 OUT AIR GRILLE
        int zoneTotal = 0;

        //내방향 zone 개수 
        double welNum = 0;

        //내방향fitting180 부에 만들어지는 pitch -45도
        double pch12 = 0;
        double pch23 = 0;
        double pch34 = 0;
        double pch41 = 0;

        //개수값 얻기 
        double dst12 = 0, dst23 = 0, dst34 = 0, dst41 = 0, dst_to = 0;
        /// <summary>
        /// Length left after whole pitches on sides 1-2 and 3-4. rem1 takes the value from the
        /// shorter of those two sides, and half of rem1 is later cut off the side 4-1 end before a
        /// band is drawn.
        /// </summary>
        double rem12, rem34, rem1;
        /// <summary>
        /// Number of whole pitches on side 1-2, on side 3-4 and, in InNum, on the shorter of them.
        /// All three are stepped down together, so InNum's parity rule (odd in the first count,
        /// even after an out-air count) carries over to the other two.
        /// </summary>
        double InNum12 = 0, InNum34 = 0, InNum = 0;

        /// <summary>
        /// The corners exactly as picked. rm1..rm4 are moved or replaced while zones are laid out,
        /// but these stay fixed and are passed on as the outer walls for lead-in points and size
        /// checks.
        /// </summary>
        XYZ trm1, trm2, trm3, trm4;
        /// <summary>
        /// Unit edge directions. vec12, vec23 and vec41 come from the picked corners.
        /// EX1_BAND_DRW_PNT overwrites vec34 and vec43 with its own corners, Excd_BAND_DRW_PNT sets
        /// vec21, and Excd_BAND_DRW_PNT2 sets vec32.
        /// </summary>
        XYZ vec12, vec23, vec34, vec41, vec21, vec32, vec43;

        /// <summary>
        /// Point path of the band computed most recently. The zone loop falls back on its last two
        /// points when the line through the lifted points is parallel to side 3-4.
        /// </summary>
        List<XYZ> PntLst;

        bool drawFlg;
        /// <summary>
        /// Coil pitch in feet. Each of the first three picked sides must be at least four pitches
        /// long, and counts and remainders are measured in it.
        /// </summary>
        double cdst = 0.0;

        /// <summary>
        /// Wall clearance in feet. It sets the band's inset from side 3-4 and the first zone's
        /// start offset, and a remainder under twice this value reserves extra pitches.
        /// </summary>
        double wdst = 0.0;

        double wdst2 = 0.0;

        double tdst = 0.0;

        /// <summary>
        /// Limit for side 2-3. DrawOutCoil compares the side length in metres with Unit.FeetToMM of
        /// this value and hands over to Exceed_Excoil1 when it is exceeded.
        /// </summary>
        double xdst = 0.0;

        /// <summary>
        /// Zone count from FormCoilZone. In the multi-zone branch it counts down once per drawn
        /// zone and is passed on as wyn/zonesLeft, so 1 marks the last zone.
        /// </summary>
        int yn = 0;

        /// <summary>
        /// Working pitch for the turns of a band. EX1_BAND_DRW_PNT halves it on entry while welNum
        /// is positive and restores OrgPtch once its run counter reaches welNum, so only the first
        /// turns use the smaller step.
        /// </summary>
        double ptch;

        bool exFlg = true;

        /// <summary>
        /// Pitch as entered, in feet, and assigned only in DrawOutCoil. It is used for full-pitch
        /// moves and for the test that ends a band once less than three pitches remain before side
        /// 4-1.
        /// </summary>
        double OrgPtch = 0;
        /// <summary>
        /// Quad written by Excd_BAND_DRW_PNT and read by Exceed_Excoil1 as the corners for
        /// Excd_BAND_DRW_PNT2, so the first walker must run before the second.
        /// </summary>
        XYZ orgRm1, orgRm2, orgRm3, orgRm4;

        /// <summary>
        /// When this list holds points, EX1_BAND_PL_DRW's last-zone branch puts its lead-in point
        /// at the head of this list instead of the head of the band.
        /// </summary>
        List<XYZ> OrgPtList = new List<XYZ>();

        XYZ OrgPt0;

        /// <summary>
        /// Set at the start of DrawOutCoil. PtsElevation reads doc and Exceed_Excoil1 reads uidoc
        /// instead of taking them as arguments.
        /// </summary>
        Document doc;
        UIDocument uidoc;

        /// <summary>
        /// Runs the whole command. It returns false when a pick or the zone dialog is cancelled, a
        /// side is too short, the view has no level, or a zone's point list comes back empty or
        /// null. It returns true after drawing, and also when the out-air dialog is cancelled or
        /// its count is rejected. Length arguments are in millimetres.
        /// </summary>
        public bool DrawOutCoil(UIApplication uiapp, double coildst, double walldst, double walldst2, double totaldst, double outdst, double offset, double coilDia,
        PipeType CoilType, PipingSystemType CoilSysType)
        {
            Autodesk.Revit.ApplicationServices.Application app;
            Autodesk.Revit.Creation.Application papp;
            Autodesk.Revit.Creation.Document pdoc;
            Autodesk.Revit.DB.View view;

            uidoc = uiapp.ActiveUIDocument;
            app = uiapp.Application;
            doc = uidoc.Document;
            papp = uiapp.Application.Create;
            pdoc = doc.Create;

            // The outline lines and the band lines are placed on this view's sketch plane, and
            // PtsElevation and CreatePipe1 take their height from its generated level.
            view = doc.ActiveView;

            //단위변환
            cdst = Unit.MMToFeet(coildst);
            // Each length argument is converted once from millimetres to feet, Revit's internal
            // unit, so all XYZ arithmetic below is in feet.
            wdst = Unit.MMToFeet(walldst);
            wdst2 = Unit.MMToFeet(walldst2);
            tdst = Unit.MMToFeet(totaldst);
            xdst = Unit.MMToFeet(outdst);
            coilDia = Unit.MMToFeet(coilDia);
            offset = Unit.MMToFeet(offset);

            // ※ 4점을 잡는다.
            XYZ rm1 = new XYZ();
            XYZ rm2 = new XYZ();
            XYZ rm3 = new XYZ();
            XYZ rm4 = new XYZ();

            double TmpNum = 0;

            // Reset so the preview band below walks at full pitch, even when this instance was
            // used before.
            welNum = 0;

            ptch = cdst;

            OrgPtch = ptch;

            // Cancelling either of the first two picks returns false before anything has been
            // drawn.
            if (!Util.PickPoint(uidoc, Revit.Tools.Properties.Resources.HCoil_Select_1st, ref rm1)) return false;
            if (!Util.PickPoint(uidoc, Revit.Tools.Properties.Resources.HCoil_Select_2nd, ref rm2)) return false;
            // Side 1-2 must be at least four pitches in millimetres. With a 200 mm pitch, a 790 mm
            // side stops the command. Sides 2-3 and 3-4 get the same test after their picks; side
            // 4-1 is not tested.
            if (FeetToMM(rm1, rm2) < WELBENO.Utils.Unit.FeetToMM(cdst) * 4)
            {
                TaskDialog.Show("오류", "지정된 방의 크기가 작아서 작도할 수 없습니다.");
                return false;
            }

            // Collects the temporary outline so that every later abort can remove it with
            // Util.DeleteElement.
            List<Element> ElementList1 = new List<Element>();
            Element outlineLine;
            // Each outline segment is committed in its own transaction, so it is visible while the
            // user picks the next corner.
            using (Transaction t = new Transaction(doc))
            {
                t.Start("Start");
                outlineLine = Util.NewModelLine(uiapp, view.SketchPlane.GetPlane(), rm1, rm2);
                ElementList1.Add(outlineLine);
                t.Commit();
            }

            // From the third pick on, a cancel also deletes the outline lines drawn so far.
            if (!Util.PickPoint(uidoc, Revit.Tools.Properties.Resources.HCoil_Select_3rd, ref rm3))
            {
                Util.DeleteElement(doc, ElementList1);
                return false;
            }
            if (FeetToMM(rm2, rm3) < WELBENO.Utils.Unit.FeetToMM(cdst) * 4)
            {
                TaskDialog.Show("오류", "지정된 방의 크기가 작아서 작도할 수 없습니다.");
                Util.DeleteElement(doc, ElementList1);
                return false;
            }

            using (Transaction t = new Transaction(doc))
            {
                t.Start("Start");

                outlineLine = Util.NewModelLine(uiapp, view.SketchPlane.GetPlane(), rm2, rm3);
                ElementList1.Add(outlineLine);
                t.Commit();
            }

            if (!Util.PickPoint(uidoc, Revit.Tools.Properties.Resources.HCoil_Select_4th, ref rm4))
            {
                Util.DeleteElement(doc, ElementList1);
                return false;
            }
            if (FeetToMM(rm3, rm4) < WELBENO.Utils.Unit.FeetToMM(cdst) * 4)
            {
                TaskDialog.Show("오류", "지정된 방의 크기가 작아서 작도할 수 없습니다.");
                Util.DeleteElement(doc, ElementList1);
                return false;
            }

            using (Transaction t = new Transaction(doc))
            {
                t.Start("Start");

                outlineLine = Util.NewModelLine(uiapp, view.SketchPlane.GetPlane(), rm3, rm4);
                ElementList1.Add(outlineLine);
                // Side 4-1 is drawn in the same transaction as side 3-4 to close the outline after
                // the last pick.
                outlineLine = Util.NewModelLine(uiapp, view.SketchPlane.GetPlane(), rm4, rm1);
                ElementList1.Add(outlineLine);
                t.Commit();
            }

            trm1 = rm1;
            trm2 = rm2;
            trm3 = rm3;
            trm4 = rm4;

            // Pitch를 구한다.
            pch12 = cdst;
            pch23 = cdst;
            pch34 = cdst;
            pch41 = cdst;


            //간격, 벡터 구함
            dst12 = rm1.DistanceTo(rm2);
            // Side lengths and unit directions follow pick order, so which corner is picked first
            // decides where the band starts.
            vec12 = (rm2 - rm1).Normalize();
            dst23 = rm2.DistanceTo(rm3);
            vec23 = (rm3 - rm2).Normalize();

            dst34 = rm3.DistanceTo(rm4);
            vec34 = (rm4 - rm3).Normalize();
            dst41 = rm4.DistanceTo(rm1);
            vec41 = (rm1 - rm4).Normalize();

            //나머지 얻기
            rem12 = dst12 % cdst;
            // Remainders after whole pitches: a 10.3 ft side with a 1 ft pitch leaves rem12 at
            // about 0.3 ft.
            rem34 = dst34 % cdst;


            //rem1중 긴값을 얻어옴
            if (dst12 > dst34)
                rem1 = rem34;
            else
                rem1 = rem12;


            // Worked example with dst12 = 10.3, dst34 = 11, cdst = 1 and wdst = 0.5 (feet). Side
            // 1-2 is the shorter, so rem1 = rem12 ≈ 0.3, InNum12 = floor(10.0) = 10, InNum34 =
            // floor(10.7) = 10, and InNum takes the side 1-2 count.
            InNum12 = Math.Floor((dst12 - rem1) / cdst);
            InNum34 = Math.Floor((dst34 - rem1) / cdst);

            if (dst12 > dst34)
                InNum = InNum34;
            else
                InNum = InNum12;

            // An even count gives one pitch to the remainders so InNum ends up odd. In the example
            // InNum becomes 9, with rem1 = 1.3, rem12 = 1.3 and rem34 = 1.0.
            if (InNum % 2 == 0)
            {
                InNum = InNum - 1;
                InNum12 = InNum12 - 1;
                InNum34 = InNum34 - 1;
                rem1 = rem1 + cdst;
                rem12 = rem12 + cdst;
                rem34 = rem34 + cdst;
            }


            // A remainder under twice the wall clearance cannot keep wdst at both ends, so two
            // more pitches move into it and InNum stays odd. In the example 2 × 0.5 = 1.0 is not
            // above 1.3, so nothing changes.
            if (wdst * 2 > rem1)
            {
                if (InNum % 2 == 0)
                {
                    rem1 = rem1 + cdst;
                    rem12 = rem12 + cdst;
                    rem34 = rem34 + cdst;

                    InNum = InNum - 1;
                    InNum12 = InNum12 - 1;
                    InNum34 = InNum34 - 1;
                }
                else
                {
                    rem1 = rem1 + cdst * 2;
                    rem12 = rem12 + cdst * 2;
                    rem34 = rem34 + cdst * 2;

                    InNum = InNum - 2;
                    InNum12 = InNum12 - 2;
                    InNum34 = InNum34 - 2;
                }
            }
            else
            {
                if (InNum % 2 == 0)
                {
                    rem1 = rem1 + cdst;
                    rem12 = rem12 + cdst;
                    rem34 = rem34 + cdst;

                    InNum = InNum - 1;
                    InNum12 = InNum12 - 1;
                    InNum34 = InNum34 - 1;
                }
            }




            // 일반 COIL Draw
            double tRem12 = 0, tRem34 = 0, tWdst, tWdst2;

            tRem12 = rem12 * 0.5;
            tRem34 = rem34 * 0.5;
            tWdst = wdst;
            tWdst2 = wdst;


            // Preview band over the full picked quad with zone index 0, used here only to measure
            // the coil length.
            PntLst = EX1_BAND_DRW_PNT(rm1, rm2, rm3, rm4, 0, rem12, trm1, trm2, trm3, uiapp, doc);

            List<Element> RstLst = new List<Element>();
            // The preview lines are drawn and their length summed in feet, converted to metres for
            // the zone dialog, and deleted again.
            dst_to = EX1_VRT_PL_DRW(PntLst, uiapp, doc, RstLst);
            dst_to = Unit.FeetToMM(dst_to) / 1000;

            Util.DeleteElement(doc, RstLst);

            // The zone dialog shows the preview length in metres and starts at one zone.
            FormCoilZone zoneForm = new FormCoilZone();
            zoneForm.CoilLength = dst_to;
            zoneForm.ZoneCount = 1;

            // Cancelling here removes the outline and returns false.
            if (zoneForm.ShowDialog() != DialogResult.OK)
            {
                Util.DeleteElement(doc, ElementList1);

                return false;
            }
            yn = zoneForm.ZoneCount;
            zoneTotal = yn;

            // Zero and one both mean a single band over the whole room; any other count goes to
            // the multi-zone branch.
            if (yn == 0 || yn == 1)
            {
                // 내방향 어웃 만들기
                if (Unit.FeetToMM(dst23) / 1000 > Unit.FeetToMM(xdst))
                {
                    // Side 2-3 in metres is compared with Unit.FeetToMM(xdst), which the message
                    // reports in metres. When it is larger, the outline is removed and
                    // Exceed_Excoil1 lays out the coil instead.
                    TaskDialog.Show("결과", "외기라인의 길이 " + Math.Round(Unit.FeetToMM(dst23) / 1000, 1) + "m가 " + Unit.FeetToMM(xdst) + "m를 초과하였습니다!!");
                    //외기 길이 확장
                    Util.DeleteElement(doc, ElementList1);

                    Exceed_Excoil1(rm1, rm2, rm3, rm4, uiapp, doc, coilDia, CoilType, CoilSysType, offset);
                }
                else
                {
                    // The out-air dialog starts at zero; a positive count makes the first turns of
                    // the band use half the pitch.
                    FormCoilOutAir2 frm = new FormCoilOutAir2();
                    frm.OutAirCoilCnt = 0;

                    // Cancelling this dialog removes the outline but still returns true.
                    if (frm.ShowDialog() != DialogResult.OK)
                    {
                        Util.DeleteElement(doc, ElementList1);

                        return true;
                    }

                    welNum = frm.OutAirCoilCnt;


                    // The outline is no longer needed past this point, whatever count was entered.
                    Util.DeleteElement(doc, ElementList1);

                    if (welNum >= 2)
                    {
                        // An odd out-air count is raised to the next even number, so 3 becomes 4.
                        if (welNum % 2 != 0)
                            welNum = welNum + 1;

                        // 개수 계산
                        InNum12 = Math.Floor((dst12 - (cdst * 0.5 * (welNum - 1)) + 0) / cdst);
                        InNum34 = Math.Floor((dst34 - (cdst * 0.5 * (welNum - 1)) + 0) / cdst);

                        if (dst12 > dst34)
                            InNum = InNum34;
                        else
                            InNum = InNum12;

                        // Unlike the first count, InNum must be even here, so an odd count loses
                        // one run on all three counters.
                        if (InNum % 2 != 0)
                        {
                            InNum = InNum - 1;
                            InNum12 = InNum12 - 1;
                            InNum34 = InNum34 - 1;
                        }

                        // Remainder after the held-back half pitches and whole runs; in the
                        // example 10 - (1.5 + 8) = 0.5.
                        rem12 = dst12 - ((cdst * 0.5 * (welNum - 1)) + (InNum12 * cdst));
                        rem34 = dst34 - ((cdst * 0.5 * (welNum - 1)) + (InNum34 * cdst));

                        //rem1중 긴값을 얻어옴
                        if (dst12 > dst34)
                            rem1 = rem34;
                        else
                            rem1 = rem12;

                        // A remainder under 2 × wdst is recounted with one more pitch held back.
                        // In the example floor((10 - 1 - 1.5) / 1) = 7 is made even to 6, so rem12
                        // = 10 - (1.5 + 6) = 2.5.
                        if (wdst * 2 > rem1)
                        {
                            // 개수 계산
                            InNum12 = Math.Floor((dst12 - (cdst) - (cdst * 0.5 * (welNum - 1))) / cdst);
                            InNum34 = Math.Floor((dst34 - (cdst) - (cdst * 0.5 * (welNum - 1))) / cdst);

                            if (dst12 > dst34)
                                InNum = InNum34;
                            else
                                InNum = InNum12;

                            if (InNum % 2 != 0)
                            {
                                InNum = InNum - 1;
                                InNum12 = InNum12 - 1;
                                InNum34 = InNum34 - 1;
                            }

                            rem12 = dst12 - ((cdst * 0.5 * (welNum - 1)) + (InNum12 * cdst));
                            rem34 = dst34 - ((cdst * 0.5 * (welNum - 1)) + (InNum34 * cdst));

                            //rem1중 긴값을 얻어옴
                            if (dst12 > dst34)
                                rem1 = rem34;
                            else
                                rem1 = rem12;
                        }
                    }
                    else if (!(welNum == 0 || welNum == 1))
                    {
                        // A count that is neither at least 2 nor exactly 0 or 1, such as a
                        // negative one, ends the command without drawing.
                        return true;
                    }

                    //WAL
                    rm1 = Util.Polar(rm1, rm1, rm2, rem1 * 0.5);
                    rm4 = Util.Polar(rm4, rm4, rm3, rem1 * 0.5);

                    // The band is recomputed from the moved corners. With welNum positive, this
                    // call halves ptch again before walking.
                    PntLst = EX1_BAND_DRW_PNT(rm1, rm2, rm3, rm4, 0, rem12, trm1, trm2, trm3, uiapp, doc);

                    // The band's own start point is dropped because EX1_BAND_PL_DRW puts a lead-in
                    // point on the wall through trm1 and trm4 in its place.
                    PntLst.RemoveAt(0);

                    //배열 순서 맞지 않아 Transaction 위치 변경
                    List<Element> ReturnLst = new List<Element>();
                    // Lifting, line drawing, pipe creation and line deletion share one
                    // transaction, which Revit rolls back if it is disposed without Commit.
                    using (Transaction t = new Transaction(doc))
                    {
                        t.Start("CreatePipe");

                        List<XYZ> Elevation = PtsElevation(PntLst, offset);
                        // A view without a level ends the command here; the open transaction is
                        // then disposed uncommitted.
                        if (Elevation == null) return false;
                        ReturnLst = EX1_BAND_PL_DRW(Elevation, yn, rm1, trm1, trm2, trm3, trm4, uiapp, doc, offset);

                        //pitch 끝단 지지대 생성됨 삭제처리
                        PntLst.RemoveAt(PntLst.Count() - 1);

                        // CreatePipe1 replaces the returned model lines with pipes joined by
                        // elbows and deletes the lines.
                        CreatePipe1(uidoc, doc, ReturnLst, coilDia, CoilType, CoilSysType);

                        t.Commit();
                    }
                }
            }
            else
            {
                // With several zones the outline goes first; the room is then split along side 1-2
                // and each zone gets its own band.
                Util.DeleteElement(doc, ElementList1);

                // Same inset of side 4-1 as in the single-zone branch, using rem1 from the first
                // count.
                rm1 = Util.Polar(rm1, rm1, rm2, rem1 * 0.5);
                rm4 = Util.Polar(rm4, rm4, rm3, rem1 * 0.5);

                // Runs per zone are room width ÷ zone count ÷ pitch, plus one, forced even. For a
                // 10 ft side, 2 zones and a 0.5 ft pitch, floor(10 / 2 / 0.5) + 1 = 11, which
                // drops to 10.
                double ycnt = Math.Floor(rm1.DistanceTo(rm2) / (yn) / ptch) + 1;

                if (ycnt % 2 == 1)
                    ycnt = ycnt - 1;

                XYZ zrm1, zrm4, prevRm3;

                // The first zone is the strip next to side 2-3. zrm1 and zrm4 lie ycnt pitches
                // from rm2 and rm3 for two zones, and one pitch fewer for three or more.
                if (zoneTotal == 2)
                {
                    zrm1 = Util.Polar(rm2, rm2, rm1, ptch * ycnt);
                    zrm4 = Util.Polar(rm3, rm3, rm4, ptch * ycnt);
                }
                else
                {
                    zrm1 = Util.Polar(rm2, rm2, rm1, ptch * (ycnt - 1));
                    zrm4 = Util.Polar(rm3, rm3, rm4, ptch * (ycnt - 1));
                }

                PntLst = EX1_BAND_DRW_PNT(zrm1, rm2, rm3, zrm4, 0, rem12, trm1, trm2, trm3, uiapp, doc);
                // An empty list means EX1_BAND_DRW_PNT found side 1-2 too short and has already
                // shown the message.
                if (PntLst.Count() == 0) return false;
                // Drops the band's own start point; EX1_BAND_PL_DRW supplies the wall lead-in
                // instead.
                PntLst.RemoveAt(0);

                List<XYZ> Elevation = PtsElevation(PntLst, offset);
                if (Elevation == null) return false;

                if (PntLst.Count() > 0)
                {
                    List<Element> ReturnLst = new List<Element>();

                    using (Transaction t = new Transaction(doc))
                    {
                        t.Start("CreatePipe");

                        // yn is at least 2 here, so EX1_BAND_PL_DRW takes its branch that projects
                        // both band ends onto the wall through trm1 and trm4.
                        ReturnLst = (EX1_BAND_PL_DRW(Elevation, yn, zrm1, trm1, trm2, trm3, trm4, uiapp, doc, offset));

                        CreatePipe1(uidoc, doc, ReturnLst, coilDia, CoilType, CoilSysType);

                        t.Commit();
                    }

                    //pitch 끝단 지지대 생성됨 삭제처리
                    Elevation.RemoveAt(Elevation.Count() - 1);

                    // One zone is done. yn now counts the zones still to draw and doubles as the
                    // next zone's index.
                    yn = yn - 1;

                    // EX1_BAND_PL_DRW extended Elevation and its wall tail was just removed, so
                    // reversing and reading the first two entries gives the last and
                    // second-to-last path points. The second Reverse restores the order.
                    Elevation.Reverse();
                    XYZ bpnt1 = Elevation.ElementAt(0), bpnt2 = Elevation.ElementAt(1);
                    Elevation.Reverse();

                    int yCnt = 1;

                    //붙어있는 스트레이너 처리
                    while (yn > 0)
                    {
                        // The next zone starts where this band ended: rm2 becomes the last path
                        // point, and rm3 the point where the line through the last two path points
                        // meets side 3-4.
                        rm2 = bpnt1;
                        prevRm3 = rm3;
                        rm3 = GetIntersectionPoint(bpnt1, bpnt2, rm3, rm4);

                        // GetIntersectionPoint returns null when the line through the band's last
                        // two points is parallel to side 3-4, so there is no intersection.
                        if (rm3 == null)
                        {
                            PntLst.Reverse();
                            bpnt1 = PntLst.First();
                            bpnt2 = PntLst.ElementAt(1);
                            PntLst.Reverse();

                            rm2 = bpnt1;

                            // When the first intersection comes back null, the last two points of
                            // PntLst are used instead, against the previous rm3.
                            rm3 = GetIntersectionPoint(bpnt1, bpnt2, prevRm3, rm4);
                        }

                        // The last zone runs out to side 4-1. zrm1 lies on line rm1–rm4 where a
                        // line from the new rm2 in the trm1→trm2 direction crosses it, and zrm4 is
                        // rm4 itself.
                        if (yn == 1)
                        {
                            zrm1 = GetIntersectionPoint(rm1, rm4, rm2, Util.Polar(rm2, trm1, trm2, ptch));
                            zrm4 = rm4;
                        }
                        else
                        {
                            // Middle zones are sized with the same ycnt rule as the first zone,
                            // measured from the new rm2 against vec12 and from the new rm3 toward
                            // rm4.
                            if (zoneTotal == 2)
                            {
                                zrm1 = Util.Polar(rm2, Util.RotateVector(vec12, Math.PI),
                                                         (ptch) * (ycnt));

                                zrm4 = Util.Polar(rm3, rm3, rm4,
                                                         (ptch) * (ycnt));
                            }
                            else
                            {
                                zrm1 = Util.Polar(rm2, Util.RotateVector(vec12, Math.PI),
                                                         (ptch) * (ycnt + 1));

                                zrm4 = Util.Polar(rm3, rm3, rm4,
                                                         (ptch) * (ycnt + 1));
                            }
                        }
                        PntLst.Clear();

                        //pitch 끝단 지지대 생성됨 삭제처리
                        Elevation.Clear();

                        // With wyn = yn above 0, EX1_BAND_DRW_PNT starts one OrgPtch in from the
                        // walls instead of wdst and half of rem12.
                        PntLst = EX1_BAND_DRW_PNT(zrm1, rm2, rm3, zrm4, yn, rem12, trm1, trm2, trm3, uiapp, doc);
                        if (PntLst == null) return false;
                        PntLst.RemoveAt(0);

                        Elevation = PtsElevation(PntLst, offset);

                        if (Elevation == null) return false;
                        // A band with no points draws nothing, and bpnt1 and bpnt2 keep their
                        // previous values for the next zone.
                        if (PntLst.Count() > 0)
                        {
                            ReturnLst.Clear();

                            using (Transaction t = new Transaction(doc))
                            {
                                t.Start("CreatePipe");

                                ReturnLst = EX1_BAND_PL_DRW(Elevation, yn, zrm1, trm1, trm2, trm3, trm4, uiapp, doc, offset);
                                CreatePipe1(uidoc, doc, ReturnLst, coilDia, CoilType, CoilSysType);

                                t.Commit();
                            }

                            //pitch 끝단 지지대 생성됨 삭제처리
                            Elevation.RemoveAt(Elevation.Count() - 1);

                            // Takes the new band's last two path points the same way, as the start
                            // line for the following zone.
                            Elevation.Reverse();
                            bpnt1 = Elevation.First();
                            bpnt2 = Elevation.ElementAt(1);
                            Elevation.Reverse();
                        }
                        // The loop ends once yn reaches zero; yCnt only counts passes.
                        yn--;
                        yCnt++;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Adds wall lead-in and lead-out points to a lifted band path, draws model lines along it
        /// and returns them for CreatePipe1; it must run inside an open transaction. It changes APP
        /// itself: pt4 is appended, and pt3 is prepended in the first branch and, in the last-zone
        /// branch, when OrgPtList is empty. DrawOutCoil relies on this when it trims Elevation
        /// afterwards.
        /// </summary>
        public List<Element> EX1_BAND_PL_DRW(List<XYZ> APP, int zonesLeft, XYZ PRM1,
                                 XYZ trm1, XYZ trm2, XYZ trm3, XYZ trm4,
                                 UIApplication uiapp, Document doc, double offset)
        {
            // The two new end points get this level's elevation plus offset, the same height
            // PtsElevation gives the band points.
            Level lvl = doc.ActiveView.GenLevel;

            XYZ pt1, pt2, pt3, pt4;


            double dst = 0.0, dstUnd = 0.0;

            List<Element> return_ele = new List<Element>();

            // With zonesLeft not equal to 1, lead-in and lead-out points are projected onto wall 1-4 at
            // both ends of the band, so both pipe ends reach that wall.
            if (zonesLeft != 1)
            {
                pt1 = APP.First();
                pt2 = APP.Last();


                // Each band end is carried to the line trm1–trm4 along the trm2→trm1 direction, so
                // both pipe ends meet that wall running parallel to side 1-2.
                pt3 = GetIntersectionPoint(trm1, trm4, pt1, Util.Polar(pt1, trm2, trm1, cdst));
                pt4 = GetIntersectionPoint(trm1, trm4, pt2, Util.Polar(pt2, trm2, trm1, cdst));


                pt3 = new XYZ(pt3.X, pt3.Y, lvl.Elevation + offset);
                pt4 = new XYZ(pt4.X, pt4.Y, lvl.Elevation + offset);


                // Appending pt4, then reversing, appending pt3 and reversing again, leaves pt3
                // first and pt4 last in the same list object.
                APP.Add(pt4);
                APP.Reverse();
                APP.Add(pt3);
                APP.Reverse();


                Autodesk.Revit.DB.View activeView = doc.ActiveView;

                // One model line per consecutive pair, in path order, which is the order
                // CreatePipe1 needs to pair pipes for elbows; dst only sums their lengths.
                for (int i = 0; i < APP.Count() - 1; i++)
                {
                    ModelCurve MdCur = Util.NewModelLine(uiapp, activeView.SketchPlane.GetPlane(), APP[i], APP[i + 1]);

                    dstUnd = APP[i].DistanceTo(APP[i + 1]);
                    dst = dst + dstUnd;


                    return_ele.Add(MdCur);
                }
            }
            else // 한줄일 경우엔 파이프 두줄 코일일 경우
            {
                // Taken when zonesLeft is 1: the last zone of a multi-zone layout, or a single
                // band whose zone count was entered as 1.
                pt1 = APP.ElementAt(0);
                pt2 = APP.Last();

                pt3 = GetIntersectionPoint(trm1, trm4, pt1, Util.Polar(pt1, trm2, trm1, cdst));
                pt4 = GetIntersectionPoint(trm1, trm4, pt2, Util.Polar(pt2, trm2, trm1, cdst));


                pt3 = new XYZ(pt3.X, pt3.Y, lvl.Elevation + offset);
                pt4 = new XYZ(pt4.X, pt4.Y, lvl.Elevation + offset);


                APP.Add(pt4);

                //BGN pt3이 외벽에 가까워 짐 
                //YN = 0일 경우 라인 추가되지 않게 꺼냄
                if (OrgPtList.Count() > 0)
                {
                    OrgPtList.Reverse();
                    OrgPtList.Add(pt3);
                    OrgPtList.Reverse();
                }
                else
                {
                    APP.Reverse();
                    APP.Add(pt3);
                    APP.Reverse();
                }

                //END
                Autodesk.Revit.DB.View activeView = doc.ActiveView;

                for (int i = 0; i < APP.Count() - 1; i++)
                {
                    ModelCurve MdCur = Util.NewModelLine(uiapp, activeView.SketchPlane.GetPlane(), APP[i], APP[i + 1]);

                    dstUnd = APP[i].DistanceTo(APP[i + 1]);
                    dst = dst + dstUnd;


                    return_ele.Add(MdCur);
                }


                //BGN pt3이 외벽에 가까워 짐 
                //YN = 0일 경우 라인 추가되지 않게 꺼냄
                if (OrgPtList.Count() > 0)
                {
                    for (int i = 0; i < APP.Count() - 1; i++)
                    {
                        ModelCurve MdCur = Util.NewModelLine(uiapp, activeView.SketchPlane.GetPlane(), APP[i], APP[i + 1]);

                        dstUnd = APP[i].DistanceTo(APP[i + 1]);
                        dst = dst + dstUnd;


                        return_ele.Add(MdCur);
                    }

                    Util.DeleteElement(doc, return_ele);
                }
                //END
            }

            // The lines come back in path order.
            return return_ele;
        }

        /// <summary>
        /// Walks a second serpentine in the quad drm1..drm4, which Exceed_Excoil1 fills from
        /// orgRm1..orgRm4. Runs cross to the far side with CRS_DST_PNT, and EX1_NEA_POINT turns
        /// each step toward Pt12. The returned points start with a projection onto line trm1–trm4.
        /// </summary>
        public List<XYZ> Excd_BAND_DRW_PNT2(XYZ drm1, XYZ drm2, XYZ drm3, XYZ drm4, int wyn, double rem12, XYZ trm1, XYZ trm2, XYZ trm3, XYZ trm4, UIApplication uiapp, Document doc)
        {
            double dst12, dst23, dst34, dst41;
            double len12, len23, len34;

            double dst_NEW = 0;

            XYZ v12, v23, v34, v41;
            XYZ v21, v43, v14;

            XYZ Pt12, Pt23, Pt34, Pt41;

            XYZ Pt1234, Pt12341, curPt;

            XYZ nRes;

            List<XYZ> Ptsset = new List<XYZ>();

            if ((drm1.DistanceTo(drm2) < cdst * 2.5))
            {
                TaskDialog.Show("오류", "지정된 방의 크기가 작아서 작도할 수 없습니다.");
            }

            // All four running widths start at the length of side 1-2, so the first comparisons in
            // the loop see the full width.
            dst12 = drm1.DistanceTo(drm2);
            dst23 = dst12;
            dst34 = dst12;
            dst41 = dst12;

            v12 = (drm2 - drm1).Normalize();
            v21 = (drm1 - drm2).Normalize();
            v23 = (drm3 - drm2).Normalize();
            vec32 = (drm2 - drm3).Normalize();
            v34 = (drm4 - drm3).Normalize();
            v43 = (drm3 - drm4).Normalize();
            v41 = (drm1 - drm4).Normalize();

            v14 = (drm4 - drm1).Normalize();


            len12 = drm1.DistanceTo(drm2);
            len23 = drm2.DistanceTo(drm3);
            len34 = drm3.DistanceTo(drm4);

            //Walker

            //1234
            Pt12 = Util.Polar(drm1, drm1, drm4, OrgPtch);

            Pt23 = CRS_DST_PNT(drm2, drm3, Pt12, v21, OrgPtch, uiapp, doc);
            Pt34 = CRS_DST_PNT(drm3, drm4, Pt23, vec32, OrgPtch, uiapp, doc);
            Pt41 = EX1_NEA_POINT(Pt12, Pt23, Pt34, OrgPtch, uiapp, doc);

            Pt1234 = CRS_DST_PNT(drm1, drm2, Pt41, v23, OrgPtch * 2, uiapp, doc);
            Pt12341 = EX1_NEA_POINT(Pt12, Pt41, Pt1234, OrgPtch, uiapp, doc);

            nRes = GetIntersectionPoint(drm1, drm4, Pt1234, Pt12341);

            curPt = Pt12341;

            XYZ pp1, pp2;

            // pp1 is one pitch along v12 from Pt12, and pp2 is where the line from pp1 in the
            // drm1→drm4 direction meets line trm1–trm4, so the path starts on that wall.
            pp1 = Util.Polar(Pt12, v12, OrgPtch);

            pp2 = GetIntersectionPoint(trm1, trm4, pp1, Util.Polar(pp1, drm1, drm4, cdst));

            // Path order is wall point pp2, pp1, then the first lap Pt23, Pt34, Pt41, Pt1234.
            Ptsset.Add(pp2);
            Ptsset.Add(pp1);
            Ptsset.Add(Pt23);
            Ptsset.Add(Pt34);
            Ptsset.Add(Pt41);
            Ptsset.Add(Pt1234);

            bool wideEnough = true;
            bool keepLooping = true;

            // cnt starts at 4, so the first pass adds Pt12341 and takes the step-0 branch. The
            // branches then repeat in the order 1, 2, 3, 0.
            double cnt = 4;

            // The loop leaves only from the step-1 branch after wideEnough has been cleared, and wideEnough
            // is only cleared when a span goes below three pitches. If spans never shrink, the
            // loop does not end.
            while (keepLooping)
            {

                if (cnt == 4)
                {
                    Ptsset.Add(Pt12341);
                }
                // Step 1 turns one pitch at the current point toward Pt12, then measures the
                // distance to line drm1–drm4 along drm3→drm4.
                if ((cnt % 4) == 1)
                {
                    curPt = EX1_NEA_POINT(Pt12, Pt12341, curPt, OrgPtch, uiapp, doc);
                    nRes = GetIntersectionPoint(drm1, drm4, curPt, Util.Polar(curPt, drm3, drm4, (OrgPtch)));

                    dst12 = curPt.DistanceTo(nRes);
                    if (!wideEnough)
                        keepLooping = false;
                }
                else if ((cnt % 4) == 2)
                {
                    // Step 2 remembers the last turn point and runs across to side 1-2, stopping
                    // two pitches past it along v23.
                    Pt12341 = curPt;
                    curPt = CRS_DST_PNT(drm1, drm2, curPt, v23,
                                           OrgPtch * 2, uiapp, doc);

                    dst23 = curPt.DistanceTo(nRes);
                }
                else if ((cnt % 4) == 3)
                {
                    // Step 3 turns at the working pitch while welNum is positive and at the full
                    // pitch otherwise, measured along drm2→drm1.
                    if (welNum > 0)
                        curPt = EX1_NEA_POINT(Pt12, Pt12341, curPt, ptch, uiapp, doc);
                    else
                        curPt = EX1_NEA_POINT(Pt12, Pt12341, curPt, OrgPtch, uiapp, doc);

                    nRes = GetIntersectionPoint(drm1, drm4, curPt, Util.Polar(curPt, drm2, drm1, (OrgPtch)));

                    Pt12341 = Ptsset.Last();

                    dst41 = curPt.DistanceTo(nRes);
                }
                else if ((cnt % 4) == 0)
                {
                    // Step 0 runs across to side 3-4 and stops one pitch past it along vec32.
                    curPt = CRS_DST_PNT(drm3, drm4, curPt, vec32,
                                           OrgPtch, uiapp, doc);

                    nRes = GetIntersectionPoint(drm1, drm4, curPt, Util.Polar(curPt, drm3, drm4, (OrgPtch)));

                    Pt12341 = Ptsset.Last();

                    dst41 = curPt.DistanceTo(nRes);
                }

                Ptsset.Add(curPt);

                if ((cnt % 4) == 0)
                    dst_NEW = dst41;
                else if ((cnt % 4) == 1)
                    dst_NEW = dst12;
                else if ((cnt % 4) == 2)
                    dst_NEW = dst23;
                else if ((cnt % 4) == 3)
                    dst_NEW = dst34;


                // wideEnough clears when the latest distance is under three pitches; with a 0.5 ft
                // pitch that is any value below 1.5 ft.
                if ((dst_NEW == dst12) || (dst_NEW < OrgPtch * 3))
                {
                    if ((dst_NEW < OrgPtch * 3))
                    {
                        wideEnough = false;
                    }
                }
                if ((dst_NEW == dst23) || (dst_NEW < OrgPtch * 3))
                {
                    if ((dst_NEW < OrgPtch * 3))
                    {
                        wideEnough = false;
                    }
                }

                cnt = cnt + 1;
            }
            return Ptsset;
        }

        /// <summary>
        /// Walks the serpentine for the reduced quad built by Exceed_Excoil1. The result starts
        /// with three lead-in points tied to the original walls trm1..trm4. The walker also stores
        /// orgRm1..orgRm4 for the second path. The loop ends on a step-1 turn once less than about
        /// three pitches remain before line drm1–drm4, and that last turn is removed before
        /// returning.
        /// </summary>
        public List<XYZ> Excd_BAND_DRW_PNT(XYZ drm1, XYZ drm2, XYZ drm3, XYZ drm4, int wyn, double rem12, XYZ trm1, XYZ trm2, XYZ trm3, XYZ trm4, UIApplication uiapp, Document doc)
        {
            double dst12, dst23, dst34, dst41;
            double len12, len23, len34;

            double dst_NEW = 0;

            XYZ v12 = null;
            XYZ v23 = null;
            XYZ v34 = null;
            XYZ v41 = null;
            XYZ v32 = null;
            XYZ v43 = null;
            XYZ v14 = null;

            XYZ Pt12, Pt23, Pt34, Pt41;

            XYZ Pt1234, Pt12341, curPt;

            XYZ nRes;

            List<XYZ> Ptsset = new List<XYZ>();

            if ((drm1.DistanceTo(drm2) < cdst * 1.5))
            {
                TaskDialog.Show("오류", "지정된 방의 크기가 작아서 작도할 수 없습니다.");
            }

            dst12 = drm1.DistanceTo(drm2);
            dst23 = dst12;
            dst34 = dst12;
            dst41 = dst12;

            v12 = (drm2 - drm1).Normalize();
            vec21 = (drm1 - drm2).Normalize();
            v23 = (drm3 - drm2).Normalize();
            v32 = (drm2 - drm3).Normalize();
            v34 = (drm4 - drm3).Normalize();
            v43 = (drm3 - drm4).Normalize();
            v41 = (drm1 - drm4).Normalize();

            v14 = (drm4 - drm1).Normalize();


            len12 = drm1.DistanceTo(drm2);
            len23 = drm2.DistanceTo(drm3);
            len34 = drm3.DistanceTo(drm4);

            //Walker

            //123-4-21
            Pt12 = Util.Polar(drm1, v12, (rem12 * 0.5) + OrgPtch);

            // Pt12 lies half the remainder plus one pitch along v12 from drm1. Pt23 is where side
            // 2-3 meets the line from Pt12 in the drm1→drm2 direction.
            Pt23 = GetIntersectionPoint(drm2, drm3, Pt12, Util.Polar(Pt12, drm1, drm2, cdst));

            Pt34 = CRS_DST_PNT(drm3, drm4, Pt23, v32, wdst, uiapp, doc);
            Pt41 = EX1_NEA_POINT(Pt12, Pt23, Pt34, OrgPtch, uiapp, doc);

            Pt1234 = CRS_DST_PNT(drm1, drm2, Pt41, v23, OrgPtch, uiapp, doc);
            Pt12341 = EX1_NEA_POINT(Pt12, Pt41, Pt1234, OrgPtch, uiapp, doc);

            nRes = GetIntersectionPoint(drm1, drm4, Pt1234, Pt12341);

            dst_NEW = Pt1234.DistanceTo(nRes);

            curPt = Pt12341;


            //Pitch given pt
            XYZ pp1, pp2, pp3;
            // Lead-in: pp3 is carried across side trm2–trm3 from Pt12, pp2 across side trm1–trm2
            // from pp3, and pp1 onto line drm3–drm4 from pp2. They are added in reverse, so the
            // path runs pp1, pp2, pp3, Pt12.
            pp3 = CRS_DST_PNT(trm2, trm3, Pt12, v14, OrgPtch + wdst, uiapp, doc);

            pp2 = CRS_DST_PNT(trm1, trm2, pp3, (trm3 - trm2).Normalize(), OrgPtch + (rem12 * 0.5), uiapp, doc);

            pp1 = GetIntersectionPoint(drm3, drm4, pp2, Util.Polar(pp2, drm2, drm3, cdst));


            Ptsset.Add(pp1);
            Ptsset.Add(pp2);
            Ptsset.Add(pp3);
            //
            Ptsset.Add(Pt12);
            Ptsset.Add(Pt23);
            Ptsset.Add(Pt34);
            Ptsset.Add(Pt41);
            Ptsset.Add(Pt1234);


            bool wideEnough = true;
            bool keepLooping = true;

            int cnt = 4;

            // orgRm1..orgRm3 are pp2, pp3 and Pt12. orgRm4 is where the line from Pt12 in the
            // drm1→drm2 direction meets line pp2–pp1.
            orgRm1 = pp2;
            orgRm2 = pp3;
            orgRm3 = Pt12;
            orgRm4 = GetIntersectionPoint(pp2, pp1, Pt12, Util.Polar(Pt12, drm1, drm2, cdst));

            // Same four-step cycle as Excd_BAND_DRW_PNT2, except that runs to side 1-2 stop one
            // pitch past it, runs to side 3-4 stop wdst past it, and step 1 is where the loop can
            // end.
            while (keepLooping)
            {
                //첫 윈도우가 Clip으로 발생되는 현상 수정
                if (cnt == 4)
                    Ptsset.Add(Pt12341);

                if ((cnt % 4) == 1)
                {
                    curPt = EX1_NEA_POINT(Pt12, Pt12341, curPt, OrgPtch, uiapp, doc);
                    nRes = GetIntersectionPoint(drm1, drm4, curPt, Util.Polar(curPt, drm3, drm4, (OrgPtch)));

                    dst12 = curPt.DistanceTo(nRes);
                    if (!wideEnough)
                        keepLooping = false;
                }
                else if ((cnt % 4) == 2)
                {
                    Pt12341 = curPt;

                    curPt = CRS_DST_PNT(drm1, drm2, curPt, v23, OrgPtch, uiapp, doc);

                    nRes = GetIntersectionPoint(drm1, drm4, curPt, Util.Polar(curPt, drm2, drm1, OrgPtch));

                    dst23 = curPt.DistanceTo(nRes);
                }
                else if ((cnt % 4) == 3)
                {
                    curPt = EX1_NEA_POINT(Pt12, Pt12341, curPt, OrgPtch, uiapp, doc);
                    nRes = GetIntersectionPoint(drm1, drm4, curPt, Util.Polar(curPt, drm2, drm1, (OrgPtch)));

                    dst34 = curPt.DistanceTo(nRes);
                }
                else if ((cnt % 4) == 0)
                {
                    curPt = CRS_DST_PNT(drm3, drm4, curPt, v32, wdst, uiapp, doc);
                    nRes = GetIntersectionPoint(drm1, drm4, curPt, Util.Polar(curPt, drm3, drm4, (OrgPtch)));

                    dst41 = curPt.DistanceTo(nRes);
                    Pt12341 = Ptsset.Last();
                }

                Ptsset.Add(curPt);

                if ((cnt % 4) == 0)
                    dst_NEW = dst41;
                else if ((cnt % 4) == 1)
                    dst_NEW = dst12;
                else if ((cnt % 4) == 2)
                    dst_NEW = dst23;
                else if ((cnt % 4) == 3)
                    dst_NEW = dst34;

                // dsChk is the gap in millimetres between the latest distance and three pitches; a
                // gap under 0.01 mm counts as having reached the limit.
                double dsChk = Unit.FeetToMM(Math.Abs(dst_NEW - OrgPtch * 3));

                if ((dst_NEW == dst12) || (dst_NEW < OrgPtch * 3))
                {
                    if ((dst_NEW < OrgPtch * 3) || dsChk < 0.01)
                    {
                        wideEnough = false;
                    }
                }
                if ((dst_NEW == dst23) || (dst_NEW < OrgPtch * 3))
                {
                    if ((dst_NEW < OrgPtch * 3) || dsChk < 0.01)
                    {
                        wideEnough = false;
                    }
                }


                cnt = cnt + 1;
            }

            // Removes the step-1 turn that ended the loop.
            Ptsset.RemoveAt(Ptsset.Count() - 1);

            return Ptsset;

        }

        /// <summary>
        /// Lays out the coil when side 2-3 is over the limit. It builds a smaller quad from a point
        /// on side 3-4 to side 4-1, walks it with Excd_BAND_DRW_PNT and closes that path around the
        /// original walls. It then walks a second path in the orgRm quad with Excd_BAND_DRW_PNT2.
        /// Each path is lifted, drawn and piped in its own transaction; cdst, wdst and uidoc must
        /// already be set by DrawOutCoil.
        /// </summary>
        public void Exceed_Excoil1(XYZ rm1, XYZ rm2, XYZ rm3, XYZ rm4, UIApplication uiapp, Document doc, double coilDia,
                                  PipeType CoilType, PipingSystemType CoilSysType, double offset)
        {
            XYZ nrm1 = null;
            XYZ nrm2 = null;
            XYZ nrm3 = null;
            XYZ nrm4 = null;

            XYZ Pt0 = null;
            XYZ Pt01 = null;
            XYZ Pt02 = null;
            XYZ Pt03 = null;
            XYZ Pt04 = null;

            List<XYZ> ptset = new List<XYZ>();

            nrm1 = rm1;
            nrm2 = rm2;
            nrm3 = rm3;
            nrm4 = rm4;


            // rm1 is 60 % of the way from nrm3 to nrm4: on a 10 m side 3-4 that is 6 m from nrm3
            // and 4 m from nrm4. rm2 is where the line from rm1 in the nrm3→nrm2 direction meets
            // side 1-2, so the new quad is the strip next to side 4-1.
            rm1 = Util.Polar(nrm3, nrm3, nrm4, nrm3.DistanceTo(nrm4) * 0.6);

            rm2 = GetIntersectionPoint(nrm1, nrm2, rm1, Util.Polar(rm1, nrm3, nrm2, cdst));
            // The new corner order is rm1 on side 3-4, rm2 on side 1-2, then nrm1 and nrm4.
            rm3 = nrm1;
            rm4 = nrm4;


            double dst12, dst23, dst34, dst41;

            dst12 = rm1.DistanceTo(rm2);
            XYZ v12 = (rm2 - rm1).Normalize();
            dst23 = rm2.DistanceTo(rm3);
            XYZ v23 = (rm3 - rm2).Normalize();

            dst34 = rm3.DistanceTo(rm4);
            XYZ v34 = (rm4 - rm3).Normalize();
            dst41 = rm4.DistanceTo(rm1);
            XYZ v41 = (rm1 - rm4).Normalize();

            double rem13, rem24, remUnd;

            rem13 = dst12 % cdst;
            // Same remainder rule as DrawOutCoil: remUnd is the remainder of the shorter of sides
            // 1-2 and 3-4 of the new quad.
            rem24 = dst34 % cdst;


            //rem1중 긴값을 얻어옴
            if (dst12 > dst34)
                remUnd = rem24;
            else
                remUnd = rem13;


            //외기 끝 지점의 Coil 개수
            double InNum13, InNum24, in_Num;

            // 개수 계산
            InNum13 = Math.Floor((Unit.FeetToMM(dst12 - remUnd)) / (Unit.FeetToMM(cdst)));
            // Counts are worked out in millimetres here. The even-to-odd step and the 2 × wdst
            // reserve follow, as in DrawOutCoil.
            InNum24 = Math.Floor((Unit.FeetToMM(dst34 - remUnd)) / (Unit.FeetToMM(cdst)));

            if (dst12 > dst34)
                in_Num = InNum24;
            else
                in_Num = InNum13;

            if (in_Num % 2 == 0)
            {
                in_Num = in_Num - 1;
                InNum13 = InNum13 - 1;
                InNum24 = InNum24 - 1;

                remUnd = remUnd + cdst;
                rem13 = rem13 + cdst;
                rem24 = rem24 + cdst;

            }


            if (wdst * 2 > remUnd)
            {
                if (in_Num % 2 == 0)
                {
                    remUnd = remUnd + cdst;
                    rem13 = rem13 + cdst;
                    rem24 = rem24 + cdst;

                    in_Num = in_Num - 1;
                    InNum13 = InNum13 - 1;
                    InNum24 = InNum24 - 1;
                }
                else
                {
                    remUnd = remUnd + cdst * 2;
                    rem13 = rem13 + cdst * 2;
                    rem24 = rem24 + cdst * 2;

                    in_Num = in_Num - 2;
                    InNum13 = InNum13 - 2;
                    InNum24 = InNum24 - 2;
                }
                if (in_Num % 2 == 0)
                {
                    remUnd = remUnd + cdst;
                    rem13 = rem13 + cdst;
                    rem24 = rem24 + cdst;

                    in_Num = in_Num - 1;
                    InNum13 = InNum13 - 1;
                    InNum24 = InNum24 - 1;
                }
            }

            // rm2 moves toward rm1 by half the remainder plus four pitches, and rm3 is retaken on
            // line nrm1–nrm4 from the moved rm2 along nrm2→nrm1, so the walked quad is narrower
            // than the strip.
            rm2 = Util.Polar(rm2, rm2, rm1, remUnd * 0.5 + cdst * 4);

            rm3 = GetIntersectionPoint(nrm1, rm4, rm2, Util.Polar(rm2, nrm2, nrm1, cdst));



            double dstr12 = rem13 * 0.5,
                 dstr23 = rem13 * 0.5,
                 dstr34 = wdst,
                 dstr41 = wdst;

            double dsts12 = rem24 * 0.5,
                 dsts23 = rem24 * 0.5,
                 dsts34 = wdst,
                 dsts41 = wdst;

            // Zone index 0 here; rem13 sets the lead-in and start offsets, and nrm1..nrm4 serve as
            // the outer walls.
            ptset = Excd_BAND_DRW_PNT(rm1, rm2, rm3, rm4, 0, rem13, nrm1, nrm2, nrm3, nrm4, uiapp, doc);

            // From the band's last point, four more points take the path across side 3-4, then
            // side 2-3, then side 1-2 of the picked room, stepping rem13/2, wdst and rem13/2 past
            // each. It ends on line nrm1–nrm4.
            Pt0 = ptset.Last();
            Pt01 = CRS_DST_PNT(nrm3, nrm4, Pt0, (nrm1 - rm4).Normalize(), rem13 * 0.5, uiapp, doc);

            ptset.Add(Pt01);
            Pt02 = CRS_DST_PNT(nrm2, nrm3, Pt01, (nrm4 - nrm3).Normalize(), wdst, uiapp, doc);
            ptset.Add(Pt02);
            Pt03 = CRS_DST_PNT(nrm1, nrm2, Pt02, (nrm3 - nrm2).Normalize(), rem13 * 0.5, uiapp, doc);
            ptset.Add(Pt03);
            Pt04 = GetIntersectionPoint(nrm1, rm4, Pt03, Util.Polar(Pt03, rm2, rm3, cdst));
            ptset.Add(Pt04);


            // Null means the active view has no level; the method then stops without drawing.
            List<XYZ> Elevation = PtsElevation(ptset, offset);
            if (Elevation == null) return;

            List<Element> ReturnLst = new List<Element>();

            // Lines for consecutive points are drawn and piped in one transaction, so CreatePipe1
            // receives them in path order.
            using (Transaction t = new Transaction(doc))
            {
                t.Start("Start");

                Autodesk.Revit.DB.View activeView = doc.ActiveView;

                for (int i = 0; i < Elevation.Count() - 1; i++)
                {
                    ModelCurve MdCur = Util.NewModelLine(uiapp, activeView.SketchPlane.GetPlane(), Elevation.ElementAt(i), Elevation.ElementAt(i + 1));

                    ReturnLst.Add(MdCur);
                }



                CreatePipe1(uidoc, doc, ReturnLst, coilDia, CoilType, CoilSysType);
                t.Commit();
            }


            ptset.Clear();
            // This call depends on orgRm1..orgRm4 left by the Excd_BAND_DRW_PNT call above.
            ptset = Excd_BAND_DRW_PNT2(orgRm1, orgRm2, orgRm3, orgRm4, 0, rem13, nrm1, nrm2, nrm3, nrm4, uiapp, doc);

            // The last two walker points are dropped, and the new tail is carried onto line
            // nrm1–nrm4 along nrm2→nrm1, so this path also ends on side 4-1.
            ptset.RemoveAt(ptset.Count() - 1);
            ptset.RemoveAt(ptset.Count() - 1);
            Pt0 = ptset.Last();

            Pt01 = GetIntersectionPoint(nrm1, rm4, Pt0, Util.Polar(Pt0, nrm2, nrm1, cdst));
            ptset.Add(Pt01);


            Elevation.Clear();
            Elevation = PtsElevation(ptset, offset);
            if (Elevation == null) return;

            ReturnLst.Clear();
            using (Transaction t = new Transaction(doc))
            {
                t.Start("Start");

                Autodesk.Revit.DB.View activeView = doc.ActiveView;

                for (int i = 0; i < Elevation.Count() - 1; i++)
                {
                    ModelCurve MdCur = Util.NewModelLine(uiapp, activeView.SketchPlane.GetPlane(), Elevation.ElementAt(i), Elevation.ElementAt(i + 1));

                    ReturnLst.Add(MdCur);
                }

                CreatePipe1(uidoc, doc, ReturnLst, coilDia, CoilType, CoilSysType);

                t.Commit();
            }

        }

        /// <summary>
        /// Draws model lines through APP in its own transaction and adds them to lst_elements so
        /// the caller can delete them. It returns their summed length in feet; fewer than two
        /// points draw nothing and return 0. DrawOutCoil uses it to measure the preview coil.
        /// </summary>
        public double EX1_VRT_PL_DRW(List<XYZ> APP, UIApplication uiapp, Document doc, List<Element> lst_elements)
        {
            Autodesk.Revit.DB.View activeView = doc.ActiveView;

            double dst = 0.0, dstUnd = 0.0;

            using (Transaction t = new Transaction(doc))
            {
                t.Start("Start");

                for (int i = 0; i < APP.Count() - 1; i++)
                {
                    Element MdCur = Util.NewModelLine(uiapp, activeView.SketchPlane.GetPlane(), APP[i], APP[i + 1]);

                    dstUnd = APP[i].DistanceTo(APP[i + 1]);
                    dst = dst + dstUnd;

                    lst_elements.Add(MdCur);
                }
                t.Commit();
            }

            return dst;
        }

        /// <summary>
        /// Computes one zone's serpentine path. A start lap is followed by repeated cycles of run
        /// to side 3-4, turn, run to side 1-2, turn, until less than about three pitches remain
        /// before line rm1–rm4. A final four-point lap is then kept or cut by length tests. It
        /// returns an empty list when side 1-2 is too short and null from the zone-3-and-up check,
        /// and it changes ptch, vec34 and vec43.
        /// </summary>
        public List<XYZ> EX1_BAND_DRW_PNT(XYZ rm1, XYZ rm2, XYZ rm3, XYZ rm4, int wyn, double rem12,
                      XYZ trm1, XYZ trm2, XYZ trm3,
                      UIApplication uiapp, Document doc)
        {
            double dst12, dst23, dst34, dst41;
            double len12, len23, len34;
            XYZ v12, v23, v41;
            XYZ v21, v32, v14;

            XYZ Pt12, Pt23, Pt34, Pt41;

            XYZ Pt1234, Pt12341, curPt;
            XYZ lastPt1, lastPt2, lastPt3, lastPt4;
            XYZ crsPt;

            double dst_NEW;

            XYZ nRes;

            List<XYZ> Ptsset = new List<XYZ>();

            //2024/08/20 wPitch 미적용 추가

            if (welNum > 0)
                ptch = ptch * 0.5;

            // ptch was just halved if welNum is positive. Because ptch is a field, each further
            // call with welNum positive halves the current value again until the reset below
            // restores OrgPtch.
            dst12 = rm1.DistanceTo(rm2);
            dst23 = rm1.DistanceTo(rm2);
            dst34 = rm1.DistanceTo(rm2);
            dst41 = rm1.DistanceTo(rm2);

            // Side 1-2 must be longer than 1.5 pitches. With a 1 ft pitch, a 1.4 ft side shows the
            // message and returns an empty list.
            if (dst12 > (cdst * 1.5))
            {
                v12 = (rm2 - rm1).Normalize();
                v21 = (rm1 - rm2).Normalize();
                v23 = (rm3 - rm2).Normalize();
                v32 = (rm2 - rm3).Normalize();
                vec34 = (rm4 - rm3).Normalize();
                vec43 = (rm3 - rm4).Normalize();
                v41 = (rm1 - rm4).Normalize();
                v14 = (rm4 - rm1).Normalize();


                len12 = rm1.DistanceTo(rm2);
                len23 = rm2.DistanceTo(rm3);
                len34 = rm3.DistanceTo(rm4);

                #region //좌표계산
                //Walker

                //123-4-21

                if (wyn == 0)
                {
                    // Zone 0 starts wdst from rm1 along v23, and its first run stops half of rem12
                    // back along v21 from side 2-3. Later zones use one OrgPtch for both.
                    Pt12 = Util.Polar(rm1, (v23), wdst);
                    Pt23 = CRS_DST_PNT(rm2, rm3, Pt12, v21, ((rem12) * 0.5), uiapp, doc);
                }
                else
                {
                    Pt12 = Util.Polar(rm1, (v23), OrgPtch);
                    Pt23 = CRS_DST_PNT(rm2, rm3, Pt12, v21, OrgPtch, uiapp, doc);
                }

                // Pt34 crosses side 3-4 and steps wdst back along v32; every later run to side 3-4
                // uses the same clearance.
                Pt34 = CRS_DST_PNT(rm3, rm4, Pt23, v32, wdst, uiapp, doc);

                // Turns go toward Pt12 through EX1_NEA_POINT, at the working pitch while welNum is
                // positive and at the full pitch otherwise.
                if (welNum > 0)
                    Pt41 = EX1_NEA_POINT(Pt12, Pt23, Pt34, (ptch), uiapp, doc);
                else
                    Pt41 = EX1_NEA_POINT(Pt12, Pt23, Pt34, OrgPtch, uiapp, doc);

                // Runs to side 1-2 stop wdst + OrgPtch past it for zone 0 and two pitches past it
                // for other zones. The same choice repeats in the loop and for lastPt4.
                if (wyn == 0)
                    Pt1234 = CRS_DST_PNT(rm1, rm2, Pt41, (v23), (wdst + OrgPtch), uiapp, doc);
                else
                    Pt1234 = CRS_DST_PNT(rm1, rm2, Pt41, (v23), OrgPtch * 2, uiapp, doc);

                if (welNum > 0)
                    Pt12341 = EX1_NEA_POINT(Pt12, Pt41, Pt1234, (ptch), uiapp, doc);
                else
                    Pt12341 = EX1_NEA_POINT(Pt12, Pt41, Pt1234, OrgPtch, uiapp, doc);

                // nRes lies on line rm1–rm4; its distance from the current point is the room left
                // before side 4-1.
                nRes = GetIntersectionPoint(rm1, rm4, Pt1234, Pt12341);

                dst_NEW = Pt1234.DistanceTo(nRes);

                curPt = Pt12341;

                Ptsset.Add(Pt12);
                Ptsset.Add(Pt23);
                Ptsset.Add(Pt34);
                Ptsset.Add(Pt41);
                Ptsset.Add(Pt1234);

                #endregion

                bool wideEnough = true;
                bool keepLooping = true;

                // cnt starts at 4, so the first pass adds Pt12341 and takes the step-0 branch.
                // pCnt starts at 2 and counts runs (steps 2 and 0) against welNum.
                int cnt = 4;

                int pCnt = 2;

                // With welNum at 2 or less the limit is already met, so only Pt41 and Pt12341 use
                // the halved pitch.
                if (welNum > 0)
                {
                    if (pCnt >= welNum)
                        ptch = OrgPtch;
                }

                while (keepLooping)
                {

                    if (cnt == 4)
                        Ptsset.Add(Pt12341);

                    // Step 1 turns at the side-3-4 end and measures the room left along rm3→rm4.
                    if ((cnt % 4) == 1)
                    {
                        if (welNum > 0)
                            curPt = EX1_NEA_POINT(Pt12, Pt12341, curPt, ptch, uiapp, doc);
                        else
                            curPt = EX1_NEA_POINT(Pt12, Pt12341, curPt, OrgPtch, uiapp, doc);

                        nRes = GetIntersectionPoint(rm1, rm4, curPt, Util.Polar(curPt, rm3, rm4, OrgPtch));

                        dst12 = curPt.DistanceTo(nRes);
                    }
                    else if ((cnt % 4) == 2)
                    {
                        // Step 2 runs back to side 1-2. It is the only step that can end the loop,
                        // so the loop always ends on a run to side 1-2 before the final lap.
                        Pt12341 = curPt;

                        if (wyn == 0)
                            curPt = CRS_DST_PNT(rm1, rm2, curPt, (v23), (wdst + OrgPtch), uiapp, doc);
                        else
                            curPt = CRS_DST_PNT(rm1, rm2, curPt, (v23), OrgPtch * 2, uiapp, doc);

                        nRes = GetIntersectionPoint(rm1, rm4, curPt, Util.Polar(curPt, rm2, rm1, OrgPtch));

                        dst23 = curPt.DistanceTo(nRes);

                        pCnt = pCnt + 1;

                        if (!wideEnough)
                            keepLooping = false;
                    }
                    else if ((cnt % 4) == 3)
                    {
                        // Step 3 turns at the side-1-2 end.
                        if (welNum > 0)
                            curPt = EX1_NEA_POINT(Pt12, Pt12341, curPt, ptch, uiapp, doc);
                        else
                            curPt = EX1_NEA_POINT(Pt12, Pt12341, curPt, OrgPtch, uiapp, doc);
                        nRes = GetIntersectionPoint(rm1, rm4, curPt, Util.Polar(curPt, rm2, rm1, OrgPtch));

                        dst34 = curPt.DistanceTo(nRes);
                    }
                    else if ((cnt % 4) == 0)
                    {
                        // Step 0 runs to side 3-4 with wdst clearance. Pt12341 is then set to the
                        // turn point added last, so the next turn is taken at right angles to that
                        // run.
                        curPt = CRS_DST_PNT(rm3, rm4, curPt, (v32), wdst, uiapp, doc);

                        nRes = GetIntersectionPoint(rm1, rm4, curPt, Util.Polar(curPt, rm3, rm4, OrgPtch));

                        dst41 = curPt.DistanceTo(nRes);

                        Pt12341 = Ptsset.Last();

                        //최대 거리 이상인 경우 자른 데이터 처리 추가
                        pCnt = pCnt + 1;
                    }

                    Ptsset.Add(curPt);

                    if ((cnt % 4) == 0)
                        dst_NEW = dst41;
                    else if ((cnt % 4) == 1)
                        dst_NEW = dst12;
                    else if ((cnt % 4) == 2)
                        dst_NEW = dst23;
                    else if ((cnt % 4) == 3)
                        dst_NEW = dst34;

                    //최대 폭 이상 발생 시키는 로직으로 수정
                    double dsCch = Unit.FeetToMM(dst_NEW);
                    // Distances are compared in millimetres. wideEnough clears when the latest one
                    // is below 3 × OrgPtch, or within 0.01 mm of it while also matching the
                    // floored dst12 or dst23. With a 200 mm pitch, 590 mm stops the walk and 610
                    // mm does not.
                    double dsCch12 = Unit.FeetToMM(dst12);
                    double dsCch23 = Unit.FeetToMM(dst23);

                    if (Math.Abs(dsCch - Math.Floor(dsCch12)) < 0.0001 || (dsCch < Unit.FeetToMM(OrgPtch * 3)))
                    {
                        if (dsCch < Unit.FeetToMM((OrgPtch * 3)) || (Math.Abs(dsCch - Unit.FeetToMM(OrgPtch * 3))) < 0.01)
                            wideEnough = false;
                    }
                    else if (Math.Abs(dsCch - Math.Floor(dsCch23)) < 0.0001 || (dsCch < Unit.FeetToMM(OrgPtch * 3)))
                    {
                        if (dsCch < Unit.FeetToMM((OrgPtch * 3)) || (Math.Abs(dsCch - Unit.FeetToMM(OrgPtch * 3))) < 0.01)
                            wideEnough = false;
                    }

                    cnt = cnt + 1;


                    //화폭 별개수 초과
                    if (welNum > 0)
                    {
                        if (pCnt == welNum && drawFlg)
                        {
                            OrgPt0 = Ptsset.ElementAt(0);
                            OrgPtList.AddRange(Ptsset);

                            Ptsset.Clear();
                            Ptsset.Add(curPt);

                            drawFlg = false;

                            welNum = 0;
                        }

                        drawFlg = false;
                    }

                    //화폭 내 개수 동일시 Pitch로 수정
                    if (welNum > 0)
                    {
                        // Once pCnt reaches welNum, turns go back to full pitch; with welNum = 4
                        // this happens on the second run inside the loop.
                        if (pCnt >= welNum)
                            ptch = OrgPtch;
                    }
                }
                // Final lap after the loop: turn, run to side 3-4, turn, run to side 1-2, with the
                // same pitch and clearance rules as the loop.
                if (welNum > 0)
                    lastPt1 = EX1_NEA_POINT(Pt12, Pt12341, curPt, ptch, uiapp, doc);
                else
                    lastPt1 = EX1_NEA_POINT(Pt12, Pt12341, curPt, OrgPtch, uiapp, doc);

                Ptsset.Add(lastPt1);
                lastPt2 = CRS_DST_PNT(rm3, rm4, lastPt1, v32, wdst, uiapp, doc);
                Pt12341 = Ptsset.Last();
                Ptsset.Add(lastPt2);

                if (welNum > 0)
                    lastPt3 = EX1_NEA_POINT(Pt12, Pt12341, lastPt2, ptch, uiapp, doc);
                else
                    lastPt3 = EX1_NEA_POINT(Pt12, Pt12341, lastPt2, OrgPtch, uiapp, doc);

                Ptsset.Add(lastPt3);

                if (wyn == 0)
                    lastPt4 = CRS_DST_PNT(rm1, rm2, lastPt3, (v23), (wdst + OrgPtch), uiapp, doc);
                else
                    lastPt4 = CRS_DST_PNT(rm1, rm2, lastPt3, (v23), OrgPtch * 2, uiapp, doc);

                Ptsset.Add(lastPt4);

                // startDst is the first run Pt12–Pt23, and endDst the gap between lastPt2 and Pt34
                // at side 3-4. The final lap is dropped when startDst is shorter or within 0.1 mm
                // of it. Four more points go when endDst is under two pitches plus 1 mm, so up to
                // eight points can be removed.
                double startDst = Pt12.DistanceTo(Pt23);
                double endDst = lastPt2.DistanceTo(Pt34);

                if (startDst < endDst)
                {
                    for (int k = 0; k < 4; k++)
                        Ptsset.RemoveAt(Ptsset.Count() - 1);
                }
                else if (Unit.FeetToMM(Math.Abs(startDst - endDst)) < 0.1)
                {
                    for (int k = 0; k < 4; k++)
                        Ptsset.RemoveAt(Ptsset.Count() - 1);
                }

                if (Unit.FeetToMM(endDst) < Unit.FeetToMM(cdst * 2) + 1)
                {
                    for (int k = 0; k < 4; k++)
                        Ptsset.RemoveAt(Ptsset.Count() - 1);
                }
            }
            else
            {
                TaskDialog.Show("오류", "지정된 방의 크기가 작아서 작도할 수 없습니다.");
                return Ptsset;
            }

            // crsPt is where this zone's side 1-2 meets side 2-3 of the picked room.
            crsPt = GetIntersectionPoint(rm1, rm2, trm2, trm3);
            // The extra size check runs only for zone index 2 and up. It returns null here, while
            // every other failure returns a list; the zone loop in DrawOutCoil, the only caller
            // passing a zone index above 1, stops on null.
            if (wyn > 1)
            {
                if (trm1.DistanceTo(trm2) < rm1.DistanceTo(crsPt))
                {
                    TaskDialog.Show("오류", "지정된 방의 크기가 작아서 작도할 수 없습니다.");
                    return null;
                }
            }
            return Ptsset;
        }

        /// <summary>
        /// Returns the point dstNum from nPt3 on whichever side of the direction nPt2→nPt3 is
        /// nearer nPt1; the two candidates come from Util.RotateVector by π/2 and 3π/2. A tie
        /// within 0.01 mm returns the 3π/2 candidate. Example: nPt2 (0,0), nPt3 (10,0), dstNum 1
        /// and nPt1 (0,5) give candidates (10,1) and (10,-1), and (10,1) is returned.
        /// </summary>
        public XYZ EX1_NEA_POINT(XYZ nPt1, XYZ nPt2, XYZ nPt3, double dstNum, UIApplication uiapp, Document doc)
        {
            XYZ pt1, pt2, retPt;
            double d1, d2;
            double angle = Math.PI;

            XYZ Vec;
            Vec = (nPt3 - nPt2).Normalize();
            Vec = Util.RotateVector(Vec, angle / 2);

            pt1 = nPt3 + Vec * dstNum;

            Vec = (nPt3 - nPt2).Normalize();
            Vec = Util.RotateVector(Vec, angle / 2 * 3);

            pt2 = nPt3 + Vec * dstNum;

            d1 = nPt1.DistanceTo(pt1);
            d2 = nPt1.DistanceTo(pt2);

            double dDif = Math.Abs(Unit.FeetToMM(d1 - d2));

            retPt = (d1 > d2 || dDif < 0.01) ? pt2 : pt1;

            return retPt;
        }

        /// <summary>
        /// Follows the line through t1 in direction tVec to where it crosses line tp1–tp2, then
        /// steps tPach further along tVec. Example: t1 (0,0), tVec (-1,0), wall x = 10 and tPach 2
        /// give the crossing (10,0) and the result (8,0), two units inside that wall on the t1
        /// side.
        /// </summary>
        public XYZ CRS_DST_PNT(XYZ tp1, XYZ tp2, XYZ t1, XYZ tVec, double tPach, UIApplication uiapp, Document doc)
        {
            tVec.Normalize();

            XYZ tp31 = t1 + tVec * tPach;

            XYZ tp32 = GetIntersectionPoint(tp1, tp2, tp31, t1);

            XYZ tp33 = tp32 + tVec * (tPach);

            return tp33;
        }

        //2점 거리 
        public double FeetToMM(XYZ spt, XYZ ept)
        {
            // Distance in millimetres, rounded to four decimals; DrawOutCoil compares it with four
            // pitches in millimetres.
            double dRes = 0;

            dRes = Math.Round(Unit.FeetToMM(spt.DistanceTo(ept)), 4);

            return dRes;
        }

        //mm Part
        public double MMToFeet(XYZ spt, XYZ ept)
        {
            // Passes the raw DistanceTo value, which is in feet, through Unit.MMToFeet and rounds
            // to four decimals.
            double dRes = 0;

            dRes = Math.Round(Unit.MMToFeet(spt.DistanceTo(ept)), 4);

            return dRes;
        }

        //각도 처리
        public double Angle2D(XYZ spt, XYZ ept)
        {
            double dRes = 0;

            XYZ v12 = (ept - spt).Normalize();

            // AngleTo gives 0 to π, so directions mirrored about the X axis, such as (1,1) and
            // (1,-1), give the same value.
            dRes = Math.Round(Util.RTD(v12.AngleTo(XYZ.BasisX)), 3);

            return dRes;
        }

        //직선의 교차점 구하기《 p1에서 시작해서 p2로 가는 직선과 p3에서 시작해서 p4로 가는 직선의 교차점 》
        public XYZ GetIntersectionPoint(XYZ p1, XYZ p2, XYZ p3, XYZ p4)
        {
            // Works only in XY, with both lines taken as infinite. An exact zero determinant
            // (parallel, coincident or a zero-length pair) returns null, and the result takes p1's
            // Z. Example: p1 (0,0), p2 (2,0), p3 (1,-1), p4 (1,1) give denominator 4, a = 0, b =
            // 2, x = 4 / 4 = 1 and y = 0.
            double denominator = (p1.X - p2.X) * (p3.Y - p4.Y) - (p1.Y - p2.Y) * (p3.X - p4.X);

            if (denominator == 0)
                return null; //평행

            double a = p1.X * p2.Y - p1.Y * p2.X;
            double b = p3.X * p4.Y - p3.Y * p4.X;

            double x = (a * (p3.X - p4.X) - (p1.X - p2.X) * b) / denominator;
            double y = (a * (p3.Y - p4.Y) - (p1.Y - p2.Y) * b) / denominator;

            XYZ rT = new XYZ(x, y, p1.Z);

            return rT;
        }

        /// <summary>
        /// Turns model lines into pipes of the given type, system and diameter on the active view's
        /// level. Each pipe is joined to the next in list order with an elbow at their closest
        /// connectors, and the model lines are then deleted. It must run inside an open
        /// transaction. Errors from creation and elbows are caught and ignored, elements that are
        /// not ModelLine give no pipe but are still deleted, and a null pipeType gives no pipes.
        /// </summary>
        public void CreatePipe1(UIDocument uidoc, Document document,
                                List<Element> elementlist, double Coil_Dia,
                                PipeType pipeType, PipingSystemType pipeSysType)
        {
            Level lv1 = document.ActiveView.GenLevel;

            Autodesk.Revit.DB.Plumbing.Pipe pipe = null;

            List<Curve> curves = new List<Curve>();

            for (int i = 0; i < elementlist.Count(); i++)
            {
                if (elementlist[i] is ModelLine)
                {
                    ModelCurve mc = elementlist[i] as ModelLine;

                    // Curves are read here, before the loop at the end deletes their model lines.
                    Curve c = mc.GeometryCurve;

                    curves.Add(c);
                }

            }

            try
            {
                List<Pipe> pipes = new List<Pipe>();
                List<Element> elements = new List<Element>();

                foreach (Curve c in curves)
                {
                    XYZ s = c.GetEndPoint(0);
                    XYZ t = c.GetEndPoint(1);

                    if (pipeType != null)
                    {
                        pipe = Autodesk.Revit.DB.Plumbing.Pipe.Create(document, pipeSysType.Id, pipeType.Id, lv1.Id, s, t);

                        pipes.Add(pipe);

                        Element Ele = document.GetElement(pipe.Id);

                        elements.Add(Ele);
                        ElementId EId = pipe.Id;

                        // Coil_Dia was converted to feet in DrawOutCoil, matching Revit's internal
                        // units for RBS_PIPE_DIAMETER_PARAM.
                        pipe.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.RBS_PIPE_DIAMETER_PARAM).Set(Coil_Dia);
                    }
                }

                // Regenerate brings the new pipes' connectors up to date before they are matched
                // for elbows.
                document.Regenerate();

                for (int i = 0; i < pipes.Count() - 1; i++)
                {
                    ConnectorManager cm1 = pipes.ElementAt(i).ConnectorManager;

                    ConnectorSet st1 = cm1.Connectors;

                    ConnectorManager cm2 = pipes.ElementAt(i + 1).ConnectorManager;

                    ConnectorSet st2 = cm2.Connectors;

                    Connector cs1 = null;
                    Connector cs2 = null;

                    // Of all connector pairs between pipe i and pipe i + 1, the closest pair is
                    // taken; these are the touching ends when the lines follow path order.
                    double cls = double.MaxValue;

                    foreach (Connector c1 in st1)
                    {
                        foreach (Connector c2 in st2)
                        {
                            double d = c1.Origin.DistanceTo(c2.Origin);

                            if (d < cls)
                            {
                                cs1 = c1;
                                cs2 = c2;
                                cls = d;
                            }
                        }
                    }

                    // A pair that cannot take an elbow is skipped and the next pair is tried.
                    try
                    {
                        FamilyInstance fam = document.Create.NewElbowFitting(cs1, cs2);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }

            // The source lines are deleted whether or not any pipes were made.
            foreach (Element item in elementlist)
            {
                if (item == null)
                    continue;
                ElementId a = item.Id;
                document.Delete(a);
            }
        }

        /// <summary>
        /// Copies the points with X and Y kept and Z set to the active view level's elevation plus
        /// offset, so a band's pipes all lie at one height. It returns null after a message when
        /// the view has no level, and an empty list for empty input. It reads the doc field, so
        /// DrawOutCoil must have run first.
        /// </summary>
        public List<XYZ> PtsElevation(List<XYZ> m_Ptlst, double offset)
        {
            List<XYZ> RetPts = new List<XYZ>();
            Level lv1 = doc.ActiveView.GenLevel;
            if (lv1 == null)
            {
                TaskDialog.Show("뷰 오류", "현재 뷰에서 레벨을 참조할 수 없습니다.");
                return null;
            }
            foreach (XYZ P in m_Ptlst)
            {
                XYZ NewPt = new XYZ(P.X, P.Y, lv1.Elevation + offset);

                RetPts.Add(NewPt);
            }

            return RetPts;
        }
    }
}
