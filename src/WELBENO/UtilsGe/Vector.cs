using Autodesk.Revit.DB;

namespace WELBENO.UtilsGe
{
    public class Vector
    {
        private const double CrossingTolerance = 0.031;

        public XYZ Start { get; set; }
        public XYZ End { get; set; }
        public XYZ Instance { get; set; }
        public double Length { get; set; }
        public Line BoundLine{ get; set; }

        /// <summary>
        /// Constructs a vector from start to the end point
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="bZ0">Projects both points onto the plane Z = 0</param>
        public Vector(XYZ start, XYZ end, bool bZ0 = false)
        {
            if (bZ0)
            {
                Start = new XYZ(start.X, start.Y, 0);
                End = new XYZ(end.X, end.Y, 0);
            }
            else
            {
                Start = start;
                End = end;
            }

            // Instance keeps the full length and is not normalized.
            Instance = End - Start;
            Length = Instance.GetLength();
            // Line.CreateBound throws if the ends are too close, so with bZ0 a vertical segment
            // has nothing left in X or Y and fails here.
            BoundLine = Autodesk.Revit.DB.Line.CreateBound(Start, End);
        }

        /// <summary>
        /// Constructs a vector from a curve
        /// </summary>
        /// <param name="curve"></param>
        public Vector(Curve curve, bool bZ0 = false)
        {
            XYZ start = curve.GetEndPoint(0);
            XYZ end = curve.GetEndPoint(1);
            if (bZ0)
            {
                Start = new XYZ(start.X, start.Y, 0);
                End = new XYZ(end.X, end.Y, 0);
            }
            else
            {
                Start = start;
                End = end;
            }

            Instance = End - Start;
            Length = Instance.GetLength();
            BoundLine = Autodesk.Revit.DB.Line.CreateBound(Start, End);
        }

        /// <summary>
        /// Intersected with a specific given vector
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public XYZ Intersect(Vector vector)
        {
            Line line = Line.CreateBound(vector.Start, vector.End);
            IntersectionResultArray array;
            BoundLine.Intersect(line, out array);
            if (array != null)
            {
                if (array.Size > 0)
                {
                    // Only the first intersection result is returned. When the lines do not meet,
                    // the method returns null.
                    IntersectionResult intersectionResult = array[0];
                    if (intersectionResult.XYZPoint != null)
                        return intersectionResult.XYZPoint;
                }
            }

            return null;
        }

        /// <summary>
        /// Check if a given point located on this vector
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public bool IsOnVector(XYZ point, bool checkHeight = false)
        {
            // A point is on the segment when its distances to both ends add up to Length, within
            // 0.0001. For a segment from (0,0,0) to (10,0,0), (4,0,0) gives 4 + 6 − 10 = 0 and
            // passes, while (4,1,0) gives about 0.206 and fails.
            return System.Math.Abs(Start.DistanceTo(point) + End.DistanceTo(point) - Length) <= 0.0001;
        }
    }
}
