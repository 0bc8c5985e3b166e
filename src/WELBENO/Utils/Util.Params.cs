using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

namespace WELBENO.Utils
{
    /// <summary>Parameter values, family part types and pipe sizes (copy/paste parameters, match properties, insulation).</summary>
    public static partial class Util
    {
        /// <summary>The parameter's stored value: double (internal units), int, string or ElementId; null when it has none.</summary>
        public static object GetParameterValue(Parameter param)
        {
            switch (param.StorageType)
            {
                case StorageType.Double: return param.AsDouble();
                case StorageType.Integer: return param.AsInteger();
                case StorageType.String: return param.AsString();
                case StorageType.ElementId: return param.AsElementId();
                default: return null;
            }
        }

        /// <summary>Stores a value read by GetParameterValue; false when the kinds don't match.</summary>
        public static bool SetParameterValue(Parameter param, object value)
        {
            if (value is double d) return param.Set(d);
            if (value is int i) return param.Set(i);
            if (value is string s) return param.Set(s);
            if (value is ElementId id) return param.Set(id);
            return false;
        }

        /// <summary>The outer diameters (mm, ascending) of the sizes of the named pipe type's segment; empty when there is none.</summary>
        public static List<double> GetPipeSegmentSizes(Document doc, string pipeTypeName)
        {
            PipeType pt = new FilteredElementCollector(doc).OfClass(typeof(PipeType)).Cast<PipeType>().FirstOrDefault(t => t.Name == pipeTypeName);
            Segment seg = pt == null ? null : doc.GetElement(pt.SegmentId) as Segment;
            if (seg == null) return new List<double>();
            return seg.GetSizes().Select(s => Unit.FeetToMM(s.OuterDiameter)).OrderBy(d => d).ToList();
        }
    }
}
