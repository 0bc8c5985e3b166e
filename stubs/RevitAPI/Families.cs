// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): families, family symbols and family instances.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    public enum PartType
    {
        Undefined = 0, Normal = 1, DuctMounted = 2, JunctionBox = 3, AttachesTo = 4, BreaksInto = 5, Elbow = 6, Tee = 7,
        Transition = 8, Cross = 9, Cap = 10, TapPerpendicular = 11, TapAdjustable = 12, Offset = 13, Union = 14, PanelBoard = 15,
        Transformer = 16, SwitchBoard = 17, OtherPanel = 18, EquipmentSwitch = 19, Switch = 20, ValveBreaksInto = 21, LateralTee = 22,
        LateralCross = 23, Wye = 24, ValveNormal = 25, Damper = 26, MultiPort = 27, PipeFlange = 28, SpudPerpendicular = 29,
        SpudAdjustable = 30, Pants = 31, Plug = 32, EndCap = 33, PipeMechanicalCoupling = 34, Sleeve = 35,
    }

    namespace Structure
    {
        public enum StructuralType { NonStructural = 0, Beam = 1, Brace = 2, Column = 3, Footing = 4, UnknownFraming = 5 }
    }

    /// <summary>A connector as a family defines it, in the family's own coordinates.</summary>
    public partial class FamilyConnectorDefinition
    {
        public XYZ Origin { get; set; } = XYZ.Zero;
        public XYZ Direction { get; set; } = XYZ.BasisX;
        public ConnectorProfileType Shape { get; set; } = ConnectorProfileType.Round;
        public double Radius { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public Domain Domain { get; set; } = Domain.DomainPiping;
    }

    /// <summary>A loaded family: name, category, part type, instance parameters, connectors.</summary>
    public partial class Family : Element
    {
        internal readonly List<(string name, StorageType st, object value)> InstanceParameters = new List<(string, StorageType, object)>();
        internal readonly List<FamilyConnectorDefinition> ConnectorDefinitions = new List<FamilyConnectorDefinition>();
        internal string SourcePath;

        public Family()
        {
            AddBuiltIn(BuiltInParameter.FAMILY_CONTENT_PART_TYPE, "Part Type", StorageType.Integer, 0, BuiltInParameterGroup.PG_GENERAL);
        }
        public PartType PartType => (PartType)get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE).AsInteger();
        public ISet<ElementId> GetFamilySymbolIds()
            => new SortedSet<ElementId>(Document == null ? Enumerable.Empty<ElementId>() :
                Document.AllElements.OfType<FamilySymbol>().Where(s => s.FamilyId == Id).Select(s => s.Id));
    }

    /// <summary>A type of a family.</summary>
    public partial class FamilySymbol : ElementType
    {
        private bool _active;
        public FamilySymbol() { }
        internal ElementId FamilyId { get; set; } = ElementId.InvalidElementId;
        public Family Family => Document?.GetElement(FamilyId) as Family;
        public override string FamilyName => Family?.Name ?? "";
        public bool IsActive => _active;
        public void Activate() => Change(_active, true, v => _active = v);
        internal void SetActiveRaw(bool a) => _active = a;
        internal override bool DependsOn(Element other) => other.Id == FamilyId;
    }

    /// <summary>A placed family: a transform (origin + axes), the family's connectors and parameters.</summary>
    public partial class FamilyInstance : Element
    {
        /// <summary>
        /// This stub's FamilyInstance derives from Element, not from Instance as in Revit. A cast
        /// to Instance, or a search with OfType&lt;Instance&gt;, finds no family instances here,
        /// and the class keeps its own transform below.
        /// </summary>
        private Transform _transform = Transform.Identity;
        private MEPModel _mepModel;

        public FamilyInstance()
        {
            Location = new LocationPoint(this, () => _transform.Origin);
            AddLive(BuiltInParameter.INSTANCE_ELEVATION_PARAM, "Elevation from Level", StorageType.Double,
                () => _transform.Origin.Z - LevelElevation, v => ApplyTransform(Transform.CreateTranslation(new XYZ(0, 0, (double)v - (_transform.Origin.Z - LevelElevation)))),
                BuiltInParameterGroup.PG_CONSTRAINTS, SpecTypeId.Length);
            AddLive(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, "Offset from Host", StorageType.Double,
                () => _transform.Origin.Z - LevelElevation, v => ApplyTransform(Transform.CreateTranslation(new XYZ(0, 0, (double)v - (_transform.Origin.Z - LevelElevation)))),
                BuiltInParameterGroup.PG_CONSTRAINTS, SpecTypeId.Length);
            AddLive(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM, "Level", StorageType.ElementId, () => LevelId, v => LevelId = (ElementId)v, BuiltInParameterGroup.PG_CONSTRAINTS);
            AddBuiltIn(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, "Comments", StorageType.String, "", BuiltInParameterGroup.PG_IDENTITY_DATA);
            AddBuiltIn(BuiltInParameter.ALL_MODEL_MARK, "Mark", StorageType.String, "", BuiltInParameterGroup.PG_IDENTITY_DATA);
        }

        private double LevelElevation => (Document?.GetElement(LevelId) as Level)?.Elevation ?? 0;

        public FamilySymbol Symbol
        {
            get => Document?.GetElement(GetTypeId()) as FamilySymbol;
            set => ChangeTypeId(value.Id);
        }
        public override string Name { get => Symbol?.Name ?? base.Name; set => base.Name = value; }

        public MEPModel MEPModel => _mepModel;
        public Element Host => Document?.GetElement(HostId);
        internal ElementId HostId { get; set; } = ElementId.InvalidElementId;

        public Transform GetTransform() => new Transform(_transform);
        internal void SetTransformRaw(Transform t) => _transform = new Transform(t);
        internal void SetMepModelRaw(MEPModel m) => _mepModel = m;

        internal override void ApplyTransform(Transform t)
        {
            Change(_transform, t.Multiply(_transform), v => _transform = v);
        }
        internal override IEnumerable<XYZ> BoundingPoints()
        {
            yield return _transform.Origin;
            if (_mepModel != null) foreach (var c in _mepModel.ConnectorManager._connectors) yield return c.Origin;
        }
        internal override double BoundingRadius()
            => _mepModel?.ConnectorManager._connectors.Select(c => c.Shape == ConnectorProfileType.Round ? c.Radius : Math.Max(c.Width, c.Height) / 2).DefaultIfEmpty(0.25).Max() ?? 0.25;
        internal override void OnDeleting()
        {
            if (_mepModel != null) foreach (var c in _mepModel.ConnectorManager._connectors) c.DisconnectAll();
        }
        internal override bool DependsOn(Element other) => other.Id == GetTypeId() || (HostId != ElementId.InvalidElementId && other.Id == HostId);

        /// <summary>Gives a new instance its family's parameters and connectors.</summary>
        internal void Build(FamilySymbol symbol)
        {
            SetTypeIdRaw(symbol.Id);
            var fam = symbol.Family;
            BuiltInCategoryValue = fam?.BuiltInCategoryValue ?? symbol.BuiltInCategoryValue;
            if (fam == null) return;
            foreach (var (name, st, value) in fam.InstanceParameters)
                if (LookupParameter(name) == null) AddParameter(name, st, value);
            if (fam.ConnectorDefinitions.Count > 0 || IsMepCategory(BuiltInCategoryValue))
            {
                var pt = fam.PartType;
                _mepModel = pt == PartType.Undefined || pt == PartType.Normal ? new MEPModel(this) : new MechanicalFitting(this) { PartType = pt };
                int i = 1;
                foreach (var def in fam.ConnectorDefinitions)
                {
                    var d = def;
                    var c = new Connector(this, i++, ConnectorType.End, d.Domain, d.Shape, null) { LocalFrame = Connector.Frame(d.Origin, d.Direction) };
                    c.SetSizeRaw(d.Radius, d.Width, d.Height);
                    _mepModel.ConnectorManager._connectors.Add(c);
                }
            }
        }

        internal static bool IsMepCategory(BuiltInCategory c)
            => c == BuiltInCategory.OST_PipeFitting || c == BuiltInCategory.OST_PipeAccessory || c == BuiltInCategory.OST_DuctFitting
            || c == BuiltInCategory.OST_DuctAccessory || c == BuiltInCategory.OST_MechanicalEquipment || c == BuiltInCategory.OST_PlumbingFixtures
            || c == BuiltInCategory.OST_CableTrayFitting || c == BuiltInCategory.OST_ConduitFitting;

        /// <summary>Places an instance of a symbol at a point with the given axes.</summary>
        internal static FamilyInstance Place(Document doc, FamilySymbol symbol, XYZ origin, XYZ basisX, XYZ basisZ, ElementId levelId, ElementId hostId)
        {
            if (doc == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
            if (symbol == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("symbol");
            if (origin == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("location");
            if (!symbol.IsActive) throw new Autodesk.Revit.Exceptions.ArgumentException("The symbol is not active.");
            doc.CheckModifiable();
            var fi = new FamilyInstance();
            var z = (basisZ ?? XYZ.BasisZ).Normalize();
            var x = (basisX ?? XYZ.BasisX);
            x = (x - z * x.DotProduct(z)).Normalize();
            if (x.IsZeroLength()) x = Math.Abs(z.Z) < 0.9 ? XYZ.BasisZ.CrossProduct(z).Normalize() : XYZ.BasisX;
            var t = Transform.Identity; t.Origin = origin; t.BasisX = x; t.BasisZ = z; t.BasisY = z.CrossProduct(x).Normalize();
            fi._transform = t;
            fi.LevelIdRaw = levelId ?? ElementId.InvalidElementId;
            fi.HostId = hostId ?? ElementId.InvalidElementId;
            fi.Build(symbol);
            return doc.AddElement(fi);
        }
    }

    /// <summary>Reads the stand-in's family files: JSON text in place of a binary .rfa.</summary>
    public static partial class FamilyFile
    {
        /// <summary>
        /// {"name":"Gate Valve","category":"OST_PipeAccessory","partType":"ValveBreaksInto",
        ///  "symbols":[{"name":"25A","parameters":{"Nominal Radius":0.041}}],
        ///  "parameters":{"Length":0.5,"Count":{"storage":"Integer","value":2}},
        ///  "connectors":[{"origin":[0,0,0],"direction":[-1,0,0],"shape":"Round","radius":0.041,"domain":"DomainPiping"}]}
        /// </summary>
        public static Family Load(Document doc, string path, string onlySymbol = null)
        {
            var json = JObject.Parse(File.ReadAllText(path));
            var fam = new Family();
            // The family takes its name from the file's "name" field and falls back to the file
            // name only when that field is missing. Revit names a loaded family after its file
            // name.
            fam.Name = (string)json["name"] ?? Path.GetFileNameWithoutExtension(path);
            fam.SourcePath = path;
            if (json["category"] != null) fam.BuiltInCategoryValue = ParseEnum<BuiltInCategory>(json["category"]);
            if (json["partType"] != null) fam.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE).RawValue = (int)ParseEnum<PartType>(json["partType"]);
            if (json["parameters"] is JObject ps)
                foreach (var p in ps.Properties()) { var (st, v) = ParseValue(p.Value); fam.InstanceParameters.Add((p.Name, st, v)); }
            if (json["connectors"] is JArray cs)
                foreach (JObject c in cs)
                {
                    var d = new FamilyConnectorDefinition
                    {
                        Origin = ParsePoint(c["origin"]) ?? XYZ.Zero,
                        Direction = ParsePoint(c["direction"]) ?? XYZ.BasisX,
                        Shape = c["shape"] != null ? ParseEnum<ConnectorProfileType>(c["shape"]) : ConnectorProfileType.Round,
                        Radius = (double?)c["radius"] ?? ((double?)c["diameter"] ?? 0) / 2,
                        Width = (double?)c["width"] ?? 0,
                        Height = (double?)c["height"] ?? 0,
                        Domain = c["domain"] != null ? ParseEnum<Domain>(c["domain"]) : Domain.DomainPiping,
                        Formulas = c["formulas"] as JObject,
                    };
                    fam.ConnectorDefinitions.Add(d);
                }
            doc.AddElement(fam);
            var symbols = json["symbols"] as JArray ?? new JArray(new JObject { ["name"] = fam.Name });
            foreach (JObject s in symbols)
            {
                var name = (string)s["name"] ?? fam.Name;
                if (onlySymbol != null && name != onlySymbol) continue;
                var sym = new FamilySymbol { FamilyId = fam.Id };
                sym.Name = name;
                sym.BuiltInCategoryValue = fam.BuiltInCategoryValue;
                if (s["parameters"] is JObject sp)
                    foreach (var p in sp.Properties()) { var (st, v) = ParseValue(p.Value); sym.AddParameter(p.Name, st, v); }
                doc.AddElement(sym);
            }
            return fam;
        }

        internal static T ParseEnum<T>(JToken t) where T : struct
        {
            if (t.Type == JTokenType.Integer) return (T)Enum.ToObject(typeof(T), (int)t);
            return (T)Enum.Parse(typeof(T), (string)t, true);
        }
        internal static XYZ ParsePoint(JToken t)
        {
            if (!(t is JArray a) || a.Count != 3) return null;
            return new XYZ((double)a[0], (double)a[1], (double)a[2]);
        }
        /// <summary>A parameter value: a plain number (Double), string (String), bool (Integer), or {"storage":..., "value":...}.</summary>
        internal static (StorageType, object) ParseValue(JToken t)
        {
            if (t is JObject o && o["storage"] != null)
            {
                var st = ParseEnum<StorageType>(o["storage"]);
                var v = o["value"];
                object val = v == null || v.Type == JTokenType.Null ? null : ((JValue)v).Value;
                return (st, Parameter.Coerce(st, val));
            }
            switch (t.Type)
            {
                case JTokenType.Integer:
                case JTokenType.Float: return (StorageType.Double, (double)t);
                case JTokenType.Boolean: return (StorageType.Integer, (bool)t ? 1 : 0);
                case JTokenType.Null: return (StorageType.String, "");
                default: return (StorageType.String, (string)t);
            }
        }
    }

    public partial class Document
    {
        /// <summary>Loads a family file; false when the file is missing or a family of that name is already loaded.</summary>
        public bool LoadFamily(string filename, out Family family)
        {
            family = null;
            filename = HostPath(filename);
            CheckModifiable();
            if (string.IsNullOrEmpty(filename) || !File.Exists(filename)) return false;
            // Duplicates are found by that same JSON name. Two files with one "name" value
            // therefore count as one family here, while Revit would tell them apart by file name.
            var name = PeekFamilyName(filename);
            if (AllElements.OfType<Family>().Any(f => f.Name == name)) return false;
            family = FamilyFile.Load(this, filename);
            return true;
        }
        public bool LoadFamily(string filename)
        {
            return LoadFamily(filename, out _);
        }
        /// <summary>Loads one symbol of a family file; false when the file is missing, has no such symbol, or the symbol is already loaded.</summary>
        public bool LoadFamilySymbol(string filename, string name, out FamilySymbol symbol)
        {
            symbol = null;
            filename = HostPath(filename);
            CheckModifiable();
            if (string.IsNullOrEmpty(filename) || !File.Exists(filename)) return false;
            var famName = PeekFamilyName(filename);
            var fam = AllElements.OfType<Family>().FirstOrDefault(f => f.Name == famName);
            if (fam != null)
            {
                if (AllElements.OfType<FamilySymbol>().Any(s => s.FamilyId == fam.Id && s.Name == name)) return false;
                var tmp = FamilyFile.Load(new Document(Application), filename, name);
                var src = tmp.Document.AllElements.OfType<FamilySymbol>().FirstOrDefault();
                if (src == null) return false;
                var sym = new FamilySymbol { FamilyId = fam.Id, BuiltInCategoryValue = fam.BuiltInCategoryValue };
                sym.Name = name;
                foreach (var p in src._parameters.Where(p => p.Getter == null))
                    sym.AddParameter(p.Definition.Name, p.StorageType, p.RawValue);
                symbol = AddElement(sym);
                return true;
            }
            var f2 = FamilyFile.Load(this, filename, name);
            symbol = AllElements.OfType<FamilySymbol>().FirstOrDefault(s => s.FamilyId == f2.Id);
            if (symbol == null) { Delete(f2.Id); return false; }
            return true;
        }

        /// <summary>The host program runs on Windows, where '\\' separates folders: the stand-in accepts it on any system.</summary>
        internal static string HostPath(string path)
            => path == null || Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', Path.DirectorySeparatorChar);

        private static string PeekFamilyName(string filename)
        {
            try { return (string)JObject.Parse(File.ReadAllText(filename))["name"] ?? Path.GetFileNameWithoutExtension(filename); }
            catch (Newtonsoft.Json.JsonException) { throw new Autodesk.Revit.Exceptions.FileArgumentNotFoundException("Not a family file: " + filename); }
        }
    }
}
