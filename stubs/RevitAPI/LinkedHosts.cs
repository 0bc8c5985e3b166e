// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): solid geometry of walls and floors, and face references that hosts are placed on.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Reference
    {
        /// <summary>The face this reference points at (null for a whole element).</summary>
        internal PlanarFace Face { get; set; }
    }

    public partial class Solid
    {
        /// <summary>A box with its corner at o and edges u, v, w (right-handed); each face points out and refers to its element.</summary>
        internal static Solid Box(Element owner, XYZ o, XYZ u, XYZ v, XYZ w)
        {
            var s = new Solid();
            void Add(XYZ origin, XYZ x, XYZ y)
            {
                var f = new PlanarFace(origin, x, y, x.GetLength(), y.GetLength());
                f.Reference = new Reference(owner) { Face = f, ElementReferenceType = ElementReferenceType.REFERENCE_TYPE_SURFACE };
                s._faces.Append(f);
            }
            Add(o, v, u); Add(o + w, u, v);   // bottom, top
            Add(o, u, w); Add(o + v, w, u);   // -v, +v
            Add(o, w, v); Add(o + u, v, w);   // -u, +u
            return s;
        }
    }

    public partial class Wall
    {
        /// <summary>The wall's box: along its location line, Width across it (centred), Height up from the line.</summary>
        internal override Solid BoxSolid()
        {
            var c = (Location as LocationCurve)?.Curve as Line;
            if (c == null || Width <= 0) return null;
            var n = Orientation;
            return Solid.Box(this, c.GetEndPoint(0) - n * (Width / 2), n * Width, c.Direction * c.Length, XYZ.BasisZ * Height);
        }
    }

    public partial class Floor
    {
        /// <summary>The floor type's default thickness (feet).</summary>
        internal double Thickness => FloorType?.get_Parameter(BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM)?.AsDouble() ?? 0;

        /// <summary>
        /// The floor's slab: the stand-in's faces are rectangles, so the outline is taken as the
        /// rectangle on its first corner and the two edges there, Thickness down from it.
        /// </summary>
        internal override Solid BoxSolid()
        {
            if (Outline.Count < 3 || Thickness <= 0) return null;
            var o = Outline[0];
            var u = Outline[1] - o;
            var v = Outline[Outline.Count - 1] - o;
            if (u.CrossProduct(v).Z < 0) { var t = u; u = v; v = t; }
            return Solid.Box(this, o - XYZ.BasisZ * Thickness, u, v, XYZ.BasisZ * Thickness);
        }
    }
}
