using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using PELROLIN.Revit.Tools.Utils;
using WELBENO.Utils;
using WELBENO.UtilsGe;

namespace PELROLIN
{
    /// <summary>
    /// Reroutes the avoiders (pipes, ducts, trays, conduits) around the obstructions they cross in
    /// plan: the run is split around the crossing, the part over the obstruction is moved above (or
    /// below) it by half the obstruction's height + half the avoider's height + the clearance, and
    /// sloped pieces at the angle join it to the rest of the run, each joint with an elbow.
    /// The "up"/"down" types keep the new height to the run's end on the picked side instead of
    /// coming back. Run it inside an open transaction.
    /// </summary>
    public class Resolver
    {
        private EnumAvoidObstructionType m_Type = EnumAvoidObstructionType.AvoidUpDn;
        private List<WELBENOIntersectorElement> m_Obstructions = new List<WELBENOIntersectorElement>();
        private List<WELBENOIntersectorElement> m_Avoiders = new List<WELBENOIntersectorElement>();

        public Resolver(Document doc)
        {
            Document = doc;
        }

        public Document Document { get; }
        /// <summary>Slope of the pieces that climb over the obstruction, degrees.</summary>
        public double UpDownAngle { get; set; } = 45;
        /// <summary>Clear gap between the avoider and the obstruction, mm.</summary>
        public double UpDownFreeSpaceHeight { get; set; } = 50;

        public void SetAvoidObstructionType(EnumAvoidObstructionType type)
        {
            m_Type = type;
        }

        public void SetElement(ref List<WELBENOIntersectorElement> obstructions, ref List<WELBENOIntersectorElement> avoiders)
        {
            // copies: the form clears its lists on the next pick
            m_Obstructions = new List<WELBENOIntersectorElement>(obstructions);
            m_Avoiders = new List<WELBENOIntersectorElement>(avoiders);
        }

