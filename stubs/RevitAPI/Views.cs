// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): views, levels, work planes, graphics overrides.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewType
    {
        Undefined = 0, FloorPlan = 1, EngineeringPlan = 115, AreaPlan = 116, CeilingPlan = 2, Elevation = 3, Section = 117,
        Detail = 118, ThreeD = 4, Schedule = 5, DraftingView = 10, DrawingSheet = 6, Legend = 11, Report = 8,
        ProjectBrowser = 7, SystemBrowser = 12, CostReport = 119, LoadsReport = 120, PresureLossReport = 121,
        ColumnSchedule = 122, PanelSchedule = 123, Walkthrough = 124, Rendering = 125, SystemsAnalysisReport = 126, Internal = 214,
    }

    /// <summary>A view: direction, origin, work plane, and the per-element graphic overrides.</summary>
    public partial class View : Element
    {
        private SketchPlane _sketchPlane;
        private readonly Dictionary<ElementId, OverrideGraphicSettings> _overrides = new Dictionary<ElementId, OverrideGraphicSettings>();

        /// <summary>
        /// Element classes here have public constructors; in Revit, views, levels and work planes
        /// have none and come only from static Create methods.
        /// </summary>
        public View() { }
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.OST_Views;

        /// <summary>
        /// ViewType, ViewDirection and Origin can be set here; in Revit they are read-only and
        /// fixed by how the view was made.
        /// </summary>
        public ViewType ViewType { get; set; } = ViewType.FloorPlan;
        /// <summary>Whether the view is open in a window, and the rectangle that window shows.</summary>
        internal bool IsOpen { get; set; }
        internal XYZ ZoomMin { get; set; } = new XYZ(-50, -50, 0);
        internal XYZ ZoomMax { get; set; } = new XYZ(50, 50, 0);
        public XYZ ViewDirection { get; set; } = XYZ.BasisZ;
        public XYZ Origin { get; set; } = XYZ.Zero;

        /// <summary>The level a plan view shows (null for other views).</summary>
        public Level GenLevel => Document?.GetElement(GenLevelId) as Level;
        internal ElementId GenLevelId { get; set; } = ElementId.InvalidElementId;
        /// <summary>For a plan view: the level it shows.</summary>
        public override ElementId LevelId { get => GenLevelId; set => GenLevelId = value ?? ElementId.InvalidElementId; }

        /// <summary>The work plane picks land on.</summary>
        public SketchPlane SketchPlane
        {
            get => _sketchPlane != null && _sketchPlane.IsValidObject ? _sketchPlane : null;
            set => Change(_sketchPlane, value, v => _sketchPlane = v);
        }

        public void SetElementOverrides(ElementId elementId, OverrideGraphicSettings overrideGraphicSettings)
        {
            _overrides.TryGetValue(elementId, out var old);
            // A null setting removes the element's overrides here; in Revit, passing null throws
            // an ArgumentNullException.
            Change(old, overrideGraphicSettings, v => { if (v == null) _overrides.Remove(elementId); else _overrides[elementId] = v; });
        }
        public OverrideGraphicSettings GetElementOverrides(ElementId elementId)
            => _overrides.TryGetValue(elementId, out var o) ? o : new OverrideGraphicSettings();

        /// <summary>What a view-based collector sees: model elements (and this view's own annotations).</summary>
        internal virtual bool Shows(Element e)
        {
            if (e is ElementType || e is View || e.Category == null) return false;
            if (e.OwnerViewId != ElementId.InvalidElementId && e.OwnerViewId != Id) return false;
            return true;
        }

        /// <summary>The plane PickPoint lands on: the work plane, or for a plan its level.</summary>
        internal Plane GetPickPlane()
        {
            if (SketchPlane != null) return SketchPlane.GetPlane();
            if (this is ViewPlan) return Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, GenLevel?.Elevation ?? 0));
            return null;
        }
    }

    public partial class ViewPlan : View
    {
        public ViewPlan() { ViewType = ViewType.FloorPlan; }

        /// <summary>A plan of a level does not show what stands on another level.</summary>
        internal override bool Shows(Element e)
            => base.Shows(e) && (GenLevelId == ElementId.InvalidElementId || e.LevelId == ElementId.InvalidElementId || e.LevelId == GenLevelId);
    }

    public partial class ViewSchedule : View
    {
        public ViewSchedule() { ViewType = ViewType.Schedule; }
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.OST_Schedules;
    }

    public partial class Level : Element
    {
        private double _elevation;
        public Level() { AddLive(BuiltInParameter.LEVEL_ELEV, "Elevation", StorageType.Double, () => Elevation, v => Elevation = (double)v, BuiltInParameterGroup.PG_CONSTRAINTS, SpecTypeId.Length); }
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.OST_Levels;
        /// <summary>Height above the project base, feet.</summary>
        public double Elevation
        {
            get => _elevation;
            set => Change(_elevation, value, v => _elevation = v);
        }
        /// <summary>
        /// ProjectElevation equals Elevation here; in Revit, Elevation is measured from the base
        /// the level type names, which may be the survey point, so the two can differ.
        /// </summary>
        public double ProjectElevation => _elevation;
    }

    /// <summary>A work plane element.</summary>
    public partial class SketchPlane : Element
    {
        private Plane _plane;
        public SketchPlane() { }
        public static SketchPlane Create(Document document, Plane plane)
        {
            if (document == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
            if (plane == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("plane");
            var sp = new SketchPlane { _plane = plane };
            sp.Name = "<not associated>";
            return document.AddElement(sp);
        }
        public Plane GetPlane() => _plane;
        internal void SetPlaneRaw(Plane p) => _plane = p;
        internal override void ApplyTransform(Transform t)
        {
            var p = _plane;
            Change(p, Plane.CreateByNormalAndOrigin(t.OfVector(p.Normal), t.OfPoint(p.Origin)), v => _plane = v);
        }
    }

    public partial class ReferencePlane : Element
    {
        public ReferencePlane() { }
        public XYZ BubbleEnd { get; internal set; }
        public XYZ FreeEnd { get; internal set; }
        public XYZ Normal { get; internal set; }
        public Reference GetReference() => new Reference(this);
        internal override IEnumerable<XYZ> BoundingPoints() { yield return BubbleEnd; yield return FreeEnd; }
        internal override void ApplyTransform(Transform t)
        {
            var old = (BubbleEnd, FreeEnd, Normal);
            Change(old, (t.OfPoint(BubbleEnd), t.OfPoint(FreeEnd), t.OfVector(Normal)), v => { BubbleEnd = v.Item1; FreeEnd = v.Item2; Normal = v.Item3; });
        }
    }

    public partial class OverrideGraphicSettings
    {
        public OverrideGraphicSettings() { }
        public Color ProjectionLineColor { get; private set; } = Color.InvalidColorValue;
        public Color SurfaceForegroundPatternColor { get; private set; } = Color.InvalidColorValue;
        public Color CutForegroundPatternColor { get; private set; } = Color.InvalidColorValue;
        public ElementId SurfaceForegroundPatternId { get; private set; } = ElementId.InvalidElementId;
        public ElementId CutForegroundPatternId { get; private set; } = ElementId.InvalidElementId;
        public ElementId ProjectionLinePatternId { get; private set; } = ElementId.InvalidElementId;
        public OverrideGraphicSettings SetProjectionLineColor(Color c) { ProjectionLineColor = c; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternColor(Color c) { SurfaceForegroundPatternColor = c; return this; }
        public OverrideGraphicSettings SetCutForegroundPatternColor(Color c) { CutForegroundPatternColor = c; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternId(ElementId id) { SurfaceForegroundPatternId = id; return this; }
        public OverrideGraphicSettings SetCutForegroundPatternId(ElementId id) { CutForegroundPatternId = id; return this; }
        public OverrideGraphicSettings SetProjectionLinePatternId(ElementId id) { ProjectionLinePatternId = id; return this; }
    }

    public partial class FillPatternElement : Element
    {
        private readonly FillPattern _pattern = new FillPattern();
        public FillPatternElement() { }
        public FillPattern GetFillPattern() => _pattern;
        internal void SetSolid(bool solid) => _pattern.IsSolidFill = solid;
    }

    /// <summary>A line pattern. The solid pattern is built in, not an element of the model, so it has one fixed id that no element takes.</summary>
    public class LinePatternElement : Element
    {
        public static ElementId GetSolidPatternId() => new ElementId(-2);
    }

    public partial class FillPattern
    {
        public bool IsSolidFill { get; internal set; }
    }

    public partial class GraphicsStyle : Element
    {
        public GraphicsStyle() { }
        public Category GraphicsStyleCategory { get; internal set; }
    }
}
