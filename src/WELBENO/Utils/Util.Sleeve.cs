using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace WELBENO.Utils
{
    /// <summary>Helpers the sleeve command uses: faces of host elements, run shapes and sizes, levels.</summary>
    public static partial class Util
    {
        /// <summary>The faces of the element's solids (also those inside geometry instances).</summary>
        public static IEnumerable<Face> GetFaces(Element element)
        {
            Options options = new Options { ComputeReferences = true };
            GeometryElement geometry = element.get_Geometry(options);
            if (geometry == null) yield break;
            foreach (GeometryObject obj in geometry)
            {
                IEnumerable<GeometryObject> parts = obj is GeometryInstance gi ? gi.GetInstanceGeometry() : (IEnumerable<GeometryObject>)new[] { obj };
                foreach (GeometryObject part in parts)
                {
                    if (!(part is Solid solid)) continue;
                    foreach (Face face in solid.Faces)
                        yield return face;
                }
            }
        }

        /// <summary>The duct's cross-section shape, read from its first connector.</summary>
        public static ConnectorProfileType GetShape(Duct duct)
        {
            foreach (Connector c in duct.ConnectorManager.Connectors)
                return c.Shape;
            return ConnectorProfileType.Invalid;
        }

        /// <summary>The highest level at or below z (feet), else the lowest level; null when there is none.</summary>
        public static Level GetLevel(Document doc, double z)
        {
            List<Level> levels = new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().OrderBy(l => l.ProjectElevation).ToList();
            return levels.LastOrDefault(l => l.ProjectElevation <= z + 1e-9) ?? levels.FirstOrDefault();
        }

        /// <summary>The face whose plane is nearest the point.</summary>
        public static Face GetNearestFace(List<Face> faces, XYZ point)
        {
            return faces.OrderBy(f => FaceDistance(f, point)).FirstOrDefault();
        }

        /// <summary>The face whose plane is farthest from the point.</summary>
        public static Face GetFarthestFace(List<Face> faces, XYZ point)
        {
            return faces.OrderByDescending(f => FaceDistance(f, point)).FirstOrDefault();
        }

        private static double FaceDistance(Face face, XYZ point)
        {
            if (face is PlanarFace pf)
                return Math.Abs((point - pf.Origin).DotProduct(pf.FaceNormal));
            IntersectionResult r = face.Project(point);
            return r == null ? double.MaxValue : r.Distance;
        }
    }
}