        /// <summary>Reroutes every avoider; returns the number of crossings resolved.</summary>
        public int Run()
        {
            bool up = m_Type == EnumAvoidObstructionType.AvoidUpDn || m_Type == EnumAvoidObstructionType.Avoid_Up || m_Type == EnumAvoidObstructionType.AvoidUp_;
            bool back = m_Type == EnumAvoidObstructionType.AvoidUpDn || m_Type == EnumAvoidObstructionType.AvoidDnUp;
            bool flip = m_Type == EnumAvoidObstructionType.AvoidUp_ || m_Type == EnumAvoidObstructionType.AvoidDn_;
            double clear = Unit.MMToFeet(UpDownFreeSpaceHeight);
            double tan = Math.Tan(Util.DTR(UpDownAngle));
            int count = 0;
            foreach (WELBENOIntersectorElement av in m_Avoiders)
            {
                // the pieces of this run still at the old height
                List<MEPCurve> low = new List<MEPCurve>();
                if (Document.GetElement(av.Id) is MEPCurve first) low.Add(first);
                foreach (WELBENOIntersectorElement obs in m_Obstructions)
                {
                    if (obs.Id == av.Id && obs.GetRevitLinkInstance() == null) continue;
                    Transform tr = obs.GetRevitLinkInstance()?.GetTransform() ?? Transform.Identity;
                    XYZ os = tr.OfPoint(obs.StartPoint), oe = tr.OfPoint(obs.EndPoint);
                    if (Util.PointZ0(os).DistanceTo(Util.PointZ0(oe)) < 0.01) continue;
                    foreach (MEPCurve run in low.ToList())
                    {
                        Line line = (run.Location as LocationCurve).Curve as Line;
                        XYZ s = line.GetEndPoint(0), e = line.GetEndPoint(1);
                        double planLen = Util.PointZ0(s).DistanceTo(Util.PointZ0(e));
                        if (planLen < 0.01) continue;
                        XYZ hit = new Vector(s, e, true).Intersect(new Vector(os, oe, true));
                        if (hit == null) continue;

                        double tc = Util.PointZ0(s).DistanceTo(hit);
                        XYZ c = s + (e - s) * (tc / planLen);
                        double obsFraction = Util.PointZ0(os).DistanceTo(hit) / Util.PointZ0(os).DistanceTo(Util.PointZ0(oe));
                        double zObs = os.Z + (oe.Z - os.Z) * obsFraction;
                        double need = (obs.Height + av.Height) / 2 + clear;
                        if (Math.Abs(c.Z - zObs) >= need) continue; // already clear of it
                        XYZ dz = new XYZ(0, 0, (up ? zObs + need : zObs - need) - c.Z);

                        double sin = Math.Abs(Util.PointZ0(e - s).Normalize().CrossProduct(Util.PointZ0(oe - os).Normalize()).Z);
                        double half = (obs.Width + av.Width) / 2 / sin + Math.Abs(clear);
                        double slope = Math.Abs(dz.Z) / tan;
                        Func<double, XYZ> at = t => s + (e - s) * (t / planLen);

                        List<XYZ> pts;
                        int keep; // index of the piece that stays low when the height is kept
                        if (back)
                        {
                            if (tc - half - slope < 0.01 || tc + half + slope > planLen - 0.01) continue; // no room on the run
                            pts = new List<XYZ> { s, at(tc - half - slope), at(tc - half) + dz, at(tc + half) + dz, at(tc + half + slope), e };
                            keep = -1;
                        }
                        else
                        {
                            // the side picked (or the end, without a pick) is the side moved
                            bool towardEnd = av.HitPoint == null || (av.HitPoint - c).DotProduct(e - s) >= 0;
                            if (flip) towardEnd = !towardEnd;
                            if (towardEnd)
                            {
                                if (tc - half - slope < 0.01) continue;
                                pts = new List<XYZ> { s, at(tc - half - slope), at(tc - half) + dz, e + dz };
                                keep = 0;
                            }
                            else
                            {
                                if (tc + half + slope > planLen - 0.01) continue;
                                pts = new List<XYZ> { s + dz, at(tc + half) + dz, at(tc + half + slope), e };
                                keep = 2;
                            }
                        }

                        List<MEPCurve> pieces = Split(run, pts);
                        low.Remove(run);
                        if (keep < 0) { low.Add(pieces[0]); low.Add(pieces[pieces.Count - 1]); }
                        else low.Add(pieces[keep]);
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Turns the run into pieces along the points (the run itself keeps the first piece), joins
        /// them with elbows, and keeps what the run's ends were connected to where those ends stay.
        /// </summary>
        private List<MEPCurve> Split(MEPCurve run, List<XYZ> pts)
        {
            Line line = (run.Location as LocationCurve).Curve as Line;
            XYZ s = line.GetEndPoint(0), e = line.GetEndPoint(1);
            Connector startCon = ConnectorAt(run, s), endCon = ConnectorAt(run, e);
            List<Connector> startRefs = Refs(startCon), endRefs = Refs(endCon);
            foreach (Connector r in startRefs) startCon.DisconnectFrom(r);
            foreach (Connector r in endRefs) endCon.DisconnectFrom(r);

            List<MEPCurve> pieces = new List<MEPCurve> { run };
            for (int i = 1; i < pts.Count - 1; i++)
            {
                ElementId copyId = ElementTransformUtils.CopyElement(Document, run.Id, XYZ.Zero).First();
                MEPCurve copy = (MEPCurve)Document.GetElement(copyId);
                (copy.Location as LocationCurve).Curve = Line.CreateBound(pts[i], pts[i + 1]);
                pieces.Add(copy);
            }
            (run.Location as LocationCurve).Curve = Line.CreateBound(pts[0], pts[1]);

            if (pts[0].IsAlmostEqualTo(s)) foreach (Connector r in startRefs) ConnectorAt(run, s).ConnectTo(r);
            MEPCurve last = pieces[pieces.Count - 1];
            if (pts[pts.Count - 1].IsAlmostEqualTo(e)) foreach (Connector r in endRefs) ConnectorAt(last, e).ConnectTo(r);
            for (int i = 0; i + 1 < pieces.Count; i++)
                Document.Create.NewElbowFitting(ConnectorAt(pieces[i], pts[i + 1]), ConnectorAt(pieces[i + 1], pts[i + 1]));
            return pieces;
        }

        private static Connector ConnectorAt(MEPCurve run, XYZ pt)
        {
            return run.ConnectorManager.Connectors.Cast<Connector>().OrderBy(c => c.Origin.DistanceTo(pt)).First();
        }

        private static List<Connector> Refs(Connector con)
        {
            return con.AllRefs.Cast<Connector>().Where(r => r.Owner.Id != con.Owner.Id && (r.ConnectorType & ConnectorType.Logical) == 0).ToList();
        }
    }
}
