using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using static Autodesk.Revit.DB.DisplayUnitType;

namespace RennoVo
{
    /// <summary>
    /// Converts lengths between Revit's internal feet and display units. Each ratio is the number
    /// of display units per foot.
    /// </summary>
    static class Unit
    {

        /// <summary>
        /// Revit 내부적으로 길이값들은 무조건 feet로 관리됨.
        /// Revit 에서 불러온 값(내부적으로 feet)을 표시 단위로 변환하는 함수 (value = feet * rate)
        /// </summary>
        public static double CovertFromAPI(DisplayUnitType to, double value)
        {
            // For example, 2 ft in DUT_MILLIMETERS gives 2 × 304.8 = 609.6.
            return value = value * ImperialDutRatio(to);
        }

        /// <summary>
        /// 표시 단위 값을 Revit 내부 값(feet)으로 변환하는 함수 (feet = value / rate)
        /// </summary>
        public static double CovertToAPI(double value, DisplayUnitType from)
        {
            // For example, 609.6 in DUT_MILLIMETERS gives 609.6 / 304.8 = 2 ft.
            return value = value / ImperialDutRatio(from);
        }

        /// <summary>
        /// 유닛에 해당하는 비율을 리턴함
        /// </summary>
        private static double ImperialDutRatio(DisplayUnitType dut)
        {
            switch (dut)
            {
                case DUT_DECIMAL_FEET:          return 1.0;
                case DUT_FEET_FRACTIONAL_INCHES: return 1.0;
                case DUT_DECIMAL_INCHES:        return 12.0;
                case DUT_FRACTIONAL_INCHES:     return 12.0;
                case DUT_METERS:                return 0.3048;
                case DUT_CENTIMETERS:           return 30.48;
                case DUT_MILLIMETERS:           return 304.8;
                case DUT_METERS_CENTIMETERS:    return 0.3048;
                case DUT_SQUARE_METERS:         return 0.092904;

                // Any unit not listed is treated as feet, so the value passes through unchanged.
                default:                    return 1.0;
            }
        }
    }
}
