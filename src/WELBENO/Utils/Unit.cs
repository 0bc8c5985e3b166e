namespace WELBENO.Utils
{
    /// <summary>
    /// Length conversions between millimetres and Revit's internal unit, feet.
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
    }
}
