// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): creating elements (instances, fittings, lines).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.Creation
{
    public partial class Application
    {
        internal Application() { }
        public Options NewGeometryOptions() => new Options();
    }

    /// <summary>Data for creating many instances at once.</summary>
    public partial class FamilyInstanceCreationData
    {
    }

    public abstract partial class ItemFactoryBase
    {
        protected ItemFactoryBase(Autodesk.Revit.DB.Document document) { Doc = document; }
        internal Autodesk.Revit.DB.Document Doc { get; }

        private ElementId LevelFor(XYZ p)
        {
            var lvl = Doc.ActiveView?.GenLevel;
            if (lvl != null) return lvl.Id;
            // nearest level at or below the point
            var levels = Doc.AllElements.OfType<Level>().OrderBy(l => l.Elevation).ToList();
            var below = levels.LastOrDefault(l => l.Elevation <= p.Z + 1e-9) ?? levels.FirstOrDefault();
            return below?.Id ?? ElementId.InvalidElementId;
        }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, StructuralType structuralType)
            => FamilyInstance.Place(Doc, symbol, location, XYZ.BasisX, XYZ.BasisZ, LevelFor(location), null);
        /// <summary>Places an instance whose X axis follows referenceDirection.</summary>
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, XYZ referenceDirection, Element host, StructuralType structuralType)
            => FamilyInstance.Place(Doc, symbol, location, referenceDirection, XYZ.BasisZ, host?.LevelId ?? LevelFor(location), host?.Id);
        /// <summary>Places a face-based instance on the referenced element: Z along the face normal, X along referenceDirection.</summary>
        public FamilyInstance NewFamilyInstance(Reference reference, XYZ location, XYZ referenceDirection, FamilySymbol symbol)
        {
            if (reference == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("reference");
            var host = Doc.GetElement(reference);
            var normal = reference.Face != null
                ? (host as Instance)?.GetTransform().OfVector(reference.Face.FaceNormal) ?? reference.Face.FaceNormal
                : (host as ReferencePlane)?.Normal ?? XYZ.BasisZ;
            return FamilyInstance.Place(Doc, symbol, location, referenceDirection, normal, host?.LevelId ?? LevelFor(location), host?.Id);
        }

        public ModelCurve NewModelCurve(Curve curve, SketchPlane sketchPlane)
        {
            if (curve == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("curve");
            if (sketchPlane == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("sketchPlane");
            Doc.CheckModifiable();
            ModelCurve mc = new ModelLine();
            mc.SetCurveRaw(curve);
            mc.SketchPlaneId = sketchPlane.Id;
            return Doc.AddElement(mc);
        }

        public ReferencePlane NewReferencePlane2(XYZ bubbleEnd, XYZ freeEnd, XYZ thirdPnt, View pView)
        {
            Doc.CheckModifiable();
            var n = (freeEnd - bubbleEnd).CrossProduct(thirdPnt - bubbleEnd);
            if (n.IsZeroLength()) throw new Autodesk.Revit.Exceptions.ArgumentsInconsistentException("The three points are on one line.");
            var rp = new ReferencePlane { BubbleEnd = bubbleEnd, FreeEnd = freeEnd, Normal = n.Normalize() };
            rp.Name = "Reference Plane";
            return Doc.AddElement(rp);
        }
    }

    public partial class FamilyItemFactory : ItemFactoryBase
    {
        internal FamilyItemFactory(Autodesk.Revit.DB.Document d) : base(d) { }
    }

    /// <summary>Creation in a project document: also fittings between runs.</summary>
    public partial class Document : ItemFactoryBase
    {
        internal Document(Autodesk.Revit.DB.Document d) : base(d) { }

        /// <summary>
        /// Joins two run ends with an elbow of the first run's type (its routing preference
        /// "Elbows"); the runs are trimmed or extended to meet at the elbow's centre.
        /// </summary>
        public FamilyInstance NewElbowFitting(Connector connector1, Connector connector2)
            => Fittings.Make(Doc, RoutingPreferenceRuleGroupType.Elbows, connector1, connector2);

        /// <summary>
        /// Joins three run ends with a tee: connector1 and connector2 are the main run (collinear),
        /// connector3 the branch. The runs are trimmed or extended to the tee's centre.
        /// </summary>
        public FamilyInstance NewTeeFitting(Connector connector1, Connector connector2, Connector connector3)
            => Fittings.Make(Doc, RoutingPreferenceRuleGroupType.Junctions, connector1, connector2, connector3);
    }

    internal static class Fittings
    {
        internal static FamilyInstance Make(Autodesk.Revit.DB.Document doc, RoutingPreferenceRuleGroupType kind, params Connector[] conns)
        {
            if (conns.Any(c => c == null)) throw new Autodesk.Revit.Exceptions.ArgumentNullException("connector");
            doc.CheckModifiable();
            var runs = conns.Select(c => c.Owner as MEPCurve).ToList();
            if (runs.Any(r => r == null)) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A fitting can only join ends of pipes, ducts, trays or conduits.");
            if (conns.Any(c => c.IsConnected)) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A connector is already connected.");
            var type = doc.GetElement(runs[0].GetTypeId()) as MEPCurveType;
            ElementId symId = null;
            if (type == null || !type.RoutingPreferenceManager.Fittings.TryGetValue(kind, out symId) || !(doc.GetElement(symId) is FamilySymbol))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("failed to insert " + kind + ": no fitting is set in the type's routing preferences.");
            var symbol = (FamilySymbol)doc.GetElement(symId);

            // the fitting's centre: where the first two runs' lines meet (or the ends' midpoint when parallel)
            var l0 = Line.CreateUnbound(conns[0].Origin, ((Line)runs[0].Curve).Direction);
            var l1 = Line.CreateUnbound(conns[1].Origin, ((Line)runs[1].Curve).Direction);
            XYZ centre;
            if (kind == RoutingPreferenceRuleGroupType.Junctions || kind == RoutingPreferenceRuleGroupType.Crosses)
            {
                // the branch meets the main line
                var main = Line.CreateUnbound(conns[0].Origin, ((Line)runs[0].Curve).Direction);
                centre = main.Project(conns[2].Origin).XYZPoint;
                var br = Line.CreateUnbound(conns[2].Origin, ((Line)runs[2].Curve).Direction);
                if (main.Intersect(br, out var ra) == SetComparisonResult.Overlap && ra != null) centre = ra[0].XYZPoint;
            }
            else if (l0.Intersect(l1, out var r) == SetComparisonResult.Overlap && r != null) centre = r[0].XYZPoint;
            else centre = (conns[0].Origin + conns[1].Origin) / 2;

            if (!symbol.IsActive) symbol.Activate();
            var dirs = conns.Select(c => (c.Origin - centre).IsZeroLength() ? -c.CoordinateSystem.BasisZ : (c.Origin - centre).Normalize()).ToList();
            var basisX = dirs[0];
            var basisZ = dirs.Count > 1 ? dirs[0].CrossProduct(dirs[1]) : XYZ.BasisZ;
            if (basisZ.IsZeroLength()) basisZ = Math.Abs(basisX.Z) < 0.9 ? XYZ.BasisZ : XYZ.BasisX.CrossProduct(basisX);
            var fi = FamilyInstance.Place(doc, symbol, centre, basisX, basisZ.Normalize(), runs[0].LevelId, null);

            // the fitting gets one connector per joined end, pointing at that run, sized like it
            var cm = fi.MEPModel.ConnectorManager;
            cm._connectors.Clear();
            for (int i = 0; i < conns.Length; i++)
            {
                var run = runs[i];
                var localDir = fi.GetTransform().Inverse.OfVector(dirs[i]);
                var fc = new Connector(fi, i + 1, ConnectorType.End, conns[i].Domain, conns[i].Shape, null) { LocalFrame = Connector.Frame(XYZ.Zero, localDir) };
                fc.SetSizeRaw(run.RawDiameter / 2, run.RawWidth, run.RawHeight);
                cm._connectors.Add(fc);
                // trim/extend the run to the centre, then join
                conns[i].Origin = centre;
                conns[i].ConnectTo(fc);
            }
            return fi;
        }
    }
}
