// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): extensible storage (data attached to elements).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    /// <summary>A named record layout, found again by its GUID.</summary>
    public partial class Schema
    {
        private static readonly Dictionary<Guid, Schema> _all = new Dictionary<Guid, Schema>();
        internal readonly List<Field> _fields = new List<Field>();
        internal Schema(Guid guid, string name) { GUID = guid; SchemaName = name; }
        public Guid GUID { get; }
        public string SchemaName { get; }
        public Field GetField(string fieldName) => _fields.FirstOrDefault(f => f.FieldName == fieldName);
        public static Schema Lookup(Guid guid) { lock (_all) return _all.TryGetValue(guid, out var s) ? s : null; }
        internal static void Register(Schema s) { lock (_all) _all[s.GUID] = s; }
    }

    public partial class Field
    {
        internal Field(string name, Type valueType, ContainerType container) { FieldName = name; ValueType = valueType; ContainerType = container; }
        public string FieldName { get; }
        public Type ValueType { get; }
        public ContainerType ContainerType { get; }
    }

    public enum ContainerType { Simple = 0, Array = 1, Map = 2 }

    public partial class FieldBuilder
    {
        internal FieldBuilder() { }
    }

    public partial class SchemaBuilder
    {
        private readonly Guid _guid; private string _name = ""; private readonly List<Field> _fields = new List<Field>();
        public SchemaBuilder(Guid guid) { _guid = guid; }
        public SchemaBuilder SetSchemaName(string name) { _name = name; return this; }
        /// <summary>
        /// Any Type is accepted here, while Revit throws for field types outside its supported set;
        /// the FieldBuilder returned is not tied to the new field, so nothing set through it
        /// reaches the schema.
        /// </summary>
        public FieldBuilder AddSimpleField(string fieldName, Type fieldType) { var f = new Field(fieldName, fieldType, ContainerType.Simple); _fields.Add(f); return new FieldBuilder(); }
        public FieldBuilder AddArrayField(string fieldName, Type fieldType) { var f = new Field(fieldName, fieldType, ContainerType.Array); _fields.Add(f); return new FieldBuilder(); }
        public Schema Finish()
        {
            var existing = Schema.Lookup(_guid);
            if (existing != null) return existing;
            var s = new Schema(_guid, _name);
            foreach (var f in _fields) s._fields.Add(new Field(f.FieldName, f.ValueType, f.ContainerType));
            Schema.Register(s);
            return s;
        }
    }

    /// <summary>One record of a schema: field values, read and written by field.</summary>
    public partial class Entity
    {
        internal readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public Entity() { }
        public Entity(Schema schema) { Schema = schema; }
        public Entity(Guid guid) { Schema = Schema.Lookup(guid); }
        public Schema Schema { get; }
        public Guid SchemaGUID => Schema?.GUID ?? Guid.Empty;
        public bool IsValid() => Schema != null;
        public T Get<T>(Field field) => Get<T>(field.FieldName);
        public T Get<T>(string fieldName)
        {
            if (!IsValid()) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The entity is not valid.");
            if (Schema.GetField(fieldName) == null) throw new Autodesk.Revit.Exceptions.ArgumentException("No field " + fieldName);
            // Get here ignores a mismatch between T and the field's value type and falls back to a
            // default value, whereas Revit throws when the type argument does not match the
            // field's type.
            if (_values.TryGetValue(fieldName, out var v) && v is T t) return t;
            if (typeof(T).IsGenericType && typeof(T).GetGenericTypeDefinition() == typeof(IList<>))
                return (T)Activator.CreateInstance(typeof(List<>).MakeGenericType(typeof(T).GetGenericArguments()[0]));
            if (typeof(T) == typeof(string)) return (T)(object)"";
            if (typeof(T) == typeof(ElementId)) return (T)(object)ElementId.InvalidElementId;
            return default(T);
        }
        public void Set<T>(Field field, T value) => Set(field.FieldName, value);
        public void Set<T>(string fieldName, T value)
        {
            if (!IsValid()) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The entity is not valid.");
            if (Schema.GetField(fieldName) == null) throw new Autodesk.Revit.Exceptions.ArgumentException("No field " + fieldName);
            object stored = value;
            if (value is System.Collections.IList list && !(value is Array))
            {
                var copy = (System.Collections.IList)Activator.CreateInstance(value.GetType());
                foreach (var x in list) copy.Add(x);
                stored = copy;
            }
            _values[fieldName] = stored;
        }
        internal Entity Clone()
        {
            var e = new Entity(Schema);
            foreach (var kv in _values) e._values[kv.Key] = kv.Value;
            return e;
        }
    }
}

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        private readonly Dictionary<Guid, Entity> _entities = new Dictionary<Guid, Entity>();
        /// <summary>The record of a schema stored on the element (an invalid entity when none).</summary>
        public Entity GetEntity(Schema schema)
        {
            if (schema == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("schema");
            return _entities.TryGetValue(schema.GUID, out var e) ? e.Clone() : new Entity();
        }
        public void SetEntity(Entity entity)
        {
            if (entity == null || !entity.IsValid()) throw new Autodesk.Revit.Exceptions.ArgumentException("The entity is not valid.");
            _entities.TryGetValue(entity.SchemaGUID, out var old);
            var guid = entity.SchemaGUID;
            Change(old, entity.Clone(), v => { if (v == null) _entities.Remove(guid); else _entities[guid] = v; });
        }
        internal IEnumerable<Entity> Entities => _entities.Values;
    }
}
