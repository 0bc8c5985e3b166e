/*
 * Converts lengths held in feet to display text and back, as feet and inches or as millimetres
 * depending on FormatUnit. A static table, shared by all instances and filled by the first
 * constructor call, maps unit suffixes to feet per unit. ParseValue splits input on spaces, splits
 * each token into number and suffix with GetValueAndUnit, scales each number to feet and adds it
 * to a total. ParsePositiveValue wraps ParseValue and shows a message box when parsing fails or
 * the result is not positive.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace PELROLIN.Revit.Tools.Cmd.Hanger
{
    public class NumberFormatter
    {
        /// <summary>
        /// Static and shared by every instance; later constructors find it set and leave it
        /// unchanged.
        /// </summary>
        private static Hashtable htNumbers;
        public const double _eps = 1E-09;
        public NumberFormatter.Unit FormatUnit { get; set; }
        public NumberFormatter(NumberFormatter.Unit ut)
        {
            FormatUnit = ut;
            if (htNumbers != null)
            {
                return;
            }
            htNumbers = new Hashtable();
            htNumbers.Add("'", 1.0);
            htNumbers.Add("\"", 1.0 / 12.0);
            htNumbers.Add("m", 3.28083989501);
            htNumbers.Add("dm", 0.328083989501);
            htNumbers.Add("cm", 0.0328083989501);
            htNumbers.Add("mm", 0.00328083989501);
        }

        private bool fuzzyEqual(double a, double b)
        {
            return Math.Abs(a - b) < _eps;
        }

        public string FormatValue(double dVal)
        {
            if (FormatUnit == Unit.Imperial)
            {
                // The cast truncates toward zero, so 2.5 gives 2 feet and 6 inches, shown as "2'
                // 6"", while -0.5 gives 0 feet and -6 inches, shown as "-6"".
                int feet = (int)dVal;
                double inches = (dVal - feet) * 12.0;
                string text = "";
                if (feet != 0)
                {
                    text = text + feet.ToString() + "' ";
                }
                if (!fuzzyEqual(inches, 0.0))
                {
                    text = text + inches.ToString("0.##") + "\"";
                }
                else if (feet == 0)
                {
                    text = "0\"";
                }
                return text;
            }
            // Divides by feet per millimetre, so 1.0 foot becomes "304.8mm".
            double feetPerMM = (double)htNumbers["mm"];
            return (dVal / feetPerMM).ToString("0.##") + "mm";
        }

        public bool ParseValue(string str, ref double dVal)
        {
            try
            {
                if (string.IsNullOrEmpty(str))
                {
                    return false;
                }
                // dVal is cleared only after the empty check, so a null or empty string returns
                // false and leaves dVal unchanged.
                dVal = 0.0;
                string[] array = str.ToLower().Split(' ');
                if (array.Length == 0)
                {
                    return false;
                }
                double feetPerUnit = 1.0;
                if (FormatUnit == Unit.Metric)
                {
                    feetPerUnit = (double)htNumbers["mm"];
                }
                // Tokens are read from last to first. In imperial mode a token with no suffix
                // counts as feet at index 0 and as inches elsewhere, so "5 6" gives 5 + 6/12 =
                // 5.5. In metric mode a token with no suffix keeps the factor from the token to
                // its right, or millimetres by default.
                for (int i = array.Length - 1; i >= 0; i--)
                {
                    string numberText = null;
                    var unitText = GetValueAndUnit(array[i], out numberText);
                    if (!string.IsNullOrEmpty(unitText))
                    {
                        if (!htNumbers.ContainsKey(unitText))
                        {
                            return false;
                        }
                        feetPerUnit = (double)htNumbers[unitText];
                    }
                    else if (FormatUnit == Unit.Imperial)
                    {
                        feetPerUnit = ((i <= 0) ? 1.0 : ((double)htNumbers["\""]));
                    }
                    // Empty tokens, such as those from doubled spaces, add nothing to the total.
                    if (!string.IsNullOrEmpty(numberText))
                    {
                        double result = 0.0;
                        if (!double.TryParse(numberText, out result))
                        {
                            return false;
                        }
                        dVal += result * feetPerUnit;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool ParsePositiveValue(string value, ref double val)
        {
            if (!ParseValue(value, ref val))
            {
                System.Windows.Forms.MessageBox.Show(string.Format("Cannot parse value in string {0}", value), "오류");
                return false;
            }
            if (val <= 0.0)
            {
                System.Windows.Forms.MessageBox.Show("Please input a positive number.", "오류");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Leading digits, '.' and '-' form the number, returned through the out parameter. The
        /// trimmed remainder is returned as the unit suffix, so "12mm" gives "12" and "mm".
        /// </summary>
        private string GetValueAndUnit(string input, out string number)
        {
            string text = "";
            number = "";
            char[] array = input.Trim().ToCharArray();
            int i;
            for (i = 0; i < array.Length && (((array[i] >= '0' && array[i] <= '9') || array[i] == '.') || array[i] == '-'); i++)
            {
                number = number + array[i];
            }
            for (; i < array.Length; i++)
            {
                text += array[i];
            }

            return text.Trim();
        }

        public enum Unit
        {
            Imperial,
            Metric
        }
    }
}
