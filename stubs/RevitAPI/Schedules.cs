// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): schedule views, their definitions and fields.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    public partial class ViewSchedule
    {
        private ScheduleDefinition _definition;
        public ScheduleDefinition Definition => _definition ?? (_definition = new ScheduleDefinition(this));

        /// <summary>A new schedule of the elements of one category, named after it, with no fields yet.</summary>
        public static ViewSchedule CreateSchedule(Document document, ElementId categoryId)
        {
            if (document == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
            var category = Category.GetCategory(document, categoryId) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("categoryId is not a category.");
            if (category.CategoryType != CategoryType.Model) throw new Autodesk.Revit.Exceptions.ArgumentException("The category " + category.Name + " cannot be scheduled.");
            document.CheckModifiable();
            var vs = new ViewSchedule();
            vs.Definition.CategoryId = category.Id;
            var name = category.Name + " Schedule";
            for (int i = 2; document.AllElements.OfType<ViewSchedule>().Any(v => v.Name == name); i++) name = category.Name + " Schedule " + i;
            vs.SetNameRaw(name);
            return document.AddElement(vs);
        }

        /// <summary>The model file's form: "scheduleCategory" and "fields" [{"name":..., "parameterId":...}].</summary>
        internal void WriteSchedule(JObject j)
        {
            j["scheduleCategory"] = ((BuiltInCategory)Definition.CategoryId.IntegerValue).ToString();
            j["fields"] = new JArray(Definition._fields.Select(f => new JObject { ["name"] = f.Name, ["parameterId"] = f.ParameterId.IntegerValue }));
        }
        internal void ReadSchedule(JObject j)
        {
            if (j["scheduleCategory"] != null) Definition.CategoryId = new ElementId((int)FamilyFile.ParseEnum<BuiltInCategory>(j["scheduleCategory"]));
            if (j["fields"] is JArray fs)
                foreach (JObject f in fs) Definition._fields.Add(new ScheduleField((string)f["name"], new ElementId((int?)f["parameterId"] ?? -1)));
        }
    }

    /// <summary>What a schedule shows: its category and its fields, in order.</summary>
    public partial class ScheduleDefinition
    {
        internal readonly List<ScheduleField> _fields = new List<ScheduleField>();
        private readonly ViewSchedule _owner;
        internal ScheduleDefinition(ViewSchedule owner) { _owner = owner; }
        public ElementId CategoryId { get; internal set; } = ElementId.InvalidElementId;

        /// <summary>The instance parameters of the category's elements in the model, one field per parameter name.</summary>
        public IList<SchedulableField> GetSchedulableFields()
        {
            var doc = _owner.Document;
            if (doc == null) return new List<SchedulableField>();
            return doc.AllElements.Where(e => !(e is ElementType) && e.Category != null && e.Category.Id == CategoryId)
                .SelectMany(e => e.GetOrderedParameters())
                .GroupBy(p => p.Definition.Name).Select(g => new SchedulableField(ScheduleFieldType.Instance, g.First().Id))
                .ToList();
        }

        /// <summary>Adds a field after the others; it must be one of GetSchedulableFields.</summary>
        public ScheduleField AddField(SchedulableField schedulableField)
        {
            if (schedulableField == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("schedulableField");
            if (!GetSchedulableFields().Any(f => f.FieldType == schedulableField.FieldType && f.ParameterId == schedulableField.ParameterId))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The field cannot be added to this schedule.");
            var field = new ScheduleField(schedulableField.GetName(_owner.Document), schedulableField.ParameterId);
            _owner.Change(false, true, on => { if (on) _fields.Add(field); else _fields.Remove(field); });
            return field;
        }

        public int GetFieldCount() => _fields.Count;
        public ScheduleField GetField(int index) => _fields[index];
    }

    /// <summary>A column of a schedule.</summary>
    public partial class ScheduleField
    {
        internal ScheduleField(string name, ElementId parameterId) { Name = name; ParameterId = parameterId; }
        internal string Name { get; }
        public ElementId ParameterId { get; }
        public string GetName() => Name;
    }
}
