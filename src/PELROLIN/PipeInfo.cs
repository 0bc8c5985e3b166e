using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

namespace PELROLIN
{
    /// <summary>A pipe under a rack: the pipe, where the rack crosses it, and the shoe or U-bolt placed on it.</summary>
    public class PipeInfo
    {
        public Pipe pipe;
        public XYZ InterPt;
        public FamilyInstance family;
    }
}
