// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): element ids and built-in enums.
using System;

namespace Autodesk.Revit.DB
{
    /// <summary>An element's id: compares by value.</summary>
    public partial class ElementId : IEquatable<ElementId>, IComparable<ElementId>
    {
        public ElementId(int id) { IntegerValue = id; }
        public ElementId(BuiltInCategory category) { IntegerValue = (int)category; }
        public int IntegerValue { get; }
        public static ElementId InvalidElementId { get; } = new ElementId(-1);
        public bool Equals(ElementId other) => !ReferenceEquals(other, null) && other.IntegerValue == IntegerValue;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => IntegerValue;
        public int CompareTo(ElementId other) => IntegerValue.CompareTo(other.IntegerValue);
        public override string ToString() => IntegerValue.ToString();
        public static bool operator ==(ElementId a, ElementId b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    /// <summary>Categories: negative ids, as the host program uses for its built-in categories.</summary>
    public enum BuiltInCategory
    {
        /// <summary>
        /// Only the categories below exist in this stub. Revit's BuiltInCategory has many more
        /// members, so a category name the host program defines can still fail to compile here.
        /// </summary>
        INVALID = -1,
        OST_Walls = -2000011,
        OST_Floors = -2000032,
        OST_Levels = -2000240,
        OST_Views = -2000279,
        OST_Schedules = -2000570,
        OST_StructuralFraming = -2001320,
        OST_PlumbingFixtures = -2001160,
        OST_GenericModel = -2000151,
        OST_Lines = -2000051,
        OST_SketchLines = -2000045,
        OST_CLines = -2000072,
        OST_MechanicalEquipment = -2001140,
        OST_DuctCurves = -2008000,
        OST_DuctFitting = -2008010,
        OST_DuctAccessory = -2008016,
        OST_DuctInsulations = -2008123,
        OST_FlexDuctCurves = -2008020,
        OST_PipeCurves = -2008044,
        OST_PipeFitting = -2008049,
        OST_PipeAccessory = -2008055,
        OST_PipeInsulations = -2008122,
        OST_FlexPipeCurves = -2008050,
        OST_PipingSystem = -2008043,
        OST_DuctSystem = -2008015,
        OST_Conduit = -2008132,
        OST_ConduitFitting = -2008128,
        OST_CableTray = -2008130,
        OST_CableTrayFitting = -2008126,
        OST_RvtLinks = -2001352,
        OST_Rooms = -2000160,
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
        ELEM_TYPE_PARAM = -1002050,
        ELEM_FAMILY_PARAM = -1002051,
        ELEM_FAMILY_AND_TYPE_PARAM = -1002052,
        ALL_MODEL_MARK = -1001203,
        ALL_MODEL_INSTANCE_COMMENTS = -1010106,
        SYMBOL_NAME_PARAM = -1002002,
        FAMILY_CONTENT_PART_TYPE = -1114392,
        FLOOR_ATTR_DEFAULT_THICKNESS_PARAM = -1001301,
        FLOOR_HEIGHTABOVELEVEL_PARAM = -1001300,
        INSTANCE_ELEVATION_PARAM = -1001364,
        INSTANCE_FREE_HOST_OFFSET_PARAM = -1001365,
        INSTANCE_REFERENCE_LEVEL_PARAM = -1001366,
        STRUCTURAL_ELEVATION_AT_BOTTOM = -1153601,
        LEVEL_ELEV = -1007000,
        RBS_START_LEVEL_PARAM = -1140360,
        RBS_OFFSET_PARAM = -1140000,
        RBS_CURVE_DIAMETER_PARAM = -1140001,
        RBS_CURVE_WIDTH_PARAM = -1140002,
        RBS_CURVE_HEIGHT_PARAM = -1140003,
        RBS_DUCT_SLOPE = -1140004,
        RBS_PIPE_DIAMETER_PARAM = -1140200,
        RBS_PIPE_OUTER_DIAMETER = -1140201,
        RBS_PIPE_INNER_DIAM_PARAM = -1140202,
        RBS_PIPING_SYSTEM_TYPE_PARAM = -1140203,
        RBS_PIPE_SEGMENT_PARAM = -1140212,
        RBS_PIPING_GEN_CONNECTION_TYPE_PARAM = -1140204,
        RBS_DUCT_SYSTEM_TYPE_PARAM = -1140205,
        RBS_CONDUIT_DIAMETER_PARAM = -1140206,
        RBS_CABLETRAY_WIDTH_PARAM = -1140207,
        RBS_CABLETRAY_HEIGHT_PARAM = -1140208,
        RBS_SYSTEM_COMMENTS_PARAM = -1140209,
        RBS_REFERENCE_INSULATION_THICKNESS = -1140210,
        RBS_INSULATION_THICKNESS_FOR_PIPE = -1140211,
        CURVE_ELEM_LENGTH = -1004005,
    }

    public enum BuiltInParameterGroup
    {
        INVALID = -1,
        PG_CONSTRAINTS = -5000000,
        PG_GEOMETRY = -5000001,
        PG_MECHANICAL = -5000002,
        PG_IDENTITY_DATA = -5000003,
        PG_TEXT = -5000004,
        PG_PLUMBING = -5000005,
        PG_DATA = -5000006,
        PG_INSULATION = -5000007,
        PG_GENERAL = -5000008,
    }

    public static partial class LabelUtils
    {
        public static string GetLabelFor(BuiltInParameterGroup group)
        {
            switch (group)
            {
                case BuiltInParameterGroup.INVALID: return "Other";
                case BuiltInParameterGroup.PG_CONSTRAINTS: return "Constraints";
                case BuiltInParameterGroup.PG_GEOMETRY: return "Dimensions";
                case BuiltInParameterGroup.PG_MECHANICAL: return "Mechanical";
                case BuiltInParameterGroup.PG_IDENTITY_DATA: return "Identity Data";
                case BuiltInParameterGroup.PG_TEXT: return "Text";
                case BuiltInParameterGroup.PG_PLUMBING: return "Plumbing";
                case BuiltInParameterGroup.PG_DATA: return "Data";
                case BuiltInParameterGroup.PG_INSULATION: return "Insulation";
                // Groups without a case, such as PG_GENERAL, come back here as the bare enum name
                // ("PG_GENERAL"), and every label is English. Revit returns the group's display
                // label in the program's interface language.
                default: return group.ToString();
            }
        }
    }
}
