using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace WELBENO.Utils
{
    public static partial class Util
    {
        /// <summary>
        /// Splits a pipe (or other MEP curve) at the point's projection on it. The element keeps
        /// the piece from its start to the point; a copy takes the piece from the point to the end
        /// and the joins that the old end had. Returns both ids, start piece first.
        /// </summary>
        public static List<ElementId> DivideElement(Document doc, MEPCurve element, XYZ point)
        {
            LocationCurve lc = element.Location as LocationCurve;
            XYZ start = lc.Curve.GetEndPoint(0), end = lc.Curve.GetEndPoint(1);
            XYZ mid = lc.Curve.Project(point).XYZPoint;
            Connector oldStart = null, oldEnd = null;
            GetStartEndConnector(element, ref oldStart, ref oldEnd);
            List<Connector> endRefs = oldEnd.AllRefs.Cast<Connector>()
                .Where(c => c.Owner.Id != element.Id && c.ConnectorType != ConnectorType.Logical).ToList();
            foreach (Connector c in endRefs) oldEnd.DisconnectFrom(c);

            ElementId copyId = ElementTransformUtils.CopyElement(doc, element.Id, XYZ.Zero).First();
            MEPCurve copy = doc.GetElement(copyId) as MEPCurve;
            lc.Curve = Line.CreateBound(start, mid);
            ((LocationCurve)copy.Location).Curve = Line.CreateBound(mid, end);

            Connector newStart = null, newEnd = null;
            GetStartEndConnector(copy, ref newStart, ref newEnd);
            foreach (Connector c in endRefs) newEnd.ConnectTo(c);
            return new List<ElementId> { element.Id, copyId };
        }
    }
}
