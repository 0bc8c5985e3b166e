/*
 * Plain data holder for one pipe type: type and segment names, a diameter, and three code
 * name/value string pairs; it has no logic.
 */
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Creation;

namespace PELROLIN
{
    public class PipeTypeData
    {
        public string PipeTypeName;
        public string SegmentName;

        public double PipeDia;

        public string PipeCode1_Name;
        public string PipeCode2_Name;
        public string PipeCode3_Name;
        public string PipeCode1_Val;
        public string PipeCode2_Val;
        public string PipeCode3_Val;
    }
}
