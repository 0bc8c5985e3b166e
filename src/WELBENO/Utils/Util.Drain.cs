using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;

namespace WELBENO.Utils
{
    /// <summary>Helpers for the drain connection, duct offset and pipe interval commands.</summary>
    public static partial class Util
    {
        /// <summary>True when the family of a symbol (or of an instance's symbol) has the given part type.</summary>
        public static bool GetFamilyPartType(Element element, PartType partType)
        {
            FamilySymbol symbol = element as FamilySymbol ?? (element as FamilyInstance)?.Symbol;
            Parameter p = symbol?.Family?.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE);
            return p != null && p.AsInteger() == (int)partType;
        }

        /// <summary>
        /// Pipes through the points in order (one per pair), of the given diameter, system, type and level;
        /// consecutive pipes are joined by an elbow where the pipe type has one.
        /// </summary>
        public static List<Pipe> CreatePipe2(UIApplication uiapp, Document doc, List<XYZ> points, double diameter,
            ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId)
        {
            List<Pipe> pipes = new List<Pipe>();
            for (int i = 0; i + 1 < points.Count; i++)
            {
                Pipe p = Pipe.Create(doc, systemTypeId, pipeTypeId, levelId, points[i], points[i + 1]);
                p.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM).Set(diameter);
                if (pipes.Count > 0)
                {
                    Connector a = null, b = null, c = null, d = null;
                    GetStartEndConnector(pipes.Last(), ref a, ref b);
                    GetStartEndConnector(p, ref c, ref d);
                    try { doc.Create.NewElbowFitting(b, c); }
                    catch (Autodesk.Revit.Exceptions.InvalidOperationException) { }
                }
                pipes.Add(p);
            }
            return pipes;
        }

        /// <summary>
        /// Splits a pipe at the point (brought onto it): the pipe keeps its start, a copy runs from the
        /// point to the old end and takes over that end's connections. Returns both ids, or none when
        /// the point falls on an end.
        /// </summary>
        public static List<ElementId> DivideElement(Document doc, Pipe pipe, XYZ point)
        {
            List<ElementId> ids = new List<ElementId>();
            XYZ sp = null, ep = null;
            GetStartEndPoint(pipe, ref sp, ref ep);
            XYZ pt = Line.CreateBound(sp, ep).Project(point).XYZPoint;
            if (pt.DistanceTo(sp) < 1.0 / 96 || pt.DistanceTo(ep) < 1.0 / 96) return ids;

            Pipe copy = doc.GetElement(ElementTransformUtils.CopyElement(doc, pipe.Id, XYZ.Zero).First()) as Pipe;
            Connector s = null, e = null, cs = null, ce = null;
            GetStartEndConnector(pipe, ref s, ref e);
            GetStartEndConnector(copy, ref cs, ref ce);
            List<Connector> joined = e.AllRefs.Cast<Connector>().Where(c => c.Owner.Id != pipe.Id && c.ConnectorType != ConnectorType.Logical).ToList();
            foreach (Connector c in joined) e.DisconnectFrom(c);
            e.Origin = pt;
            cs.Origin = pt;
            foreach (Connector c in joined) ce.ConnectTo(c);
            ids.Add(pipe.Id);
            ids.Add(copy.Id);
            return ids;
        }

        /// <summary>Rotates vec by angle (radians) about the X axis.</summary>
        public static XYZ RotateVectorX(XYZ vec, double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new XYZ(vec.X, vec.Y * c - vec.Z * s, vec.Y * s + vec.Z * c);
        }

        /// <summary>Rotates vec by angle (radians) about the Y axis.</summary>
        public static XYZ RotateVectorY(XYZ vec, double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new XYZ(vec.X * c + vec.Z * s, vec.Y, -vec.X * s + vec.Z * c);
        }

        /// <summary>Where the line through p1, p2 meets the line through p3, p4 (the nearest point on the first); null when parallel.</summary>
        public static XYZ GetIntersectionPoint(XYZ p1, XYZ p2, XYZ p3, XYZ p4)
        {
            XYZ d1 = (p2 - p1).Normalize(), d2 = (p4 - p3).Normalize();
            XYZ n = d1.CrossProduct(d2);
            double nn = n.DotProduct(n);
            if (nn < 1e-12) return null;
            double t = (p3 - p1).CrossProduct(d2).DotProduct(n) / nn;
            return p1 + d1 * t;
        }

        /// <summary>The point of the bound line nearest to pt (clamped to its ends).</summary>
        public static XYZ GetPointOnLine(Line line, XYZ pt)
        {
            return line.Project(pt).XYZPoint;
        }

        /// <summary>Where two lines cross, or null when they don't.</summary>
        public static XYZ GetCurvesIntersectionPoint(Line line1, Line line2)
        {
            IntersectionResultArray results;
            if (line1.Intersect(line2, out results) != SetComparisonResult.Overlap || results == null) return null;
            return results.get_Item(0).XYZPoint;
        }

        /// <summary>The connectors of a fitting that do not point along the pipe: its branch.</summary>
        public static List<Connector> GetBranchConnector(FamilyInstance fi, Pipe pipe)
        {
            XYZ sp = null, ep = null;
            GetStartEndPoint(pipe, ref sp, ref ep);
            XYZ dir = (ep - sp).Normalize();
            return GetElementConnectors(fi).Where(c => c.CoordinateSystem.BasisZ.CrossProduct(dir).GetLength() > 1e-6).ToList();
        }

        /// <summary>True when pt lies right of the line from lineStart to lineEnd, seen from above.</summary>
        public static bool isRightPoint(XYZ pt, XYZ lineStart, XYZ lineEnd)
        {
            XYZ a = lineEnd - lineStart, b = pt - lineStart;
            return a.X * b.Y - a.Y * b.X < 0;
        }

        public static bool Delete(Document doc, Element element)
        {
            return doc.Delete(element.Id).Count > 0;
        }

        /// <summary>
        /// Sets a pipe's insulation thickness (feet): changes its insulation, adds one of the first
        /// insulation type when it has none, removes it at zero.
        /// </summary>
        public static void SetPipeInsulationThickness(Document doc, Pipe pipe, double thickness)
        {
            ICollection<ElementId> ids = InsulationLiningBase.GetInsulationIds(doc, pipe.Id);
            if (thickness <= 0)
            {
                if (ids.Count > 0) doc.Delete(ids);
                return;
            }
            if (ids.Count > 0)
            {
                foreach (ElementId id in ids) (doc.GetElement(id) as PipeInsulation).Thickness = thickness;
                return;
            }
            Element type = new FilteredElementCollector(doc).OfClass(typeof(PipeInsulationType)).FirstElement();
            if (type != null) PipeInsulation.Create(doc, pipe.Id, type.Id, thickness);
        }
    }
}
