// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): vectors, transforms, curves, planes (feet).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public partial class XYZ
    {
        public const double Tolerance = 1e-9;
        public XYZ() { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);
        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator -(XYZ a) => new XYZ(-a.X, -a.Y, -a.Z);
        public static XYZ operator *(XYZ a, double s) => new XYZ(a.X * s, a.Y * s, a.Z * s);
        public static XYZ operator /(XYZ a, double s) => new XYZ(a.X / s, a.Y / s, a.Z / s);
        public XYZ Add(XYZ o) => this + o;
        public XYZ Subtract(XYZ o) => this - o;
        public XYZ Multiply(double s) => this * s;
        public XYZ Negate() => -this;
        public double DotProduct(XYZ o) => X * o.X + Y * o.Y + Z * o.Z;
        public XYZ CrossProduct(XYZ o) => new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X);
        public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);
        public bool IsZeroLength() => GetLength() < Tolerance;
        public XYZ Normalize() { var l = GetLength(); return l < Tolerance ? Zero : this / l; }
        public double DistanceTo(XYZ o) => (this - o).GetLength();
        public bool IsAlmostEqualTo(XYZ o) => IsAlmostEqualTo(o, 1e-9);
        public bool IsAlmostEqualTo(XYZ o, double tolerance) => DistanceTo(o) <= tolerance;
        /// <summary>Angle in [0, pi] between this vector and another.</summary>
        public double AngleTo(XYZ o)
        {
            var d = GetLength() * o.GetLength();
            if (d < Tolerance) return 0;
            var c = Math.Max(-1, Math.Min(1, DotProduct(o) / d));
            return Math.Acos(c);
        }
        /// <summary>Angle in [0, 2pi) from this vector to another, counter-clockwise about normal, both projected on the plane.</summary>
        public double AngleOnPlaneTo(XYZ right, XYZ normal)
        {
            var n = normal.Normalize();
            var a = this - n * DotProduct(n);
            var b = right - n * right.DotProduct(n);
            var ang = Math.Atan2(n.DotProduct(a.CrossProduct(b)), a.DotProduct(b));
            if (ang < 0) ang += 2 * Math.PI;
            return ang;
        }
        public override string ToString() => $"({X:0.000000000}, {Y:0.000000000}, {Z:0.000000000})";
    }

    public partial class Transform
    {
        public Transform(Transform source)
        {
            Origin = source.Origin; BasisX = source.BasisX; BasisY = source.BasisY; BasisZ = source.BasisZ;
        }
        private Transform(XYZ o, XYZ x, XYZ y, XYZ z) { Origin = o; BasisX = x; BasisY = y; BasisZ = z; }
        public XYZ Origin { get; set; }
        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
        public XYZ BasisZ { get; set; }
        public static Transform Identity => new Transform(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);
        public XYZ OfVector(XYZ v) => BasisX * v.X + BasisY * v.Y + BasisZ * v.Z;
        public XYZ OfPoint(XYZ p) => Origin + OfVector(p);
        public static Transform CreateTranslation(XYZ v) => new Transform(v, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);
        public static Transform CreateRotation(XYZ axis, double angle) => CreateRotationAtPoint(axis, angle, XYZ.Zero);
        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ origin)
        {
            var t = new Transform(XYZ.Zero, Rotate(XYZ.BasisX, axis, angle), Rotate(XYZ.BasisY, axis, angle), Rotate(XYZ.BasisZ, axis, angle));
            t.Origin = origin - t.OfVector(origin);
            return t;
        }
        public static Transform CreateReflection(Plane plane)
        {
            var n = plane.Normal.Normalize();
            XYZ R(XYZ v) => v - n * (2 * v.DotProduct(n));
            var t = new Transform(XYZ.Zero, R(XYZ.BasisX), R(XYZ.BasisY), R(XYZ.BasisZ));
            t.Origin = plane.Origin - t.OfVector(plane.Origin);
            return t;
        }
        /// <summary>Rodrigues rotation of v about axis by angle (radians, right hand).</summary>
        internal static XYZ Rotate(XYZ v, XYZ axis, double angle)
        {
            var k = axis.Normalize();
            var c = Math.Cos(angle); var s = Math.Sin(angle);
            return v * c + k.CrossProduct(v) * s + k * (k.DotProduct(v) * (1 - c));
        }
        public Transform Multiply(Transform right)
        {
            return new Transform(OfPoint(right.Origin), OfVector(right.BasisX), OfVector(right.BasisY), OfVector(right.BasisZ));
        }
        public Transform Inverse
        {
            get
            {
                // columns BasisX/Y/Z: invert the 3x3 by the adjugate
                XYZ a = BasisX, b = BasisY, c = BasisZ;
                var det = a.DotProduct(b.CrossProduct(c));
                var r0 = b.CrossProduct(c) / det; var r1 = c.CrossProduct(a) / det; var r2 = a.CrossProduct(b) / det;
                var bx = new XYZ(r0.X, r1.X, r2.X); var by = new XYZ(r0.Y, r1.Y, r2.Y); var bz = new XYZ(r0.Z, r1.Z, r2.Z);
                var t = new Transform(XYZ.Zero, bx, by, bz);
                t.Origin = -t.OfVector(Origin);
                return t;
            }
        }
    }

    public enum SetComparisonResult { Overlap = 0, Disjoint = 1, Subset = 2, Superset = 3, Equal = 4, BothEmpty = 5 }

    public partial class IntersectionResult
    {
        public IntersectionResult() { }
        public XYZ XYZPoint { get; set; }
        public double Parameter { get; set; }
        public double Distance { get; set; }
    }

    public partial class IntersectionResultArray : IEnumerable<IntersectionResult>
    {
        private readonly List<IntersectionResult> _items = new List<IntersectionResult>();
        public IntersectionResultArray() { }
        public int Size => _items.Count;
        [System.Runtime.CompilerServices.IndexerName("ItemAt")]
        public IntersectionResult this[int index] { get => _items[index]; set => _items[index] = value; }
        public IntersectionResult get_Item(int index) => _items[index];
        public void Append(IntersectionResult r) => _items.Add(r);
        public IEnumerator<IntersectionResult> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }

    public abstract partial class GeometryObject
    {
    }

    public abstract partial class Curve : GeometryObject
    {
        public abstract XYZ GetEndPoint(int index);
        public abstract bool IsBound { get; }
        public abstract double Length { get; }
        public double ApproximateLength => Length;
        public abstract XYZ Evaluate(double parameter, bool normalized);
        public abstract IntersectionResult Project(XYZ point);
        public double Distance(XYZ point) => Project(point).Distance;
        public abstract Curve CreateTransformed(Transform transform);
        public abstract SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray);
        public abstract Curve Clone();
    }

    /// <summary>A straight line, bound (two end points) or unbound (origin + direction).</summary>
    public partial class Line : Curve
    {
        private readonly XYZ _p0, _p1;
        private readonly bool _bound;
        private Line(XYZ p0, XYZ p1, bool bound) { _p0 = p0; _p1 = p1; _bound = bound; }
        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            if (endpoint1 == null || endpoint2 == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("endpoint");
            // Refuses end points closer than 1/256/12 = 1/3072 foot (about 0.00033). That is a
            // smaller limit than Revit's short-curve tolerance of about 0.00256 foot, so lines
            // between those two lengths, which Revit rejects, are built here.
            if (endpoint1.DistanceTo(endpoint2) < 1.0 / 256 / 12 * 1.0)
                throw new Autodesk.Revit.Exceptions.ArgumentsInconsistentException("Curve length is too small for Revit's tolerance.");
            return new Line(endpoint1, endpoint2, true);
        }
        public static Line CreateUnbound(XYZ origin, XYZ direction)
        {
            if (direction.IsZeroLength()) throw new Autodesk.Revit.Exceptions.ArgumentsInconsistentException("direction has zero length");
            return new Line(origin, origin + direction.Normalize(), false);
        }
        public XYZ Origin => _p0;
        public XYZ Direction => (_p1 - _p0).Normalize();
        public override bool IsBound => _bound;
        public override double Length => _bound ? _p0.DistanceTo(_p1) : double.PositiveInfinity;
        public override XYZ GetEndPoint(int index)
        {
            if (!_bound) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The curve is unbound.");
            if (index == 0) return _p0;
            if (index == 1) return _p1;
            throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException("index");
        }
        /// <summary>Raw parameter is distance from the first end point (feet); normalized parameter runs 0..1 along a bound line.</summary>
        public override XYZ Evaluate(double parameter, bool normalized)
        {
            if (normalized) return _p0 + (_p1 - _p0) * parameter;
            return _p0 + Direction * parameter;
        }
        public override IntersectionResult Project(XYZ point)
        {
            var d = Direction;
            var t = (point - _p0).DotProduct(d);
            if (_bound) t = Math.Max(0, Math.Min(Length, t));
            var p = _p0 + d * t;
            return new IntersectionResult { XYZPoint = p, Parameter = t, Distance = p.DistanceTo(point) };
        }
        public override Curve CreateTransformed(Transform transform)
            => new Line(transform.OfPoint(_p0), transform.OfPoint(_p1), _bound);
        public override Curve Clone() => new Line(_p0, _p1, _bound);
        public override SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray)
        {
            resultArray = null;
            var other = curve as Line;
            // Any curve that is not a Line gives Disjoint with no results in this stub, while
            // Revit also computes intersections with arcs and other curve kinds.
            if (other == null) return SetComparisonResult.Disjoint;
            var d1 = Direction; var d2 = other.Direction;
            var r = other._p0 - _p0;
            var cross = d1.CrossProduct(d2);
            const double tol = 1e-9;
            if (cross.GetLength() < 1e-9)
            {
                // parallel: overlap when collinear and their extents meet
                if (r.CrossProduct(d1).GetLength() > 1e-6) return SetComparisonResult.Disjoint;
                double a0 = 0, a1 = _bound ? Length : double.PositiveInfinity;
                if (!_bound) a0 = double.NegativeInfinity;
                double b0, b1;
                if (other._bound) { b0 = (other._p0 - _p0).DotProduct(d1); b1 = (other._p1 - _p0).DotProduct(d1); if (b0 > b1) { var s = b0; b0 = b1; b1 = s; } }
                else { b0 = double.NegativeInfinity; b1 = double.PositiveInfinity; }
                var lo = Math.Max(a0, b0); var hi = Math.Min(a1, b1);
                if (lo > hi + 1e-9) return SetComparisonResult.Disjoint;
                if (Math.Abs(hi - lo) < 1e-9)
                {
                    resultArray = new IntersectionResultArray();
                    resultArray.Append(new IntersectionResult { XYZPoint = _p0 + d1 * lo, Parameter = lo });
                    return SetComparisonResult.Overlap;
                }
                return SetComparisonResult.Equal;
            }
            // skew or crossing: closest points
            var c2 = cross.DotProduct(cross);
            var t1 = r.CrossProduct(d2).DotProduct(cross) / c2;
            var t2 = r.CrossProduct(d1).DotProduct(cross) / c2;
            var q1 = _p0 + d1 * t1; var q2 = other._p0 + d2 * t2;
            if (q1.DistanceTo(q2) > 1e-6) return SetComparisonResult.Disjoint;
            if (_bound && (t1 < -tol - 1e-6 || t1 > Length + 1e-6)) return SetComparisonResult.Disjoint;
            if (other._bound && (t2 < -1e-6 || t2 > other.Length + 1e-6)) return SetComparisonResult.Disjoint;
            resultArray = new IntersectionResultArray();
            resultArray.Append(new IntersectionResult { XYZPoint = q1, Parameter = t1 });
            return SetComparisonResult.Overlap;
        }
    }

    public partial class Plane : GeometryObject
    {
        private Plane(XYZ normal, XYZ origin)
        {
            Normal = normal.Normalize(); Origin = origin;
        }
        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin)
        {
            if (normal == null || origin == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("normal");
            if (normal.IsZeroLength()) throw new Autodesk.Revit.Exceptions.ArgumentException("normal has zero length");
            return new Plane(normal, origin);
        }
        public XYZ Normal { get; private set; }
        public XYZ Origin { get; private set; }
    }

    public partial class BoundingBoxXYZ
    {
        public BoundingBoxXYZ() { }
        public XYZ Min { get; set; } = XYZ.Zero;
        public XYZ Max { get; set; } = XYZ.Zero;
    }
}
