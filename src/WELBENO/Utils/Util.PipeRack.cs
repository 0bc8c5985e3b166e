using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;

namespace WELBENO.Utils
{
    public static partial class Util
    {
        /// <summary>The thickness of the pipe's insulation (feet); 0 when it has none.</summary>
        public static double GetPipeInsulationThickness(Document doc, Pipe pipe)
        {
            return InsulationLiningBase.GetInsulationIds(doc, pipe.Id)
                .Select(id => doc.GetElement(id) as PipeInsulation)
                .Where(ins => ins != null).Select(ins => ins.Thickness).DefaultIfEmpty(0).Max();
        }

        /// <summary>The level of that name, or null.</summary>
        public static Level GetLevel(Document doc, string name)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().FirstOrDefault(l => l.Name == name);
        }

        /// <summary>Draws a pipe between each two following points, of the given system type, pipe type and level.</summary>
        public static List<Pipe> CreatePipe(UIApplication uiapp, Document doc, List<XYZ> points, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId)
        {
            List<Pipe> pipes = new List<Pipe>();
            for (int i = 0; i + 1 < points.Count; i++)
                pipes.Add(Pipe.Create(doc, systemTypeId, pipeTypeId, levelId, points[i], points[i + 1]));
            return pipes;
        }
    }
}
