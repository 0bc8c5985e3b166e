// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): family connectors driven by the instance's parameters, brought up to date by Document.Regenerate; a connector's radius set on an instance sets the parameter it follows.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    public partial class FamilyConnectorDefinition
    {
        /// <summary>
        /// From the family file's connector "formulas": {"origin":[x,y,z],"radius":r,"width":w,"height":h},
        /// each a number or a formula over parameter names (+ - * / parentheses, sin cos tan sqrt abs), e.g. "Height/tan(Angle)".
        /// </summary>
        internal JObject Formulas;
    }

    public partial class Connector
    {
        /// <summary>On a family instance: the instance parameter that alone is this connector's "radius" formula, if any.
        /// Setting Radius sets it too, so the other connectors it sizes follow on Regenerate.</summary>
        internal Parameter RadiusParameter()
        {
            var fi = Owner as FamilyInstance;
            var defs = fi?.Symbol?.Family?.ConnectorDefinitions;
            int i = fi?.MEPModel?.ConnectorManager._connectors.IndexOf(this) ?? -1;
            var f = i >= 0 && i < (defs?.Count ?? 0) ? defs[i].Formulas?["radius"] : null;
            return f?.Type == JTokenType.String ? fi.LookupParameter((string)f) : null;
        }
    }

    public partial class Document
    {
        /// <summary>Moves and sizes the connectors of family instances whose family gives formulas, after their parameters.</summary>
        internal void RegenerateFormulas()
        {
            if (!IsModifiable) return;
            foreach (var fi in _elements.Values.OfType<FamilyInstance>().ToList())
            {
                var defs = fi.Symbol?.Family?.ConnectorDefinitions;
                if (fi.MEPModel == null || defs == null || !defs.Any(d => d.Formulas != null)) continue;
                var cons = fi.MEPModel.ConnectorManager._connectors;
                for (int i = 0; i < defs.Count && i < cons.Count; i++)
                {
                    var f = defs[i].Formulas;
                    if (f == null) continue;
                    var c = cons[i];
                    var o = c.LocalFrame.Origin;
                    var origin = f["origin"] is JArray a && a.Count == 3
                        ? new XYZ(FamilyFormula.Eval(fi, a[0], o.X), FamilyFormula.Eval(fi, a[1], o.Y), FamilyFormula.Eval(fi, a[2], o.Z)) : o;
                    var now = (origin, FamilyFormula.Eval(fi, f["radius"], c.RawRadius), FamilyFormula.Eval(fi, f["width"], c.RawWidth), FamilyFormula.Eval(fi, f["height"], c.RawHeight));
                    var old = (o, c.RawRadius, c.RawWidth, c.RawHeight);
                    if (old.o.IsAlmostEqualTo(now.origin) && old.Item2 == now.Item2 && old.Item3 == now.Item3 && old.Item4 == now.Item4) continue;
                    var dir = c.LocalFrame.BasisZ;
                    fi.Change(old, now, v => { c.LocalFrame = Connector.Frame(v.Item1, dir); c.SetSizeRaw(v.Item2, v.Item3, v.Item4); });
                }
            }
        }
    }

    /// <summary>Evaluates a family formula over an instance's (or its type's) parameters.</summary>
    internal static class FamilyFormula
    {
        internal static double Eval(FamilyInstance fi, JToken t, double unchanged)
        {
            if (t == null || t.Type == JTokenType.Null) return unchanged;
            if (t.Type == JTokenType.Integer || t.Type == JTokenType.Float) return (double)t;
            var tokens = Regex.Matches((string)t, @"\d+(\.\d+)?|[A-Za-z_][A-Za-z_0-9]*( [A-Za-z_][A-Za-z_0-9]*)*|[-+*/()]")
                .Cast<Match>().Select(m => m.Value).ToList();
            int pos = 0;
            double v = Sum(fi, tokens, ref pos);
            if (pos != tokens.Count) throw new InvalidDataException("bad family formula: " + t);
            return v;
        }

        private static double Sum(FamilyInstance fi, System.Collections.Generic.List<string> k, ref int p)
        {
            double v = Product(fi, k, ref p);
            while (p < k.Count && (k[p] == "+" || k[p] == "-")) { var op = k[p++]; var r = Product(fi, k, ref p); v = op == "+" ? v + r : v - r; }
            return v;
        }

        private static double Product(FamilyInstance fi, System.Collections.Generic.List<string> k, ref int p)
        {
            double v = Factor(fi, k, ref p);
            while (p < k.Count && (k[p] == "*" || k[p] == "/")) { var op = k[p++]; var r = Factor(fi, k, ref p); v = op == "*" ? v * r : v / r; }
            return v;
        }

        private static double Factor(FamilyInstance fi, System.Collections.Generic.List<string> k, ref int p)
        {
            if (p >= k.Count) throw new InvalidDataException("bad family formula");
            var s = k[p++];
            if (s == "-") return -Factor(fi, k, ref p);
            if (s == "(") { var v = Sum(fi, k, ref p); p++; return v; }
            if (char.IsDigit(s[0])) return double.Parse(s, CultureInfo.InvariantCulture);
            if (p < k.Count && k[p] == "(")
            {
                var x = Factor(fi, k, ref p);
                switch (s)
                {
                    case "sin": return Math.Sin(x);
                    case "cos": return Math.Cos(x);
                    case "tan": return Math.Tan(x);
                    case "sqrt": return Math.Sqrt(x);
                    case "abs": return Math.Abs(x);
                }
                throw new InvalidDataException("unknown function in a family formula: " + s);
            }
            var prm = fi.LookupParameter(s) ?? fi.Symbol?.LookupParameter(s) ?? throw new InvalidDataException("no parameter " + s + " for a family formula");
            return prm.StorageType == StorageType.Integer ? prm.AsInteger() : prm.AsDouble();
        }
    }
}
