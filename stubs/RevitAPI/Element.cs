// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): elements, categories, locations.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>Anything in the model: has an id, a name, a category, parameters and maybe a location.</summary>
    public partial class Element : IDisposable
    {
        internal readonly List<Parameter> _parameters = new List<Parameter>();
        private string _nameField = "";
        private ElementId _typeId = ElementId.InvalidElementId;
        private ElementId _levelId = ElementId.InvalidElementId;
        private Location _location;
        private BuiltInCategory _categoryField = BuiltInCategory.INVALID;

        /// <summary>
        /// Unlike Revit, where an Element has no public constructor and elements come only from the
        /// document's creation methods, this stub lets any element be constructed directly and then
        /// added to a document.
        /// </summary>
        public Element() { }

        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public Document Document { get; internal set; }
        public bool IsValidObject { get; internal set; }
        /// <summary>The view an annotation belongs to (invalid for model elements).</summary>
        public ElementId OwnerViewId { get; internal set; } = ElementId.InvalidElementId;
        public void Dispose() { }

        public virtual string Name
        {
            get => _nameField;
            set => Change(_nameField, value ?? "", v => _nameField = v);
        }

        /// <summary>The built-in category this element belongs to (INVALID when none).</summary>
        public BuiltInCategory BuiltInCategoryValue
        {
            get => _categoryField == BuiltInCategory.INVALID ? DefaultCategory : _categoryField;
            set => _categoryField = value;
        }
        protected virtual BuiltInCategory DefaultCategory => BuiltInCategory.INVALID;

        public Category Category => BuiltInCategoryValue == BuiltInCategory.INVALID ? null : Category.GetCategory(Document, BuiltInCategoryValue);

        public Location Location
        {
            get => _location;
            internal set => _location = value;
        }

        public virtual ElementId LevelId
        {
            get => _levelId;
            set => Change(_levelId, value ?? ElementId.InvalidElementId, v => _levelId = v);
        }

        public ElementId GetTypeId() => _typeId;
        public virtual ElementId ChangeTypeId(ElementId typeId)
        {
            if (typeId == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("typeId");
            if (Document != null && !(Document.GetElement(typeId) is ElementType))
                throw new Autodesk.Revit.Exceptions.ArgumentException("typeId is not the id of an element type.");
            Change(_typeId, typeId, v => _typeId = v);
            return typeId;
        }
        /// <summary>Sets the type id without the checks (model loading and creation).</summary>
        internal void SetTypeIdRaw(ElementId id) => _typeId = id ?? ElementId.InvalidElementId;

        // ---- parameters --------------------------------------------------------------------

        /// <summary>The parameters the element has as it is now (a duct has the size parameters of its shape only).</summary>
        private IEnumerable<Parameter> Present => _parameters.Where(Has);
        internal virtual bool Has(Parameter p) => true;

        public ParameterSet Parameters => new ParameterSet(Present);
        public IList<Parameter> GetOrderedParameters() => Present.Where(p => !p.IsHiddenBuiltIn).ToList();
        public Parameter get_Parameter(BuiltInParameter parameterId)
            => Present.FirstOrDefault(p => p.Definition is InternalDefinition d && d.BuiltInParameter == parameterId && parameterId != BuiltInParameter.INVALID);
        public Parameter get_Parameter(Definition definition)
        {
            if (definition == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("definition");
            return Present.FirstOrDefault(p => ReferenceEquals(p.Definition, definition))
                ?? Present.FirstOrDefault(p => p.Definition.Name == definition.Name && p.Definition.Equals(definition));
        }
        public Parameter LookupParameter(string name) => Present.FirstOrDefault(p => p.Definition.Name == name);
        public IList<Parameter> GetParameters(string name) => Present.Where(p => p.Definition.Name == name).ToList();

        /// <summary>Adds a stored parameter (the stand-in's way to give an element its parameters).</summary>
        public Parameter AddParameter(string name, StorageType storageType, object value = null,
            BuiltInParameterGroup group = BuiltInParameterGroup.INVALID, bool isReadOnly = false, ForgeTypeId dataType = null)
        {
            var p = new Parameter(this, new InternalDefinition(name, BuiltInParameter.INVALID, group, dataType ?? SpecFor(storageType)), storageType, isReadOnly);
            p.RawValue = Parameter.Coerce(storageType, value);
            _parameters.Add(p);
            return p;
        }

        /// <summary>Adds a built-in parameter whose value is stored on the parameter.</summary>
        internal Parameter AddBuiltIn(BuiltInParameter bip, string name, StorageType st, object value, BuiltInParameterGroup group, bool isReadOnly = false, ForgeTypeId dataType = null)
        {
            var existing = get_Parameter(bip);
            if (existing != null) _parameters.Remove(existing);
            var p = new Parameter(this, new InternalDefinition(name, bip, group, dataType ?? SpecFor(st)), st, isReadOnly);
            p.RawValue = Parameter.Coerce(st, value);
            _parameters.Add(p);
            return p;
        }

        /// <summary>Adds a built-in parameter that reads and writes a property of the element.</summary>
        internal Parameter AddLive(BuiltInParameter bip, string name, StorageType st, Func<object> get, Action<object> set, BuiltInParameterGroup group, ForgeTypeId dataType = null)
        {
            var existing = get_Parameter(bip);
            if (existing != null) _parameters.Remove(existing);
            var p = new Parameter(this, new InternalDefinition(name, bip, group, dataType ?? SpecFor(st)), st, set == null) { Getter = get, Setter = set };
            _parameters.Add(p);
            return p;
        }

        internal static ForgeTypeId SpecFor(StorageType st)
        {
            switch (st)
            {
                case StorageType.String: return SpecTypeId.String.Text;
                case StorageType.Integer: return SpecTypeId.Int.Integer;
                case StorageType.Double: return SpecTypeId.Number;
                case StorageType.ElementId: return SpecTypeId.Reference.Element;
                default: return new ForgeTypeId("");
            }
        }

        // ---- geometry ----------------------------------------------------------------------

        public BoundingBoxXYZ get_BoundingBox(View view)
        {
            // This stub ignores the view argument and builds the box only from the location's end
            // points or point, padded on every side by BoundingRadius. Revit bounds the element's
            // actual geometry and returns a view-specific box when a view is passed.
            var pts = BoundingPoints().ToList();
            if (pts.Count == 0) return null;
            double r = BoundingRadius();
            return new BoundingBoxXYZ
            {
                Min = new XYZ(pts.Min(p => p.X) - r, pts.Min(p => p.Y) - r, pts.Min(p => p.Z) - r),
                Max = new XYZ(pts.Max(p => p.X) + r, pts.Max(p => p.Y) + r, pts.Max(p => p.Z) + r),
            };
        }
        internal virtual IEnumerable<XYZ> BoundingPoints()
        {
            if (Location is LocationCurve lc && lc.Curve.IsBound) { yield return lc.Curve.GetEndPoint(0); yield return lc.Curve.GetEndPoint(1); }
            else if (Location is LocationPoint lp) yield return lp.Point;
        }
        internal virtual double BoundingRadius() => 0;

        /// <summary>Moves/rotates/mirrors the element by a rigid transform.</summary>
        internal virtual void ApplyTransform(Transform t)
        {
            if (Location is LocationCurve lc) lc.Curve = lc.Curve.CreateTransformed(t);
        }

        // ---- life cycle --------------------------------------------------------------------

        /// <summary>True when this element cannot live without <paramref name="other"/> (deleted with it).</summary>
        internal virtual bool DependsOn(Element other) => false;
        /// <summary>Called just before the element leaves the document.</summary>
        internal virtual void OnDeleting() { }

        /// <summary>Changes a value, checking the transaction and recording the undo step.</summary>
        protected internal void Change<T>(T oldValue, T newValue, Action<T> apply)
        {
            if (Document != null) Document.CheckModifiable();
            apply(newValue);
            Document?.RecordUndo(() => apply(oldValue));
        }

        public override string ToString() => GetType().FullName;
    }

    /// <summary>A type (PipeType, FamilySymbol, ...).</summary>
    public partial class ElementType : Element
    {
        public virtual string FamilyName => GetType().Name;
    }

    public enum CategoryType { Invalid = 0, Model = 1, Annotation = 2, Internal = 3, AnalyticalModel = 4 }

    public partial class Category
    {
        internal Category(BuiltInCategory bic)
        {
            Id = new ElementId((int)bic);
            // Names here come from a fixed English table, or from the enum name with OST_ removed,
            // unlike Revit, where category names follow the program's display language;
            // SetDisplayNames can overwrite them afterwards.
            Name = NameOf(bic);
            CategoryType = TypeOf(bic);
        }
        public ElementId Id { get; }
        public string Name { get; set; }
        public CategoryType CategoryType { get; }
        public bool AllowsBoundParameters => CategoryType == CategoryType.Model;

        private static readonly Dictionary<BuiltInCategory, Category> _shared = new Dictionary<BuiltInCategory, Category>();
        public static Category GetCategory(Document document, BuiltInCategory categoryId)
        {
            if (categoryId == BuiltInCategory.INVALID) return null;
            if (document != null) return document.Settings.Categories.Get(categoryId);
            lock (_shared)
            {
                if (!_shared.TryGetValue(categoryId, out var c)) _shared[categoryId] = c = new Category(categoryId);
                return c;
            }
        }
        public static Category GetCategory(Document document, ElementId categoryId)
            => categoryId == null ? null : GetCategory(document, (BuiltInCategory)categoryId.IntegerValue);

        internal static string NameOf(BuiltInCategory bic)
        {
            switch (bic)
            {
                case BuiltInCategory.OST_PipeCurves: return "Pipes";
                case BuiltInCategory.OST_PipeFitting: return "Pipe Fittings";
                case BuiltInCategory.OST_PipeAccessory: return "Pipe Accessories";
                case BuiltInCategory.OST_FlexPipeCurves: return "Flex Pipes";
                case BuiltInCategory.OST_PipeInsulations: return "Pipe Insulations";
                case BuiltInCategory.OST_PipingSystem: return "Piping Systems";
                case BuiltInCategory.OST_DuctCurves: return "Ducts";
                case BuiltInCategory.OST_DuctFitting: return "Duct Fittings";
                case BuiltInCategory.OST_DuctAccessory: return "Duct Accessories";
                case BuiltInCategory.OST_FlexDuctCurves: return "Flex Ducts";
                case BuiltInCategory.OST_DuctInsulations: return "Duct Insulations";
                case BuiltInCategory.OST_DuctSystem: return "Duct Systems";
                case BuiltInCategory.OST_Conduit: return "Conduits";
                case BuiltInCategory.OST_ConduitFitting: return "Conduit Fittings";
                case BuiltInCategory.OST_CableTray: return "Cable Trays";
                case BuiltInCategory.OST_CableTrayFitting: return "Cable Tray Fittings";
                case BuiltInCategory.OST_PlumbingFixtures: return "Plumbing Fixtures";
                case BuiltInCategory.OST_MechanicalEquipment: return "Mechanical Equipment";
                case BuiltInCategory.OST_StructuralFraming: return "Structural Framing";
                case BuiltInCategory.OST_GenericModel: return "Generic Models";
                case BuiltInCategory.OST_Walls: return "Walls";
                case BuiltInCategory.OST_Floors: return "Floors";
                case BuiltInCategory.OST_Levels: return "Levels";
                case BuiltInCategory.OST_Views: return "Views";
                case BuiltInCategory.OST_Schedules: return "Schedules";
                case BuiltInCategory.OST_Lines: return "Lines";
                case BuiltInCategory.OST_RvtLinks: return "RVT Links";
                case BuiltInCategory.OST_Rooms: return "Rooms";
                default: return bic.ToString().Replace("OST_", "");
            }
        }
        internal static CategoryType TypeOf(BuiltInCategory bic)
        {
            switch (bic)
            {
                case BuiltInCategory.OST_Levels:
                case BuiltInCategory.OST_Schedules:
                    return CategoryType.Annotation;
                case BuiltInCategory.OST_Views:
                case BuiltInCategory.OST_SketchLines:
                case BuiltInCategory.OST_PipingSystem:
                case BuiltInCategory.OST_DuctSystem:
                    return CategoryType.Internal;
                default: return CategoryType.Model;
            }
        }
    }

    /// <summary>The document's categories, one object per built-in category.</summary>
    public partial class Categories : IEnumerable<Category>
    {
        private readonly Dictionary<BuiltInCategory, Category> _map = new Dictionary<BuiltInCategory, Category>();
        internal Categories()
        {
            foreach (BuiltInCategory bic in Enum.GetValues(typeof(BuiltInCategory)))
                if (bic != BuiltInCategory.INVALID && !_map.ContainsKey(bic)) _map[bic] = new Category(bic);
        }
        public Category get_Item(BuiltInCategory bic) => Get(bic);
        internal Category Get(BuiltInCategory bic)
        {
            if (!_map.TryGetValue(bic, out var c)) _map[bic] = c = new Category(bic);
            return c;
        }
        public IEnumerator<Category> GetEnumerator() => _map.Values.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Settings
    {
        internal Settings(Document doc) { Categories = new Categories(); }
        public Categories Categories { get; }
    }

    public partial class ProjectInfo : Element
    {
        public ProjectInfo() { Name = "Project Information"; }
        protected override BuiltInCategory DefaultCategory => BuiltInCategory.INVALID;
    }

    /// <summary>Where an element is: a curve or a point.</summary>
    public partial class Location
    {
        internal Element Owner { get; set; }
        public bool Rotate(Line axis, double angle)
        {
            if (Owner == null) return false;
            var o = axis.IsBound ? axis.GetEndPoint(0) : axis.Origin;
            Owner.ApplyTransform(Transform.CreateRotationAtPoint(axis.Direction, angle, o));
            return true;
        }
    }

    public partial class LocationCurve : Location
    {
        private Curve _curve;
        internal LocationCurve(Element owner, Curve curve) { Owner = owner; _curve = curve; }
        public Curve Curve
        {
            get => _curve;
            set
            {
                if (value == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("Curve");
                if (Owner != null) Owner.Change(_curve, value, v => _curve = v); else _curve = value;
            }
        }
    }

    public partial class LocationPoint : Location
    {
        private readonly Func<XYZ> _get;
        internal LocationPoint(Element owner, Func<XYZ> get)
        { Owner = owner; _get = get; }
        public XYZ Point
        {
            get => _get();
            set
            {
                if (value == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("Point");
                Owner.ApplyTransform(Transform.CreateTranslation(value - _get()));
            }
        }
    }

    /// <summary>The set of elements handed to a command (empty when started from the ribbon).</summary>
    public partial class ElementSet : IEnumerable
    {
        private readonly List<Element> _items = new List<Element>();
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public partial class CategorySet : IEnumerable
    {
        private readonly List<Category> _items = new List<Category>();
        public bool Insert(Category c) { if (_items.Contains(c)) return false; _items.Add(c); return true; }
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    /// <summary>Points at an element (and, for a pick on it, the point picked).</summary>
    public partial class Reference
    {
        public Reference(Element element)
        {
            if (element == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("element");
            ElementId = element.Id;
        }
        internal Reference(ElementId id, XYZ globalPoint) { ElementId = id; GlobalPoint = globalPoint; }
        public ElementId ElementId { get; }
        public ElementId LinkedElementId { get; internal set; } = ElementId.InvalidElementId;
        public XYZ GlobalPoint { get; internal set; }
        public ElementReferenceType ElementReferenceType { get; internal set; } = ElementReferenceType.REFERENCE_TYPE_NONE;
        public Reference CreateLinkReference(RevitLinkInstance linkInstance)
            => new Reference(linkInstance.Id, GlobalPoint) { LinkedElementId = ElementId, ElementReferenceType = ElementReferenceType, Face = Face };
    }

    public enum ElementReferenceType { REFERENCE_TYPE_NONE = 0, REFERENCE_TYPE_LINEAR = 1, REFERENCE_TYPE_SURFACE = 2, REFERENCE_TYPE_FOREIGN = 3, REFERENCE_TYPE_INSTANCE = 4, REFERENCE_TYPE_CUT_EDGE = 5, REFERENCE_TYPE_MESH = 6 }

    public partial class Color
    {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }
        /// <summary>
        /// In this stub the invalid colour is an ordinary black colour, indistinguishable from a
        /// real black one. In Revit, InvalidColorValue gives a colour whose IsValid is false.
        /// </summary>
        public static Color InvalidColorValue => new Color(0, 0, 0);
    }
}
