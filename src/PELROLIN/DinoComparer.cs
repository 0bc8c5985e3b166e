using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace PELROLIN
{
    /// <summary>
    /// Orders connectors by origin X only; Y and Z are ignored, so connectors stacked at the same X
    /// compare equal.
    /// </summary>
    public class DinoComparer : IComparer<Connector>
    {
        /// <summary>
        /// Comparador para Autodesk.Revit.DB.Connector según la coordenada X de su origen
        /// </summary>
        /// <param name="a">Connector A</param>
        /// <param name="b">Connector B</param>
        public int Compare(Connector a, Connector b)
        {
            double restaX = a.Origin.X - b.Origin.X;

            // X values within 0.0001 of each other count as equal, e.g. 1.00005 and 1.0 give 0.
            if (System.Math.Abs(restaX) < 0.0001) return 0;
            else
            {
                if (restaX > 0.0001) return 1;
                else if (restaX < 0.0001) return -1;
                else return 0;
            }
        }
    }
}
