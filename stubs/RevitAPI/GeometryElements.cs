// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): element geometry (solids, faces) as far as the add-in reads it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Options
    {
        public Options() { }
        public bool ComputeReferences { get; set; }
        public bool IncludeNonVisibleObjects { get; set; }
        public View View { get; set; }
    }

    /// <summary>The geometry of an element: the stand-in keeps no solids, so it is usually empty.</summary>
    public partial class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        internal readonly List<GeometryObject> Objects = new List<GeometryObject>();
        public GeometryElement GetTransformed(Transform transform)
        {
            var g = new GeometryElement();
            // Only curves are transformed here, and solids and any other objects are added
            // unchanged. Revit transforms all geometry, so in this stub GetInstanceGeometry moves
            // only curves.
            foreach (var o in Objects) g.Objects.Add(o is Curve c ? c.CreateTransformed(transform) : o);
            return g;
        }
        public IEnumerator<GeometryObject> GetEnumerator() => Objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Objects.GetEnumerator();
    }

    public partial class GeometryInstance : GeometryObject
    {
        internal GeometryElement Symbol = new GeometryElement();
        internal Transform T = Transform.Identity;
        public GeometryElement GetInstanceGeometry() => Symbol.GetTransformed(T);
    }

    public partial class Solid : GeometryObject
    {
        internal readonly FaceArray _faces = new FaceArray();
        public FaceArray Faces => _faces;
    }

    public abstract partial class Face : GeometryObject
    {
        public double Area { get; internal set; }
        public Reference Reference { get; internal set; }
        public abstract IntersectionResult Project(XYZ point);
        public abstract SetComparisonResult Intersect(Curve curve, out IntersectionResultArray results);
    }

    /// <summary>A flat rectangular face: origin, two edge vectors, normal.</summary>
    public partial class PlanarFace : Face
    {
        internal PlanarFace(XYZ origin, XYZ xVector, XYZ yVector, double xLength, double yLength)
        {
            Origin = origin; XVector = xVector.Normalize(); YVector = yVector.Normalize(); XLength = xLength; YLength = yLength;
            Area = xLength * yLength;
        }
        public XYZ Origin { get; }
        public XYZ XVector { get; }
        public XYZ YVector { get; }
        internal double XLength { get; }
        internal double YLength { get; }
        public XYZ FaceNormal => XVector.CrossProduct(YVector).Normalize();
        private bool Inside(XYZ p)
        {
            var d = p - Origin; var u = d.DotProduct(XVector); var v = d.DotProduct(YVector);
            return u >= -1e-9 && u <= XLength + 1e-9 && v >= -1e-9 && v <= YLength + 1e-9;
        }
        public override IntersectionResult Project(XYZ point)
        {
            var n = FaceNormal; var d = (point - Origin).DotProduct(n);
            var q = point - n * d;
            if (!Inside(q)) return null;
            return new IntersectionResult { XYZPoint = q, Distance = Math.Abs(d) };
        }
        public override SetComparisonResult Intersect(Curve curve, out IntersectionResultArray results)
        {
            results = null;
            // A curve other than a Line gives Disjoint in this stub, while Revit intersects a face
            // with other curve kinds too.
            var line = curve as Line; if (line == null) return SetComparisonResult.Disjoint;
            var n = FaceNormal; var dir = line.Direction;
            var denom = dir.DotProduct(n);
            var p0 = line.IsBound ? line.GetEndPoint(0) : line.Origin;
            if (Math.Abs(denom) < 1e-12) return SetComparisonResult.Disjoint;
            var t = (Origin - p0).DotProduct(n) / denom;
            if (line.IsBound && (t < -1e-9 || t > line.Length + 1e-9)) return SetComparisonResult.Disjoint;
            var q = p0 + dir * t;
            if (!Inside(q)) return SetComparisonResult.Disjoint;
            results = new IntersectionResultArray();
            results.Append(new IntersectionResult { XYZPoint = q, Parameter = t });
            return SetComparisonResult.Overlap;
        }
    }

    public partial class FaceArray : IEnumerable
    {
        private readonly List<Face> _items = new List<Face>();
        public void Append(Face f) => _items.Add(f);
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public partial class Element
    {
        /// <summary>The element's geometry. Walls and floors give a box solid; other elements give their location curve.</summary>
        public GeometryElement get_Geometry(Options options)
        {
            // The options argument is never read, so ComputeReferences, IncludeNonVisibleObjects
            // and View change nothing here, unlike in Revit.
            var g = new GeometryElement();
            var s = BoxSolid();
            if (s != null) g.Objects.Add(s);
            else if (Location is LocationCurve lc) g.Objects.Add(lc.Curve);
            return g;
        }
        internal virtual Solid BoxSolid() => null;
    }
}
