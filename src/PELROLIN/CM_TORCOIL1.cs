/*
 * Lays out a pipe coil as an in-and-back rectangular spiral inside a four-cornered room whose
 * corners the user picks in the active view. DrawTorCoil1 drives the whole run. It collects and
 * checks the corners and shows the estimated coil length in a zone dialog. It then either fills
 * the whole room with one spiral or splits it into zones placed one after another along side 1-2.
 * PLINE_DRW_TORCOIL1 (whole room) and WYN_PLINE_DRW1 (one zone) compute the corner points, and
 * PtsElevation moves them to level elevation plus offset. The points become temporary model lines,
 * and CreatePipe1 replaces those with pipes joined by elbows. Per-side pitches, out-air flags, the
 * tight-lap count, zone margins and doc live in fields that DrawTorCoil1 sets before the path
 * builders read them, so those builders rely on it having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;

namespace PELROLIN
{
    /// <summary>
    /// Holds the state of a drawing run in fields that the public path builders read as
    /// DrawTorCoil1 left them. pickingFirstSide and pickingSecondSide are never set true again in
    /// this class, so they keep their cleared value on a reused instance.
    /// </summary>
    class CM_TORCOIL1
    {
        /// <summary>
        /// Spacing of the runs parallel to each side. DrawTorCoil1 sets all four to cdst and halves
        /// the one for each side picked as out-air, so both spiral builders step more tightly away
        /// from that side. Example: a 200 mm pitch becomes 100 mm on a picked side.
        /// </summary>
        double pch12;
        double pch23;
        double pch34;
        double pch41;
        /// <summary>
        /// Coil pitch, wall clearance and the other distances, held in feet after DrawTorCoil1
        /// converts them from its millimetre arguments.
        /// </summary>
        double cdst = 0;
        double wdst = 0;
        double wdst2 = 0;
        double tdst = 0;
        double xdst = 0;
        /// <summary>
        /// Side lengths in feet between consecutive picked corners (1-2, 2-3, 3-4, 4-1), filled
        /// once all four corners are picked.
        /// </summary>
        double dst12, dst23, dst34, dst41;
        /// <summary>
        /// Holds the spiral length in feet from VRT_PL_DRW1, then metres for the zone dialog, then
        /// feet again for the single-zone result message.
        /// </summary>
        double dst_to;
        /// <summary>
        /// The picked corners, kept as the room outline while DrawTorCoil1 reuses its local pt2 and
        /// pt3 as the next zone's corners.
        /// </summary>
        XYZ trm1, trm2, trm3, trm4;
        /// <summary>
        /// Unit vectors along each side in picking order, e.g. vec12 points from corner 1 to corner
        /// 2.
        /// </summary>
        XYZ vec12, vec23, vec34, vec41;
        /// <summary>
        /// PntLst holds the whole-room path and PntLst2 the path of the zone being drawn.
        /// </summary>
        List<XYZ> PntLst;
        List<XYZ> PntLst2;
        /// <summary>
        /// Zone margins set in the multi-zone branch. OrgRem12 insets the zone's corners 2 and 3
        /// along sides 1-2 and 3-4. OrgRem23 gives WYN_PLINE_DRW1 its start offset and its
        /// first-lap inset toward side 3-4.
        /// </summary>
        double OrgRem23, OrgRem12;
        /// <summary>
        /// Set when the matching side was picked as out-air. PLINE_DRW_TORCOIL1 uses how many are
        /// set (none, some, all four) to size its margins.
        /// </summary>
        bool FLG12 = false;
        bool FLG23 = false;
        bool FLG34 = false;
        bool FLG41 = false;
        /// <summary>
        /// Number of tight out-air laps, taken as half the entered coil count rounded down. Both
        /// spiral builders compare each lap index with it to choose the step.
        /// </summary>
        double welNum = 0;
        /// <summary>
        /// Cleared when the user cancels the first side pick, or when the entered out-air count
        /// halved is zero.
        /// </summary>
        bool useOutAirZone = true;
        /// <summary>
        /// Guards for the two side-pick loops; each is cleared once a pick matches an outline side.
        /// </summary>
        bool pickingFirstSide = true;
        bool pickingSecondSide = true;

        /// <summary>
        /// Taken from uiapp at the start of DrawTorCoil1. PtsElevation reads doc, so DrawTorCoil1
        /// must have run before it.
        /// </summary>
        Document doc;
        UIDocument uidoc;
        /// <summary>
        /// Runs the whole command and returns false on cancel, on a too-small room, or when the
        /// view has no level. Otherwise it returns true, including when the user presses Esc at the
        /// second side pick and nothing is drawn. Distances arrive in millimetres and are converted
        /// to feet, including coilDia and offset, which are reassigned. Every exit after the first
        /// outline line is drawn deletes the outline lines.
        /// </summary>
        public bool DrawTorCoil1(UIApplication uiapp, double coildst, double walldst, double walldst2, double totaldst, double outdst, double offset, double coilDia, PipeType CoilType, PipingSystemType CoilSysType)
        {
            double zoneTotal = 0;
            uidoc = uiapp.ActiveUIDocument;            
            Autodesk.Revit.ApplicationServices.Application app = uiapp.Application;
            doc = uidoc.Document;
            Autodesk.Revit.Creation.Application creApp = uiapp.Application.Create;
            Autodesk.Revit.Creation.Document creDoc = doc.Create;
            View view = doc.ActiveView;

            cdst = WELBENO.Utils.Unit.MMToFeet(coildst);  //코일간격(2510) //2800

            wdst = WELBENO.Utils.Unit.MMToFeet(walldst);  //외곽면에서 첫번째 관까지의 거리(단열벽체1300) 
            wdst2 = WELBENO.Utils.Unit.MMToFeet(walldst2);  //외곽면에서 첫번째 관까지의 거리(단열벽체1000)
            tdst = WELBENO.Utils.Unit.MMToFeet(totaldst);  //외곽벽체와 외곽벽체간의 거리(콘크리트2800)

            xdst = WELBENO.Utils.Unit.MMToFeet(outdst);
            coilDia = WELBENO.Utils.Unit.MMToFeet(coilDia);
            offset = WELBENO.Utils.Unit.MMToFeet(offset);
            XYZ pt1 = new XYZ();
            XYZ pt2 = new XYZ();
            XYZ pt3 = new XYZ();
            XYZ pt4 = new XYZ();
            List<XYZ> m_Ptlst = new List<XYZ>();
            Element eml;
            List<Element> emList = new List<Element>();
            int wyn = 0;

            // Each new corner is rejected when it is closer to the previous one than four pitches,
            // compared in millimetres. For example, a 200 mm pitch needs at least 800 mm per side.
            // The closing side 4-1 is not checked.
            if (!WELBENO.Utils.Util.PickPoint(uidoc, Revit.Tools.Properties.Resources.HCoil_Select_1st, ref pt1))
                return false;
            if (!WELBENO.Utils.Util.PickPoint(uidoc, Revit.Tools.Properties.Resources.HCoil_Select_2nd, ref pt2))
                return false;
            if (FeetToMM(pt1, pt2) < WELBENO.Utils.Unit.FeetToMM(cdst) * 4)
            {
                TaskDialog.Show("오류", "지정된 방의 크기가 작아서 작도할 수 없습니다.");
                return false;
            }
            // Each outline line is committed in its own transaction, so it exists in the model
            // while the user picks the next corner.
            using (Transaction tr = new Transaction(doc))
            {
                tr.Start("Start");
                eml = WELBENO.Utils.Util.NewModelLine(uiapp, view.SketchPlane.GetPlane(), pt1, pt2);
                emList.Add(eml);
                tr.Commit();
            }
            if (!WELBENO.Utils.Util.PickPoint(uidoc, Revit.Tools.Properties.Resources.HCoil_Select_3rd, ref pt3))
            {
                WELBENO.Utils.Util.DeleteElement(doc, emList);
                return false;
            }
            if (FeetToMM(pt2, pt3) < WELBENO.Utils.Unit.FeetToMM(cdst) * 4)
            {
                TaskDialog.Show("오류", "지정된 방의 크기가 작아서 작도할 수 없습니다.");
                WELBENO.Utils.Util.DeleteElement(doc, emList);
                return false;
            }
            using (Transaction tr = new Transaction(doc))
            {
                tr.Start("Start");
                eml = WELBENO.Utils.Util.NewModelLine(uiapp, view.SketchPlane.GetPlane(), pt2, pt3);
                emList.Add(eml);
                tr.Commit();
            }
            if (!WELBENO.Utils.Util.PickPoint(uidoc, Revit.Tools.Properties.Resources.HCoil_Select_4th, ref pt4))
            {
                WELBENO.Utils.Util.DeleteElement(doc, emList);
                return false;
            }
            if (FeetToMM(pt3, pt4) < WELBENO.Utils.Unit.FeetToMM(cdst) * 4)
            {
                TaskDialog.Show("오류", "지정된 방의 크기가 작아서 작도할 수 없습니다.");
                WELBENO.Utils.Util.DeleteElement(doc, emList);
                return false;
            }
            using (Transaction tr = new Transaction(doc))
            {
                tr.Start("Start");
                eml = WELBENO.Utils.Util.NewModelLine(uiapp, view.SketchPlane.GetPlane(), pt3, pt4);
                emList.Add(eml);
                // The fourth line closes the outline back to corner 1. emList indices 0..3 thus
                // match sides 1-2, 2-3, 3-4 and 4-1, which the side picks below rely on.
                eml = WELBENO.Utils.Util.NewModelLine(uiapp, view.SketchPlane.GetPlane(), pt4, pt1);
                emList.Add(eml);
                tr.Commit();
            }
            // Every side starts at the full pitch; the out-air picks halve single sides later.
            pch12 = cdst;
            pch23 = cdst;
            pch34 = cdst;
            pch41 = cdst;
            trm1 = pt1;
            trm2 = pt2;
            trm3 = pt3;
            trm4 = pt4;
            pt1 = trm1;
            pt2 = trm2;
            pt3 = trm3;
            pt4 = trm4;
            // Side lengths and unit directions are stored in fields here and reused when the zones
            // are placed.
            dst12 = pt1.DistanceTo(pt2);
            vec12 = (pt2 - pt1).Normalize();
            dst23 = pt2.DistanceTo(pt3);
            vec23 = (pt3 - pt2).Normalize();
            dst34 = pt3.DistanceTo(pt4);
            vec34 = (pt4 - pt3).Normalize();
            dst41 = pt4.DistanceTo(pt1);
            vec41 = (pt1 - pt4).Normalize();
            // Builds a preview path only to measure its length, which the zone dialog shows in
            // metres (feet to millimetres, then divided by 1000).
            PntLst = PLINE_DRW_TORCOIL1(trm1, trm2, trm3, trm4, 0, uiapp, doc);
            dst_to = VRT_PL_DRW1(uiapp, doc, PntLst);
            dst_to = WELBENO.Utils.Unit.FeetToMM(dst_to) / 1000;
            PntLst.Clear();

            // Cleared after the preview, so that flags left from an earlier run on this instance
            // do not carry into the side picks below.
            FLG12 = false;
            FLG23 = false;
            FLG34 = false;
            FLG41 = false;

            // The dialog starts at one zone with the preview length; anything but OK removes the
            // outline and ends the command with false.
            FormCoilZone form = new FormCoilZone();
            form.CoilLength = dst_to;
            form.ZoneCount = 1;

            if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                WELBENO.Utils.Util.DeleteElement(doc, emList);
                return false;
            }

            wyn = form.ZoneCount;
            // zoneTotal keeps the original zone count, because wyn is counted down while zones are
            // drawn.
            zoneTotal = wyn;

            // One zone: the user may mark up to two sides as out-air, each halving that side's
            // pitch. Esc at the first pick skips the out-air setup, and Esc at the second ends the
            // command with true and draws nothing.
            if (wyn == 1)
            {
                while (pickingFirstSide)
                {
                    Reference pickedRef = null;

                    // PickObject throws when the user cancels, and the empty catch leaves
                    // pickedRef null, which the next check treats as Esc.
                    try
                    {
                        pickedRef = uidoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, "외기부분 코일간격을 조정할 면을 선택 또는 명령취소(esc) : ");
                        
                    }
                    catch { }

                    if (pickedRef == null)
                    {
                        useOutAirZone = false;
                        break;
                    }

                    Element eml1 = doc.GetElement(pickedRef.ElementId);
                    // The picked element is matched against the four outline lines by id. Anything
                    // else shows an error, and the outer loop asks for the first side again.
                    if (eml1.Id == emList[0].Id)
                    {
                        pch12 = cdst*0.5;
                        FLG12 = true;
                        pickingFirstSide = false;
                    }
                    else if (eml1.Id == emList[1].Id)
                    {
                        pch23 = cdst*0.5;
                        FLG23 = true;
                        pickingFirstSide = false;
                    }
                    else if (eml1.Id == emList[2].Id)
                    {
                        pch34 = cdst*0.5;
                        FLG34 = true;
                        pickingFirstSide = false;
                    }
                    else if (eml1.Id == emList[3].Id)
                    {
                        pch41 = cdst*0.5;
                        FLG41 = true;
                        pickingFirstSide = false;
                    }
                    else
                    {
                        TaskDialog.Show("오류", "잘못 선택된 면입니다. 다시 선택하세요.");
                    }

                    // Entered after every first pick, matched or not. Once a second side is
                    // accepted pickingSecondSide stays false, so later passes of the outer loop
                    // skip it.
                    while (pickingSecondSide)
                    {
                        Reference pickedRef1 = null;
                        
                            try
                            {
                                pickedRef1 = uidoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, "외기부분 코일간격을 조정할 면을 선택 또는 명령취소(esc) : ");
                                
                            }
                            catch { }

                            // Esc here removes the outline and returns true without creating any
                            // pipe.
                            if (pickedRef1 == null)
                            {
                                WELBENO.Utils.Util.DeleteElement(doc, emList);
                                return true;
                            }

                            Element eml2 = doc.GetElement(pickedRef1.ElementId);
                            if (eml2.Id == emList[0].Id)
                            {
                                pch12 = cdst*0.5;
                                FLG12 = true;
                                pickingSecondSide = false;
                            }
                            else if (eml2.Id == emList[1].Id)
                            {
                                pch23 = cdst*0.5;
                                FLG23 = true;
                                pickingSecondSide = false;
                            }
                            else if (eml2.Id == emList[2].Id)
                            {
                                pch34 = cdst*0.5;
                                FLG34 = true;
                                pickingSecondSide = false;
                            }
                            else if (eml2.Id == emList[3].Id)
                            {
                                pch41 = cdst*0.5;
                                FLG41 = true;
                                pickingSecondSide = false;
                            }
                            else
                            {
                                TaskDialog.Show("오류", "잘못 선택된 면입니다. 다시 선택하세요.");
                            }
                        
                    }
                }

                // The outline lines are removed before drawing, because the side picks no longer
                // need them.
                WELBENO.Utils.Util.DeleteElement(doc, emList);

                // The out-air dialog starts at 2 coils, and the count it holds after it closes is
                // used. When that count halved is zero the out-air laps are dropped.
                if (useOutAirZone == true)
                {
                    FormCoilOutAir coilOut = new FormCoilOutAir();
                    coilOut.OutAirCoilCnt = 2;
                    coilOut.ShowDialog();
                    if (coilOut.OutAirCoilCnt / 2 == 0)
                        useOutAirZone = false;
                    welNum = coilOut.OutAirCoilCnt;
                }
                // Turns the coil count into laps by halving and rounding down: 3 gives 1, 5 gives
                // 2.
                if (welNum != 0)
                    welNum = Math.Floor(welNum / 2);
                
                List<Element> emList1 = new List<Element>();
                // All single-zone drawing runs in one transaction. Returning false inside it
                // leaves the transaction uncommitted, so nothing from it is kept.
                using (Transaction tr = new Transaction(doc))
                {
                    tr.Start("Start");
                    // The path is rebuilt now that the flags, halved pitches and welNum are set,
                    // so it can differ from the preview. Its length is taken before PtsElevation
                    // replaces the Z values.
                    PntLst = PLINE_DRW_TORCOIL1(pt1, pt2, pt3, pt4, 0, uiapp, doc);
                    dst_to = VRT_PL_DRW1(uiapp, doc, PntLst);
                    List<XYZ> retList = PtsElevation(PntLst, offset);
                    if (retList == null) return false;
                    // PIPE_ELEM_LIST turns consecutive points into model lines, which CreatePipe1
                    // replaces with pipes and then deletes.
                    emList1 = PIPE_ELEM_LIST(uiapp, doc, retList);
                    CreatePipe1(uidoc, doc, emList1, coilDia, CoilType, CoilSysType);
                    PntLst.Clear();
                    // dst_to is in feet, so dividing it by 1000 before FeetToMM gives metres,
                    // shown to two decimals.
                    TaskDialog.Show("결과", "코일 길이 : " + Math.Round(WELBENO.Utils.Unit.FeetToMM(dst_to/1000), 2) + "m ");
                    tr.Commit();
                }
            }
            else
            {
                // Several zones: the room is cut along side 1-2 into strips, each filled by its
                // own spiral from WYN_PLINE_DRW1. Each strip is extended to side 1-4 by
                // END_PLINE_DRW1 and committed separately.
                List<Element> emList1 = new List<Element>();
                
                WELBENO.Utils.Util.DeleteElement(doc, emList);
                // Whole pitches per zone along side 1-2. Example: a 12000 mm side, 3 zones and a
                // 200 mm pitch give floor(4000 / 200) = 20.
                double tcnt = Math.Floor((trm1.DistanceTo(trm2) / wyn) / cdst);

                // Side 4-1 gets the full pitch for the first zones; the loop below halves it again
                // only for the last zone.
                if (FLG41)
                    pch41 = cdst;

                XYZ Pt1, Pt2, Pt3, Pt4;
                double RRem12;
                // First estimate of the first zone's far edge. Pt1 lies on side 1-2, tcnt pitches
                // from corner 2. Pt4 is where side 3-4 meets a line from Pt1 parallel to side 1-4.
                // Both are recomputed below.
                XYZ tvec3 = (trm1 - trm2).Normalize();
                Pt1 = pt2 + tvec3 * (cdst * tcnt);
                tvec3 = (trm4 - trm1).Normalize();
                XYZ Pt1t = Pt1 + tvec3 * cdst;
                Pt4 = GetIntersectionPoint(trm3, trm4, Pt1, Pt1t);

                //wdst = 외곽면에서 첫번째 관까지의 거리
                if (Pt1.DistanceTo(pt2) > pt2.DistanceTo(pt3))
                {
                    // When the first zone's span along side 1-2 is longer than side 2-3, the
                    // margins are half a pitch along side 1-2 and half the leftover of side 3-4
                    // across. Otherwise they are half the leftover of side 1-2 and half a pitch. %
                    // and / bind left to right, e.g. (4500 % 200) / 2 = 50.
                    OrgRem12 = cdst / 2;
                    OrgRem23 = dst34 % cdst / 2;
                }
                else
                {
                    OrgRem12 = dst12 % cdst / 2;
                    OrgRem23 = cdst / 2;
                }
                double GRemCrl;
                // Whole pitches that fit along side 1-2 between the two OrgRem12 margins.
                GRemCrl = Math.Floor((dst12 - OrgRem12 * 2) / cdst);
                // When the wall clearance exceeds half the margin, one pitch is given up and the
                // margin grows by half a pitch. Example: a margin of 50 with clearance 100 > 25
                // becomes 150.
                if (wdst > OrgRem12 * 0.5)
                {
                    GRemCrl--;
                    OrgRem12 = (OrgRem12 * 2 + cdst) / 2;
                }

                // Corners 2 and 3 are moved inward along sides 2-1 and 3-4 by OrgRem12; these
                // become the first zone's corners 2 and 3.
                tvec3 = (pt1 - pt2).Normalize();
                Pt2 = pt2 + tvec3 * OrgRem12;
                tvec3 = (pt4 - pt3).Normalize();
                Pt3 = pt3 + tvec3 * OrgRem12;

                double ctcnt;
                // Whole pitches between Pt1 and corner 2.
                ctcnt = Math.Floor(Pt1.DistanceTo(pt2) / cdst);
                // With two zones Pt1 is placed an odd number of pitches from Pt2: ctcnt 10 gives 9
                // pitches and 11 gives 11.
                if (zoneTotal == 2)
                {
                    
                    tvec3 = (Pt1 - Pt2).Normalize();
                    if (ctcnt % 2 == 0)
                        Pt1 = Pt2 + tvec3 * (cdst * (ctcnt - 1));
                    else
                        Pt1 = Pt2 + tvec3 * (cdst * (ctcnt));
                }
                else
                {
                    // With more zones the count is two lower and still odd: 10 gives 7 and 11
                    // gives 9. tvec3 here still holds the 3→4 direction set above.
                    if (ctcnt % 2 == 0)
                        Pt1 = Pt2 + tvec3 * (cdst * (ctcnt - 3));
                    else
                        Pt1 = Pt2 + tvec3 * (cdst * (ctcnt - 2));
                }

                // Pt4 is recomputed across from the new Pt1, on side 3-4 along the 2→3 direction.
                tvec3 = (pt3 - pt2).Normalize();
                XYZ Pt1t1 = Pt1 + tvec3 * cdst;
                Pt4 = GetIntersectionPoint(trm3, trm4, Pt1, Pt1t1);
                // RRem12 accumulates the distance covered along side 1-2; each later zone adds its
                // width.
                RRem12 = OrgRem12 + cdst * ctcnt;


                // The zone path's last point is dropped before END_PLINE_DRW1 extends both ends.
                // The null-conditional skips the removal when the room was too small, and the
                // check then ends the command with true.
                PntLst2 = WYN_PLINE_DRW1(Pt1, Pt2, Pt3, Pt4, wyn, uiapp, doc);
                PntLst2?.RemoveAt(PntLst2.Count() - 1);
                if (PntLst2 == null || PntLst2.Count() == 0)
                    return true;
                // Each zone commits its own transaction, so zones already drawn stay in the model
                // if a later one stops the command.
                using (Transaction tr = new Transaction(doc))
                {
                    tr.Start("CreatePipe");

                    List<XYZ> retList = PtsElevation(PntLst2, offset);
                    if (retList == null) return false;
                    // END_PLINE_DRW1 adds lines reaching side 1-4 at both ends and returns all
                    // model lines in path order for CreatePipe1.
                    emList1 = END_PLINE_DRW1(retList, wyn, Pt1, Pt2, Pt3, Pt4, trm1, trm2, trm3, trm4, uiapp, doc, offset);
                    CreatePipe1(uidoc, doc, emList1, coilDia, CoilType, CoilSysType);

                    tr.Commit();
                }

                if (FLG23)
                    pch23 = cdst;

                // The first zone is done. The loop places each remaining zone beside the previous
                // one, with wyn counting down to 1 for the zone that reaches side 1-4.
                wyn--;
                while (wyn > 0)
                {
                    // Only the last zone touches side 4-1, so only it gets the halved pitch back.
                    if (FLG41 && wyn == 1)
                    {
                        pch41 = cdst * 0.5;
                    }
                    // The next zone's corner 3 lies one pitch past the previous Pt4 along 3→4. Its
                    // corner 2 lies one pitch past the previous Pt1 along 2→1 and then two pitches
                    // along 2→3.
                    pt3 = Pt4 + vec34 * cdst;
                    XYZ tvec1 = (trm1 - trm2).Normalize();
                    pt2 = Pt1 + tvec1 * cdst;
                    pt2 = pt2 + vec23 * (cdst * 2);
                    // Last zone: Pt1 and Pt4 are found on side 1-4 by extending from pt2 and pt3
                    // parallel to sides 1-2 and 3-4, then pulled back inside by OrgRem12. pt4 here
                    // is still the picked corner 4.
                    if (wyn == 1)
                    {
                        tvec1 = (trm1 - trm2).Normalize();
                        Pt1t = pt2 + tvec1 * cdst;
                        Pt1 = GetIntersectionPoint(trm1, trm4, pt2, Pt1t);
                        tvec1 = (trm4 - trm3).Normalize();
                        Pt1t = pt3 + tvec1 * cdst;
                        Pt4 = GetIntersectionPoint(trm1, trm4, pt3, Pt1t);

                        Pt1 = Pt1 + vec12 * OrgRem12;
                        tvec1 = (pt3 - pt4).Normalize();
                        Pt4 = Pt4 + tvec1 * OrgRem12;
                    }
                    else
                    {
                        // Middle zones: ctcnt is made even so that the zone width of ctcnt ± 1
                        // pitches is odd. For example, 9 becomes 8, giving 7 or 9 pitches.
                        if (ctcnt % 2 == 1)
                            ctcnt--;

                        // In runs of more than three zones, the second-to-last zone is two pitches
                        // wider than the others.
                        if (zoneTotal > 3 && wyn == 2)
                        {
                            tvec1 = (trm1 - trm2).Normalize();
                            Pt1 = pt2 + tvec1 * (cdst * (ctcnt + 1));
                        }
                        else
                        {
                            tvec1 = (trm1 - trm2).Normalize();
                            Pt1 = pt2 + tvec1 * (cdst * (ctcnt - 1));
                        }
                        tvec1 = (trm3 - trm2).Normalize();
                        Pt1t = Pt1 + tvec1 * cdst;
                        Pt4 = GetIntersectionPoint(trm3, trm4, Pt1, Pt1t);
                    }
                    // Advances the running distance by this zone's width of ctcnt + 1 pitches.
                    RRem12 += cdst * (ctcnt + 1);

                    // RemoveRange leaves only the previous path's last point, and the list is then
                    // replaced by the new zone's path.
                    PntLst2.RemoveRange(0, PntLst2.Count() - 1);
                    PntLst2 = WYN_PLINE_DRW1(Pt1, pt2, pt3, Pt4, wyn, uiapp, doc);
                    PntLst2?.RemoveAt(PntLst2.Count() - 1);
                    // A zone that WYN_PLINE_DRW1 finds too small stops the loop. Earlier zones
                    // stay committed and the method still returns true.
                    if (PntLst2 == null || PntLst2.Count() == 0)
                    {
                        break;
                    }
                    using (Transaction tr = new Transaction(doc))
                    {
                        tr.Start("CreatePipe");
                        List<XYZ> retList = PtsElevation(PntLst2, offset);
                        // Returning false here keeps the zones already committed.
                        if (retList == null) return false;
                        emList1.Clear();
                        emList1 = END_PLINE_DRW1(retList, wyn, Pt1, pt2, pt3, Pt4, trm1, trm2, trm3, trm4, uiapp, doc, offset);
                        CreatePipe1(uidoc, doc, emList1, coilDia, CoilType, CoilSysType);
                        tr.Commit();
                    }
                    wyn--;
                }
            }
            return true;
        }

        /// <summary>
        /// Extends a zone path to side 1-4 at both ends and draws it as model lines, returned in
        /// path order. The first point is replaced by where the first leg's line meets side 1-4. A
        /// point is appended where a line from the last point parallel to side 1-2 meets side 1-4,
        /// and both new points take level elevation plus offset. app is changed in place, and the
        /// method must run inside an open transaction.
        /// </summary>
        public List<Element> END_PLINE_DRW1(List<XYZ> app, int zonesLeft, XYZ prm1, XYZ prm2, XYZ prm3, XYZ prm4, XYZ rm1, XYZ rm2, XYZ rm3, XYZ rm4, UIApplication uiapp, Document doc, double offset)
        {
            Level curLevel = doc.ActiveView.GenLevel;
            XYZ sdt, ept, tVec, retP, cRetP, stVec;
            List<Element> elemetList = new List<Element>();

            sdt = app.First();
            ept = app.Last();
            // The crossing uses the first leg's line, so the replacement point continues that leg
            // straight to side 1-4.
            retP = GetIntersectionPoint(rm1, rm4, sdt, app.ElementAt(1));
            stVec = (rm2 - rm1).Normalize();
            // stVec is a unit vector, so tVec lies one foot from ept along 1→2. Any distance would
            // define the same line.
            tVec = ept + stVec * 1;
            cRetP = GetIntersectionPoint(rm1, rm4, ept, tVec);
            cRetP = new XYZ(cRetP.X, cRetP.Y, curLevel.Elevation + offset);
            // Reverse, Add, Reverse puts retP at the front, and RemoveAt(1) drops the old first
            // point. [a, b, …, z] becomes [retP, b, …, z, cRetP].
            app.Add(cRetP);
            app.Reverse();
            retP = new XYZ(retP.X, retP.Y, curLevel.Elevation + offset);
            app.Add(retP);
            app.Reverse();
            app.RemoveAt(1);

            View view = doc.ActiveView;
            // One model line per consecutive pair, drawn on the active view's sketch plane.
            for (int i = 0; i < app.Count() - 1; i++)
            {
                ModelCurve mCurve = WELBENO.Utils.Util.NewModelLine(uiapp, view.SketchPlane.GetPlane(), app.ElementAt(i), app.ElementAt(i + 1));
                elemetList.Add(mCurve);
            }
            return elemetList;
        }

        /// <summary>
        /// Builds the whole-room path as two interleaved spirals that start near corner 1 on side
        /// 4-1 and wind inward. The outer spiral goes into retList, and the inner one into retList1
        /// starting one pitch further along side 4-1. After both stop, their last legs are
        /// shortened, and the inner list is reversed and appended. The returned path therefore runs
        /// in along one spiral and back out along the other.
        /// </summary>
        public List<XYZ> PLINE_DRW_TORCOIL1(XYZ rm11, XYZ rm22, XYZ rm33, XYZ rm44, int wyn, UIApplication uiapp, Document doc)
        {
            // Refuses only when both sides 1-2 and 2-3 are under four pitches; the corner picking
            // in DrawTorCoil1 has already checked each side.
            if (FeetToMM(rm11, rm22) < WELBENO.Utils.Unit.FeetToMM(cdst) * 4 && FeetToMM(rm22, rm33) < WELBENO.Utils.Unit.FeetToMM(cdst) * 4)
            {
                TaskDialog.Show("오류", "지정된 방의 크기가 작아서 작도할 수 없습니다.");
                return null;
            }
            double vcr, dd12, dd23, dd34, dd41;
            double shortSide;
            double eCnt1, numRem_d;
            double stPt_d, edPt_d, stPt_d1, edPt_d1, stPt_t, edPt_t, stPt_t1, edPt_t1;
            vcr = 0;
            dd12 = 0;
            dd23 = 0;
            dd34 = 0;
            dd41 = 0;

            XYZ t_vct, r_vct, m_vct, b_vct, tvc1, tvc2, tvc3, tvc4;

            t_vct = null;
            r_vct = null;
            m_vct = null;
            b_vct = null;
            tvc1 = null;
            tvc2 = null;
            tvc3 = null;
            tvc4 = null;

            List<XYZ> retList = new List<XYZ> { };
            List<XYZ> retList1 = new List<XYZ> { };
            dd12 = rm11.DistanceTo(rm22);  //2300
            tvc1 = (rm22 - rm11).Normalize();

            dd23 = rm22.DistanceTo(rm33);  //500
            tvc2 = (rm33 - rm22).Normalize();

            dd34 = rm33.DistanceTo(rm44);  //2300
            tvc3 = (rm44 - rm33).Normalize();

            dd41 = rm44.DistanceTo(rm11);  //500
            tvc4 = (rm11 - rm44).Normalize();

            // Reverse side directions: t_vct 2→1, r_vct 3→2, m_vct 4→3, b_vct 1→4. Each new corner
            // steps back along one of these from the side it heads for.
            t_vct = (rm11 - rm22).Normalize();
            r_vct = (rm22 - rm33).Normalize();
            m_vct = (rm33 - rm44).Normalize();
            b_vct = (rm44 - rm11).Normalize();

            // shortSide is the shorter side. The lap count is governed by how many pitch pairs fit
            // across it.
            if (dd12 > dd23)
                shortSide = dd23;
            else
                shortSide = dd12;


            // All four walls flagged: reserve welNum tight laps on both sides of the short span,
            // then add 4 corners per tight lap. Example: shortSide 2800, cdst 200, welNum 2 gives vcr
            // = 2800 - 300*2 = 2200.
            if (FLG12 == true && FLG34 == true && FLG23 == true && FLG41 == true)
            {
                vcr = shortSide - (cdst * 0.5 * (welNum * 2 - 1)) * 2;
                eCnt1 = Math.Floor(WELBENO.Utils.Unit.FeetToMM(vcr) / WELBENO.Utils.Unit.FeetToMM(cdst));
                numRem_d = vcr - eCnt1 * cdst;
                // When the wall clearance wdst exceeds half the leftover, one pitch fewer fits and
                // the leftover grows by a pitch. The other two branches apply the same rule.
                if (wdst > numRem_d * 0.5)
                {
                    eCnt1--;
                    numRem_d = vcr - eCnt1 * cdst;
                }
                eCnt1 = eCnt1 + welNum * 4;
            }
            else if (FLG12 == true || FLG23 == true || FLG34 == true || FLG41 == true)
            {
                // One to three sides flagged: the out-air allowance is taken off the short side
                // once. Example: shortSide 2800, cdst 200 and welNum 2 give vcr = 2800 - 300 =
                // 2500.
                vcr = shortSide - (cdst * 0.5 * (welNum * 2 - 1));
                eCnt1 = Math.Floor(vcr / cdst);
                numRem_d = vcr - eCnt1 * cdst;
                if (wdst > numRem_d * 0.5)
                {
                    eCnt1--;
                    numRem_d = vcr - eCnt1 * cdst;
                }
                eCnt1 = eCnt1 + welNum * 2;
            }
            else
            {
                // No side flagged: whole pitches across the short side. For example, 2850 with
                // pitch 200 gives 14 and a leftover of 50. With wdst 100 > 25 this becomes 13
                // pitches and a leftover of 250.
                eCnt1 = Math.Floor(shortSide / cdst);
                numRem_d = shortSide - eCnt1 * cdst;
                if (wdst > numRem_d * 0.5)
                {
                    eCnt1--;
                    numRem_d = shortSide - eCnt1 * cdst;
                }
            }

            // If side 1-2 is the longer one, wdst insets the runs meeting sides 2-3 and 4-1 (_d,
            // _t). Half the leftover insets those meeting sides 3-4 and 1-2 (_d1, _t1). Otherwise
            // the two are swapped.
            if (dd12 > dd23)
            {
                stPt_d = wdst;
                edPt_d = wdst;
                stPt_d1 = numRem_d * 0.5;
                edPt_d1 = numRem_d * 0.5;
                stPt_t = wdst;
                edPt_t = wdst;
                stPt_t1 = numRem_d * 0.5;
                edPt_t1 = numRem_d * 0.5;
            }
            else
            {
                stPt_d = numRem_d * 0.5;
                edPt_d = numRem_d * 0.5;
                stPt_d1 = wdst;
                edPt_d1 = wdst;
                stPt_t = numRem_d * 0.5;
                edPt_t = numRem_d * 0.5;
                stPt_t1 = wdst;
                edPt_t1 = wdst;
            }

            XYZ cs = null;
            XYZ ce = null;
            XYZ ds = null;
            XYZ de = null;
            XYZ es = null;
            XYZ e_pnt = null;
            XYZ fe = null;
            XYZ fs = null;
            XYZ gs = null;
            XYZ is_ = null;
            XYZ js = null;
            XYZ he = null;
            XYZ id = null;
            XYZ ie = null;
            XYZ je = null;
            XYZ ke = null;
            XYZ ko = null;

            // The outer spiral starts on side 4-1, edPt_t1 from corner 1, and the inner one starts
            // one pch12 further. Neighbouring runs of the two spirals thus alternate one pitch
            // apart.
            cs = rm11 + b_vct * (edPt_t1);
            js = rm11 + b_vct * (pch12 + edPt_t1);
            retList.Add(cs);
            retList1.Add(js);
            bool continueSpiral = true;
            int prCount = 0;
            // Each pass adds one corner. prCount % 4 picks the side it heads for (0: side 2-3, 1:
            // side 3-4, 2: side 4-1, 3: side 1-2), and prCount / 4 is the lap index. A stop clears
            // continueSpiral, but that pass's corner is still added.
            while (continueSpiral)
            {
                if (prCount % 4 == 0)
                {
                    if (prCount < 4)
                    {
                        // First lap: the corner is placed edPt_d inside side 2-3 by CRS_DST_PNT.
                        // The spiral continues while side 1-2 minus that inset, in whole
                        // millimetres, exceeds pch23 + pch41.
                        ce = CRS_DST_PNT(rm22, rm33, cs, t_vct, edPt_d, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(dd12 - edPt_d)) > WELBENO.Utils.Unit.FeetToMM(pch23 + pch41)) continueSpiral = true;
                        else continueSpiral = false;
                        cs = ce;
                    }
                    else
                    {
                        // Later laps: gs is where the previous lap's run cs–ds meets the line from
                        // the last corner fe built by Polar with side 1-2. The new corner steps
                        // back from gs along t_vct.
                        gs = GetIntersectionPoint(cs, ds, fe, WELBENO.Utils.Util.Polar(fe, rm11, rm22, dd12));
                        // Step by lap: 2·pch23 below welNum (out-air laps), cdst + pch23 at
                        // welNum, and 2·cdst above it. Example: cdst 200, halved pch23 100 and
                        // welNum 2 give steps of 200, 300 and 400 for laps 1, 2 and 3.
                        if (Math.Floor(prCount / 4d) == welNum)
                            ce = WELBENO.Utils.Util.Polar(gs, t_vct, cdst + pch23);
                        else if (Math.Floor(prCount / 4d) > welNum)
                            ce = WELBENO.Utils.Util.Polar(gs, t_vct, cdst * 2);
                        else
                            ce = WELBENO.Utils.Util.Polar(gs, t_vct, pch23 * 2);
                        // ht2 is the span from gs to the last corner and ht1 the step. The spiral
                        // stops once the remainder after the step is at most two pitches, within
                        // 0.01 mm. Example: span 1000, step 400 and pitch 200 leave 600 > 400, so
                        // it continues.
                        var ht1 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(ce));
                        var ht2 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(fe));
                        var ht3 = Math.Floor(ht2 - ht1);
                        if (ht3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(ht3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        cs = ce;
                    }
                    retList.Add(cs);
                }
                else if (prCount % 4 == 1)
                {
                    if (prCount < 4)
                    {
                        // The first-lap corners toward sides 3-4 and 4-1 follow the same pattern.
                        // Their continue tests subtract both margins of the side being crossed.
                        de = CRS_DST_PNT(rm33, rm44, cs, r_vct, edPt_d1, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(dd23 - (stPt_d1 + edPt_d1))) > WELBENO.Utils.Unit.FeetToMM(pch34 + pch12))
                            continueSpiral = true;
                        else continueSpiral = false;
                        ds = de;
                    }
                    else
                    {
                        gs = GetIntersectionPoint(ds, es, cs, WELBENO.Utils.Util.Polar(cs, rm22, rm33, dd23));
                        if (Math.Floor(prCount / 4d) == welNum)
                            de = WELBENO.Utils.Util.Polar(gs, r_vct, cdst + pch34);
                        else if (Math.Floor(prCount / 4d) > welNum)
                            de = WELBENO.Utils.Util.Polar(gs, r_vct, cdst * 2);
                        else
                            de = WELBENO.Utils.Util.Polar(gs, r_vct, pch34 * 2);
                        var ht1 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(de));
                        var ht2 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(cs));
                        var ht3 = Math.Floor(ht2 - ht1);
                        if (ht3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(ht3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        ds = de;
                    }
                    retList.Add(ds);
                }
                else if (prCount % 4 == 2)
                {
                    if (prCount < 4)
                    {
                        e_pnt = CRS_DST_PNT(rm44, rm11, ds, m_vct, edPt_t, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(dd34 - (stPt_t + edPt_t))) > WELBENO.Utils.Unit.FeetToMM(pch23 + pch41))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                        es = e_pnt;
                    }
                    else
                    {
                        gs = GetIntersectionPoint(es, fe, ds, WELBENO.Utils.Util.Polar(ds, rm33, rm44, dd34));
                        if (Math.Floor(prCount / 4d) == welNum) e_pnt = WELBENO.Utils.Util.Polar(gs, m_vct, cdst + pch41);
                        else if (Math.Floor(prCount / 4d) > welNum) e_pnt = WELBENO.Utils.Util.Polar(gs, m_vct, cdst * 2);
                        else
                            e_pnt = WELBENO.Utils.Util.Polar(gs, m_vct, pch41 * 2);
                        var ht1 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(e_pnt));
                        var ht2 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(ds));
                        var ht3 = Math.Floor(ht2 - ht1);
                        if (ht3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(ht3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        es = e_pnt;
                    }
                    retList.Add(es);
                }
                else if (prCount % 4 == 3)
                {
                    if (prCount < 4)
                    {
                        // The first lap closes two pitches short of side 1-2's start row, leaving
                        // the row between for the inner spiral.
                        fs = CRS_DST_PNT(rm11, rm22, es, b_vct, edPt_t1 + pch12 * 2, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(dd41 - (stPt_t1 + edPt_t1 + pch12 * 2))) > WELBENO.Utils.Unit.FeetToMM(pch34 + pch12)) continueSpiral = true;
                        else continueSpiral = false;
                        fe = fs;
                    }
                    else
                    {
                        gs = GetIntersectionPoint(fe, cs, es, WELBENO.Utils.Util.Polar(es, rm44, rm11, dd41));
                        if (Math.Floor(prCount / 4d) == welNum) fs = WELBENO.Utils.Util.Polar(gs, b_vct, cdst + pch12);
                        else if (Math.Floor(prCount / 4d) > welNum) fs = WELBENO.Utils.Util.Polar(gs, b_vct, cdst * 2);
                        else
                            fs = WELBENO.Utils.Util.Polar(gs, b_vct, pch12 * 2);
                        var ht1 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(fs));
                        var ht2 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(es));
                        var ht3 = Math.Floor(ht2 - ht1);
                        if (ht3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(ht3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        fe = fs;
                    }
                    retList.Add(fe);

                }
                prCount++;
            }
            continueSpiral = true;
            prCount = 0;
            // The inner spiral walks the same four phases with each first-lap inset one pitch
            // larger. In later laps it steps 2·pch below welNum and 2·cdst from welNum on.
            while (continueSpiral)
            {
                if (prCount % 4 == 0)
                {
                    if (prCount < 4)
                    {
                        js = CRS_DST_PNT(rm22, rm33, js, t_vct, edPt_d + pch23, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(dd12 - (stPt_d + pch23))) > WELBENO.Utils.Unit.FeetToMM(pch23 + pch41)) continueSpiral = true;
                        else continueSpiral = false;
                    }
                    else
                    {
                        gs = GetIntersectionPoint(js, ke, he, WELBENO.Utils.Util.Polar(he, rm11, rm22, dd12));
                        if (Math.Floor(prCount / 4d) == welNum) id = WELBENO.Utils.Util.Polar(gs, t_vct, cdst * 2);
                        else if (Math.Floor(prCount / 4d) > welNum) id = WELBENO.Utils.Util.Polar(gs, t_vct, cdst * 2);
                        else id = WELBENO.Utils.Util.Polar(gs, t_vct, pch23 * 2);
                        var ht1 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(id));
                        var ht2 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(he));
                        var ht3 = Math.Floor(ht2 - ht1);
                        if (ht3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(ht3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        js = id;

                    }
                    retList1.Add(js);

                }
                else if (prCount % 4 == 1)
                {
                    if (prCount < 4)
                    {
                        ke = CRS_DST_PNT(rm33, rm44, js, r_vct, edPt_d1 + pch34, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(dd23 - (stPt_d1 + edPt_d1 + pch34 + pch12))) > WELBENO.Utils.Unit.FeetToMM(pch34 + pch12)) continueSpiral = true;
                        else continueSpiral = false;
                    }
                    else
                    {
                        gs = GetIntersectionPoint(ke, is_, js, WELBENO.Utils.Util.Polar(js, rm22, rm33, dd23));
                        if (Math.Floor(prCount / 4d) == welNum) je = WELBENO.Utils.Util.Polar(gs, r_vct, cdst * 2);
                        else if (Math.Floor(prCount / 4d) > welNum) je = WELBENO.Utils.Util.Polar(gs, r_vct, cdst * 2);
                        else je = WELBENO.Utils.Util.Polar(gs, r_vct, pch34 * 2);
                        var ht1 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(je));
                        var ht2 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(js));
                        var ht3 = Math.Floor(ht2 - ht1);
                        if (ht3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(ht3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        ke = je;
                    }
                    retList1.Add(ke);
                }
                else if (prCount % 4 == 2)
                {
                    if (prCount < 4)
                    {
                        is_ = CRS_DST_PNT(rm44, rm11, ke, m_vct, edPt_t + pch41, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(dd34 - (stPt_t + edPt_t + pch23 + pch41))) > WELBENO.Utils.Unit.FeetToMM(pch23 + pch41)) continueSpiral = true;
                        else continueSpiral = false;
                    }
                    else
                    {
                        gs = GetIntersectionPoint(is_, he, ke, WELBENO.Utils.Util.Polar(ke, rm33, rm44, dd34));
                        if (Math.Floor(prCount / 4d) == welNum) ie = WELBENO.Utils.Util.Polar(gs, m_vct, cdst * 2);
                        else if (Math.Floor(prCount / 4d) > welNum) ie = WELBENO.Utils.Util.Polar(gs, m_vct, cdst * 2);
                        else ie = WELBENO.Utils.Util.Polar(gs, m_vct, pch41 * 2);
                        var ht1 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(ie));
                        var ht2 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(ke));
                        var ht3 = Math.Floor(ht2 - ht1);
                        if (ht3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(ht3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        is_ = ie;
                    }
                    retList1.Add(is_);
                }
                else if (prCount % 4 == 3)
                {
                    if (prCount < 4)
                    {
                        // The inner first lap ends three pitches from side 1-2, one beyond the
                        // outer lap's end. It also stops when this last leg is shorter than two
                        // pitches, or equal within 0.0000328084 ft, which is 0.01 mm.
                        he = CRS_DST_PNT(rm11, rm22, is_, b_vct, edPt_t1 + pch12 * 3, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(dd41 - (stPt_t1 + edPt_t1 + pch12 * 3))) > WELBENO.Utils.Unit.FeetToMM(pch34 + pch12)) continueSpiral = true;
                        else continueSpiral = false;
                        if (WELBENO.Utils.Unit.FeetToMM(is_.DistanceTo(he)) < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(is_.DistanceTo(he) - cdst * 2) < 0.0000328084)
                            continueSpiral = false;
                    }
                    else
                    {
                        gs = GetIntersectionPoint(he, js, is_, WELBENO.Utils.Util.Polar(is_, rm44, rm11, dd41));
                        if (Math.Floor(prCount / 4d) == welNum) ko = WELBENO.Utils.Util.Polar(gs, b_vct, cdst * 2);
                        else if (Math.Floor(prCount / 4d) > welNum) ko = WELBENO.Utils.Util.Polar(gs, b_vct, cdst * 2);
                        else ko = WELBENO.Utils.Util.Polar(gs, b_vct, pch12 * 2);
                        var ht1 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(ko));
                        var ht2 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(is_));
                        var ht3 = Math.Floor(ht2 - ht1);
                        if (ht3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(ht3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        he = ko;
                    }
                    retList1.Add(he);
                }
                prCount++;
            }


            // When the two spirals end closer than two pitches apart, both last corners are
            // dropped.
            var tpt1 = retList.Last();
            var tpt2 = retList1.Last();
            if (WELBENO.Utils.Unit.FeetToMM(tpt1.DistanceTo(tpt2)) < WELBENO.Utils.Unit.FeetToMM(cdst * 2))
            {
                retList.RemoveAt(retList.Count() - 1);
                retList1.RemoveAt(retList1.Count() - 1);
            }


            // From here each list needs at least three points, or the indexing fails.
            var outerLast = retList.Last();
            var outerPrev = retList[retList.Count() - 2];
            var outerPrev2 = retList[retList.Count() - 3];
            var innerLast = retList1.Last();
            var innerPrev = retList1[retList1.Count() - 2];
            var innerPrev2 = retList1[retList1.Count() - 3];
            var dst1 = outerLast.DistanceTo(outerPrev);
            var dst2 = outerPrev.DistanceTo(outerPrev2);
            outerLast = retList.Last();
            outerPrev = retList[retList.Count() - 2];
            outerPrev2 = retList[retList.Count() - 3];
            innerLast = retList1.Last();
            innerPrev = retList1[retList1.Count() - 2];
            innerPrev2 = retList1[retList1.Count() - 3];
            // Each final leg is cut to (length + cdst) / 2 from its previous corner, e.g. a 1000
            // leg with pitch 200 ends 600 along. Reversing the inner list and appending it makes
            // one path in on the outer spiral and back out on the inner.
            var pt1 = WELBENO.Utils.Util.Polar(outerPrev, outerPrev, outerLast, (outerLast.DistanceTo(outerPrev) + cdst) / 2);
            var pt2 = WELBENO.Utils.Util.Polar(innerPrev, innerPrev, innerLast, (innerLast.DistanceTo(innerPrev) + cdst) / 2);
            retList.RemoveAt(retList.Count() - 1);
            retList.Add(pt1);
            retList1.RemoveAt(retList1.Count() - 1);
            retList1.Add(pt2);
            retList1.Reverse();
            retList.AddRange(retList1);
            return retList;
        }



        /// <summary>
        /// Builds one zone's path the same way as PLINE_DRW_TORCOIL1, inside the corners
        /// DrawTorCoil1 computed for the zone. It uses OrgRem12 and OrgRem23 as margins instead of
        /// wdst. It returns null after a dialog when side 1-2 or side 2-3 is shorter than four
        /// pitches, compared in feet.
        /// </summary>
        public List<XYZ> WYN_PLINE_DRW1(XYZ rm11, XYZ rm22, XYZ rm33, XYZ rm44, int wyn, UIApplication uiapp, Document doc)
        {
            if (rm11.DistanceTo(rm22) < cdst * 4 || rm22.DistanceTo(rm33) < cdst * 4)
            {
                TaskDialog.Show("오류", "지정된 방의 크기가 작아서 작도할 수 없습니다.");
                return null;
            }
            XYZ sp1 = null;
            XYZ sp2 = null;
            XYZ ph = null;
            XYZ h1 = null;
            XYZ ep = null;
            XYZ e1 = null;
            XYZ ep2 = null;
            XYZ ep1 = null;
            XYZ gs = null;
            XYZ bb = null;
            XYZ by = null;
            XYZ ch = null;
            XYZ co = null;
            XYZ cs = null;
            XYZ ct = null;
            XYZ cv = null;
            XYZ dv = null;
            XYZ t_vct = null;
            XYZ r_vct = null;
            XYZ m_vct = null;
            XYZ b_vct = null;
            XYZ tvc1 = null;
            XYZ tvc2 = null;
            XYZ tvc3 = null;
            XYZ tvc4 = null;
            List<XYZ> ret_list = new List<XYZ> { };
            List<XYZ> ret_list1 = new List<XYZ> { };
            double rm1, rm2, rm3, rm4;
            rm1 = rm11.DistanceTo(rm22);  //2300
            tvc1 = (rm22 - rm11).Normalize();

            rm2 = rm22.DistanceTo(rm33);  //500
            tvc2 = (rm33 - rm22).Normalize();

            rm3 = rm33.DistanceTo(rm44);  //2300
            tvc3 = (rm44 - rm33).Normalize();

            rm4 = rm44.DistanceTo(rm11);  //500
            tvc4 = (rm11 - rm44).Normalize();

            t_vct = (rm11 - rm22).Normalize();
            r_vct = (rm22 - rm33).Normalize();
            m_vct = (rm33 - rm44).Normalize();
            b_vct = (rm44 - rm11).Normalize();

            double shortSide;
            if (rm1 > rm2)
                shortSide = rm2;
            else
                shortSide = rm1;
            double eCnt;
            double numRem_d, numRem_t;
            double stPt_d, stPt_t, edPt_d, edPt_t;
            // eCnt and the stPt_ values stay zero, so the first-lap tests subtract only the OrgRem
            // margins and pitches.
            eCnt = 0;
            numRem_d = OrgRem12;
            numRem_t = OrgRem23;
            stPt_d = 0;
            stPt_t = 0;
            edPt_d = OrgRem23;
            edPt_t = OrgRem23;


            // sp1 starts OrgRem23 from rm11 along the 2→3 direction, and bb one pch12 further, so
            // the two spirals alternate as in the whole-room path.
            sp1 = WELBENO.Utils.Util.Polar(rm11, tvc2, edPt_t);
            bb = WELBENO.Utils.Util.Polar(rm11, tvc2, pch12 + edPt_t);

            ret_list.Add(sp1);
            ret_list1.Add(bb);
            bool continueSpiral = true;
            int rCount = 0;
            while (continueSpiral)
            {
                if (rCount % 4 == 0)
                {
                    if (rCount < 4)
                    {
                        // First lap toward side 2-3: the corner lands on the zone's side 2-3
                        // itself, with no inset, because that side was already pulled in by
                        // OrgRem12.
                        sp2 = GetIntersectionPoint(rm22, rm33, sp1, WELBENO.Utils.Util.Polar(sp1, rm11, rm22, pch23));
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(rm1 - eCnt)) > WELBENO.Utils.Unit.FeetToMM(pch23 + pch41))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                        sp1 = sp2;
                    }
                    else
                    {
                        gs = GetIntersectionPoint(sp1, h1, ep1, WELBENO.Utils.Util.Polar(ep1, rm11, rm22, rm1));
                        // Later laps choose the step by lap index against welNum and stop on the
                        // two-pitch remainder test, as in PLINE_DRW_TORCOIL1.
                        if (Math.Floor(rCount / 4d) == welNum)
                            sp2 = WELBENO.Utils.Util.Polar(gs, t_vct, cdst + pch23);
                        else if (Math.Floor(rCount / 4d) > welNum)
                            sp2 = WELBENO.Utils.Util.Polar(gs, t_vct, cdst * 2);
                        else
                            sp2 = WELBENO.Utils.Util.Polar(gs, t_vct, pch23 * 2);
                        var ht1 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(sp2));
                        var ht2 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(ep1));
                        var ht3 = Math.Floor(ht2 - ht1);
                        if (ht3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(ht3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        sp1 = sp2;
                    }
                    ret_list.Add(sp1);
                }
                if (rCount % 4 == 1)
                {
                    if (rCount < 4)
                    {
                        ph = CRS_DST_PNT(rm33, rm44, sp1, r_vct, numRem_t, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(rm2 - (numRem_d + numRem_t))) > WELBENO.Utils.Unit.FeetToMM(pch34 + pch12))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                        h1 = ph;
                    }
                    else
                    {
                        gs = GetIntersectionPoint(h1, e1, sp1, WELBENO.Utils.Util.Polar(sp1, rm22, rm33, rm2));
                        if (Math.Floor(rCount / 4d) == welNum)
                            ph = WELBENO.Utils.Util.Polar(gs, r_vct, cdst + pch34);
                        else if (Math.Floor(rCount / 4d) > welNum)
                            ph = WELBENO.Utils.Util.Polar(gs, r_vct, cdst * 2);
                        else
                            ph = WELBENO.Utils.Util.Polar(gs, r_vct, pch34 * 2);
                        var ht1 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(ph));
                        var ht2 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(sp1));
                        var ht3 = Math.Floor(ht2 - ht1);
                        if (ht3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(ht3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        h1 = ph;
                    }
                    ret_list.Add(h1);
                }
                if (rCount % 4 == 2)
                {
                    if (rCount < 4)
                    {
                        // Side 4-1 of the zone is also reached with no inset, along a line from h1
                        // parallel to side 3-4.
                        ep = GetIntersectionPoint(rm44, rm11, h1, WELBENO.Utils.Util.Polar(h1, rm33, rm44, pch41));
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(rm3 - (stPt_d + stPt_t))) > WELBENO.Utils.Unit.FeetToMM(pch23 + pch41))
                            continueSpiral = true;
                        else continueSpiral = false;
                        e1 = ep;
                    }
                    else
                    {
                        gs = GetIntersectionPoint(e1, ep1, h1, WELBENO.Utils.Util.Polar(h1, rm33, rm44, rm3));
                        if (Math.Floor(rCount / 4d) == welNum)
                            ep = WELBENO.Utils.Util.Polar(gs, m_vct, cdst + pch41);
                        else if (Math.Floor(rCount / 4d) > welNum)
                            ep = WELBENO.Utils.Util.Polar(gs, m_vct, cdst * 2);
                        else
                            ep = WELBENO.Utils.Util.Polar(gs, m_vct, pch41 * 2);
                        var ht1 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(ep));
                        var ht2 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(h1));
                        var ht3 = Math.Floor(ht2 - ht1);
                        if (ht3<WELBENO.Utils.Unit.FeetToMM(cdst*2) || Math.Abs(ht3- WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        e1 = ep;
                    }
                    ret_list.Add(e1);
                }
                if(rCount%4 == 3)
                {
                    if (rCount < 4)
                    {
                        // The first lap closes two pitches short of the start row, leaving room
                        // for the inner spiral's run.
                        ep2 = CRS_DST_PNT(rm11, rm22, e1, b_vct, edPt_t + pch12 * 2, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(rm4 - (edPt_d + edPt_t) + pch12 * 2)) > WELBENO.Utils.Unit.FeetToMM(pch34 + pch12))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                        ep1 = ep2;
                    }
                    else
                    {
                        gs = GetIntersectionPoint(ep1, sp1, e1, WELBENO.Utils.Util.Polar(e1, rm44, rm11, rm4));
                        if (Math.Floor(rCount / 4d) == welNum)
                            ep2 = WELBENO.Utils.Util.Polar(gs, b_vct, cdst + pch12);
                        else if (Math.Floor(rCount / 4d) > welNum)
                            ep2 = WELBENO.Utils.Util.Polar(gs, b_vct, cdst * 2);
                        else
                            ep2 = WELBENO.Utils.Util.Polar(gs, b_vct, pch12 * 2);
                        var ht1 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(ep2));
                        var ht2 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(e1));
                        var ht3 = Math.Floor(ht2 - ht1);
                        if (ht3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(ht3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        ep1 = ep2;
                    }
                    ret_list.Add(ep1);
                }
                rCount++;
            }//end while

            continueSpiral = true;
            rCount = 0;

            // The inner spiral's first-lap insets are one pitch larger than the outer's. Its later
            // laps step 2·pch below welNum and 2·cdst from welNum on.
            while(continueSpiral)
            {
                if (rCount % 4 == 0)
                {
                    if (rCount < 4)
                    {
                        bb = CRS_DST_PNT(rm22, rm33, bb, t_vct, pch23, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(rm1 - (eCnt + pch23))) > WELBENO.Utils.Unit.FeetToMM(pch23 + pch41))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                    }
                    else
                    {
                        gs = GetIntersectionPoint(bb, ch, cv, WELBENO.Utils.Util.Polar(cv, rm11, rm22, rm1));
                        if (Math.Floor(rCount / 4d) == welNum)
                            by = WELBENO.Utils.Util.Polar(gs, t_vct, cdst * 2);
                        else if (Math.Floor(rCount / 4d) > welNum)
                            by = WELBENO.Utils.Util.Polar(gs, t_vct, cdst * 2);
                        else
                            by = WELBENO.Utils.Util.Polar(gs, t_vct, pch23 * 2);
                        var ht1 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(by));
                        var ht2 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(cv));
                        var ht3 = Math.Floor(ht2 - ht1);
                        // This stop test uses a 0.001 mm tolerance; the other tests use 0.01 mm.
                        if (ht3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(ht3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.001)
                            continueSpiral = false;
                        bb = by;
                    }
                    ret_list1.Add(bb);

                }
                if (rCount % 4 == 1)
                {
                    if (rCount < 4)
                    {
                        ch = CRS_DST_PNT(rm33, rm44, bb, r_vct, numRem_t + pch34, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(rm2 - (numRem_d + numRem_t + pch34 + pch12))) > WELBENO.Utils.Unit.FeetToMM(pch34 + pch12))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                    }
                    else
                    {
                        gs = GetIntersectionPoint(ch, cs, bb, WELBENO.Utils.Util.Polar(bb, rm22, rm33, rm2));
                        if (Math.Floor(rCount / 4d) == welNum)
                            co = WELBENO.Utils.Util.Polar(gs, r_vct, cdst * 2);
                        else if (Math.Floor(rCount / 4d) > welNum)
                            co = WELBENO.Utils.Util.Polar(gs, r_vct, cdst * 2);
                        else
                            co = WELBENO.Utils.Util.Polar(gs, r_vct, pch34 * 2);
                        var ht1 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(co));
                        var ht2 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(bb));
                        var ht3 = Math.Floor(ht2 - ht1);
                        if (ht3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(ht3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        ch = co;
                    }
                    ret_list1.Add(ch);

                }
                if (rCount % 4 == 2)
                {
                    if (rCount < 4)
                    {
                        // The inner corner toward side 4-1 is inset by pch12.
                        cs = CRS_DST_PNT(rm44, rm11, ch, m_vct, pch12, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(rm3 - (stPt_d + stPt_t + pch23 + pch41))) > WELBENO.Utils.Unit.FeetToMM(pch23 + pch41))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                    }
                    else
                    {
                        gs = GetIntersectionPoint(cs, cv, ch, WELBENO.Utils.Util.Polar(ch, rm33, rm44, rm3));
                        if (Math.Floor(rCount / 4d) == welNum)
                            ct = WELBENO.Utils.Util.Polar(gs, m_vct, cdst * 2);
                        else if (Math.Floor(rCount / 4d) > welNum)
                            ct = WELBENO.Utils.Util.Polar(gs, m_vct, cdst * 2);
                        else
                            ct = WELBENO.Utils.Util.Polar(gs, m_vct, pch41 *2);
                        var ht1 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(ct));
                        var ht2 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(ch));
                        var ht3 = Math.Floor(ht2 - ht1);
                        if (ht3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(ht3 - WELBENO.Utils.Unit.FeetToMM(cdst*2))<0.01)
                            continueSpiral = false;
                        cs = ct;
                    }
                    ret_list1.Add(cs);
                }
                if (rCount % 4 == 3)
                {
                    if (rCount < 4)
                    {
                        cv = CRS_DST_PNT(rm11, rm22, cs, b_vct, edPt_t + pch12 * 3, uiapp, doc);
                        if (Math.Floor(WELBENO.Utils.Unit.FeetToMM(rm4 - (edPt_d + edPt_t + pch12 * 3 + pch34))) > WELBENO.Utils.Unit.FeetToMM(pch34 + pch12))
                            continueSpiral = true;
                        else
                            continueSpiral = false;
                    }
                    else
                    {
                        gs = GetIntersectionPoint(cv, bb, cs, WELBENO.Utils.Util.Polar(cs, rm44, rm11, rm4));
                        if (Math.Floor(rCount / 4d) == welNum)
                            dv = WELBENO.Utils.Util.Polar(gs, b_vct, cdst * 2);
                        else if (Math.Floor(rCount / 4d) > welNum)
                            dv = WELBENO.Utils.Util.Polar(gs, b_vct, cdst * 2);
                        else
                            dv = WELBENO.Utils.Util.Polar(gs, b_vct, pch12 * 2);
                        var ht1 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(dv));
                        var ht2 = WELBENO.Utils.Unit.FeetToMM(gs.DistanceTo(cs));
                        var ht3 = Math.Floor(ht2 - ht1);
                        if (ht3 < WELBENO.Utils.Unit.FeetToMM(cdst * 2) || Math.Abs(ht3 - WELBENO.Utils.Unit.FeetToMM(cdst * 2)) < 0.01)
                            continueSpiral = false;
                        cv = dv;
                    }
                    ret_list1.Add(cv);
                }
                rCount++;
            }//End While

            // When the two spiral ends are closer than two pitches, both last corners are dropped.
            XYZ tpt1 = ret_list.Last();
            XYZ tpt2 = ret_list1.Last();
            if (WELBENO.Utils.Unit.FeetToMM(cdst * 2) > WELBENO.Utils.Unit.FeetToMM(tpt1.DistanceTo(tpt2)))
            {
                ret_list.RemoveAt(ret_list.Count() - 1);
                ret_list1.RemoveAt(ret_list1.Count() - 1);
            }
            // A last corner within 0.01 mm of the one before it is dropped, so no zero-length leg
            // reaches the pipe step.
            if (ret_list.Last().IsAlmostEqualTo(ret_list[ret_list.Count() - 2], 0.0000328084))
                ret_list.RemoveAt(ret_list.Count() - 1);
            if (ret_list1.Last().IsAlmostEqualTo(ret_list1[ret_list1.Count() - 2], 0.0000328084))
                ret_list1.RemoveAt(ret_list1.Count() - 1);

            XYZ tcv = ret_list.Last();
            XYZ tcv2 = ret_list[ret_list.Count() - 2];
            XYZ tcrv = ret_list[ret_list.Count() - 3];
            XYZ bcv = ret_list1.Last();
            XYZ bcv2 = ret_list1[ret_list1.Count() - 2];
            XYZ bcrv = ret_list1[ret_list1.Count() - 3];
            double dst1 = tcv.DistanceTo(tcv2);
            double dst2 = tcv2.DistanceTo(tcrv);

            // When the outer path's last leg is longer than the one before, both lists drop their
            // last corner before shortening, so each path ends one leg earlier.
            if(dst1>dst2)
            {
                ret_list.RemoveAt(ret_list.Count() - 1);
                ret_list1.RemoveAt(ret_list1.Count() - 1);

                tcv = ret_list.Last();
                tcv2 = ret_list[ret_list.Count() - 2];
                tcrv = ret_list[ret_list.Count() - 3];
                bcv = ret_list1.Last();
                bcv2 = ret_list1[ret_list1.Count() - 2];
                bcrv = ret_list1[ret_list1.Count() - 3];

                // Each final leg is cut to (length + cdst) / 2 from its previous corner. For
                // example, an 800 leg with pitch 200 ends 500 along.
                var pt1 = WELBENO.Utils.Util.Polar(tcv2, tcv2, tcv, (tcv.DistanceTo(tcv2) + cdst) / 2);
                var pt2 = WELBENO.Utils.Util.Polar(bcv2, bcv2, bcv, (bcv.DistanceTo(bcv2) + cdst) / 2);

                ret_list.RemoveAt(ret_list.Count() - 1);
                ret_list.Add(pt1);
                ret_list1.RemoveAt(ret_list1.Count() - 1);
                ret_list1.Add(pt2);
            }
            else
            {
                tcv = ret_list.Last();
                tcv2 = ret_list[ret_list.Count() - 2];
                tcrv = ret_list[ret_list.Count() - 3];
                bcv = ret_list1.Last();
                bcv2 = ret_list1[ret_list1.Count() - 2];
                bcrv = ret_list1[ret_list1.Count() - 3];

                var pt1 = WELBENO.Utils.Util.Polar(tcv2, tcv2, tcv, (tcv.DistanceTo(tcv2) + cdst) / 2);
                var pt2 = WELBENO.Utils.Util.Polar(bcv2, bcv2, bcv, (bcv.DistanceTo(bcv2) + cdst) / 2);

                ret_list.RemoveAt(ret_list.Count() - 1);
                ret_list.Add(pt1);
                ret_list1.RemoveAt(ret_list1.Count() - 1);
                ret_list1.Add(pt2);
            }
            // Reversing the inner list and appending it gives one path in along the outer spiral
            // and back along the inner.
            ret_list1.Reverse();
            ret_list.AddRange(ret_list1);
            return ret_list;
        }


        //배관 작도시 연속된 코일 간의 거리가 일정하도록 조정해주는 함수
        public XYZ CRS_DST_PNT(XYZ tp1, XYZ tp2, XYZ t1, XYZ tVec, double tPach, UIApplication uiapp, Document doc)
        { 
            // Finds where the line through t1 along tVec meets line tp1–tp2, then steps tPach back
            // along tVec, giving a point tPach inside that side. Callers pass unit vectors, and
            // tPach must be nonzero because t1 and tpnt define the crossing line. Example: t1 at
            // x=0, a side at x=1000, tVec (-1,0,0) and tPach 50 give x=950.
            tVec.Normalize();
            XYZ tpnt = t1 + tVec * tPach;
            XYZ rPnt;

            XYZ tmpM1 = GetIntersectionPoint(tp1,tp2,tpnt,t1);
            rPnt = tmpM1 + tVec * tPach;

            return rPnt;
        }

        /// <summary>
        /// Total polyline length in feet.
        /// </summary>
        public double VRT_PL_DRW1(UIApplication uiapp, Document doc, List<XYZ> VAPP)
        {
            // Sums the distances between consecutive points, Z included. A list of zero or one
            // point gives 0.
            View view = doc.ActiveView;
            double vdst = 0;
            double dst_s = 0;
            for(int i=0; i<VAPP.Count()-1;i++)
            {
                dst_s = VAPP[i].DistanceTo(VAPP[i + 1]);
                vdst = vdst + dst_s;
            }
            return vdst;
        }


        /// <summary>
        /// Creates one model line per consecutive point pair on the active view's sketch plane and
        /// returns them in order. Must run inside an open transaction.
        /// </summary>
        public List<Element> PIPE_ELEM_LIST(UIApplication uiapp, Document doc, List<XYZ> VAPP)
        {
            View view = doc.ActiveView;
            double vdst = 0;
            double dst_s = 0;

            List<Element> eList = new List<Element>();
            for (int i = 0; i < VAPP.Count() - 1; i++)
            {
                ModelCurve mCurve = WELBENO.Utils.Util.NewModelLine(uiapp, view.SketchPlane.GetPlane(),VAPP[i],VAPP[i+1]);
                dst_s = VAPP[i].DistanceTo(VAPP[i + 1]);
                vdst = vdst + dst_s;
                eList.Add(mCurve);
            }
            return eList;
        }



        /// <summary>
        /// Distance between the points in millimetres, rounded to four places; the minimum-size
        /// checks compare it with four pitches.
        /// </summary>
        public double FeetToMM(XYZ spt, XYZ ept)
        {
            double mm = 0;
            mm = Math.Round(WELBENO.Utils.Unit.FeetToMM(spt.DistanceTo(ept)), 4);
            return mm;
        }

        /// <summary>
        /// Treats the distance between the points as millimetres and converts it to feet, rounded
        /// to four places.
        /// </summary>
        public double MMToFeet(XYZ spt, XYZ ept)
        {
            double feet = 0;
            feet = Math.Round(WELBENO.Utils.Unit.MMToFeet(spt.DistanceTo(ept)), 4);
            return feet;
        }


        /// <summary>
        /// AngleTo gives an unsigned angle between 0 and π to the X axis, so directions mirrored
        /// about X give the same result. It is converted by RTD and rounded to three places.
        /// </summary>
        public double Angle2D(XYZ spt, XYZ ept)
        {
            double retAng = 0;
            XYZ temp = (ept - spt).Normalize();
            retAng = Math.Round(WELBENO.Utils.Util.RTD(temp.AngleTo(XYZ.BasisX)), 3);
            return retAng;
        }

        /// <summary>
        /// Draws an X marker around pt. 0.328084 ft equals 100 mm, the same offset MMToFeet(100)
        /// gives pt2. Needs an open transaction and returns true.
        /// </summary>
        public bool Pyosi(UIApplication uiapp, Document doc, XYZ pt)
        {
            XYZ pt1 = new XYZ(pt.X - 0.328084, pt.Y + 0.328084, pt.Z);
            XYZ pt2 = new XYZ(pt.X + WELBENO.Utils.Unit.MMToFeet(100), pt.Y + WELBENO.Utils.Unit.MMToFeet(100), pt.Z);
            XYZ pt3 = new XYZ(pt.X + 0.328084, pt.Y - 0.328084, pt.Z);
            XYZ pt4 = new XYZ(pt.X - 0.328084, pt.Y - 0.328084, pt.Z);

            View view = doc.ActiveView;
            WELBENO.Utils.Util.NewModelLine(uiapp, view.SketchPlane.GetPlane(), pt1, pt3);
            WELBENO.Utils.Util.NewModelLine(uiapp, view.SketchPlane.GetPlane(), pt2, pt4);

            return true;
        }

        /// <summary>
        /// Intersects the infinite 2D lines p1–p2 and p3–p4 in XY. Example: (0,0)–(2,0) and
        /// (1,-1)–(1,1) give intDet 4, deltaP2X 2 and the point (1,0).
        /// </summary>
        public XYZ GetIntersectionPoint(XYZ p1, XYZ p2, XYZ p3, XYZ p4)
        {
            double intDet = (p1.X - p2.X) * (p3.Y - p4.Y) - (p1.Y - p2.Y) * (p3.X - p4.X);
            // Only an exactly zero determinant (parallel lines) gives null; nearly parallel lines
            // give a distant point.
            if (intDet == 0)
                return null;
            else
            {
                double deltaP1X = p1.X * p2.Y - p1.Y * p2.X;
                double deltaP2X = p3.X * p4.Y - p3.Y * p4.X;
                double ip_x = (deltaP1X * (p3.X - p4.X) - (p1.X - p2.X) * deltaP2X) / intDet;
                double ip_y = (deltaP1X * (p3.Y - p4.Y) - (p1.Y - p2.Y) * deltaP2X) / intDet;

                // Z comes from p1. The point may lie beyond the given segments, which the spiral
                // builders rely on when extending to a side.
                XYZ retPt = new XYZ(ip_x, ip_y, p1.Z);
                return retPt;
            }
        }

        /// <summary>
        /// Replaces an ordered list of model lines with pipes of the given type, system and
        /// diameter on the view's level and joins each consecutive pair with an elbow. It then
        /// deletes all the listed elements. Must run inside an open transaction.
        /// </summary>
        public void CreatePipe1(UIDocument uidoc, Document document, List<Element> elementlist, double Coil_Dia, PipeType pipeType, PipingSystemType pipeSysType)
        {
            Level curLevel = document.ActiveView.GenLevel;
            Pipe pipe = null;

            List<Curve> crlist = new List<Curve>();

            for (int i=0; i<elementlist.Count(); i++)
            {
                // Only ModelLine elements become pipes; others are skipped here but still deleted
                // at the end.
                if (elementlist[i] is ModelLine)
                {
                    ModelLine ll = elementlist[i] as ModelLine;
                    Curve c = ll.GeometryCurve;
                    crlist.Add(c);
                }
            }

            // An exception while creating pipes stops the remaining pipes, but the model lines are
            // still deleted below.
            try
            {
                List<Pipe> piList = new List<Pipe>();
                List<Element> el = new List<Element>();

                foreach (var ct in crlist)
                {
                    var ept1 = ct.GetEndPoint(0);
                    var ept2 = ct.GetEndPoint(1);

                    // Without a pipe type no pipe is created, so no elbows follow either.
                    if (pipeType != null)
                    {
                        pipe = Pipe.Create(document, pipeSysType.Id, pipeType.Id, curLevel.Id, ept1, ept2);
                        piList.Add(pipe);
                        Element elt = document.GetElement(pipe.Id);
                        el.Add(elt);
                        ElementId idd = pipe.Id;
                        // Coil_Dia is already in feet, the unit Revit stores the diameter
                        // parameter in.
                        pipe.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM).Set(Coil_Dia);
                    }
                }
                // Regenerating before connecting lets the new pipes' connectors report their
                // current positions.
                document.Regenerate();

                // For each consecutive pair, the two connectors with the closest origins are
                // joined; on a continuous path these sit at the shared end point.
                for (int i = 0; i < piList.Count() - 1; i++)
                {
                    var connectors1 = piList.ElementAt(i).ConnectorManager;
                    var connectorSet1 = connectors1.Connectors;
                    var connectors2 = piList.ElementAt(i + 1).ConnectorManager;
                    var connectorSet2 = connectors2.Connectors;

                    Connector closeConnector1 = null;
                    Connector closeConnector2 = null;
                    double distance = double.MaxValue;

                    foreach (Connector connector1 in connectorSet1)
                    {
                        foreach (Connector connector2 in connectorSet2)
                        {
                            double tDst = connector1.Origin.DistanceTo(connector2.Origin);
                            if (tDst < distance)
                            {
                                closeConnector1 = connector1;
                                closeConnector2 = connector2;
                                distance = tDst;
                            }
                        }
                    }

                    // A failed elbow is ignored, so the remaining pairs still get fittings.
                    try
                    {
                        FamilyInstance elbow = document.Create.NewElbowFitting(closeConnector1, closeConnector2);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            { }

            // The temporary model lines are removed once the pipes exist; null entries are
            // skipped.
            foreach (var rr in elementlist)
            {
                if (rr == null)
                {
                    continue;
                }
                ElementId ecrid = rr.Id;
                document.Delete(ecrid);
            }
        }


        /// <summary>
        /// Copies each point with Z set to the view level's elevation plus offset, keeping X and Y.
        /// Returns null after a dialog when the active view has no level. Reads the doc field, so
        /// DrawTorCoil1 must have set it.
        /// </summary>
        public List<XYZ> PtsElevation(List<XYZ> m_Ptlst, double offset)
        {
            List<XYZ> result = new List<XYZ>();

            Level curLevel = doc.ActiveView.GenLevel;
            if (curLevel == null)
            {
                TaskDialog.Show("뷰 오류", "현재 뷰에서 레벨을 참조할 수 없습니다.");
                return null;
            }

            foreach (var pt in m_Ptlst)
            {
                XYZ rpt = new XYZ(pt.X, pt.Y, curLevel.Elevation + offset);
                result.Add(rpt);
            }
            return result;
        }

    }
}
