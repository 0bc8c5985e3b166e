using System;

namespace WELBENO.Utils
{
    public static partial class Util
    {
        /// <summary>Equal within 1e-9.</summary>
        public static bool fuzzyEqual(double a, double b)
        {
            return Math.Abs(a - b) < 1e-9;
        }
    }
}
