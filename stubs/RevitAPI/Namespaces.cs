// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): namespaces the add-in names in its using lines, with the few types they hold.
namespace Autodesk.Revit.DB
{
    /// <summary>A point as a geometry object.</summary>
    public partial class Point : GeometryObject
    {
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    /// <summary>A room (placed by the host; the add-in only names the namespace).</summary>
    public partial class Room : Autodesk.Revit.DB.Element
    {
        public Room() { }
        protected override Autodesk.Revit.DB.BuiltInCategory DefaultCategory => Autodesk.Revit.DB.BuiltInCategory.OST_Rooms;
    }
}

namespace Autodesk.Revit.DB.Events
{
    public partial class DocumentChangedEventArgs : System.EventArgs
    {
        internal DocumentChangedEventArgs() { }
    }
}

namespace Autodesk.Revit.DB
{
    /// <summary>A field a schedule can show: a parameter of the scheduled elements.</summary>
    public partial class SchedulableField
    {
        public SchedulableField(ScheduleFieldType fieldType, ElementId parameterId) { FieldType = fieldType; ParameterId = parameterId; }
        public ScheduleFieldType FieldType { get; set; } = ScheduleFieldType.Instance;
        public ElementId ParameterId { get; set; } = ElementId.InvalidElementId;
        public string GetName(Document document)
        {
            var bip = (BuiltInParameter)ParameterId.IntegerValue;
            if (System.Enum.IsDefined(typeof(BuiltInParameter), bip))
                foreach (var e in document.AllElements) { var p = e.get_Parameter(bip); if (p != null) return p.Definition.Name; }
            foreach (var e in document.AllElements) { var p = e._parameters.Find(x => x.Id == ParameterId); if (p != null) return p.Definition.Name; }
            return ParameterId.ToString();
        }
    }

    public enum ScheduleFieldType { Instance = 0, ElementType = 1, Count = 2, ViewBased = 3, Room = 4, FromRoom = 5, ToRoom = 6, ProjectInfo = 7, Material = 8, MaterialQuantity = 9, RevitLinkInstance = 10, RevitLinkType = 11, StructuralMaterial = 12, Space = 13, Analytical = 14, Formula = 15, Percentage = 16 }
}
