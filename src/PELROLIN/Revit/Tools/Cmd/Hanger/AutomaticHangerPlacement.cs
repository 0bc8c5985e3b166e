/*
 * Places hanger family instances along a selection of MEP curves. Place first groups the curves
 * into runs of collinear curves joined through mechanical fittings. It builds each run by walking
 * outward from a seed curve in both directions with FindConnectMEPCurve, which follows connectors
 * and moves its search point to the far end of each curve it finds.
 * FindInstallationLocationForMEPCurve then steps along each run from the StartPoint that Place
 * stores beforehand, recording hanger points per curve in one shared dictionary. Finally one
 * HangerFamily per curve sizes the hanger, and each point is given an elevation and created in the
 * document.
 */
using Autodesk.Revit.DB;
using WELBENO.Utils;
using System;
using System.Collections.Generic;

namespace PELROLIN.Revit.Tools.Cmd.Hanger
{
    class AutomaticHangerPlacement
    {
        /// <summary>
        /// StartPoint is read by FindInstallationLocationForMEPCurve as the origin of each run's
        /// first hanger, so Place sets it before any locations are computed.
        /// </summary>
        Document Document; private List<MEPCurve> lstMEPCurve; public XYZ StartPoint { get; set; }
        public AutomaticHangerPlacement(Document doc, List<MEPCurve> lstMEPCurve) { this.Document = doc; this.lstMEPCurve = lstMEPCurve; }

        /// <summary>
        /// Runs HangerSchema.UpdateMEPCurve on every curve in the list; Place calls it before any
        /// curve geometry is read.
        /// </summary>
        public void PrepareLocation()
        {
            foreach (MEPCurve mepCurve in lstMEPCurve) { HangerSchema.UpdateMEPCurve(mepCurve); }
        }

