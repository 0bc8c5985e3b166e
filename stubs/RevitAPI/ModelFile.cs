// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): reading and writing the stand-in's model file (JSON, feet).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RevitStandIn
{
    /// <summary>
    /// The model file: {"versionNumber":"2019","title":"...","activeView":"&lt;view name&gt;","elements":[...]}.
    /// Each element has "id", "class" (the stand-in class name, e.g. "Pipe"), "name", and what its
    /// class needs (see <see cref="WriteElement"/>); lengths are in feet, angles in radians.
    /// Save then load gives back the same model.
    /// </summary>
    public static class ModelFile
    {
        private static readonly Dictionary<string, Type> Classes = typeof(Element).Assembly.GetTypes()
            .Where(t => typeof(Element).IsAssignableFrom(t) && !t.IsAbstract)
            .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());

        // ---- load --------------------------------------------------------------------------

        public static Document Load(string path, Autodesk.Revit.ApplicationServices.Application app = null)
        {
            var doc = Parse(File.ReadAllText(path), app, Path.GetFullPath(path));
            if (doc.Title == "Project1") doc.Title = Path.GetFileNameWithoutExtension(path);
            return doc;
        }

        /// <summary>Reads a model; <paramref name="path"/> (the model file's, if any) is what relative link paths resolve against.</summary>
        public static Document Parse(string json, Autodesk.Revit.ApplicationServices.Application app = null, string path = "")
        {
            var root = JObject.Parse(json);
            app = app ?? new Autodesk.Revit.ApplicationServices.Application();
            if (root["versionNumber"] != null) app.VersionNumber = (string)root["versionNumber"];
            var doc = new Document(app) { PathName = path };
            if (root["names"] is JObject names) doc.SetDisplayNames(names);
            if (root["title"] != null) doc.Title = (string)root["title"];
            var elements = (root["elements"] as JArray ?? new JArray()).Cast<JObject>().ToList();
            using (doc.Loading())
            {
                // types and plain elements first, then instances (they need their family), then what hangs on others
                foreach (var e in elements.OrderBy(Rank)) ReadElement(doc, e, keepId: true);
                foreach (var e in elements) ReadConnections(doc, e);
                foreach (var e in elements)
                    if (e["sketchPlane"] != null && doc.GetElement(Id(e["id"])) is View v) v.SketchPlane = doc.GetElement(Id(e["sketchPlane"])) as SketchPlane;
            }
            var av = (string)root["activeView"];
            if (av != null)
            {
                var view = doc.AllElements.OfType<View>().FirstOrDefault(v => v.Name == av)
                    ?? throw new InvalidDataException("activeView: no view named " + av);
                // The stub's Document takes its active view straight from the file. In Revit,
                // Document.ActiveView is read-only, and the active view is changed through
                // UIDocument.ActiveView.
                doc.ActiveView = view;
            }
            else doc.ActiveView = doc.AllElements.OfType<View>().FirstOrDefault(v => v is ViewPlan) ?? doc.AllElements.OfType<View>().FirstOrDefault();
            return doc;
        }

        private static int Rank(JObject e)
        {
            switch ((string)e["class"])
            {
                case "FamilyInstance": return 2;
                case "PipeInsulation": case "DuctInsulation": return 3;
                default: return 1;
            }
        }

        private static XYZ P(JToken t) => t == null || t.Type == JTokenType.Null ? null : new XYZ((double)t[0], (double)t[1], (double)t[2]);
        private static JArray J(XYZ p) => p == null ? null : new JArray(R(p.X), R(p.Y), R(p.Z));
        private static double R(double v) => Math.Round(v, 9);
        private static ElementId Id(JToken t) => t == null || t.Type == JTokenType.Null ? ElementId.InvalidElementId : new ElementId((int)t);
        private static JToken J(ElementId id) => id == null || id == ElementId.InvalidElementId ? null : new JValue(id.IntegerValue);

        internal static Element ReadElement(Document doc, JObject j, bool keepId)
        {
            var cls = (string)j["class"] ?? throw new InvalidDataException("element without class: " + j);
            if (!Classes.TryGetValue(cls, out var type)) throw new InvalidDataException("unknown element class " + cls);
            var e = (Element)Activator.CreateInstance(type, true);
            doc.ApplyDisplayNames(e);
            if (keepId && j["id"] != null) e.Id = new ElementId((int)j["id"]);
            if (j["name"] != null) e.SetNameRaw((string)j["name"]);
            if (j["category"] != null) e.BuiltInCategoryValue = FamilyFile.ParseEnum<BuiltInCategory>(j["category"]);
            if (j["type"] != null) e.SetTypeIdRaw(Id(j["type"]));
            if (j["level"] != null && !(e is View)) e.LevelIdRaw = Id(j["level"]);

            switch (e)
            {
                case Level l: l.SetElevationRaw((double?)j["elevation"] ?? 0); break;
                case View v:
                    if (j["level"] != null) v.GenLevelId = Id(j["level"]);
                    if (j["viewType"] != null) v.ViewType = FamilyFile.ParseEnum<ViewType>(j["viewType"]);
                    if (j["viewDirection"] != null) v.ViewDirection = P(j["viewDirection"]);
                    if (j["origin"] != null) v.Origin = P(j["origin"]);
                    v.IsOpen = (bool?)j["open"] ?? false;
                    if (j["zoom"] != null) { v.ZoomMin = P(j["zoom"][0]); v.ZoomMax = P(j["zoom"][1]); }
                    if (v is ViewSchedule vs) vs.ReadSchedule(j);
                    break;
                case MEPCurveType t:
                    if (j["diameter"] != null) t.DefaultDiameter = (double)j["diameter"];
                    if (j["width"] != null) t.DefaultWidth = (double)j["width"];
                    if (j["height"] != null) t.DefaultHeight = (double)j["height"];
                    if (j["shape"] != null) t.Shape = FamilyFile.ParseEnum<ConnectorProfileType>(j["shape"]);
                    if (t is PipeType pt)
                    {
                        if (j["wallThickness"] != null) pt.WallThickness = (double)j["wallThickness"];
                        if (j["segment"] != null) pt.SegmentId = Id(j["segment"]);
                    }
                    if (j["fittings"] is JObject fit)
                        foreach (var f in fit.Properties())
                            t.RoutingPreferenceManager.Fittings[FamilyFile.ParseEnum<RoutingPreferenceRuleGroupType>(f.Name)] = Id(f.Value);
                    break;
                case MEPCurve c:
                    c.SetCurveRaw(ReadCurve(j["curve"]) ?? throw new InvalidDataException("element " + j["id"] + ": curve needed"));
                    c.SetSystemTypeRaw(Id(j["system"]));
                    var mt = doc.GetElement(c.GetTypeId()) as MEPCurveType;
                    c.SetSizeRaw((double?)j["diameter"] ?? mt?.DefaultDiameter ?? 0, (double?)j["width"] ?? mt?.DefaultWidth ?? 0, (double?)j["height"] ?? mt?.DefaultHeight ?? 0);
                    break;
                case Family fam:
                    if (j["partType"] != null) fam.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE).RawValue = (int)FamilyFile.ParseEnum<PartType>(j["partType"]);
                    if (j["instanceParameters"] is JObject ip)
                        foreach (var p in ip.Properties()) { var (st, v) = FamilyFile.ParseValue(p.Value); fam.InstanceParameters.Add((p.Name, st, v)); }
                    if (j["connectors"] is JArray fcs)
                        foreach (JObject c in fcs) fam.ConnectorDefinitions.Add(ReadConnectorDef(c));
                    fam.SourcePath = (string)j["file"];
                    break;
                case FamilySymbol fs:
                    fs.FamilyId = Id(j["family"]);
                    fs.SetActiveRaw((bool?)j["active"] ?? false);
                    var ff = doc.GetElement(fs.FamilyId) as Family;
                    if (j["category"] == null && ff != null) fs.BuiltInCategoryValue = ff.BuiltInCategoryValue;
                    break;
                case FamilyInstance fi:
                    var sym = doc.GetElement(fi.GetTypeId()) as FamilySymbol ?? throw new InvalidDataException("element " + j["id"] + ": type must be a FamilySymbol");
                    var tr = Transform.Identity;
                    if (j["transform"] is JObject to)
                    {
                        tr.Origin = P(to["origin"]) ?? XYZ.Zero; tr.BasisX = P(to["basisX"]) ?? XYZ.BasisX;
                        tr.BasisY = P(to["basisY"]) ?? XYZ.BasisY; tr.BasisZ = P(to["basisZ"]) ?? XYZ.BasisZ;
                    }
                    else
                    {
                        var rot = (double?)j["rotation"] ?? 0;
                        tr = Transform.CreateRotation(XYZ.BasisZ, rot);
                        tr.Origin = P(j["point"]) ?? XYZ.Zero;
                    }
                    fi.SetTransformRaw(tr);
                    fi.HostId = Id(j["host"]);
                    var cat = fi.BuiltInCategoryValue;
                    fi.Build(sym);
                    if (j["category"] != null) fi.BuiltInCategoryValue = cat;
                    if (j["connectors"] is JArray ics)
                    {
                        var pt2 = (PartType?)null;
                        if (j["partType"] != null) pt2 = FamilyFile.ParseEnum<PartType>(j["partType"]);
                        if (fi.MEPModel == null || pt2 != null)
                            fi.SetMepModelRaw(pt2 == null || pt2 == PartType.Normal || pt2 == PartType.Undefined ? new MEPModel(fi) : new MechanicalFitting(fi) { PartType = pt2.Value });
                        var cm = fi.MEPModel.ConnectorManager;
                        cm._connectors.Clear();
                        foreach (JObject c in ics)
                        {
                            var d = ReadConnectorDef(c);
                            var con = new Connector(fi, (int?)c["id"] ?? cm._connectors.Count + 1, ConnectorType.End, d.Domain, d.Shape, null) { LocalFrame = Connector.Frame(d.Origin, d.Direction) };
                            con.SetSizeRaw(d.Radius, d.Width, d.Height);
                            cm._connectors.Add(con);
                        }
                    }
                    break;
                case InsulationLiningBase ins:
                    ins.HostElementId = Id(j["host"]);
                    ins.SetThicknessRaw((double?)j["thickness"] ?? 0);
                    break;
                case SketchPlane sp:
                    sp.SetPlaneRaw(Plane.CreateByNormalAndOrigin(P(j["normal"]) ?? XYZ.BasisZ, P(j["origin"]) ?? XYZ.Zero));
                    break;
                case ReferencePlane rp:
                    rp.BubbleEnd = P(j["bubbleEnd"]); rp.FreeEnd = P(j["freeEnd"]); rp.Normal = P(j["normal"]);
                    break;
                case CurveElement ce:
                    ce.SetCurveRaw(ReadCurve(j["curve"]));
                    ce.SketchPlaneId = Id(j["sketchPlane"]);
                    break;
                case Wall w:
                    w.SetCurveRaw(ReadCurve(j["curve"]));
                    if (j["height"] != null) w.Height = (double)j["height"];
                    break;
                case WallType wt: if (j["width"] != null) wt.Width = (double)j["width"]; break;
                case Floor fl:
                    if (j["outline"] is JArray ol) fl.Outline = ol.Select(P).ToList();
                    break;
                case FillPatternElement fp: fp.SetSolid((bool?)j["solid"] ?? false); break;
                case Segment seg:
                    if (j["roughness"] != null) seg.Roughness = (double)j["roughness"];
                    if (j["sizes"] is JArray sz)
                        foreach (JArray s in sz) seg._sizes.Add(new MEPSize((double)s[0], (double)s[s.Count > 1 ? 1 : 0], (double)s[s.Count > 2 ? 2 : 0]));
                    break;
                case RevitLinkType lt: lt.Loaded = (bool?)j["loaded"] ?? true; break;
                case RevitLinkInstance li:
                    if (j["model"] != null)
                    {
                        var lp = (string)j["model"];
                        if (!Path.IsPathRooted(lp) && doc.PathName != "") lp = Path.Combine(Path.GetDirectoryName(doc.PathName), lp);
                        if (File.Exists(lp)) li.LinkDocument = Load(lp, doc.Application);
                    }
                    var lto = P(j["origin"]);
                    if (lto != null) li.InstanceTransform = Transform.CreateTranslation(lto);
                    break;
            }
            if (j["ownerView"] != null) e.OwnerViewId = Id(j["ownerView"]);

            if (j["parameters"] is JObject ps)
                foreach (var p in ps.Properties())
                {
                    var existing = e.LookupParameter(p.Name);
                    var (st, v) = FamilyFile.ParseValue(p.Value);
                    if (existing != null && existing.Getter == null)
                        existing.RawValue = Parameter.Coerce(existing.StorageType, (p.Value as JObject)?["value"] is JValue jv ? jv.Value : (p.Value as JValue)?.Value);
                    else if (existing != null && existing.Setter != null)
                        existing.Setter(Parameter.Coerce(existing.StorageType, (p.Value as JObject)?["value"] is JValue jv2 ? jv2.Value : (p.Value as JValue)?.Value));
                    else if (existing == null) e.AddParameter(p.Name, st, v);
                }
            if (j["entities"] is JArray ents)
                foreach (JObject en in ents) e.SetEntityRaw(ReadEntity(en));

            doc.AddElement(e);
            return e;
        }

        private static FamilyConnectorDefinition ReadConnectorDef(JObject c) => new FamilyConnectorDefinition
        {
            Origin = P(c["origin"]) ?? XYZ.Zero,
            Direction = P(c["direction"]) ?? XYZ.BasisX,
            Shape = c["shape"] != null ? FamilyFile.ParseEnum<ConnectorProfileType>(c["shape"]) : ConnectorProfileType.Round,
            Radius = (double?)c["radius"] ?? ((double?)c["diameter"] ?? 0) / 2,
            Width = (double?)c["width"] ?? 0,
            Height = (double?)c["height"] ?? 0,
            Domain = c["domain"] != null ? FamilyFile.ParseEnum<Domain>(c["domain"]) : Domain.DomainPiping,
        };

        private static Curve ReadCurve(JToken t)
        {
            if (t == null) return null;
            return Line.CreateBound(P(t[0]), P(t[1]));
        }
        private static JToken WriteCurve(Curve c)
        {
            if (c is Line l) return new JArray(J(l.GetEndPoint(0)), J(l.GetEndPoint(1)));
            return null;
        }

        private static void ReadConnections(Document doc, JObject j)
        {
            if (!(j["connections"] is JArray cons)) return;
            var e = doc.GetElement(new ElementId((int)j["id"]));
            foreach (JArray c in cons)
            {
                var mine = Connectors(e).FirstOrDefault(x => x.Id == (int)c[0]);
                var other = doc.GetElement(new ElementId((int)c[1]));
                var theirs = other == null ? null : Connectors(other).FirstOrDefault(x => x.Id == (int)c[2]);
                if (mine == null || theirs == null) throw new InvalidDataException("element " + j["id"] + ": bad connection " + c.ToString(Formatting.None));
                if (!mine.IsConnectedTo(theirs)) mine.ConnectTo(theirs);
            }
        }

        internal static IEnumerable<Connector> Connectors(Element e)
        {
            if (e is MEPCurve c) return c.ConnectorManager._connectors;
            if (e is FamilyInstance fi && fi.MEPModel != null) return fi.MEPModel.ConnectorManager._connectors;
            return Enumerable.Empty<Connector>();
        }

        private static Entity ReadEntity(JObject en)
        {
            var guid = Guid.Parse((string)en["schema"]);
            var schema = Schema.Lookup(guid);
            var fields = en["fields"] as JObject ?? new JObject();
            if (schema == null)
            {
                var b = new SchemaBuilder(guid).SetSchemaName((string)en["name"] ?? "Schema");
                foreach (var f in fields.Properties())
                {
                    var (t, arr) = FieldType(f.Value);
                    if (arr) b.AddArrayField(f.Name, t); else b.AddSimpleField(f.Name, t);
                }
                schema = b.Finish();
            }
            var ent = new Entity(schema);
            foreach (var f in fields.Properties())
            {
                var fld = schema.GetField(f.Name);
                if (fld == null) continue;
                if (fld.ContainerType == ContainerType.Array)
                {
                    var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(fld.ValueType));
                    foreach (var x in (JArray)f.Value) list.Add(FieldValue(x, fld.ValueType));
                    ent._values[f.Name] = list;
                }
                else ent._values[f.Name] = FieldValue(f.Value, fld.ValueType);
            }
            return ent;
        }
        private static (Type, bool) FieldType(JToken v)
        {
            if (v is JObject o && o["elementId"] != null) return (typeof(ElementId), false);
            if (v is JArray a) { var (t, _) = a.Count > 0 ? FieldType(a[0]) : (typeof(ElementId), false); return (t, true); }
            switch (v.Type)
            {
                case JTokenType.Integer: return (typeof(int), false);
                case JTokenType.Float: return (typeof(double), false);
                case JTokenType.Boolean: return (typeof(bool), false);
                default: return (typeof(string), false);
            }
        }
        private static object FieldValue(JToken v, Type t)
        {
            if (t == typeof(ElementId)) return new ElementId(v is JObject o ? (int)o["elementId"] : (int)v);
            if (t == typeof(XYZ)) return P(v);
            return v.ToObject(t);
        }
        private static JToken WriteFieldValue(object v)
        {
            switch (v)
            {
                case ElementId id: return new JObject { ["elementId"] = id.IntegerValue };
                case XYZ p: return J(p);
                case System.Collections.IList list when !(v is string):
                    var a = new JArray(); foreach (var x in list) a.Add(WriteFieldValue(x)); return a;
                default: return v == null ? JValue.CreateNull() : JToken.FromObject(v);
            }
        }

        // ---- save --------------------------------------------------------------------------

        public static void Save(Document doc, string path)
        {
            File.WriteAllText(path, Serialize(doc));
        }

        public static string Serialize(Document doc)
        {
            var root = new JObject
            {
                ["versionNumber"] = doc.Application.VersionNumber,
                ["title"] = doc.Title,
                ["activeView"] = doc.ActiveView?.Name,
                ["elements"] = new JArray(doc.AllElements.Select(WriteElement).Where(x => x != null)),
            };
            if (doc.DisplayNames.Count > 0) root["names"] = JObject.FromObject(doc.DisplayNames);
            return root.ToString(Formatting.Indented);
        }

        /// <summary>One element as the model file lists it (also used to tell changed elements).</summary>
        public static JObject WriteElement(Element e)
        {
            var j = new JObject { ["id"] = e.Id.IntegerValue, ["class"] = e.GetType().Name };
            if (!string.IsNullOrEmpty(e.NameRaw)) j["name"] = e.NameRaw;
            if (e.HasCategoryOverride && !(e is FamilySymbol || e is FamilyInstance) || (e is Family && e.BuiltInCategoryValue != BuiltInCategory.INVALID))
                j["category"] = e.BuiltInCategoryValue.ToString();
            if (e is FamilyInstance && e.BuiltInCategoryValue != ((FamilyInstance)e).Symbol?.Family?.BuiltInCategoryValue)
                j["category"] = e.BuiltInCategoryValue.ToString();
            if (e.GetTypeId() != ElementId.InvalidElementId) j["type"] = e.GetTypeId().IntegerValue;
            if (!(e is View) && e.LevelId != ElementId.InvalidElementId) j["level"] = e.LevelId.IntegerValue;
            if (e.OwnerViewId != ElementId.InvalidElementId) j["ownerView"] = e.OwnerViewId.IntegerValue;

            switch (e)
            {
                case Level l: j["elevation"] = R(l.Elevation); break;
                case View v:
                    if (v.GenLevelId != ElementId.InvalidElementId) j["level"] = v.GenLevelId.IntegerValue;
                    j["viewType"] = v.ViewType.ToString();
                    j["viewDirection"] = J(v.ViewDirection);
                    j["origin"] = J(v.Origin);
                    j["open"] = v.IsOpen; j["zoom"] = new JArray(J(v.ZoomMin), J(v.ZoomMax));
                    if (v.SketchPlane != null) j["sketchPlane"] = v.SketchPlane.Id.IntegerValue;
                    if (v is ViewSchedule vs) vs.WriteSchedule(j);
                    if (v.OverridesJson() is JObject ov) j["overrides"] = ov;
                    break;
                case MEPCurveType t:
                    j["diameter"] = R(t.DefaultDiameter); j["width"] = R(t.DefaultWidth); j["height"] = R(t.DefaultHeight); j["shape"] = t.Shape.ToString();
                    if (t is PipeType pt) { j["wallThickness"] = R(pt.WallThickness); if (pt.SegmentId != ElementId.InvalidElementId) j["segment"] = pt.SegmentId.IntegerValue; }
                    if (t.RoutingPreferenceManager.Fittings.Count > 0)
                        j["fittings"] = new JObject(t.RoutingPreferenceManager.Fittings.Select(kv => new JProperty(kv.Key.ToString(), kv.Value.IntegerValue)));
                    break;
                case MEPCurve c:
                    j["system"] = J(c.SystemTypeId);
                    j["curve"] = WriteCurve(c.Curve);
                    if (c.Shape == ConnectorProfileType.Round) j["diameter"] = R(c.RawDiameter);
                    else { j["width"] = R(c.RawWidth); j["height"] = R(c.RawHeight); }
                    break;
                case Family fam:
                    j["partType"] = fam.PartType.ToString();
                    if (fam.InstanceParameters.Count > 0)
                        j["instanceParameters"] = new JObject(fam.InstanceParameters.Select(p => new JProperty(p.name, WriteValue(p.st, p.value))));
                    j["connectors"] = new JArray(fam.ConnectorDefinitions.Select(d => WriteConnectorDef(d.Origin, d.Direction, d.Shape, d.Radius, d.Width, d.Height, d.Domain, null)));
                    if (fam.SourcePath != null) j["file"] = fam.SourcePath;
                    break;
                case FamilySymbol fs:
                    j["family"] = J(fs.FamilyId); j["active"] = fs.IsActive;
                    break;
                case FamilyInstance fi:
                    var t2 = fi.GetTransform();
                    j["transform"] = new JObject { ["origin"] = J(t2.Origin), ["basisX"] = J(t2.BasisX), ["basisY"] = J(t2.BasisY), ["basisZ"] = J(t2.BasisZ) };
                    if (fi.HostId != ElementId.InvalidElementId) j["host"] = fi.HostId.IntegerValue;
                    if (fi.MEPModel != null)
                    {
                        if (fi.MEPModel is MechanicalFitting mf) j["partType"] = mf.PartType.ToString(); else j["partType"] = PartType.Normal.ToString();
                        j["connectors"] = new JArray(fi.MEPModel.ConnectorManager._connectors.Select(c =>
                            WriteConnectorDef(c.LocalFrame.Origin, c.LocalFrame.BasisZ, c.Shape, c.RawRadius, c.RawWidth, c.RawHeight, c.Domain, c.Id)));
                    }
                    break;
                case InsulationLiningBase ins:
                    j["host"] = J(ins.HostElementId); j["thickness"] = R(ins.Thickness);
                    break;
                case SketchPlane sp:
                    var pl = sp.GetPlane();
                    if (pl != null) { j["origin"] = J(pl.Origin); j["normal"] = J(pl.Normal); }
                    break;
                case ReferencePlane rp:
                    j["bubbleEnd"] = J(rp.BubbleEnd); j["freeEnd"] = J(rp.FreeEnd); j["normal"] = J(rp.Normal);
                    break;
                case CurveElement ce:
                    j["curve"] = WriteCurve(ce.GeometryCurve); j["sketchPlane"] = J(ce.SketchPlaneId);
                    break;
                case Wall w:
                    j["curve"] = WriteCurve((w.Location as LocationCurve)?.Curve); j["height"] = R(w.Height);
                    break;
                case WallType wt: j["width"] = R(wt.Width); break;
                case Floor fl: j["outline"] = new JArray(fl.Outline.Select(J)); break;
                case FillPatternElement fp: j["solid"] = fp.GetFillPattern().IsSolidFill; break;
                case Segment seg:
                    j["roughness"] = seg.Roughness;
                    j["sizes"] = new JArray(seg._sizes.Select(s => new JArray(R(s.NominalDiameter), R(s.InnerDiameter), R(s.OuterDiameter))));
                    break;
                case RevitLinkType lt: j["loaded"] = lt.Loaded; break;
                case RevitLinkInstance li:
                    if (li.LinkDocument?.PathName is string lp && lp != "") j["model"] = lp;
                    j["origin"] = J(li.InstanceTransform.Origin);
                    break;
            }

            var ps = new JObject();
            foreach (var p in e._parameters.Where(p => p.Getter == null))
            {
                var fromFamily = e is FamilyInstance fi2 && fi2.Symbol?.Family?.InstanceParameters.Any(x => x.name == p.Definition.Name) == true;
                if (p.RawValue == null && !fromFamily) continue;
                if (p.RawValue is string s && s.Length == 0 && p.Definition is InternalDefinition d && d.BuiltInParameter != BuiltInParameter.INVALID) continue;
                if (e is Family && p.Definition is InternalDefinition d2 && d2.BuiltInParameter == BuiltInParameter.FAMILY_CONTENT_PART_TYPE) continue;
                if (!ps.ContainsKey(p.Definition.Name)) ps[p.Definition.Name] = WriteValue(p.StorageType, p.RawValue);
            }
            if (ps.Count > 0) j["parameters"] = ps;

            var cons = new JArray();
            foreach (var c in Connectors(e))
                foreach (var r in c.Refs)
                    cons.Add(new JArray(c.Id, r.Owner.Id.IntegerValue, r.Id));
            if (cons.Count > 0) j["connections"] = cons;

            var ents = e.Entities.ToList();
            if (ents.Count > 0)
                j["entities"] = new JArray(ents.Select(en => new JObject
                {
                    ["schema"] = en.SchemaGUID.ToString(),
                    ["name"] = en.Schema.SchemaName,
                    ["fields"] = new JObject(en._values.Select(kv => new JProperty(kv.Key, WriteFieldValue(kv.Value)))),
                }));
            return j;
        }

        private static JToken WriteValue(StorageType st, object v)
        {
            switch (st)
            {
                case StorageType.Double: return v == null ? new JObject { ["storage"] = "Double", ["value"] = null } : (JToken)R(Convert.ToDouble(v, CultureInfo.InvariantCulture));
                case StorageType.String: return new JValue((string)v ?? "");
                case StorageType.Integer: return new JObject { ["storage"] = "Integer", ["value"] = v == null ? null : (JToken)Convert.ToInt32(v, CultureInfo.InvariantCulture) };
                case StorageType.ElementId: return new JObject { ["storage"] = "ElementId", ["value"] = (v as ElementId)?.IntegerValue ?? -1 };
                default: return JValue.CreateNull();
            }
        }

        private static JObject WriteConnectorDef(XYZ origin, XYZ dir, ConnectorProfileType shape, double radius, double width, double height, Domain domain, int? id)
        {
            var o = new JObject();
            if (id != null) o["id"] = id.Value;
            o["origin"] = J(origin); o["direction"] = J(dir); o["shape"] = shape.ToString();
            if (shape == ConnectorProfileType.Round) o["radius"] = R(radius); else { o["width"] = R(width); o["height"] = R(height); }
            o["domain"] = domain.ToString();
            return o;
        }
    }

    /// <summary>Copies an element through its model-file form (the copy gets a new id and no connections).</summary>
    internal static class ModelCopy
    {
        internal static Element Copy(Document doc, Element e)
        {
            var j = ModelFile.WriteElement(e);
            j.Remove("id"); j.Remove("connections");
            var copy = ModelFile.ReadElement(doc, j, keepId: false);
            // the file form rounds; a copy keeps the exact line and size
            if (e is MEPCurve m && copy is MEPCurve mc) { mc.SetCurveRaw(m.Curve.Clone()); mc.SetSizeRaw(m.RawDiameter, m.RawWidth, m.RawHeight); }
            return copy;
        }
    }
}

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        internal void SetNameRaw(string n) => _nameField = n ?? "";
        internal string NameRaw => _nameField;
        internal bool HasCategoryOverride => _categoryField != BuiltInCategory.INVALID && _categoryField != DefaultCategory;
        internal void SetEntityRaw(ExtensibleStorage.Entity en) => _entities[en.SchemaGUID] = en;
    }
    public partial class Level
    {
        internal void SetElevationRaw(double e) => _elevation = e;
    }
}
