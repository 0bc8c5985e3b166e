// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): other element kinds (lines, walls, floors, links) and moving elements.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class CurveElement : Element
    {
        protected CurveElement() { }
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.OST_Lines;
        public Curve GeometryCurve
        {
            get => (Location as LocationCurve)?.Curve;
            set => ((LocationCurve)Location).Curve = value;
        }
        public ElementId SketchPlaneId { get; internal set; } = ElementId.InvalidElementId;
        internal void SetCurveRaw(Curve c) => Location = new LocationCurve(this, c);
        private ElementId _lineStyleId = ElementId.InvalidElementId;
        public Element LineStyle
        {
            get => Document?.GetElement(_lineStyleId);
            set => Change(_lineStyleId, value?.Id ?? ElementId.InvalidElementId, v => _lineStyleId = v);
        }
        /// <summary>
        /// This stub returns the id of every GraphicsStyle in the document, or an empty list when
        /// the element has no document. Revit returns only the line styles this curve element may
        /// use.
        /// </summary>
        public ICollection<ElementId> GetLineStyleIds()
            => Document == null ? new List<ElementId>() : Document.AllElements.OfType<GraphicsStyle>().Select(g => g.Id).ToList();
    }

    public partial class ModelCurve : CurveElement { public ModelCurve() { } }
    public partial class ModelLine : ModelCurve { public ModelLine() { } }

    public partial class HostObject : Element { protected HostObject() { } }

    public partial class WallType : ElementType
    {
        public WallType() { }
        public double Width { get; set; } = 0.5;
    }

    public partial class Wall : HostObject
    {
        public Wall() { }
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.OST_Walls;
        public WallType WallType => Document?.GetElement(GetTypeId()) as WallType;
        public double Width => WallType?.Width ?? 0;
        /// <summary>The wall's exterior side: the location line's direction turned a quarter clockwise (seen from above).</summary>
        public XYZ Orientation
        {
            get
            {
                var c = (Location as LocationCurve)?.Curve as Line;
                if (c == null) return XYZ.BasisY;
                var d = c.Direction;
                return new XYZ(d.Y, -d.X, 0).Normalize();
            }
        }
        internal void SetCurveRaw(Curve c) => Location = new LocationCurve(this, c);
        /// <summary>
        /// Wall height here is a stored value that starts at 10 and feeds BoundingPoints. In Revit
        /// the height follows the wall's base and top constraints.
        /// </summary>
        internal double Height { get; set; } = 10;
        internal override IEnumerable<XYZ> BoundingPoints()
        {
            var c = (Location as LocationCurve)?.Curve; if (c == null) yield break;
            foreach (var p in new[] { c.GetEndPoint(0), c.GetEndPoint(1) })
            {
                yield return p + Orientation * (Width / 2); yield return p - Orientation * (Width / 2);
                yield return p + XYZ.BasisZ * Height + Orientation * (Width / 2);
            }
        }
    }

    public partial class FloorType : ElementType
    {
        public FloorType()
        {
            AddBuiltIn(BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM, "Default Thickness", StorageType.Double, 0.5, BuiltInParameterGroup.PG_CONSTRAINTS, true, SpecTypeId.Length);
        }
    }

    public partial class Floor : HostObject
    {
        /// <summary>
        /// Floor derives straight from HostObject in this stub. In Revit it derives from
        /// CeilingAndFloor, so casting a floor to that class is not possible here.
        /// </summary>
        public Floor()
        {
            AddBuiltIn(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM, "Height Offset From Level", StorageType.Double, 0.0, BuiltInParameterGroup.PG_CONSTRAINTS, false, SpecTypeId.Length);
        }
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.OST_Floors;
        public FloorType FloorType => Document?.GetElement(GetTypeId()) as FloorType;
        /// <summary>The floor's outline (closed loop of points at its top face's level).</summary>
        internal List<XYZ> Outline { get; set; } = new List<XYZ>();
        internal override IEnumerable<XYZ> BoundingPoints() => Outline.Concat(Outline.Select(p => p - XYZ.BasisZ * Thickness));
    }

    public partial class RevitLinkType : ElementType
    {
        public RevitLinkType() { }
        internal bool Loaded { get; set; } = true;
        /// <summary>Loaded unless so marked or its model file was not found (no instance of it has a document).</summary>
        public static bool IsLoaded(Document document, ElementId typeId) => (document.GetElement(typeId) as RevitLinkType)?.Loaded == true
            && document.AllElements.OfType<RevitLinkInstance>().Any(i => i.GetTypeId() == typeId && i.LinkDocument != null);
    }

    /// <summary>A linked model placed in this one.</summary>
    public partial class RevitLinkInstance : Instance
    {
        public RevitLinkInstance() { }
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.OST_RvtLinks;
        internal Document LinkDocument { get; set; }
        public Document GetLinkDocument() => RevitLinkType.IsLoaded(Document, GetTypeId()) ? LinkDocument : null;
    }

    public partial class Instance : Element
    {
        protected Instance() { }
        internal Transform InstanceTransform { get; set; } = Transform.Identity;
        public Transform GetTransform() => new Transform(InstanceTransform);
    }

    /// <summary>Moves, rotates, copies and mirrors elements.</summary>
    public static partial class ElementTransformUtils
    {
        public static void MoveElement(Document document, ElementId elementToMove, XYZ translation)
            => MoveElements(document, new List<ElementId> { elementToMove }, translation);
        public static void MoveElements(Document document, ICollection<ElementId> elementsToMove, XYZ translation)
        {
            document.CheckModifiable();
            foreach (var id in elementsToMove)
                Get(document, id).ApplyTransform(Transform.CreateTranslation(translation));
        }
        public static void RotateElement(Document document, ElementId elementToRotate, Line axis, double angle)
            => RotateElements(document, new List<ElementId> { elementToRotate }, axis, angle);
        public static void RotateElements(Document document, ICollection<ElementId> elementsToRotate, Line axis, double angle)
        {
            document.CheckModifiable();
            var o = axis.IsBound ? axis.GetEndPoint(0) : axis.Origin;
            var t = Transform.CreateRotationAtPoint(axis.Direction, angle, o);
            foreach (var id in elementsToRotate) Get(document, id).ApplyTransform(t);
        }
        /// <summary>Mirrors elements in a plane; with mirrorCopies the originals stay and mirrored copies are added.</summary>
        public static IList<ElementId> MirrorElements(Document document, ICollection<ElementId> elementsToMirror, Plane plane, bool mirrorCopies)
        {
            document.CheckModifiable();
            var t = Transform.CreateReflection(plane);
            var result = new List<ElementId>();
            foreach (var id in elementsToMirror)
            {
                var e = Get(document, id);
                if (mirrorCopies)
                {
                    var copy = RevitStandIn.ModelCopy.Copy(document, e);
                    copy.ApplyTransform(t);
                    result.Add(copy.Id);
                }
                else e.ApplyTransform(t);
            }
            return result;
        }
        public static ICollection<ElementId> CopyElement(Document document, ElementId elementToCopy, XYZ translation)
        {
            document.CheckModifiable();
            // This stub copies only the one given element. Revit may also create copies of
            // dependent elements and returns all of their ids.
            var copy = RevitStandIn.ModelCopy.Copy(document, Get(document, elementToCopy));
            copy.ApplyTransform(Transform.CreateTranslation(translation));
            return new List<ElementId> { copy.Id };
        }
        private static Element Get(Document d, ElementId id)
            => d.GetElement(id) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The element " + id + " does not exist in the document.");
    }
}