        /// <summary>
        /// Returns false only when InstallOption is null; otherwise it returns true even if no
        /// hanger could be created. mainInstruction is passed by reference to
        /// HangerSchema.CreateFamilyInstance for each instance created.
        /// </summary>
        public bool Place(ref string mainInstruction, InstallOption InstallOption, XYZ ptStart)
        {
            if (InstallOption == null) return false;
            StartPoint = ptStart;

            PrepareLocation();

            HangerSettings hangerSettings = HangerSettings.GetSettings();

            // Keyed by element id, so a curve listed twice appears once; the dictionary holds the
            // curves not yet assigned to a run.
            Dictionary<ElementId, MEPCurve> hashMepCurve = new Dictionary<ElementId, MEPCurve>();
            foreach (var m in lstMEPCurve)
            {
                hashMepCurve[m.Id] = m;
            }

            List<List<MEPCurve>> listMEPCurveClusters = new List<List<MEPCurve>>();
            // Each pass takes the first remaining curve as a seed and builds one run from it;
            // every pass removes at least the seed, so the loop ends.
            while (hashMepCurve.Count > 0)
            {
                var enumer = hashMepCurve.GetEnumerator();
                if (!enumer.MoveNext())
                {
                    continue;
                }
                KeyValuePair<ElementId, MEPCurve> seed = enumer.Current;
                var cluster = new List<MEPCurve>();
                MEPCurve mEPCurve = seed.Value;
                cluster.Add(mEPCurve);
                Line line = HangerSchema.GetLine(mEPCurve);
                // A seed without a centre line is dropped and forms no run.
                if (line == null)
                {
                    hashMepCurve.Remove(seed.Key);
                    continue;
                }

                // i = 0 walks from the line's start point and prepends what it finds, and i = 1
                // walks from its end point and appends, so the run stays ordered from one end to
                // the other. For example, curves A-B-C seeded at B give [A, B, C].
                for (int i = 0; i < 2; i++)
                {
                    XYZ pt = Util.GetEndPoint(line, i);
                    // pt is updated by reference to the far end of each curve found, so the next
                    // call searches onward from there.
                    MEPCurve cur = FindConnectMEPCurve(mEPCurve, ref pt);
                    // The walk stops at a curve that is not in the selection or has already been
                    // taken by a run.
                    while (cur != null && hashMepCurve.ContainsKey(cur.Id))
                    {
                        if (i == 0)
                        {
                            cluster.Insert(0, cur);
                        }
                        else
                        {
                            cluster.Add(cur);
                        }
                        hashMepCurve.Remove(cur.Id);

                        cur = FindConnectMEPCurve(cur, ref pt);
                    }
                }
                hashMepCurve.Remove(seed.Key);
                listMEPCurveClusters.Add(cluster);
            }

            // Maps each curve to the points where its hangers go; it is filled across all runs.
            Dictionary<MEPCurve, List<XYZ>> dictMEPCurveHangerLocation = new Dictionary<MEPCurve, List<XYZ>>();
            foreach (var cluster in listMEPCurveClusters)
            {
                FindInstallationLocationForMEPCurve(InstallOption, cluster, ref dictMEPCurveHangerLocation);
            }

            // One view helper is shared by every HangerFamily below, which asks it for the level
            // and elevations of each point.
            View3DHanger view3DHanger = new View3DHanger(Document);
            Level anchorLevel = InstallOption.GetAnchorLevel();
            if (anchorLevel != null) view3DHanger.SetAncholLevel(anchorLevel);

            foreach (var kv2 in dictMEPCurveHangerLocation)
            {
                // A fresh HangerFamily per curve: getSize runs once, and GetElevation overwrites
                // its location and level for each point before CreateFamilyInstance reads it.
                HangerFamily hangerMaker = new HangerFamily(InstallOption.GetAnchorLevel());
                hangerMaker.SetKMBIMMEPCurveType(HangerSchema.GetMEPCurveType(kv2.Key));
                hangerMaker.SetView3dHanger(view3DHanger);
                FamilySymbol symbol = InstallOption.GetFamilySymbol(kv2.Key);
                // Curves with no family symbol, or whose size can't be read (for example vertical
                // or steep runs), get no hangers.
                if (symbol == null) continue;

                hangerMaker.SetFamilySymbol(symbol);

                if (!hangerMaker.getSize(kv2.Key, hangerSettings))
                {
                    continue;
                }

                foreach (XYZ pt in kv2.Value)
                {
                    // A point for which no level or elevation is found is skipped on its own; the
                    // curve's other points are still tried.
                    if (!hangerMaker.GetElevation(pt, InstallOption.AnchorInstallBase))
                    {
                        continue;
                    }
                    HangerSchema.CreateFamilyInstance(Document, hangerMaker, InstallOption.AnchorInstallBase, ref mainInstruction);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the size used to compare neighbouring curves in a run. Round types give their
        /// diameter. Other types use 1.3·(w·h)^0.625/(w+h)^0.25, the equivalent round diameter of a
        /// rectangle. For w = h = 1 ft that is 1.3/2^0.25 ≈ 1.093 ft.
        /// </summary>
        public static double GetDiameter(MEPCurve curve)
        {
            var type = HangerSchema.GetMEPCurveType(curve);
            if (type == MEPCurveType.Conduit || type == MEPCurveType.Pipe || type == MEPCurveType.RoundDuct)
            {
                return curve.Diameter;
            }
            else
            {
                double width = curve.Width;
                double height = curve.Height;
                return 1.3 * Math.Pow(Math.Pow(width * height, 5) / Math.Pow(width + height, 2), 1.0 / 8.0);
            }
        }

        /// <summary>
        /// Creates the point list for a curve on first use, then appends the point.
        /// </summary>
        private void AddHangerLocation(MEPCurve mepcurve, XYZ pt, ref Dictionary<MEPCurve, List<XYZ>> dictLocation)
        {
            if (!dictLocation.ContainsKey(mepcurve))
            {
                dictLocation[mepcurve] = new List<XYZ>();
            }
            dictLocation[mepcurve].Add(pt);
        }

        /// <summary>
        /// Steps along one run in order and reads only InstallOption.Options[0] for every curve.
        /// curPt is moved along direction by offsetFromStart from the reference point lastCP, and
        /// each point that lands on the current curve's line is recorded for that curve.
        /// OffsetFromEnd is the distance from a curve's entry end when stepping restarts, and
        /// HangerSpacing is the distance between hangers. A null or empty run adds nothing.
        /// </summary>
        private void FindInstallationLocationForMEPCurve(InstallOption InstallOption, List<MEPCurve> listMEPCurve, ref Dictionary<MEPCurve, List<XYZ>> dictMEPCurveHangerLocation)
        {
            if (listMEPCurve == null || listMEPCurve.Count == 0) return;

            List<double> listDiameter = new List<double>();
            for (int i = 0; i < listMEPCurve.Count; i++)
            {
                listDiameter.Add(GetDiameter(listMEPCurve[i]));
            }

            // 0.82021 ft is 250 mm; below, a stepped point that misses the line by less than this
            // can still be recorded.
            double offsetTolerance = 0.82021; // "250mm"  0.82021 ft
            // -1 marks that no step size has been chosen yet; the value is tested with Util.GT_ET
            // against 0 at the top of each iteration.
            double offsetFromStart = -1;
            // lastCP is the reference point the next step is measured from; it starts at the
            // user's start point.
            XYZ lastCP = this.StartPoint;
            XYZ direction = null;
            bool isFirstHanger = false;
            XYZ curPt = null;
            for (int i = 0; i < listMEPCurve.Count; i++)
            {
                UnitInstallOption option = InstallOption.Options[0];
                // A null first option skips the curve and leaves the stepping state as it was.
                if (option == null) continue;
                Line line = HangerSchema.GetLine(listMEPCurve[i]);
                double dist;
                // The branch depends on Util.GT_ET(offsetFromStart, 0). The first branch fixes
                // this curve's entry end and direction and restarts stepping from there; the other
                // continues stepping from the current point.
                if (Util.GT_ET(offsetFromStart, 0))
                {
                    isFirstHanger = false;
                    offsetFromStart = option.OffsetFromEnd;
                    if (Util.GT_ET(offsetFromStart, 0))
                    {
                        continue;
                    }

                    // For the first curve of a multi-curve run, k is the end nearer the next
                    // curve's start point, lastCP becomes the opposite end, and direction points
                    // toward the next curve. For example, if end 0 touches the next curve, lastCP
                    // is end 1 and direction is the reversed line direction.
                    if (i == 0 && listMEPCurve.Count > 1)
                    {
                        Line line2 = HangerSchema.GetLine(listMEPCurve[1]);
                        XYZ firstPt = Util.GetEndPoint(line2, 0);
                        int k = GetLineIndex(line, firstPt);
                        lastCP = Util.GetEndPoint(line, 1 - k);
                        direction = (k == 0) ? line.Direction.Multiply(-1) : line.Direction;
                    }
                    else
                    {
                        // Otherwise the entry end is the one nearest the previous reference point,
                        // and direction points away from it along the line.
                        int k = GetLineIndex(line, lastCP);
                        lastCP = Util.GetEndPoint(line, k);
                        direction = (k == 1) ? line.Direction.Multiply(-1) : line.Direction;
                    }

                    if (curPt == null)
                    {
                        // curPt is null only before the run's first hanger, which is the
                        // projection of the user's start point onto this curve.
                        curPt = line.Project(this.StartPoint).XYZPoint;
                        int currentPointOn = GetLineIndex(line, curPt);
                        lastCP = Util.GetEndPoint(line, currentPointOn);
                    }
                    else
                    {
                        // Later restarts measure the offset from the entry end.
                        curPt = lastCP.Add(direction.Multiply(offsetFromStart));
                    }
                    // A point that is not on the line is not recorded; the step is set to the
                    // hanger spacing and the loop moves to the next curve.
                    dist = line.Distance(curPt);
                    if (!Util.fuzzyEqual(dist, 0))
                    {
                        offsetFromStart = option.HangerSpacing;
                        continue;
                    }

                    AddHangerLocation(listMEPCurve[i], curPt, ref dictMEPCurveHangerLocation);
                    offsetFromStart = option.HangerSpacing;
                    if (Util.GT_ET(offsetFromStart, 0))
                    {
                        continue;
                    }
                }
                else
                {
                    isFirstHanger = true;
                }

                // Advance one step; the point just used becomes the new reference.
                lastCP = curPt;
                curPt = curPt.Add(direction.Multiply(offsetFromStart));
                dist = line.Distance(curPt);
                // For a first hanger whose step left the line, the point is recomputed as
                // OffsetFromEnd from the end nearest the previous point.
                if (isFirstHanger && !Util.fuzzyEqual(dist, 0))
                {
                    int k = GetLineIndex(line, lastCP);
                    lastCP = Util.GetEndPoint(line, k);
                    curPt = lastCP.Add(direction.Multiply(option.OffsetFromEnd));
                    dist = line.Distance(curPt);
                }

                var pt0 = line.GetEndPoint(0);
                var pt1 = line.GetEndPoint(1);
                // The point lies within 250 mm of the line. If the nearer end lies behind it along
                // direction, the point has overshot the far end, and dist is forced to 0 so it is
                // still recorded. If the nearer end lies ahead, the point is before the entry end
                // and keeps its distance. For example, a point 0.5 ft past the far end gives n1
                // opposite to direction and is kept.
                if (dist < offsetTolerance)
                {
                    XYZ n1 = null;
                    if (curPt.DistanceTo(pt0) < curPt.DistanceTo(pt1))
                    {
                        n1 = (pt0 - curPt).Normalize();
                        lastCP = pt0;
                    }
                    else
                    {
                        n1 = (pt1 - curPt).Normalize();
                        lastCP = pt1;
                    }
                    if (!(n1.IsAlmostEqualTo(direction)))
                    {
                        dist = 0;
                    }
                }
                // Records points and keeps stepping while they stay on this curve's line; lastCP
                // ends as the last recorded point.
                while (Util.fuzzyEqual(dist, 0))
                {
                    lastCP = curPt;
                    AddHangerLocation(listMEPCurve[i], curPt, ref dictMEPCurveHangerLocation);
                    curPt = curPt.Add(direction.Multiply(offsetFromStart));
                    dist = line.Distance(curPt);
                }

                // At the last curve, or where the next curve's GetDiameter size differs, the step
                // is set to 0, which the Util.GT_ET test at the top of the next iteration then
                // sees.
                if (i == listMEPCurve.Count - 1 || (i + 1 < listMEPCurve.Count && !Util.fuzzyEqual(listDiameter[i], listDiameter[i + 1])))
                {
                    offsetFromStart = 0;
                }
            }
        }

        /// <summary>
        /// Returns 0 when pt is null or strictly nearer end 0, else 1; a tie gives 1.
        /// </summary>
        private int GetLineIndex(Line line, XYZ pt)
        {
            if (pt == null) return 0;
            XYZ p0 = Util.GetEndPoint(line, 0);
            XYZ p1 = Util.GetEndPoint(line, 1);
            if (p0.DistanceTo(pt) < p1.DistanceTo(pt)) return 0; else return 1;
        }

        /// \brief Find connected MEP Curve
        protected MEPCurve FindConnectMEPCurve(MEPCurve element, ref XYZ refPoint)
        {
            // Looks only at the connector lying at refPoint, then searches breadth-first through
            // chains of mechanical fittings. ec serves as a queue, and searchedIds ensures no
            // element is visited twice. The first MEP curve reached on the same infinite line as
            // element is returned, and refPoint is moved to that curve's end farther from the old
            // refPoint; if none is found, the result is null.
            if (element.ConnectorManager == null) return null;

            Line line = HangerSchema.GetLine(element);
            if (line == null) return null;

            HashSet<ElementId> searchedIds = new HashSet<ElementId>();
            searchedIds.Add(element.Id);

            List<Element> elements = FindConnectedElements(element.ConnectorManager, refPoint, searchedIds);
            foreach (Element elem in elements)
            {
                // Elements joined at refPoint are followed only if they are mechanical fittings,
                // so a curve connected to element without a fitting is not returned.
                ConnectorManager cManager = FindFittingConnectorManager(elem);
                if (cManager == null) continue;
                searchedIds.Add(elem.Id);
                List<Element> ec = FindConnectedElements(cManager, null, searchedIds);
                while (ec.Count > 0)
                {
                    Element ele1 = ec[0];
                    searchedIds.Add(ele1.Id);
                    if (HangerSchema.IsMEPCurve(ele1))
                    {
                        Line line2 = HangerSchema.GetLine(ele1 as MEPCurve);
                        // Collinear test: parallel directions (zero cross product) and an origin
                        // offset parallel to the direction. A curve off this line, such as a tee
                        // branch, is marked searched and not followed further.
                        if (line.Direction.CrossProduct(line2.Direction).IsAlmostEqualTo(XYZ.Zero) && line.Origin.Subtract(line2.Origin).CrossProduct(line.Direction).IsAlmostEqualTo(XYZ.Zero))
                        {
                            XYZ sPoint = Util.GetEndPoint(line2, 0);
                            XYZ ePoint = Util.GetEndPoint(line2, 1);
                            if (sPoint.DistanceTo(refPoint) < ePoint.DistanceTo(refPoint))
                            {
                                refPoint = ePoint;
                            }
                            else
                            {
                                refPoint = sPoint;
                            }
                            return ele1 as MEPCurve;
                        }
                    }
                    else if (ele1 is FamilyInstance)
                    {
                        // A further fitting adds its own connected elements to the end of the
                        // queue.
                        cManager = FindFittingConnectorManager(ele1);
                        if (cManager != null)
                        {
                            ec.AddRange(FindConnectedElements(cManager, null, searchedIds));
                        }
                    }
                    // Dequeues the element just handled; elements added above are processed in
                    // later passes.
                    ec.RemoveAt(0);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the connector manager only for family instances whose MEP model is a mechanical
        /// fitting; anything else, including MEP curves, gives null.
        /// </summary>
        private ConnectorManager FindFittingConnectorManager(Element element)
        {
            if (!(element is FamilyInstance)) return null;
            FamilyInstance instance = element as FamilyInstance;

            // case: Connected to Fitting
            if (instance.MEPModel == null || !(instance.MEPModel is Autodesk.Revit.DB.Mechanical.MechanicalFitting)) return null;
            return instance.MEPModel.ConnectorManager;
        }

        /// \brief Find physical connectors of a connector manager
        private List<Connector> FindConnectedElements(ConnectorManager cManager)
        {
            // Returns the manager's connectors whose type shares a bit with
            // ConnectorType.Physical; a null manager gives an empty list.
            var elements = new List<Connector>();
            if (cManager != null)
            {
                foreach (Connector c in cManager.Connectors)
                {
                    {
                        if ((c.ConnectorType & ConnectorType.Physical) == 0)
                        {
                            continue;
                        }
                        elements.Add(c);
                    }
                }
                return elements;
            }
            return elements;
        }

        // Get all connectors that are connected to a specific Connector
        private List<Connector> FindConnectedElements(Connector c)
        {
            // Lists the physical connectors in c.AllRefs, that is, those joined to c; a null
            // connector gives an empty list.
            var elements = new List<Connector>();
            if (c != null)
            {
                foreach (Connector connectded in c.AllRefs)
                {
                    if ((connectded.ConnectorType & ConnectorType.Physical) == 0)
                    {
                        continue;
                    }
                    elements.Add(connectded);
                }
                return elements;
            }
            return elements;
        }

        /// \brief Get all elements that are connected to a specific Connector 
        protected List<Element> FindConnectedElements(ConnectorManager cManager, XYZ refPoint, HashSet<ElementId> searchedIds)
        {
            // Collects the owners of connectors joined to cManager's physical connectors, skipping
            // the manager's own element and any id in searchedIds, which may be null.
            ElementId ownerId = ElementId.InvalidElementId;
            var elements = new List<Element>();
            foreach (Connector c in FindConnectedElements(cManager))
            {
                // With a refPoint, only the connector at that point is used, and the method
                // returns after it. Without one, every physical connector contributes, so an owner
                // reached through two connectors is added twice.
                if (refPoint != null && !c.Origin.IsAlmostEqualTo(refPoint)) continue;

                // exclude ElementID which is equal to connectManager's owner Id
                if (ownerId == ElementId.InvalidElementId && c.Owner != null)
                {
                    // ownerId is taken from the first connector that has an owner, which is the
                    // element that owns this manager.
                    ownerId = c.Owner.Id;
                }

                foreach (Connector connected in FindConnectedElements(c))
                {
                    if (connected.Owner != null && connected.Owner.Id != ownerId && (searchedIds == null || !searchedIds.Contains(connected.Owner.Id)))
                    {
                        elements.Add(connected.Owner);
                    }
                }
                if (refPoint != null)
                {
                    return elements;
                }
            }
            return elements;
        }

        /// <summary >Calculate Installing Position</summary>
        protected bool PositioningByOffset(MEPCurve element, double distance, ref List<XYZ> results)
        {
            // Returns false when there is no line or it is shorter than distance plus 0.001 ft.
            // Otherwise results is replaced by a point at distance from end 0. A second point at
            // distance from end 1 is added if the line is at least 2·distance + 0.001 long. For a
            // 10 ft line and distance 2, the points are at 2 ft and 8 ft; for a 3 ft line, only
            // the 2 ft point is returned.
            Line line = HangerSchema.GetLine(element);
            if (line == null || line.ApproximateLength < distance + 0.001) return false;
            results = new List<XYZ>();
            for (int i = 0; i < 2; i++)
            {
                XYZ pt = Util.GetEndPoint(line, i);
                if (i == 0)
                {
                    pt += line.Direction.Multiply(distance);
                }
                else
                {
                    pt -= line.Direction.Multiply(distance);
                }
                results.Add(pt);
                if (line.ApproximateLength < 2 * distance + 0.001) break;
            }
            return true;
        }
    }
}
