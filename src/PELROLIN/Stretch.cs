/*
 * Lets the user pick pipe, duct, flex, conduit or cable tray elements and then a point, and moves
 * the nearest free end of each picked element onto that element's own axis at the spot closest to
 * the point, so the element lengthens or shortens without turning. Execute caches the application
 * and document handles, filters the pick through SelectPipeDuct, and takes the point inside a
 * short transaction that supplies a work plane. It then reshapes the elements in a second
 * transaction. ClosestConnect decides which end of each element moves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB.Plumbing;
using WELBENO.Utils;

namespace PELROLIN
{
    [Transaction(TransactionMode.Manual)]
    public class Stretch : IExternalCommand
    {
        /// <summary>
        /// These handles are reassigned at the start of every Execute call.
        /// </summary>
        UIApplication uiapp;
        UIDocument uidoc;
        Document doc;
        Autodesk.Revit.Creation.Application creApp;
        Autodesk.Revit.Creation.Document creDoc;
        ExternalCommandData m_commandData;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            this.m_commandData = commandData;
            uiapp = commandData.Application;
            uidoc = uiapp.ActiveUIDocument;
            doc = uidoc.Document;
            creApp = uiapp.Application.Create;
            creDoc = doc.Create;

            // Any exception, including the one thrown when the user cancels a pick, is swallowed
            // here, and the command still returns Succeeded.
            try
            {
                IList<Reference> pRefs = commandData.Application.ActiveUIDocument.Selection.PickObjects(ObjectType.Element, new SelectPipeDuct(), "신축할 설비요소 선택 :");
                List<Element> selectedelems = new List<Element>();
                foreach (var curobj in pRefs)
                {
                    selectedelems.Add(doc.GetElement(curobj));
                }
                XYZ newPt;
                using (var tm = new Transaction(doc))
                {
                    tm.Start("Test Transaction");

                    // PickPoint needs a work plane in the active view, so a plane through the view
                    // origin facing the viewer is set before picking. It is deleted before commit,
                    // so only the picked point survives the transaction.
                    SketchPlane sketch = SketchPlane.Create(doc, Autodesk.Revit.DB.Plane.CreateByNormalAndOrigin(doc.ActiveView.ViewDirection, doc.ActiveView.Origin));
                    doc.ActiveView.SketchPlane = sketch;
                    newPt = uidoc.Selection.PickPoint();
                    doc.Delete(sketch.Id);

                    tm.Commit();
                }
                XYZ pStart = null;
                XYZ pEnd = null;

                // The loop stops at the first element of a supported type, but the start and end
                // points are always read from selectedelems.First(). If no element matches, pStart
                // and pEnd stay null.
                foreach (Element elem in selectedelems)
                {

                    if (elem is Pipe)
                    {
                        Pipe newPipe = selectedelems.First() as Pipe;
                        Util.GetStartEndPoint(newPipe, ref pStart, ref pEnd);
                        break;

                    }
                    else if (elem is Duct)
                    {
                        Duct newDuct = selectedelems.First() as Duct;
                        Util.GetStartEndPoint(newDuct, ref pStart, ref pEnd);
                        break;

                    }
                    else if (elem is FlexPipe)
                    {
                        FlexPipe newflexpipe = selectedelems.First() as FlexPipe;
                        Util.GetStartEndPoint(newflexpipe, ref pStart, ref pEnd);
                        break;

                    }
                    else if (elem is FlexDuct)
                    {
                        FlexDuct newflexduct = selectedelems.First() as FlexDuct;
                        Util.GetStartEndPoint(newflexduct, ref pStart, ref pEnd);
                        break;

                    }
                    else if (elem is CableTray)
                    {
                        CableTray newCableTray = selectedelems.First() as CableTray;
                        Util.GetStartEndPoint(newCableTray, ref pStart, ref pEnd);
                        break;

                    }
                    else if (elem is Conduit)
                    {
                        Conduit newConduit = selectedelems.First() as Conduit;
                        Util.GetStartEndPoint(newConduit, ref pStart, ref pEnd);
                        break;

                    }
                }

                XYZ vecClockwise90 = Util.RotateVector(pStart, pEnd, Unit.MMToFeet(90));
                XYZ vecClockwiseNegative90 = Util.RotateVector(pStart, pEnd, Unit.MMToFeet(-90));
                XYZ nPt1 = Util.Polar(newPt, vecClockwise90, 100);
                XYZ nPt2 = Util.Polar(newPt, vecClockwiseNegative90, 100);
                
                List<Connector> connectorList = new List<Connector>();
                
                // Only each element's nearest connector is considered. If that connector is
                // already joined to something, it is skipped and the element is not changed.
                foreach (var item in selectedelems)
                {
                    Connector conn = ClosestConnect(newPt, item);
                    if(conn.IsConnected)
                    {
                        continue;
                    }
                    else connectorList.Add(conn);
                }

                using (var tm1 = new Transaction(doc))
                {
                    tm1.Start("1");
                    foreach (var item in connectorList)
                    {
                        // A bound line is built along the element's axis through the free
                        // connector, reaching 100 units each way. The picked point is projected
                        // onto it, and the foot becomes the new connector origin. For example,
                        // take a pipe from (0,0,0) to (10,0,0) with the pick at (14,3,0). The free
                        // end (10,0,0) moves to (14,0,0), so the pipe now spans 0 to 14.
                        Connector otherConnector = Util.GetOtherConnector(item);
                        XYZ profectTarget = Util.Polar(item.Origin, (item.Origin - otherConnector.Origin).Normalize(), 100);
                        XYZ profectTarget2 = Util.Polar(item.Origin, (otherConnector.Origin - item.Origin).Normalize(), 100);
                        Line l = Line.CreateBound(profectTarget, profectTarget2);
                        // Curve projection returns the nearest point on the bound line. A pick
                        // lying beyond either end of the line is therefore clamped to that end.
                        IntersectionResult projectionPoint = l.Project(newPt);
                        XYZ point = projectionPoint.XYZPoint;
                        item.Origin = point;
                    }
                    tm1.Commit();
                }
            }

            catch (Exception)
            {
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Distance is measured from the given point to each connector origin flattened to Z = 0,
        /// so connector height is ignored. Because the test uses &lt;=, a tie goes to the later
        /// connector. An element with no connectors yields null.
        /// </summary>
        public Connector ClosestConnect(XYZ Dirpt, Element elem)
        {
            List<Connector> ConList = Util.GetElementConnectors(elem);
            double minValue = double.MaxValue;
            Connector cn = null;
            foreach (var item in ConList)
            {
                XYZ planPt = new XYZ(item.Origin.X, item.Origin.Y, 0);
                if (Dirpt.DistanceTo(planPt) <= minValue)
                {
                    cn = item;
                    minValue = Dirpt.DistanceTo(planPt);
                }
            }
            return cn;
        }
    }
    /// <summary>
    /// Restricts element picking to six MEP curve categories. Elements with no category are
    /// refused.
    /// </summary>
    public class SelectPipeDuct : ISelectionFilter
    {
        public bool AllowElement(Element element)
        {
            if (element.Category == null) return false;

            else if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeCurves
            || element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_FlexPipeCurves
            || element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctCurves
            || element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_FlexDuctCurves
            || element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Conduit
            || element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_CableTray)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Returning false refuses every sub-element reference, such as a face or an edge.
        /// </summary>
        public bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
    }

    /// <summary>
    /// Plain settable data holder with no behaviour of its own.
    /// </summary>
    public class mvPipeData
    {
        // 배관 이동 시 치수선과 문자를 수정하기 위한 정보
        public ElementId Id { get; set; }           // 배관의 ID
        public double Od { get; set; }              // 배관의 Offset 값. 치수선과 문자 간격 조절시 사용
        public double InsultionTick { get; set; }   // 단열재 두께
        public Parameter Param { get; set; }        // 배관의 지름을 표시하는 문자의 Parameter
    }
}
