// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): picking elements and points, answered from a queue the host fills.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Nothing = 0, Element = 1, PointOnElement = 2, Edge = 3, Face = 4, LinkedElement = 5, Subelement = 6 }

    [Flags]
    public enum ObjectSnapTypes
    {
        None = 0, Endpoints = 1, Midpoints = 2, Nearest = 4, WorkPlaneGrid = 8, Intersections = 16, Centers = 32,
        Perpendicular = 64, Tangents = 128, Quadrants = 256, Points = 512, CodePoints = 1024,
    }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    /// <summary>One answer the user gives to a pick prompt: element ids (optionally with the point clicked on them), or a point.</summary>
    public sealed class PickAnswer
    {
        public PickAnswer(IEnumerable<ElementId> ids, XYZ pointOnElement = null) { Ids = ids.ToList(); Point = pointOnElement; }
        public PickAnswer(XYZ point) { Ids = new List<ElementId>(); Point = point; }
        public IList<ElementId> Ids { get; }
        public XYZ Point { get; }
        public bool IsPoint => Ids.Count == 0 && Point != null;
        public override string ToString() => IsPoint ? "point " + Point : "elements " + string.Join(",", Ids) + (Point != null ? " @" + Point : "");
    }

    /// <summary>
    /// The user's picks. Each prompt takes the next answer from <see cref="Answers"/>; with no
    /// (fitting) answer left it throws OperationCanceledException, as the host program does on Esc.
    /// </summary>
    public partial class Selection
    {
        private readonly UIDocument _uidoc;
        private List<ElementId> _selected = new List<ElementId>();
        internal Selection(UIDocument uidoc) { _uidoc = uidoc; }

        /// <summary>The answers still to be given (the stand-in's own member; the host fills it).</summary>
        public Queue<PickAnswer> Answers { get; } = new Queue<PickAnswer>();
        /// <summary>Every prompt shown, in order (the stand-in's own member).</summary>
        public List<string> Prompts { get; } = new List<string>();

        private Document Doc => _uidoc.Document;

        private PickAnswer Next(bool wantPoint, string prompt)
        {
            Prompts.Add(prompt ?? "");
            if (Answers.Count == 0 || Answers.Peek().IsPoint != wantPoint)
                throw new Autodesk.Revit.Exceptions.OperationCanceledException();
            return Answers.Dequeue();
        }

        private IEnumerable<Reference> Allowed(PickAnswer a, ObjectType type, ISelectionFilter filter)
        {
            foreach (var id in a.Ids)
            {
                var e = Doc.GetElement(id);
                if (e == null) continue;
                if (filter != null && !filter.AllowElement(e)) continue;
                var r = new Reference(id, PointOn(e, a.Point));
                if (type != ObjectType.Element) r.ElementReferenceType = type == ObjectType.PointOnElement ? ElementReferenceType.REFERENCE_TYPE_SURFACE : ElementReferenceType.REFERENCE_TYPE_LINEAR;
                if (filter != null && type != ObjectType.Element && !filter.AllowReference(r, r.GlobalPoint)) continue;
                yield return r;
            }
        }

        /// <summary>Where on the element the click landed: the given point brought onto the element's line, else its middle or its point.</summary>
        private static XYZ PointOn(Element e, XYZ near)
        {
            if (e.Location is LocationCurve lc)
            {
                if (near != null) return lc.Curve.Project(near).XYZPoint;
                return lc.Curve.Evaluate(0.5, true);
            }
            if (e.Location is LocationPoint lp) return near ?? lp.Point;
            return near;
        }

        public Reference PickObject(ObjectType objectType) => PickObject(objectType, null, "");
        public Reference PickObject(ObjectType objectType, string statusPrompt) => PickObject(objectType, null, statusPrompt);
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter) => PickObject(objectType, selectionFilter, "");
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            var a = Next(false, statusPrompt);
            var r = Allowed(a, objectType, selectionFilter).FirstOrDefault();
            if (r == null) throw new Autodesk.Revit.Exceptions.OperationCanceledException();
            return r;
        }

        public IList<Reference> PickObjects(ObjectType objectType, string statusPrompt) => PickObjects(objectType, null, statusPrompt);
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            var a = Next(false, statusPrompt);
            return Allowed(a, objectType, selectionFilter).ToList();
        }

        public IList<Element> PickElementsByRectangle(string statusPrompt) => PickElementsByRectangle(null, statusPrompt);
        public IList<Element> PickElementsByRectangle(ISelectionFilter selectionFilter, string statusPrompt)
        {
            var a = Next(false, statusPrompt);
            return Allowed(a, ObjectType.Element, selectionFilter).Select(r => Doc.GetElement(r)).ToList();
        }

        public XYZ PickPoint() => PickPoint(ObjectSnapTypes.None, "");
        public XYZ PickPoint(string statusPrompt) => PickPoint(ObjectSnapTypes.None, statusPrompt);
        /// <summary>A point on the active view's work plane: the queued point brought onto that plane.</summary>
        public XYZ PickPoint(ObjectSnapTypes snapSettings, string statusPrompt)
        {
            var view = Doc.ActiveView;
            var plane = view?.GetPickPlane();
            if (plane == null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("There is no work plane in the active view.");
            var a = Next(true, statusPrompt);
            var p = a.Point;
            return p - plane.Normal * (p - plane.Origin).DotProduct(plane.Normal);
        }

        public ICollection<ElementId> GetElementIds() => _selected.Where(id => Doc.GetElement(id) != null).ToList();
        public void SetElementIds(ICollection<ElementId> elementIds)
        {
            if (elementIds == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("elementIds");
            _selected = elementIds.ToList();
        }
    }
}
