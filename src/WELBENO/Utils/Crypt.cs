/*
 * Converts text to uppercase hex and back through Encoding.Default. CommonFunc encodes requests
 * with str2hex and decodes replies with HexString2Ascii, so both sides must use the same encoding.
 */
using System;
using System.Text;


namespace WELBENO.Utils
{
    // crypt
    public class Crypt
    {
        public static string str2hex(string strData)
        {
            string result = "";

            Byte[] abytData = Encoding.Default.GetBytes(strData);

            // Each byte becomes two uppercase digits; for example, "AB" gives "4142".
            foreach (Byte chData in abytData)
                result += string.Format("{0:X2}", chData);

            return result;
        }

        public static string HexString2Ascii(string hexString)
        {
            Byte[] bytes;

            int j = 0;
            // len is the last index where two digits still start; an odd trailing digit is
            // ignored, and the byte array is sized to match.
            int len = hexString.Length - 2;

            bytes = new Byte[hexString.Length / 2];
            for (int i = 0; i <= len; i += 2)
            {
                bytes[j] = (byte)Convert.ToChar(int.Parse(hexString.Substring(i, 2),
                           System.Globalization.NumberStyles.HexNumber));

                j++;
            }

            return Encoding.Default.GetString(bytes);
        }
        
        
    }
}
