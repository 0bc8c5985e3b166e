// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): units, formatting and duct size tables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;

namespace Autodesk.Revit.DB
{
    public enum UnitSystem { Metric = 0, Imperial = 1 }

    /// <summary>Display units (the pre-2021 enum some code still names).</summary>
    public enum DisplayUnitType
    {
        DUT_UNDEFINED = -2, DUT_CUSTOM = -1, DUT_METERS = 0, DUT_CENTIMETERS = 1, DUT_MILLIMETERS = 2, DUT_DECIMAL_FEET = 3,
        DUT_FEET_FRACTIONAL_INCHES = 4, DUT_FRACTIONAL_INCHES = 5, DUT_DECIMAL_INCHES = 6, DUT_ACRES = 7, DUT_HECTARES = 8,
        DUT_METERS_CENTIMETERS = 9, DUT_CUBIC_YARDS = 10, DUT_SQUARE_FEET = 11, DUT_SQUARE_METERS = 12, DUT_CUBIC_FEET = 13,
        DUT_CUBIC_METERS = 14, DUT_DECIMAL_DEGREES = 15,
    }

    public partial class Units
    {
        public Units(UnitSystem unitSystem) { UnitSystem = unitSystem; }
        public UnitSystem UnitSystem { get; }
    }

    /// <summary>Formats and parses values: length-like specs in mm (metric) or inches (imperial).</summary>
    public static partial class UnitFormatUtils
    {
        private static bool IsLength(ForgeTypeId spec) => spec == SpecTypeId.Length || spec == SpecTypeId.DuctSize || spec == SpecTypeId.PipeSize;

        public static string Format(Units units, ForgeTypeId specTypeId, double value, bool forEditing)
            => Format(units, specTypeId, value, forEditing, false);
        public static string Format(Units units, ForgeTypeId specTypeId, double value, bool forEditing, bool maxAccuracy)
        {
            // Non-length specs print the bare number with up to three decimals and no unit symbol,
            // where Revit formats each spec in its own unit.
            if (!IsLength(specTypeId)) return value.ToString("0.###", CultureInfo.InvariantCulture);
            // Imperial lengths come out as decimal inches (1.5 ft gives 18"), unlike Revit's
            // default feet-and-fractional-inches format; maxAccuracy is never used, and forEditing
            // only drops the metric " mm".
            if (units.UnitSystem == UnitSystem.Imperial)
                return (value * 12).ToString("0.##", CultureInfo.InvariantCulture) + "\"";
            return (value * 304.8).ToString("0.#", CultureInfo.InvariantCulture) + (forEditing ? "" : " mm");
        }

        public static bool TryParse(Units units, ForgeTypeId specTypeId, string stringToParse, out double value)
        {
            value = 0;
            if (string.IsNullOrWhiteSpace(stringToParse)) return false;
            var s = stringToParse.Trim();
            double factor;
            if (s.EndsWith("mm")) { factor = 1 / 304.8; s = s.Substring(0, s.Length - 2); }
            else if (s.EndsWith("\"")) { factor = 1 / 12.0; s = s.Substring(0, s.Length - 1); }
            else if (s.EndsWith("'")) { factor = 1; s = s.Substring(0, s.Length - 1); }
            else factor = !IsLength(specTypeId) ? 1 : units.UnitSystem == UnitSystem.Imperial ? 1 / 12.0 : 1 / 304.8;
            if (!double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var v)) return false;
            value = v * factor;
            return true;
        }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public partial class DuctSizes : IEnumerable<MEPSize>
    {
        internal readonly List<MEPSize> _sizes = new List<MEPSize>();
        public IEnumerator<MEPSize> GetEnumerator() => _sizes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _sizes.GetEnumerator();
    }

    /// <summary>The document's duct size table per shape (the stand-in's default: metric round sizes 100-1000 mm).</summary>
    public partial class DuctSizeSettings : IEnumerable<KeyValuePair<DuctShape, DuctSizes>>
    {
        private readonly Dictionary<DuctShape, DuctSizes> _map = new Dictionary<DuctShape, DuctSizes>();
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Document, DuctSizeSettings> _perDoc = new System.Runtime.CompilerServices.ConditionalWeakTable<Document, DuctSizeSettings>();
        private DuctSizeSettings()
        {
            foreach (DuctShape s in Enum.GetValues(typeof(DuctShape))) _map[s] = new DuctSizes();
            foreach (var mm in new[] { 100, 125, 150, 175, 200, 225, 250, 300, 350, 400, 450, 500, 550, 600, 700, 800, 900, 1000 })
            {
                var ft = mm / 304.8;
                _map[DuctShape.Round]._sizes.Add(new MEPSize(ft, ft, ft));
            }
        }
        public static DuctSizeSettings GetDuctSizeSettings(Document document) => _perDoc.GetValue(document, d => new DuctSizeSettings());
        public IEnumerator<KeyValuePair<DuctShape, DuctSizes>> GetEnumerator() => _map.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
