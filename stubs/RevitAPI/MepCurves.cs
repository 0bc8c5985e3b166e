// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): pipes, ducts, trays, conduits and their types.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// A straight run (pipe, duct, tray, conduit, flex run): a LocationCurve with an end connector
    /// at each end (connector 0 at the curve's start, 1 at its end).
    /// </summary>
    public partial class MEPCurve : Element
    {
        private double _diameter, _width, _height;
        private ElementId _systemTypeId = ElementId.InvalidElementId;

        protected MEPCurve()
        {
            ConnectorManager = new ConnectorManager();
            for (int i = 0; i < 2; i++)
            {
                int end = i;
                ConnectorManager._connectors.Add(new Connector(this, end, ConnectorType.End, CurveDomain, ConnectorProfileType.Round, () => EndFrame(end)));
            }
            AddLive(BuiltInParameter.CURVE_ELEM_LENGTH, "Length", StorageType.Double, () => Curve?.Length ?? 0.0, null, BuiltInParameterGroup.PG_GEOMETRY, SpecTypeId.Length);
            AddLive(BuiltInParameter.RBS_START_LEVEL_PARAM, "Reference Level", StorageType.ElementId, () => LevelId, v => LevelId = (ElementId)v, BuiltInParameterGroup.PG_CONSTRAINTS);
            AddLive(BuiltInParameter.RBS_OFFSET_PARAM, "Offset", StorageType.Double, () => LevelOffset, v => LevelOffset = (double)v, BuiltInParameterGroup.PG_CONSTRAINTS, SpecTypeId.Length);
            AddBuiltIn(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, "Comments", StorageType.String, "", BuiltInParameterGroup.PG_IDENTITY_DATA);
            AddBuiltIn(BuiltInParameter.ALL_MODEL_MARK, "Mark", StorageType.String, "", BuiltInParameterGroup.PG_IDENTITY_DATA);
            AddBuiltIn(BuiltInParameter.RBS_SYSTEM_COMMENTS_PARAM, "System Comments", StorageType.String, "", BuiltInParameterGroup.PG_MECHANICAL);
            AddLive(BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS, "Insulation Thickness", StorageType.Double,
                () => InsulationLiningBase.InsulationsOf(this).Select(x => x.Thickness).DefaultIfEmpty(0).Max(), null, BuiltInParameterGroup.PG_INSULATION, SpecTypeId.Length);
        }

        internal virtual Domain CurveDomain => Domain.DomainPiping;

        public ConnectorManager ConnectorManager { get; }

        internal Curve Curve => (Location as LocationCurve)?.Curve;

        /// <summary>Sets the run's line (model loading and creation).</summary>
        internal void SetCurveRaw(Curve curve) => Location = new LocationCurve(this, curve);

        private Transform EndFrame(int end)
        {
            var c = Curve;
            var p0 = c.GetEndPoint(0); var p1 = c.GetEndPoint(1);
            return end == 0 ? Connector.Frame(p0, p0 - p1) : Connector.Frame(p1, p1 - p0);
        }

        /// <summary>Moves one end of the run, keeping the other.</summary>
        internal void MoveEnd(int end, XYZ point)
        {
            var c = Curve;
            var lc = (LocationCurve)Location;
            lc.Curve = end == 0 ? Line.CreateBound(point, c.GetEndPoint(1)) : Line.CreateBound(c.GetEndPoint(0), point);
        }

        public virtual double Diameter
        {
            get
            {
                if (Shape != ConnectorProfileType.Round) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The element is not round.");
                return _diameter;
            }
        }
        public virtual double Width
        {
            get
            {
                if (Shape == ConnectorProfileType.Round) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The element is round.");
                return _width;
            }
        }
        public virtual double Height
        {
            get
            {
                if (Shape == ConnectorProfileType.Round) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The element is round.");
                return _height;
            }
        }
        internal double RawDiameter => _diameter;
        internal double RawWidth => _width;
        internal double RawHeight => _height;

        /// <summary>The run's cross-section shape.</summary>
        internal virtual ConnectorProfileType Shape => ConnectorProfileType.Round;

        internal void SetSize(double? diameter, double? width, double? height)
        {
            var old = (_diameter, _width, _height);
            var nw = (diameter ?? _diameter, width ?? _width, height ?? _height);
            if (nw.Item1 < 0 || nw.Item2 < 0 || nw.Item3 < 0) throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException("size");
            Change(old, nw, v => { _diameter = v.Item1; _width = v.Item2; _height = v.Item3; });
        }
        internal void SetSizeRaw(double diameter, double width, double height) { _diameter = diameter; _width = width; _height = height; }
        internal void SyncConnectorShapes()
        {
            foreach (var c in ConnectorManager._connectors) c.Shape = Shape;
        }

        public Level ReferenceLevel
        {
            get => Document?.GetElement(LevelId) as Level;
            set => LevelId = value?.Id ?? ElementId.InvalidElementId;
        }

        /// <summary>Height of the run's middle above its reference level, feet. Setting it moves the run up or down.</summary>
        public double LevelOffset
        {
            get
            {
                var c = Curve; if (c == null) return 0;
                var mid = (c.GetEndPoint(0).Z + c.GetEndPoint(1).Z) / 2;
                return mid - (ReferenceLevel?.Elevation ?? 0);
            }
            set
            {
                var dz = value - LevelOffset;
                if (Math.Abs(dz) > 0) ApplyTransform(Transform.CreateTranslation(new XYZ(0, 0, dz)));
            }
        }

        /// <summary>The system type the run belongs to (piping/duct system type id).</summary>
        internal ElementId SystemTypeId
        {
            get => _systemTypeId;
            set => Change(_systemTypeId, value ?? ElementId.InvalidElementId, v => _systemTypeId = v);
        }
        internal void SetSystemTypeRaw(ElementId id) => _systemTypeId = id ?? ElementId.InvalidElementId;

        public MEPSystem MEPSystem
        {
            get
            {
                // Unlike Revit, where this property returns the system element the run belongs to
                // (null when it is in none), this stub builds a new MechanicalSystem or
                // PipingSystem on every get from the run's system type alone. That object is never
                // added to the document, and it is named after the type plus the run's id, so two
                // gets never return the same object.
                if (_systemTypeId == ElementId.InvalidElementId) return null;
                MEPSystem s = this is Duct || this is FlexDuct ? (MEPSystem)new MechanicalSystem() : new PipingSystem();
                s.Document = Document;
                s.SetTypeIdRaw(_systemTypeId);
                s.SetNameRaw((Document?.GetElement(_systemTypeId)?.Name ?? "System") + " " + Id.IntegerValue);
                return s;
            }
        }

        internal override IEnumerable<XYZ> BoundingPoints()
        {
            var c = Curve; if (c == null) yield break;
            yield return c.GetEndPoint(0); yield return c.GetEndPoint(1);
        }
        internal override double BoundingRadius() => Shape == ConnectorProfileType.Round ? _diameter / 2 : Math.Max(_width, _height) / 2;

        internal override void OnDeleting()
        {
            foreach (var c in ConnectorManager._connectors) c.DisconnectAll();
        }

        /// <summary>Places a new run of this kind (shared by Pipe.Create, Duct.Create, ...).</summary>
        internal static T Place<T>(Document doc, ElementId typeId, ElementId levelId, XYZ start, XYZ end) where T : MEPCurve, new()
        {
            if (doc == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
            if (start == null || end == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("point");
            // Place accepts a null or invalid level id and leaves the run without a level. Revit's
            // Pipe.Create throws ArgumentException when levelId is not a valid level.
            if (levelId != null && levelId != ElementId.InvalidElementId && !(doc.GetElement(levelId) is Level))
                throw new Autodesk.Revit.Exceptions.ArgumentException("levelId is not a level.");
            doc.CheckModifiable();
            var e = new T();
            e.SetTypeIdRaw(typeId);
            e.LevelIdRaw = levelId ?? ElementId.InvalidElementId;
            e.SetCurveRaw(Line.CreateBound(start, end));
            var type = doc.GetElement(typeId) as MEPCurveType;
            e.SetSizeRaw(type?.DefaultDiameter ?? 0, type?.DefaultWidth ?? 0, type?.DefaultHeight ?? 0);
            e.SyncConnectorShapes();
            return doc.AddElement(e);
        }
    }

    public partial class Element
    {
        internal ElementId LevelIdRaw { set => _levelId = value; }
    }

    /// <summary>The type of a run: its default size.</summary>
    public partial class MEPCurveType : ElementType
    {
        public double DefaultDiameter { get; set; } = 0.0820209973753281; // 25 mm
        public double DefaultWidth { get; set; } = 1.0;
        public double DefaultHeight { get; set; } = 0.5;
        public ConnectorProfileType Shape { get; set; } = ConnectorProfileType.Round;
        public RoutingPreferenceManager RoutingPreferenceManager => _rpm ?? (_rpm = new RoutingPreferenceManager());
        private RoutingPreferenceManager _rpm;
    }

    /// <summary>Which fittings a run type uses (elbow, tee, ...): family symbol ids.</summary>
    public partial class RoutingPreferenceManager
    {
        internal RoutingPreferenceManager() { }
        /// <summary>
        /// The stub keeps a single fitting id per rule group. Revit's manager holds an ordered list
        /// of routing rules for each group.
        /// </summary>
        internal readonly Dictionary<RoutingPreferenceRuleGroupType, ElementId> Fittings = new Dictionary<RoutingPreferenceRuleGroupType, ElementId>();
    }

    public enum RoutingPreferenceRuleGroupType { Undefined = -1, Segments = 0, Elbows = 1, Junctions = 2, Crosses = 3, Transitions = 4, Unions = 5, MechanicalJoints = 6, TransitionsRectangularToRound = 7, TransitionsRectangularToOval = 8, TransitionsOvalToRound = 9, Caps = 10 }

    public partial class MEPSystem : Element
    {
        protected MEPSystem() { }
    }

    public partial class MEPSystemType : ElementType
    {
        protected MEPSystemType() { }
    }

    public partial class MEPModel
    {
        internal MEPModel(FamilyInstance owner) { ConnectorManager = new ConnectorManager(); }
        public ConnectorManager ConnectorManager { get; }
    }

    public partial class MEPSize
    {
        public MEPSize(double nominalDiameter, double innerDiameter, double outerDiameter)
        { NominalDiameter = nominalDiameter; InnerDiameter = innerDiameter; OuterDiameter = outerDiameter; }
        public double NominalDiameter { get; }
        public double InnerDiameter { get; }
        public double OuterDiameter { get; }
    }

    /// <summary>A pipe segment (material/schedule) with its sizes.</summary>
    public partial class Segment : Element
    {
        internal readonly List<MEPSize> _sizes = new List<MEPSize>();
        public double Roughness { get; set; }
        public ICollection<MEPSize> GetSizes() => _sizes.ToList();
    }

    public partial class PipeSegment : Segment
    {
        public PipeSegment() { }
    }

    /// <summary>Insulation on a pipe or duct; lives and dies with its host.</summary>
    public partial class InsulationLiningBase : Element
    {
        private double _thickness;
        protected InsulationLiningBase() { }
        public ElementId HostElementId { get; internal set; } = ElementId.InvalidElementId;
        public double Thickness
        {
            get => _thickness;
            set
            {
                if (value <= 0) throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException("Thickness");
                Change(_thickness, value, v => _thickness = v);
            }
        }
        internal void SetThicknessRaw(double t) => _thickness = t;
        internal override bool DependsOn(Element other) => other.Id == HostElementId;
        public static ICollection<ElementId> GetInsulationIds(Document document, ElementId hostElementId)
            => document.AllElements.OfType<InsulationLiningBase>().Where(i => i.HostElementId == hostElementId && !(i is LiningBase)).Select(i => i.Id).ToList();
        internal static IEnumerable<InsulationLiningBase> InsulationsOf(Element host)
            => host.Document == null ? Enumerable.Empty<InsulationLiningBase>() : host.Document.AllElements.OfType<InsulationLiningBase>().Where(i => i.HostElementId == host.Id && !(i is LiningBase));
        internal static T Place<T>(Document document, ElementId hostElementId, ElementId typeId, double thickness, Type typeClass) where T : InsulationLiningBase, new()
        {
            if (document == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
            // Any element of the document is accepted as host here. Revit's PipeInsulation.Create
            // and DuctInsulation.Create throw ArgumentException when the host is not a pipe or
            // duct, or a content element that can take that insulation.
            var host = document.GetElement(hostElementId) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("hostElementId is not an element of the document.");
            var type = document.GetElement(typeId);
            if (type == null || !typeClass.IsInstanceOfType(type)) throw new Autodesk.Revit.Exceptions.ArgumentException("typeId is not a " + typeClass.Name + ".");
            if (thickness <= 0) throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException("thickness");
            document.CheckModifiable();
            var ins = new T { HostElementId = hostElementId };
            ins.SetTypeIdRaw(typeId);
            ins._thickness = thickness;
            ins.Name = type.Name;
            return document.AddElement(ins);
        }
        internal override IEnumerable<XYZ> BoundingPoints() => Document?.GetElement(HostElementId)?.BoundingPoints() ?? Enumerable.Empty<XYZ>();
    }

    public partial class LiningBase : InsulationLiningBase { }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public partial class Pipe : MEPCurve
    {
        public Pipe()
        {
            AddLive(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, "Diameter", StorageType.Double, () => RawDiameter, v => SetSize((double)v, null, null), BuiltInParameterGroup.PG_MECHANICAL, SpecTypeId.PipeSize);
            AddLive(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER, "Outside Diameter", StorageType.Double, () => RawDiameter + 2 * WallThickness, null, BuiltInParameterGroup.PG_MECHANICAL, SpecTypeId.PipeSize);
            // Here the inside diameter equals the nominal Diameter, and the outside diameter adds
            // twice the type's WallThickness. In Revit both come from the pipe segment's size
            // table, so they generally differ from the nominal size.
            AddLive(BuiltInParameter.RBS_PIPE_INNER_DIAM_PARAM, "Inside Diameter", StorageType.Double, () => RawDiameter, null, BuiltInParameterGroup.PG_MECHANICAL, SpecTypeId.PipeSize);
            AddLive(BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM, "System Type", StorageType.ElementId, () => SystemTypeId, v => SystemTypeId = (ElementId)v, BuiltInParameterGroup.PG_MECHANICAL);
            AddLive(BuiltInParameter.RBS_CURVE_DIAMETER_PARAM, "Size", StorageType.Double, () => RawDiameter, null, BuiltInParameterGroup.PG_MECHANICAL, SpecTypeId.PipeSize).IsHiddenBuiltIn = true;
        }
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.OST_PipeCurves;
        /// <summary>The stand-in's pipe wall: outside diameter minus inside, halved (feet).</summary>
        internal double WallThickness => (PipeType?.WallThickness ?? 0);

        public PipeType PipeType
        {
            get => Document?.GetElement(GetTypeId()) as PipeType;
            set => ChangeTypeId(value.Id);
        }

        /// <summary>Creates a pipe between two points on a level, in a piping system type.</summary>
        public static Pipe Create(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
        {
            // A null document gives ArgumentException here, because the null-conditional turns it
            // into a failed type check. Revit throws ArgumentNullException for a null document.
            if (!(document?.GetElement(systemTypeId) is PipingSystemType)) throw new Autodesk.Revit.Exceptions.ArgumentException("systemTypeId is not a piping system type.");
            if (!(document.GetElement(pipeTypeId) is PipeType)) throw new Autodesk.Revit.Exceptions.ArgumentException("pipeTypeId is not a pipe type.");
            var p = Place<Pipe>(document, pipeTypeId, levelId, startPoint, endPoint);
            p.SetSystemTypeRaw(systemTypeId);
            return p;
        }
    }

    public partial class PipeType : MEPCurveType
    {
        public PipeType() { }
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.OST_PipeCurves;
        /// <summary>Wall thickness the stand-in uses for the outside diameter (feet).</summary>
        public double WallThickness { get; set; }
        public ElementId SegmentId { get; set; } = ElementId.InvalidElementId;
    }

    public partial class PipingSystemType : MEPSystemType
    {
        public PipingSystemType() { }
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.OST_PipingSystem;
    }

    public partial class PipingSystem : MEPSystem
    {
        public PipingSystem() { }
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.OST_PipingSystem;
    }

    public partial class FlexPipe : MEPCurve
    {
        public FlexPipe()
        {
            AddLive(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, "Diameter", StorageType.Double, () => RawDiameter, v => SetSize((double)v, null, null), BuiltInParameterGroup.PG_MECHANICAL, SpecTypeId.PipeSize);
        }
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.OST_FlexPipeCurves;
    }

    public partial class PipeInsulation : InsulationLiningBase
    {
        public PipeInsulation() { }
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.OST_PipeInsulations;
        public static PipeInsulation Create(Document document, ElementId pipeOrContentElementId, ElementId pipeInsulationTypeId, double thickness)
            => Place<PipeInsulation>(document, pipeOrContentElementId, pipeInsulationTypeId, thickness, typeof(PipeInsulationType));
    }

    public partial class PipeInsulationType : ElementType { public PipeInsulationType() { } }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public enum DuctShape { Round = 0, Rectangular = 1, Oval = 2 }

    public partial class Duct : MEPCurve
    {
        public Duct()
        {
            _round = AddLive(BuiltInParameter.RBS_CURVE_DIAMETER_PARAM, "Diameter", StorageType.Double, () => RawDiameter, v => SetSize((double)v, null, null), BuiltInParameterGroup.PG_GEOMETRY, SpecTypeId.DuctSize);
            _sides = new[] {
                AddLive(BuiltInParameter.RBS_CURVE_WIDTH_PARAM, "Width", StorageType.Double, () => RawWidth, v => SetSize(null, (double)v, null), BuiltInParameterGroup.PG_GEOMETRY, SpecTypeId.DuctSize),
                AddLive(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM, "Height", StorageType.Double, () => RawHeight, v => SetSize(null, null, (double)v), BuiltInParameterGroup.PG_GEOMETRY, SpecTypeId.DuctSize) };
            // Slope is stored as a fixed 0 and never follows the duct's line. In Revit this
            // parameter reflects the slope of the duct's geometry.
            AddBuiltIn(BuiltInParameter.RBS_DUCT_SLOPE, "Slope", StorageType.Double, 0.0, BuiltInParameterGroup.PG_MECHANICAL);
            AddLive(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM, "System Type", StorageType.ElementId, () => SystemTypeId, v => SystemTypeId = (ElementId)v, BuiltInParameterGroup.PG_MECHANICAL);
        }
        private readonly Parameter _round;
        private readonly Parameter[] _sides;
        /// <summary>A round duct has a diameter and no width/height; a rectangular or oval one the other way round.</summary>
        internal override bool Has(Parameter p) => p == _round ? Shape == ConnectorProfileType.Round : _sides?.Contains(p) != true || Shape != ConnectorProfileType.Round;
        internal override Domain CurveDomain => Domain.DomainHvac;
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.OST_DuctCurves;
        internal override ConnectorProfileType Shape => (DuctType?.Shape ?? ConnectorProfileType.Round);
        public DuctType DuctType
        {
            get => Document?.GetElement(GetTypeId()) as DuctType;
            set => ChangeTypeId(value.Id);
        }
    }

    public partial class DuctType : MEPCurveType
    {
        public DuctType() { }
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.OST_DuctCurves;
    }
    public partial class MechanicalSystemType : MEPSystemType
    {
        public MechanicalSystemType() { }
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.OST_DuctSystem;
    }
    public partial class MechanicalSystem : MEPSystem
    {
        public MechanicalSystem() { }
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.OST_DuctSystem;
    }

    public partial class FlexDuct : MEPCurve
    {
        public FlexDuct() { }
        internal override Domain CurveDomain => Domain.DomainHvac;
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.OST_FlexDuctCurves;
        internal override ConnectorProfileType Shape => (Document?.GetElement(GetTypeId()) as MEPCurveType)?.Shape ?? ConnectorProfileType.Round;
    }

    public partial class DuctInsulation : InsulationLiningBase
    {
        public DuctInsulation() { }
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.OST_DuctInsulations;
        public static DuctInsulation Create(Document document, ElementId ductOrContentElementId, ElementId ductInsulationTypeId, double thickness)
            => Place<DuctInsulation>(document, ductOrContentElementId, ductInsulationTypeId, thickness, typeof(DuctInsulationType));
    }
    public partial class DuctInsulationType : ElementType { public DuctInsulationType() { } }

    /// <summary>The fitting part of a family instance (elbow, tee, transition...).</summary>
    public partial class MechanicalFitting : MEPModel
    {
        internal MechanicalFitting(FamilyInstance owner) : base(owner) { }
        public PartType PartType { get; internal set; }
    }
}

namespace Autodesk.Revit.DB.Electrical
{
    public partial class CableTray : MEPCurve
    {
        public CableTray()
        {
            AddLive(BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM, "Width", StorageType.Double, () => RawWidth, v => SetSize(null, (double)v, null), BuiltInParameterGroup.PG_GEOMETRY, SpecTypeId.Length);
            AddLive(BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM, "Height", StorageType.Double, () => RawHeight, v => SetSize(null, null, (double)v), BuiltInParameterGroup.PG_GEOMETRY, SpecTypeId.Length);
        }
        internal override Domain CurveDomain => Domain.DomainCableTrayConduit;
        internal override ConnectorProfileType Shape => ConnectorProfileType.Rectangular;
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.OST_CableTray;
    }

    public partial class Conduit : MEPCurve
    {
        public Conduit()
        {
            AddLive(BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM, "Diameter(Trade Size)", StorageType.Double, () => RawDiameter, v => SetSize((double)v, null, null), BuiltInParameterGroup.PG_GEOMETRY, SpecTypeId.Length);
        }
        internal override Domain CurveDomain => Domain.DomainCableTrayConduit;
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.OST_Conduit;
    }
}
