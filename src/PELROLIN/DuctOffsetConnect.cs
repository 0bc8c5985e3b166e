/*
 * Revit external command that joins two picked ducts at different heights by placing a
 * T_Rectangular_UPDOWN duct fitting between their facing ends. Execute loops: the user picks two
 * ducts, the ducts and their picked connectors are ordered by height, an angle is read from the
 * AngleSelect dialog, and then one transaction loads or finds the family, places it at the upper
 * duct's free end, sizes it, moves it onto the lower connector and connects both ends. The static
 * doc field is set by Execute, and LoadFamily and the move and rotate helpers read it, so they
 * need Execute to have run first. The other members are geometry and query helpers built on the
 * same document.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using WELBENO.Utils;
using PELROLIN.Revit.Tools;
using PELROLIN.Revit.Tools.Cmd.DuctOffsetConnect;
using System;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace PELROLIN
{
    [Transaction(TransactionMode.Manual)]
    public class DuctOffsetConnect : IExternalCommand
    {
        UIApplication uiapp;
        UIDocument uidoc;
        Autodesk.Revit.ApplicationServices.Application app = null;
        /// <summary>
        /// Public and static, so any code can read it; Execute overwrites it on every pass of its
        /// loop.
        /// </summary>
        public static Document doc;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // When WorkMain reports the instance as not valid, the command ends as Succeeded
                // without touching the model.
                if (!WorkMain.GetInstance().IsValid)
                {
                    return Result.Succeeded;
                }

                // Each pass handles one pair of ducts and commits its own transaction, so the user
                // can connect pair after pair until pressing Escape, which makes PickObject throw
                // the OperationCanceledException caught below.
                while (true)
                {
                    if (commandData.Application.ActiveUIDocument.Document == null)
                    {
                        message = "현재 활성화된 뷰가 없습니다.";
                        return Result.Failed;
                    }

                    uiapp = commandData.Application;
                    uidoc = uiapp.ActiveUIDocument;
                    app = uiapp.Application;
                    doc = uidoc.Document;

                    //덕트 두개 피킹
                    Reference pickedRef1 = uidoc.Selection.PickObject(ObjectType.Element, "첫번째 덕트 지정");
                    Reference pickedRef2 = uidoc.Selection.PickObject(ObjectType.Element, "두번째 덕트 지정");
                    XYZ pickedPoint1 = pickedRef1.GlobalPoint;
                    XYZ pickedPoint2 = pickedRef2.GlobalPoint;

                    if (null == pickedRef1 || null == pickedRef2)
                    {
                        //취소했을때 종료됨
                        return Result.Failed;
                    }

                    // The picks accept any element, so the as-casts are what reject non-duct
                    // picks.
                    Duct duct1 = doc.GetElement(pickedRef1.ElementId) as Duct;
                    Duct duct2 = doc.GetElement(pickedRef2.ElementId) as Duct;
                    if (null == duct1 || null == duct2)
                    {
                        MessageBox.Show("덕트를 선택하십시오.", "오류");
                        return Result.Failed;
                    }
                    List<Duct> ducts = new List<Duct> { duct1, duct2 };
                    // Sorts ascending by the offset parameter, so ducts[1] has the larger offset;
                    // List.Sort is not stable, so when both offsets are equal either duct may land
                    // in either slot.
                    ducts.Sort((a, b) => a.get_Parameter(BuiltInParameter.RBS_OFFSET_PARAM).AsDouble().CompareTo(b.get_Parameter(BuiltInParameter.RBS_OFFSET_PARAM).AsDouble()));
                    Duct duct1a = ducts[1]; // 위에 있는 덕트
                    Duct duct1b = ducts[0]; // 아래에 있는 덕트

                    if (null == duct1a || null == duct1b)
                    {
                        // 하나라도 선택되지 않는 경우
                        MessageBox.Show("덕트를 선택하십시오.", "오류");
                        return Result.Failed;
                    }

                    // Height is read from the upper duct and width from the lower duct; both are
                    // passed on unchanged to the fitting's parameters.
                    double duct1Height = duct1a.get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM).AsDouble();
                    double duct1Width = duct1b.get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM).AsDouble();

                    ConnectorSet connectors1a = duct1a.ConnectorManager.Connectors;
                    ConnectorSet connectors1b = duct1b.ConnectorManager.Connectors;

                    // The ducts have been re-sorted by height, so each duct's connector is
                    // searched with the pick point that belongs to that duct.
                    Connector TempDuc1 = GetConnectorClosestTo(connectors1a, ReferenceEquals(duct1a, duct1) ? pickedPoint1 : pickedPoint2);
                    Connector TempDuc2 = GetConnectorClosestTo(connectors1b, ReferenceEquals(duct1a, duct1) ? pickedPoint2 : pickedPoint1);

                    List<Connector> conSelected = new List<Connector> { TempDuc1, TempDuc2 };

                    // Orders the two chosen connectors by their own Z, so duc1 is the higher end
                    // and duc2 the lower end, independent of the offset sort above.
                    conSelected.Sort((a, b) => a.Origin.Z.CompareTo(b.Origin.Z));

                    XYZ duc1 = new XYZ();
                    XYZ duc2 = new XYZ();
                    
                    duc1 = conSelected[1].Origin;
                    duc2 = conSelected[0].Origin;

                    XYZ ductVector = (duc2 - duc1).Normalize();

                    // ShowDialog blocks until the dialog closes; the value is treated as degrees
                    // and converted with Util.DTR before the confirmation is checked, which is
                    // harmless because a cancel returns before the angle is used.
                    AngleSelect dcAngleSelect = new AngleSelect();
                    dcAngleSelect.ShowDialog();

                    double angleValue = Util.DTR(dcAngleSelect.inputValue);


                    if (!dcAngleSelect.isConfirmed)
                    {
                        // 확인 버튼을 누르지 않고 창을 닫힌 경우
                        return Result.Cancelled;
                    }

                    // Disposing this transaction without Commit rolls it back, so the early return
                    // in the vertical-duct branch also undoes a family load made in this pass.
                    using (Transaction t = new Transaction(doc))
                    {
                        t.Start("Transaction Start");

                        // Must run inside the transaction because LoadFamily may load a family
                        // file into the document.
                        FamilySymbol fs = LoadFamily("T_Rectangular_UPDOWN");

                        // Revit requires a family symbol to be active before NewFamilyInstance can
                        // place it.
                        if (!fs.IsActive)
                            fs.Activate();

                        #region 트랜잭션 구역

                        #region 첫번째 패밀리 S타입 배관연결

                        FamilyInstance fi6 = null;

                        Connector between_con1a = null;
                        Connector between_con1b = null;
                        Connector between_con2a = null;
                        Connector between_con2b = null;
                        // Each call fills the two ref arguments with that duct's two end
                        // connectors, giving four candidates in AllCons.
                        Util.GetStartEndConnector(duct1a, ref between_con1a, ref between_con1b);
                        Util.GetStartEndConnector(duct1b, ref between_con2a, ref between_con2b);


                        List<Connector> AllCons = new List<Connector>();
                        AllCons.Add(between_con1a);
                        AllCons.Add(between_con1b);
                        AllCons.Add(between_con2a);
                        AllCons.Add(between_con2b);

                        Connector temCon1 = null;
                        Connector temCon2 = null;
                        double finalDist = double.MaxValue;

                        // Looks for the closest pair among the four connectors, where only the
                        // inner candidate has to be free (no connected neighbour) and coincident
                        // pairs are skipped. Example: facing ends 0.8 ft apart beat any pair that
                        // includes a far end about a duct length away, so temCon1 and temCon2
                        // become the facing ends.
                        foreach (Connector con in AllCons)
                        {
                            foreach (Connector temc in AllCons)
                            {
                                if (null != Util.GetNextElementConnector(temc)) continue;
                                if (temc.Origin.IsAlmostEqualTo(con.Origin)) continue;

                                if (temc.Origin.DistanceTo(con.Origin) < finalDist)
                                {
                                    finalDist = temc.Origin.DistanceTo(con.Origin);
                                    temCon1 = temc;
                                    temCon2 = con;
                                }
                            }
                        }

                        Connector upperCon = null;

                        // Keeps the higher of the two; when both Z values are equal, temCon2 is
                        // taken.
                        if (temCon1.Origin.Z > temCon2.Origin.Z) upperCon = temCon1;
                        else upperCon = temCon2;

                        List<Connector> fiConList = new List<Connector>();
                        XYZ upperConDir = null;

                        // 일단 수직 덕트가 아닌 경우 부터
                        if (Util.IsEqual(between_con1a.Origin.Z, between_con1b.Origin.Z, Unit.MMToFeet(5)))
                        {
                            Connector temConOther2 = Util.GetOtherConnector(upperCon);

                            // Unit vector pointing from the duct's other end out through upperCon,
                            // used as the fitting's reference direction so the fitting continues
                            // along the duct.
                            upperConDir = (upperCon.Origin - temConOther2.Origin).Normalize();

                            fi6 = doc.Create.NewFamilyInstance(upperCon.Origin, fs, upperConDir, upperCon.Owner, StructuralType.NonStructural);
                            
                            // Regeneration lets the new instance's parameters and connectors
                            // become available before they are changed and read.
                            doc.Regenerate();

                            // Vertical gap between the two picked connectors, never negative
                            // because of the Z sort: for example, 3.5 ft and 2.0 ft give 1.5 ft
                            // for the fitting's Height parameter.
                            double heightdiff = conSelected[1].Origin.Z - conSelected[0].Origin.Z;

                            SyncDuctParameters(fi6, duct1Height, duct1Width, angleValue, heightdiff);

                            // Needed so the fitting's connector origins reflect the new size and
                            // angle before they are sorted and measured.
                            doc.Regenerate();

                            // 동기화 시키면서 커넥터 끝점으로 이동
                            fiConList = Util.GetElementConnectors(fi6);
                            // Indexes 1 and 0 below assume the fitting has at least two
                            // connectors; after sorting by Z, index 1 is its upper end and index 0
                            // its lower end.
                            fiConList.Sort((a, b) => a.Origin.Z.CompareTo(b.Origin.Z));

                            XYZ fiCon1 = fiConList[1].Origin;
                            XYZ fiCon2 = fiConList[0].Origin;

                            double oriLength = duc2.DistanceTo(fiCon2);
                            // Equals duc2 - fiCon2, the shift that puts the fitting's lower
                            // connector on the lower duct end: fiCon2 at (10,0,3) and duc2 at
                            // (12,0,1) give a move of (2,0,-2).
                            XYZ resultVector = (duc2 - fiCon2).Normalize() * oriLength;

                            ElementTransformUtils.MoveElement(doc, fi6.Id, resultVector);

                            // Each duct end is snapped onto the matching fitting connector, upper
                            // to upper and lower to lower, before ConnectTo joins them.
                            conSelected[1].Origin = fiConList[1].Origin;
                            fiConList[1].ConnectTo(conSelected[1]);

                            conSelected[0].Origin = fiConList[0].Origin;
                            fiConList[0].ConnectTo(conSelected[0]);
                            
                        }
                        else
                        {
                            MessageBox.Show("S 덕트 기능은 수직 덕트에는 적용되지 않습니다.", "오류");
                            return Result.Cancelled;
                        }

                        doc.Regenerate();
                        t.Commit();

                        #endregion
                        #endregion
                    };
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                // Any other failure ends the command as Failed, with the exception text shown by
                // Revit as the message.
                message = ex.Message;
                return Result.Failed;
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// Linear search for the connector nearest p; on a tie the first one found is kept, and an
        /// empty set gives null. Example: connectors at 0.5 ft and 12 ft from the pick point give
        /// the 0.5 ft one.
        /// </summary>
        public Connector GetConnectorClosestTo(ConnectorSet connectors, XYZ p)
        {
            Connector ret = null;
            double d0 = double.MaxValue;

            // Get min distance.
            foreach (Connector con in connectors)
            {
                //(global) point 피킹 좌표      (origin) connector 객체 좌표
                double d = con.Origin.DistanceTo(p);
                if (d < d0)
                {
                    ret = con;
                    d0 = d;
                }
            }

            return ret;
        }

        //duct family 불러오기
        public FamilySymbol LoadFamily(string familyName)
        {
            FamilySymbol familySymbol = null;

            //===================================================파일내에 설치되어있는 패밀리 심볼을 가져옴=======================================================
            FilteredElementCollector col = new FilteredElementCollector(doc);
            // Collects every element in the duct-fitting category; only those that are
            // FamilySymbol types are compared, and the first with a matching family name wins.
            ICollection<Element> familyColl = col.OfCategory(BuiltInCategory.OST_DuctFitting).ToElements();

            foreach (Element elem in familyColl)
            {
                FamilySymbol symbol = elem as FamilySymbol;
                if (null != symbol)
                {
                    if (symbol.FamilyName == familyName)
                    {
                        familySymbol = symbol;
                        break;
                    }
                }
            }

            // Falls back to loading an .rfa file from the library folder, in a subfolder named
            // after the running Revit version number, e.g.
            // <library>\<version>\T_Rectangular_UPDOWN.rfa; a path is built only for that family
            // name.
            if (familySymbol == null)
            {
                string rvtVersion = doc.Application.VersionNumber.ToString();
                string search_path = Util.GetPELROLINLibraryFolder("Libraries\\DuctOffsetConnect");
                string load_path = null;

                if (familyName == "T_Rectangular_UPDOWN")
                {
                    load_path = search_path + @"\" + rvtVersion + @"\" + @"T_Rectangular_UPDOWN.rfa";
                }

                Family loadedFamily = null;
                doc.LoadFamily(load_path, out loadedFamily);

                if (loadedFamily != null)
                {
                    ISet<ElementId> ids = loadedFamily.GetFamilySymbolIds();
                    List<string> titleList = new List<string>();

                    // A loaded family with no types gives null; otherwise its first type is used,
                    // and if no family was loaded the method also returns null.
                    if (ids.Count() == 0) return null;

                    familySymbol = doc.GetElement(ids.ElementAt(0)) as FamilySymbol; //패밀리직접 지정
                }
            }

            return familySymbol;
        }

        /// <summary>
        /// Moves the instance so that its transform origin lands exactly on MovePt; any exception
        /// is swallowed, leaving the instance where it was.
        /// </summary>
        public static void MoveFamilyInstance(Document doc, FamilyInstance family, XYZ MovePt)
        {
            try
            {
                Transform transform = family.GetTransform();
                XYZ moveVec = MovePt - transform.Origin;

                ElementTransformUtils.MoveElement(doc, family.Id, moveVec);

                doc.Regenerate();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 양쪽 덕트 동시에 동기화하여 변수확인
        /// </summary>
        /// <param name="fi"></param>
        /// <param name="duct1Height"></param>
        /// <param name="duct1Width"></param>
        /// <param name="angleValue"></param>
        /// <param name="heightDiff"></param>
        /// 
        public void SyncDuctParameters(FamilyInstance fi, double duct1Height, double duct1Width, double angleValue, double heightDiff)
        {
            // The family must define all four names, since LookupParameter returns null for a
            // missing one and Set would then throw; the values are in Revit's internal units, with
            // the angle already in radians.
            Parameter para1 = fi.LookupParameter("Height");             //고정 높이 차이
            Parameter para2 = fi.LookupParameter("Duct Height");        //덕트1 높이
            Parameter para3 = fi.LookupParameter("Duct Width");         //덕트1 넓이
            Parameter para4 = fi.LookupParameter("Angle");              //회전 각도

            para1.Set(heightDiff);
            para2.Set(duct1Height);
            para3.Set(duct1Width);
            para4.Set(angleValue);
        }

        public void AdjustingAndFittingFamilyWithDuct(XYZ pt1, XYZ famPt1,
                                                          FamilyInstance fi,
                                                          Connector insertCon1, Connector insertCon0, Connector familyCon1, Connector familyCon0)
        {
            // Target Z is pt1.Z minus (famPt1.Z - pt1.Z), i.e. 2*pt1.Z - famPt1.Z: with pt1.Z = 10
            // and famPt1.Z = 12, the instance origin is moved to Z = 8.
            double heightdiff1 = famPt1.Z - pt1.Z;
            XYZ pt1Mdt1 = new XYZ(pt1.X, pt1.Y, pt1.Z - heightdiff1);

            MoveFamilyInstance(doc, fi, pt1Mdt1);
            doc.Regenerate();

            // Once the instance has moved, each duct connector is snapped onto its fitting
            // connector and then joined.
            insertCon1.Origin = familyCon1.Origin;
            familyCon1.ConnectTo(insertCon1);

            insertCon0.Origin = familyCon0.Origin;
            familyCon0.ConnectTo(insertCon0);
        }

        public void RotateFamilyXAxis(FamilyInstance fi, XYZ famPt1, XYZ famPt2, double angle)
        {
            //center값 기준으로 +- 언덕
            XYZ famMidPt = Util.Midpoint(famPt1, famPt2);
            // Builds a 100 ft axis through the midpoint, parallel to X; the angle is in degrees
            // and converted by Util.DTR before rotating about this line.
            XYZ pt1X0 = new XYZ(famMidPt.X + 100, famMidPt.Y, famMidPt.Z); //대상이 기준에서 각도만큼 회전할 값 찾기, 기준점 X==y==z  y==x  z==X
            Line pt1Rotation = Line.CreateBound(famMidPt, pt1X0);

            ElementTransformUtils.RotateElement(doc, fi.Id, pt1Rotation, Util.DTR(angle));
        }

        public void RotateFamilyYAxis(FamilyInstance fi, XYZ famPt1, XYZ famPt2, double angle)
        {
            XYZ famMidPt = Util.Midpoint(famPt1, famPt2);
            // Same pattern as the X-axis rotation, with the axis parallel to Y through the
            // midpoint.
            XYZ pt1Y0 = new XYZ(famMidPt.X, famMidPt.Y + 100, famMidPt.Z); //대상이 기준에서 각도만큼 회전할 값 찾기, 기준점 X==y==z  y==x  z==X
            Line pt1Rotation = Line.CreateBound(famMidPt, pt1Y0);

            ElementTransformUtils.RotateElement(doc, fi.Id, pt1Rotation, Util.DTR(angle));
        }

        public void RotateFamilyZAxis(FamilyInstance fi, XYZ famPt1, XYZ famPt2, double angle)
        {
            XYZ famMidPt = Util.Midpoint(famPt1, famPt2);
            // Axis parallel to Z through the midpoint, so the fitting turns in plan while keeping
            // its height.
            XYZ pt1Z0 = new XYZ(famMidPt.X, famMidPt.Y, famMidPt.Z + 100); //대상이 기준에서 각도만큼 회전할 값 찾기, 기준점 X==y==z  y==x  z==X
            Line pt1Rotation = Line.CreateBound(famMidPt, pt1Z0);

            ElementTransformUtils.RotateElement(doc, fi.Id, pt1Rotation, Util.DTR(angle));
        }

        public void RotateFamilyZAxis2(FamilyInstance fi, XYZ famPt1, double angle)
        {
            // Unlike RotateFamilyZAxis, the vertical axis passes through famPt1 itself rather than
            // a midpoint.
            XYZ pt1Z0 = new XYZ(famPt1.X, famPt1.Y, famPt1.Z + 100); //대상이 기준에서 각도만큼 회전할 값 찾기, 기준점 X==y==z  y==x  z==X
            Line pt1Rotation = Line.CreateBound(famPt1, pt1Z0);

            ElementTransformUtils.RotateElement(doc, fi.Id, pt1Rotation, Util.DTR(angle));
        }

        public XYZ GetDuctVector(Duct dt)
        {
            // Unit vector from the first to the second connector that Util.GetElementConnectors
            // returns, so its sign follows that helper's order.
            List<Connector> allCons = Util.GetElementConnectors(dt);
            XYZ stPt = allCons[0].Origin;
            XYZ edPt = allCons[1].Origin;

            XYZ ductVector = (edPt - stPt).Normalize();

            return ductVector;
        }

        public double GetDuctSlopePercentage(Duct dt)
        {
            double slope = dt.get_Parameter(BuiltInParameter.RBS_DUCT_SLOPE).AsDouble();
            // Scales the slope value by 100, e.g. 0.02 becomes 2.
            double percentage = slope * 100;

            return percentage;
        }

        public void ModifyingDuctForVerticalDuct(FamilyInstance fi, XYZ famMidPt, XYZ famPt1, XYZ famPt2)
        {
            // First a 180° turn about the vertical axis through the midpoint of famPt1 and famPt2,
            // then a 90° turn about a Y-parallel axis through the caller's famMidPt.
            RotateFamilyZAxis(fi, famPt1, famPt2, 180);

            XYZ pt1Y0 = new XYZ(famMidPt.X, famMidPt.Y + 100, famMidPt.Z); //대상이 기준에서 각도만큼 회전할 값 찾기, 기준점 X==y==z  y==x  z==X
            Line pt1Rotation = Line.CreateBound(famMidPt, pt1Y0);

            ElementTransformUtils.RotateElement(doc, fi.Id, pt1Rotation, Util.DTR(90));

            doc.Regenerate();
        }

        /// <summary>
        /// 수직 덕트 피킹에서 덕트 S타입 예외 처리
        /// </summary>
        /// <param name="fi"></param>
        /// <param name="famMidPt"></param>
        /// <param name="famPt1"></param>
        /// <param name="famPt2"></param>
        /// <param name="fiConList"></param>
        /// <param name="pt1"></param>
        public void ModifyingDuctForVerticalDuctWithoutFilp(FamilyInstance fi, XYZ famMidPt, XYZ famPt1, XYZ famPt2, 
                                                                  List<Connector> fiConList, XYZ pt1)
        {
            XYZ pt1Y0 = new XYZ(famMidPt.X, famMidPt.Y + 100, famMidPt.Z); //대상이 기준에서 각도만큼 회전할 값 찾기, 기준점 X==y==z  y==x  z==X
            Line pt1Rotation = Line.CreateBound(famMidPt, pt1Y0);

            // Tips the fitting by 90° about a Y-parallel axis through famMidPt, with no 180° turn
            // beforehand.
            ElementTransformUtils.RotateElement(doc, fi.Id, pt1Rotation, Util.DTR(90));

            doc.Regenerate();

            //동기화 시키면서 커넥터 끝점으로 이동
            double heightdiff3 = fiConList[0].Origin.Z - pt1.Z;
            XYZ pt1Mdt2 = new XYZ(pt1.X, pt1.Y, pt1.Z - heightdiff3);

            MoveFamilyInstance(doc, fi, pt1Mdt2);
            doc.Regenerate();
            //덕트에 딱 붙일수있도록 셀렉한 부위로 이동하는 코드
            double xDiff = Math.Abs(fiConList[1].Origin.X - pt1.X);
            XYZ pt1Mdt3 = new XYZ(pt1.X - xDiff, pt1.Y, pt1.Z);  // 수평방향 이동 

            MoveFamilyInstance(doc, fi, pt1Mdt3);
            doc.Regenerate();
        }

        public double GetMinValue(List<double> doubleList)
        {
            // Linear scan for the smallest value, e.g. [3, 1, 2] gives 1; an empty list throws at
            // the first index access.
            double minValue = doubleList[0]; // 최소 값을 첫 번째 데이터로 초기화

            // 리스트를 순회하여 최소 값 찾기
            for (int i = 0; i < doubleList.Count(); i++)
            {
                if (minValue > doubleList[i])
                {
                    minValue = doubleList[i];
                }
            }

            return minValue;
        }
    }
}
