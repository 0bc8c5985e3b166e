/*
 * Wraps one straight pipe, duct, conduit, cable tray or line-based family instance and derives
 * from its location line the geometry used for intersection checks: end points, nearest
 * connectors, direction, width and height, and four lines offset to its sides and its top and
 * bottom. All of this is computed in the Element setter in a fixed order, so assigning Element
 * refreshes every other derived property. The linked document and the hit point are only stored
 * for callers. The link instance is reset whenever Element is assigned, so SetRevitLinkInstance
 * must be called after it.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using WELBENO.Utils;
using WELBENO.UtilsGe;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELROLIN.Revit.Tools.Utils
{
    /// <remarks>
    /// Check Cable Tray or Conduit object intersected by Element.
    /// </remarks>
    public class WELBENOIntersectorElement
    {
        private Element _Element;
        private Document _LinkDocument;
        private RevitLinkInstance _RevitLinkInstance;

        #region Properties
        public XYZ HitPoint { get; set; }
        /// <summary>
        /// The order matters. ElementType must be set before GetLine and GetSize test it, Line
        /// before the end points, and the end points before the connectors and Direction.
        /// EndConnector, Width and Height must be set before GetIntersectorLine reads them. Type
        /// checks compare the exact runtime type, so Element must be one of those types with a
        /// straight location line, because the next steps read Line's end points.
        /// </summary>
        public Element Element { get { return _Element; } set { _Element = value; Id = _Element.Id; _RevitLinkInstance = null; ElementType = _Element.GetType(); Orientation = Orientation.Vertical; Line = GetLine(); StartPoint = new XYZ(Line.GetEndPoint(0).X, Line.GetEndPoint(0).Y, Line.GetEndPoint(0).Z); EndPoint = new XYZ(Line.GetEndPoint(1).X, Line.GetEndPoint(1).Y, Line.GetEndPoint(1).Z); StartConnector = GetClosestConnector(StartPoint); EndConnector = GetClosestConnector(EndPoint); Direction = new Vector(StartPoint, EndPoint, false); GetSize(); GetIntersectorLine();} }
        public ElementId Id { get; set; }
        public Type ElementType { get; set; }
        public Orientation Orientation { get; set; }
        public Vector Direction { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public XYZ StartPoint { get; set; }
        public XYZ EndPoint { get; set; }
        public Line Line { get; set; }
        public Line LineTop { get; set; }
        public Line LineBottom { get; set; }
        public Line LineLeft { get; set; }
        public Line LineRight { get; set; }
        public Connector StartConnector { get; set; }
        public Connector EndConnector { get; set; }
        #endregion
        #region Constructor
        /// <summary>
        /// _LinkDocument is stored before Element is assigned. HitPoint is set afterwards, and the
        /// setter does not read it.
        /// </summary>
        public WELBENOIntersectorElement(Element element, XYZ hitPoint = null, Document doc = null)
        {
            _LinkDocument = doc;
            Element = element;
            HitPoint = hitPoint;
        }
        #endregion
        #region LinkDocument
        public Document GetLinkDocument() { return _LinkDocument; }
        #endregion
        #region RevitLinkInstance
        public void SetRevitLinkInstance(RevitLinkInstance rli) { _RevitLinkInstance = rli; }
        public RevitLinkInstance GetRevitLinkInstance() { return _RevitLinkInstance; }
        #endregion
        #region Element
        public Line GetLine()
        {
            // Each branch reads the location curve as a Line, so a curved location yields null. A
            // family instance must be curve-located, because a point location makes the cast null
            // before Curve is read.
            if (ElementType == typeof(Duct))
            {
                Duct duct = _Element as Duct;
                return (duct.Location as LocationCurve).Curve as Line;
            }
            if (ElementType == typeof(Pipe))
            {
                Pipe pipe = _Element as Pipe;
                return (pipe.Location as LocationCurve).Curve as Line;
            }
            if (ElementType == typeof(Conduit))
            {
                Conduit conduit = _Element as Conduit;
                return (conduit.Location as LocationCurve).Curve as Line;
            }
            if (ElementType == typeof(CableTray))
            {
                CableTray cableTray = _Element as CableTray;
                return (cableTray.Location as LocationCurve).Curve as Line;
            }
            if (ElementType == typeof(FamilyInstance))
            {
                var fi = _Element as FamilyInstance;
                return (fi.Location as LocationCurve).Curve as Line;
            }
            return null;
        }
        private double GetDuctWidth(Duct duct)
        {
            double w = 0;
            ConnectorProfileType ductType = WELBENO.Utils.Util.GetShape(duct);
            // Round ducts report their diameter as both width and height, while other shapes read
            // the separate width and height parameters.
            if (ductType == ConnectorProfileType.Round) { w = duct.get_Parameter(BuiltInParameter.RBS_CURVE_DIAMETER_PARAM).AsDouble(); }
            else { w = duct.get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM).AsDouble(); }
            return w;
        }
        private double GetDuctHeight(Duct duct)
        {
            double h = 0;
            ConnectorProfileType ductType = Util.GetShape(duct);
            if (ductType == ConnectorProfileType.Round) { h = duct.get_Parameter(BuiltInParameter.RBS_CURVE_DIAMETER_PARAM).AsDouble(); }
            else { h = duct.get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM).AsDouble(); }
            return h;
        }
        public void GetConnectorManager(Element e, ref ConnectorManager conMan)
        {
            // Reset first, so elements that are neither MEP curves nor family instances, or family
            // instances without an MEP model, hand back null.
            conMan = null;
            MEPCurve mepCurve = e as MEPCurve;
            FamilyInstance fi = e as FamilyInstance;

            if (mepCurve == null && fi == null) { return; }

            if (fi != null)
            {
                conMan = (fi.MEPModel != null) ? fi.MEPModel.ConnectorManager : null;
            }
            else if (mepCurve != null)
            {
                conMan = mepCurve.ConnectorManager;
            }
        }
        public Connector GetClosestConnector(XYZ pt) // Source Element
        {
            ConnectorManager connMgr = null;
            // This always searches the wrapped element's connectors, whatever element the caller
            // has in mind.
            GetConnectorManager(_Element, ref connMgr);

            if (connMgr == null) { return null; }

            double minDist = Double.MaxValue;
            Connector closestConnector = null;
            double dist = 0;
            if (connMgr != null)
            {
                foreach (Connector con_i in connMgr.Connectors)
                {
                    dist = pt.DistanceTo(con_i.Origin);
                    // The strict comparison keeps the first connector found when two are equally
                    // close. With no connectors the result stays null. In the setter, this pairs
                    // StartConnector and EndConnector with the two ends of the line.
                    if (dist < minDist) { closestConnector = con_i; minDist = dist; }
                }
            }
            return closestConnector;
        }
        private void GetSize()
        {
            // Types not matched below leave Width and Height unchanged from any earlier
            // assignment, which is 0 on a new object.
            if (ElementType == typeof(Pipe))
            {
                Pipe _pipe = _Element as Pipe;
                Width = _pipe.Diameter;
                Height = _pipe.Diameter;
            }
            if (ElementType == typeof(Duct))
            {
                Duct _duct = _Element as Duct;
                Width = GetDuctWidth(_duct);
                Height = GetDuctHeight(_duct);
            }
            if (ElementType == typeof(CableTray))
            {
                CableTray _cableTray = _Element as CableTray;
                Width = _cableTray.Width;
                Height = _cableTray.Height;
            }
            if (ElementType == typeof(Conduit))
            {
                Conduit _conduit = _Element as Conduit;
                Width = _conduit.Diameter;
                Height = _conduit.Diameter;
            }
            // For a line-based family the size is measured from geometry: width is twice the
            // distance from the line midpoint to the largest face whose normal is not parallel to Z.
            // Height is twice the distance to the largest face whose normal is parallel to Z.
            if (ElementType == typeof(FamilyInstance))
            {
                var _familyInstance = _Element as FamilyInstance;
                var instanceLine = (_familyInstance.Location as LocationCurve).Curve as Autodesk.Revit.DB.Line;
                XYZ midpoint = Util.Midpoint(instanceLine.GetEndPoint(0), instanceLine.GetEndPoint(1));
                // Create vertical face list as width
                // Create horizontal face list as height
                var verticalFaceList = new List<PlanarFace>();
                var horizontalFaceList = new List<PlanarFace>();
                // 1. Get Symbol 's Transform
                Transform instanceTransform = _familyInstance.GetTransform();
                // The geometry is read with the active view of the active document and without
                // non-visible objects, so the faces found can depend on that view.
                Options geo_Options = App.uiApplication.Application.Create.NewGeometryOptions();
                geo_Options.ComputeReferences = true;
                geo_Options.IncludeNonVisibleObjects = false;
                geo_Options.View = App.uiApplication.ActiveUIDocument.Document.ActiveView;
                // 2. Get Geometry Element from FamilyInstance Symbol
                GeometryElement geometryElement = _familyInstance.Symbol.get_Geometry(geo_Options);
                // 3. Get Transform Coordinate Geometry Element
                GeometryElement transformGeometryElement = geometryElement.GetTransformed(instanceTransform);
                // 4. Get Solid
                foreach (GeometryObject geomObj_i in transformGeometryElement)
                {
                    // Only solids that sit directly in the transformed geometry are scanned. Their
                    // faces are in model coordinates, matching the midpoint.
                    Solid solid_i = geomObj_i as Solid;
                    if (solid_i != null)
                    {
                        FaceArray fArray = solid_i.Faces;
                        // 5. Select only PlanarFace sort by width and height
                        foreach (Face face_i in fArray)
                        {
                            PlanarFace planar_i = face_i as PlanarFace;
                            // Non-planar faces are skipped. Any face whose normal is not parallel
                            // to Z, sloped ones included, counts toward width.
                            if (null != planar_i)
                            {
                                // Face Normal whether parallel Vertical Direction with Z
                                if (!Util.IsParallel(planar_i.FaceNormal, XYZ.BasisZ))
                                    verticalFaceList.Add(planar_i);
                                else
                                    horizontalFaceList.Add(planar_i);
                            }
                        }
                    }
                }
                // 6. Get size
                if (verticalFaceList.Count > 0)
                {
                    PlanarFace vFace_max = null;
                    double vFace_maxArea = 0;
                    foreach (PlanarFace vFace in verticalFaceList)
                    {
                        // The strict comparison keeps the first face when areas tie.
                        if (vFace_maxArea < vFace.Area)
                        {
                            vFace_maxArea = vFace.Area;
                            vFace_max = vFace;
                        }
                    }
                    IntersectionResult Intersection = vFace_max.Project(midpoint);
                    // Width is twice the distance from the midpoint to the face, so a face 0.4
                    // away gives 0.8. If Project returns null, the fixed 0.9 gives a width of 1.8.
                    double distance = (Intersection != null) ? Intersection.XYZPoint.DistanceTo(midpoint) : 0.9;
                    Width = distance * 2;
                }
                if (horizontalFaceList.Count > 0)
                {
                    PlanarFace hFace_max = null;
                    double hFace_maxArea = 0;
                    foreach (PlanarFace hFace in horizontalFaceList)
                    {
                        if (hFace_maxArea < hFace.Area)
                        {
                            hFace_maxArea = hFace.Area;
                            hFace_max = hFace;
                        }
                    }
                    IntersectionResult Intersection = hFace_max.Project(midpoint);
                    // Height follows the same rule, and a null projection falls back to 0.65, a
                    // height of 1.3. With no horizontal planar faces, Height keeps its earlier
                    // value.
                    double distance = (Intersection != null) ? Intersection.XYZPoint.DistanceTo(midpoint) : 0.65;
                    Height = distance * 2;
                }
            }
        }
        private void GetIntersectorLine()
        {
            // All four offset lines start beside the start point and run the full line length
            // along the line's direction. Each one is the centreline shifted by half the width or
            // half the height.
            var sPt = Line.GetEndPoint(0);
            var w = Width * 0.5;
            var h = Height * 0.5;
            if (ElementType == typeof(FamilyInstance))
            {
                Category cat = Element.Category;
                if (cat != null)
                {
                    // Among family instances, only structural framing gets offset lines; other
                    // categories leave the four lines as they were.
                    if (cat.Id.IntegerValue.Equals((int)BuiltInCategory.OST_StructuralFraming))
                    {
                        var normDir = Line.Direction.Normalize();
                        var heightDir = XYZ.BasisZ;
                        // The line direction crossed with Z is horizontal and square to the line,
                        // so width is measured sideways and height along Z. Left lies on the minus
                        // side of that axis and Right on the plus side.
                        var widthDir = normDir.CrossProduct(heightDir);
                        var pw = sPt + widthDir * w;
                        var mw = sPt - widthDir * w;
                        var ph = sPt + heightDir * h;
                        var mh = sPt - heightDir * h;
                        LineLeft = Line.CreateBound(mw, mw + normDir * Line.Length);
                        LineRight = Line.CreateBound(pw, pw + normDir * Line.Length);
                        LineTop = Line.CreateBound(ph, ph + normDir * Line.Length);
                        LineBottom = Line.CreateBound(mh, mh + normDir * Line.Length);
                    }
                }
            }
            else
            {
                // Here the end connector's local X and Y axes give the width and height
                // directions, so EndConnector must exist. For a 2.0 by 1.0 tray, Left and Right
                // sit 1.0 either side of the start point along X, and Top and Bottom sit 0.5
                // either side along Y.
                var pw = sPt + EndConnector.CoordinateSystem.BasisX * w;
                var mw = sPt - EndConnector.CoordinateSystem.BasisX * w;
                var ph = sPt + EndConnector.CoordinateSystem.BasisY * h;
                var mh = sPt - EndConnector.CoordinateSystem.BasisY * h;
                var LineDir = Direction.Instance.Normalize();
                LineLeft = Line.CreateBound(mw, mw + LineDir * Line.Length);
                LineRight = Line.CreateBound(pw, pw + LineDir * Line.Length);
                LineTop = Line.CreateBound(ph, ph + LineDir * Line.Length);
                LineBottom = Line.CreateBound(mh, mh + LineDir * Line.Length);
            }
        }
        #endregion
    }
}
