using System;
using Autodesk.Revit.DB;

namespace WELBENO.Utils
{
    /// <summary>
    /// Length conversions between millimetres and Revit's internal unit, feet, and the units the filter
    /// and colour dialogs show values of other kinds in.
    /// </summary>
    public static class Unit
    {
        public const double MMPerFoot = 304.8;

        public static double MMToFeet(double mm)
        {
            return mm / MMPerFoot;
        }

        public static double FeetToMM(double feet)
        {
            return feet * MMPerFoot;
        }

        /// <summary>A size in mm cut to whole mm, once the float noise of its conversion from feet is rounded off (164.99999… is 165, 60.5 is 60).</summary>
        public static int WholeMM(double mm)
        {
            return (int)Math.Round(mm, 3);
        }

        /// <summary>A value in Revit's internal units as the filter and colour dialogs show it: an area in m², a volume in m³, an angle in degrees, anything else as a length in mm.</summary>
        public static double FromInternal(double value, ForgeTypeId spec)
        {
            return spec == SpecTypeId.Area ? value * 0.09290304 : spec == SpecTypeId.Volume ? value * 0.028316846592
                : spec == SpecTypeId.Angle ? value * 180 / Math.PI : FeetToMM(value);
        }
    }
}
