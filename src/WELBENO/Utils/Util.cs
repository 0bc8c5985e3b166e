using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

namespace WELBENO.Utils
{
    /// <summary>
    /// Geometry, connector and parameter helpers shared by the commands. Lengths are in feet,
    /// Revit's internal unit; angles in radians unless a name says degrees.
    /// </summary>
    public static partial class Util
    {
        /// <summary>
        /// The folder of a library under the add-in's own folder, e.g. "Libraries\\Header".
        /// A leading separator is ignored; a trailing one is kept.
        /// </summary>
        public static string GetPELROLINLibraryFolder(string rel)
        {
            string dir = Path.GetDirectoryName(typeof(Util).Assembly.Location);
            string sub = (rel ?? "").Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar)
                .TrimStart(Path.DirectorySeparatorChar);
            return sub.Length == 0 ? dir : dir + Path.DirectorySeparatorChar + sub;
        }

        public static double DTR(double degree)
        {
            return degree * Math.PI / 180.0;
        }

        public static double RTD(double radian)
        {
            return radian * 180.0 / Math.PI;
        }

        public static bool IsEqual(double a, double b, double tolerance)
        {
            return Math.Abs(a - b) <= tolerance;
        }

        public static XYZ Midpoint(XYZ a, XYZ b)
        {
            return (a + b) * 0.5;
        }

        public static XYZ PointZ0(XYZ pt)
        {
            return new XYZ(pt.X, pt.Y, 0);
        }

        public static bool IsParallel(XYZ a, XYZ b)
        {
            return a.Normalize().CrossProduct(b.Normalize()).GetLength() < 1e-9;
        }

        /// <summary>The point at dist from basePt along dir.</summary>
        public static XYZ Polar(XYZ basePt, XYZ dir, double dist)
        {
            return basePt + dir.Normalize() * dist;
        }

        /// <summary>The point at dist from basePt in the direction from → to.</summary>
        public static XYZ Polar(XYZ basePt, XYZ from, XYZ to, double dist)
        {
            return Polar(basePt, to - from, dist);
        }

        /// <summary>Rotates vec by angle (radians) about the Z axis.</summary>
        public static XYZ RotateVector(XYZ vec, double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new XYZ(vec.X * c - vec.Y * s, vec.X * s + vec.Y * c, vec.Z);
        }

        /// <summary>The unit direction from → to rotated by angle (radians) about the Z axis.</summary>
        public static XYZ RotateVector(XYZ from, XYZ to, double angle)
        {
            return RotateVector((to - from).Normalize(), angle);
        }

        /// <summary>The two end points of a curve-based element (pipe, duct, tray, conduit...); false when it has no location line.</summary>
        public static bool GetStartEndPoint(Element element, ref XYZ start, ref XYZ end)
        {
            LocationCurve lc = element.Location as LocationCurve;
            if (lc == null || lc.Curve == null || !lc.Curve.IsBound) return false;
            start = lc.Curve.GetEndPoint(0);
            end = lc.Curve.GetEndPoint(1);
            return true;
        }

        /// <summary>The connectors at the start and at the end of a curve-based element.</summary>
        public static void GetStartEndConnector(Element element, ref Connector start, ref Connector end)
        {
            XYZ ps = null, pe = null;
            GetStartEndPoint(element, ref ps, ref pe);
            if (ps == null) return;
            foreach (Connector c in GetElementConnectors(element))
            {
                if (c.ConnectorType != ConnectorType.End) continue;
                if (start == null || c.Origin.DistanceTo(ps) < start.Origin.DistanceTo(ps)) start = c;
            }
            foreach (Connector c in GetElementConnectors(element))
            {
                if (c.ConnectorType != ConnectorType.End || c == start) continue;
                if (end == null || c.Origin.DistanceTo(pe) < end.Origin.DistanceTo(pe)) end = c;
            }
        }

        public static ConnectorManager GetConnectorManager(Element element)
        {
            if (element is MEPCurve curve) return curve.ConnectorManager;
            if (element is FamilyInstance fi && fi.MEPModel != null) return fi.MEPModel.ConnectorManager;
            return null;
        }

        /// <summary>The element's connectors; empty when it has none.</summary>
        public static List<Connector> GetElementConnectors(this Element element)
        {
            List<Connector> list = new List<Connector>();
            ConnectorManager cm = GetConnectorManager(element);
            if (cm == null) return list;
            foreach (Connector c in cm.Connectors)
                list.Add(c);
            return list;
        }

        /// <summary>The other end connector of the connector's owner.</summary>
        public static Connector GetOtherConnector(Connector connector)
        {
            foreach (Connector c in GetElementConnectors(connector.Owner))
            {
                if (c.ConnectorType == ConnectorType.End && !c.Origin.IsAlmostEqualTo(connector.Origin))
                    return c;
            }
            return null;
        }

        /// <summary>The connector of another element joined to this one, or null.</summary>
        public static Connector GetNextElementConnector(Connector connector)
        {
            if (!connector.IsConnected) return null;
            foreach (Connector c in connector.AllRefs)
            {
                if (c.Owner.Id != connector.Owner.Id && c.ConnectorType != ConnectorType.Logical)
                    return c;
            }
            return null;
        }
    }
}
