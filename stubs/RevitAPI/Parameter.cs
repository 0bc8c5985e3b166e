// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): parameters and their definitions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Each parameter holds a typed value, either in RawValue or through a Getter and Setter pair.
    /// All four Set overloads go through SetValue, which refuses a read-only parameter, returns
    /// false on a storage type mismatch, checks that the document may be changed, and records the
    /// old value in the open transaction so rollback restores it. SpecTypeId's kinds decide whether
    /// AsValueString and SetValueString convert feet to and from millimetres or radians to degrees.
    /// </summary>
    public enum StorageType { None = 0, Integer = 1, Double = 2, String = 3, ElementId = 4 }

    /// <summary>A named value on an element, typed by its StorageType. Lengths are in feet.</summary>
    public partial class Parameter
    {
        private static int _nextCustomId = 1000000;
        internal Parameter(Element owner, Definition definition, StorageType storageType, bool isReadOnly)
        {
            Element = owner; Definition = definition; StorageType = storageType; IsReadOnly = isReadOnly;
            // A parameter that is not built-in gets a made-up id from a counter kept on its
            // definition. In Revit, such an id is that of the parameter's own element in the
            // document.
            Id = definition is InternalDefinition d && d.BuiltInParameter != BuiltInParameter.INVALID
                ? new ElementId((int)d.BuiltInParameter)
                : new ElementId(definition.CustomId == 0 ? (definition.CustomId = System.Threading.Interlocked.Increment(ref _nextCustomId)) : definition.CustomId);
        }

        internal Func<object> Getter;
        internal Action<object> Setter;
        internal object RawValue;
        internal bool IsHiddenBuiltIn;

        public Element Element { get; }
        public Definition Definition { get; }
        public ElementId Id { get; }
        public StorageType StorageType { get; }
        public bool IsReadOnly { get; internal set; }
        public bool HasValue => Value != null && !(Value is string s && s.Length == 0 && StorageType != StorageType.String);

        private object Value => Getter != null ? Getter() : RawValue;

        public double AsDouble() => StorageType == StorageType.Double && Value != null ? Convert.ToDouble(Value, CultureInfo.InvariantCulture) : 0.0;
        public int AsInteger() => StorageType == StorageType.Integer && Value != null ? Convert.ToInt32(Value, CultureInfo.InvariantCulture) : 0;
        public string AsString() => StorageType == StorageType.String ? (string)Value : null;
        public ElementId AsElementId() => StorageType == StorageType.ElementId ? (Value as ElementId ?? ElementId.InvalidElementId) : ElementId.InvalidElementId;

        /// <summary>The value as shown in the properties palette (lengths in millimetres).</summary>
        public string AsValueString()
        {
            switch (StorageType)
            {
                case StorageType.Double:
                    if (!HasValue) return null;
                    var spec = Definition.GetDataType();
                    var v = AsDouble();
                    // Lengths and pipe or duct sizes always come out in millimetres with at most
                    // one decimal here, unlike Revit, which formats by the document's unit
                    // settings.
                    if (spec == SpecTypeId.Length || spec == SpecTypeId.PipeSize || spec == SpecTypeId.DuctSize)
                        return Math.Round(v * 304.8, 1).ToString("0.#", CultureInfo.InvariantCulture) + " mm";
                    if (spec == SpecTypeId.Angle)
                        return Math.Round(v * 180 / Math.PI, 2).ToString("0.##", CultureInfo.InvariantCulture) + "°";
                    return v.ToString("0.######", CultureInfo.InvariantCulture);
                case StorageType.Integer: return HasValue ? AsInteger().ToString(CultureInfo.InvariantCulture) : null;
                case StorageType.String: return AsString();
                case StorageType.ElementId:
                    var id = AsElementId();
                    if (id == ElementId.InvalidElementId) return null;
                    var e = Element?.Document?.GetElement(id);
                    return e != null ? e.Name : id.IntegerValue.ToString(CultureInfo.InvariantCulture);
                default: return null;
            }
        }

        public bool Set(double value) => SetValue(StorageType.Double, value);
        public bool Set(int value) => SetValue(StorageType.Integer, value);
        public bool Set(string value) => SetValue(StorageType.String, value);
        public bool Set(ElementId value) => SetValue(StorageType.ElementId, value);

        /// <summary>Parses text in display units (mm for lengths) and stores it.</summary>
        public bool SetValueString(string text)
        {
            if (StorageType == StorageType.String) return Set(text);
            if (StorageType == StorageType.Integer && int.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out var i)) return Set(i);
            if (StorageType == StorageType.Double)
            {
                var t = (text ?? "").Trim().Replace("mm", "").Trim();
                if (!double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) return false;
                var spec = Definition.GetDataType();
                // The number is read as millimetres whatever the document's units are, unlike
                // Revit, which parses by its unit settings.
                if (spec == SpecTypeId.Length || spec == SpecTypeId.PipeSize || spec == SpecTypeId.DuctSize) d /= 304.8;
                return Set(d);
            }
            return false;
        }

        private bool SetValue(StorageType kind, object value)
        {
            if (IsReadOnly) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter '" + Definition.Name + "' is read-only.");
            if (kind != StorageType) return false;
            var doc = Element?.Document;
            doc?.CheckModifiable();
            if (Setter != null)
            {
                var old = Getter();
                Setter(value);
                doc?.RecordUndo(() => Setter(old));
            }
            else
            {
                var old = RawValue;
                RawValue = value;
                doc?.RecordUndo(() => RawValue = old);
            }
            return true;
        }

        /// <summary>Converts a loaded (JSON) value to the storage type.</summary>
        internal static object Coerce(StorageType st, object value)
        {
            if (value == null) return st == StorageType.ElementId ? ElementId.InvalidElementId : (st == StorageType.String ? "" : null);
            switch (st)
            {
                case StorageType.Double: return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case StorageType.Integer: return value is bool b ? (b ? 1 : 0) : Convert.ToInt32(value, CultureInfo.InvariantCulture);
                case StorageType.String: return Convert.ToString(value, CultureInfo.InvariantCulture);
                case StorageType.ElementId: return value as ElementId ?? new ElementId(Convert.ToInt32(value, CultureInfo.InvariantCulture));
                default: return null;
            }
        }
    }

    /// <summary>What a parameter is: its name, group and kind of data.</summary>
    public abstract partial class Definition
    {
        internal int CustomId;
        protected Definition(string name, BuiltInParameterGroup group, ForgeTypeId dataType)
        { Name = name; ParameterGroup = group; _dataType = dataType ?? new ForgeTypeId(""); }
        private readonly ForgeTypeId _dataType;
        public string Name { get; internal set; }
        public BuiltInParameterGroup ParameterGroup { get; }
        public ForgeTypeId GetDataType() => _dataType;
        public override bool Equals(object obj) => obj is Definition d && d.Name == Name && d.GetDataType() == GetDataType() && d.ParameterGroup == ParameterGroup;
        public override int GetHashCode() => Name?.GetHashCode() ?? 0;
    }

    public partial class InternalDefinition : Definition
    {
        internal InternalDefinition(string name, BuiltInParameter bip, BuiltInParameterGroup group, ForgeTypeId dataType) : base(name, group, dataType)
        { BuiltInParameter = bip; }
        public BuiltInParameter BuiltInParameter { get; }
    }

    public partial class ParameterSet : IEnumerable
    {
        private readonly List<Parameter> _items;
        internal ParameterSet(IEnumerable<Parameter> items) { _items = items.ToList(); }
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    /// <summary>A text id naming a kind of data or unit; compares by its text.</summary>
    public partial class ForgeTypeId : IEquatable<ForgeTypeId>
    {
        public ForgeTypeId(string typeId) { TypeId = typeId ?? ""; }
        public string TypeId { get; }
        public bool Equals(ForgeTypeId other) => !ReferenceEquals(other, null) && other.TypeId == TypeId;
        public override bool Equals(object obj) => Equals(obj as ForgeTypeId);
        public override int GetHashCode() => TypeId.GetHashCode();
        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
        public override string ToString() => TypeId;
    }

    /// <summary>Kinds of parameter data.</summary>
    public static partial class SpecTypeId
    {
        public static ForgeTypeId Length => new ForgeTypeId("spec:length");
        public static ForgeTypeId Angle => new ForgeTypeId("spec:angle");
        public static ForgeTypeId Area => new ForgeTypeId("spec:area");
        public static ForgeTypeId Volume => new ForgeTypeId("spec:volume");
        public static ForgeTypeId Number => new ForgeTypeId("spec:number");
        public static ForgeTypeId PipeSize => new ForgeTypeId("spec:pipeSize");
        public static ForgeTypeId DuctSize => new ForgeTypeId("spec:ductSize");
        public static partial class String
        {
            public static ForgeTypeId Text => new ForgeTypeId("spec:string.text");
        }
        public static partial class Int
        {
            public static ForgeTypeId Integer => new ForgeTypeId("spec:int.integer");
        }
        public static partial class Reference
        {
            public static ForgeTypeId Element => new ForgeTypeId("spec:reference.element");
        }
    }
}
