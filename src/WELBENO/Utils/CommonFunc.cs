/*
 * Sends a request string to a license web service and reads the reply as '|'-separated key=value
 * pairs; the file also holds small string helpers and a MAC address lookup. CallAspx hex-encodes
 * its parameter with Crypt.str2hex and sends it through one shared service client. It then decodes
 * the hex reply with Crypt.HexString2Ascii, splits it on '|' with SplitToStrArray and reads the
 * 'result' key with StrArrayValue. SplitToStrArray uses Mid and Right to cut out the pieces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Net.NetworkInformation;


using PELROLIN.Revit.Tools.kr.co.ralnezo.newlicense;

namespace WELBENO.Utils
{
    public class CommonFunc
    {
        /// <summary>
        /// Created once, when the class is first used, and shared by every CallAspx call.
        /// </summary>
        private static RALNEZO_License_WebService dcslic = new RALNEZO_License_WebService();

        // 인터넷 검사 
        public static bool CallAspx(String lpszParam, ref List<string> rStrArray)
        {
            string hex = Crypt.str2hex(lpszParam);

            string strResult = string.Empty;
            
            strResult = dcslic.RequestBase(hex);

            // A null or empty reply skips parsing, so the method returns false.
            if (!string.IsNullOrEmpty(strResult))
            {
                string RetMsg = Crypt.HexString2Ascii(strResult);

                // Success needs a non-empty token list and a 'result' entry of exactly "1"; for
                // example, a reply that decodes to "result=1|msg=ok" returns true and leaves the
                // tokens in rStrArray for the caller.
                if (SplitToStrArray(RetMsg, ref rStrArray, "|") > 0)
                    if (StrArrayValue(ref rStrArray, "result") == "1")
                        return true;
            }

            return false;
        }
        private static void A_RequestBaseCompleted1(object sender, PELROLIN.Revit.Tools.kr.co.ralnezo.newlicense.RequestBaseCompletedEventArgs e)
        {
            string temp = e.Result.ToString();
        }
        // 문자열을 파싱해서 문자열 리스트로 반환한다
        public static int SplitToStrArray(String lpszLine, ref List<String> rArr, String lpszSep)
        {
            // Split uses only the first character of lpszSep, and an empty lpszSep throws here.
            string[] sp = lpszLine.Split(lpszSep.ToCharArray()[0]);
            // rArr is replaced by a new list, so whatever the caller passed in is dropped.
            rArr = sp.ToList<string>();

            String lpszDelimit = lpszSep;
            String lpszTemp = lpszLine;
            lpszTemp.Trim();

            // An empty line returns 0, although rArr already holds the one empty element from
            // Split.
            if (lpszTemp.Length < 1) return 0;

            int nBegin = -1;
            int nEnd = -1;
            int nCount = 0;

            // Each pass searches from one past the previous delimiter; for "a|b" the first pass
            // cuts "a" (start 0, delimiter at 1), and the next search starts at 2, finds nothing
            // and takes the tail "b".
            while (true)
            {
                // INDEX 검사 
                nEnd = lpszTemp.IndexOf(lpszDelimit, nBegin = nBegin + 1);

                if (nEnd != -1)
                {
                    // 잘라서 추가
                    String lpszSubText = Mid(lpszTemp, nBegin, nEnd - nBegin);
                    lpszSubText.Trim();
                    rArr.Add(lpszSubText);

                    // nBegin is left on the delimiter, and the next pass adds 1 to start just
                    // after it.
                    nBegin = nEnd;
                }
                else
                {
                    // 값이 null값일때 
                    if (Right(lpszTemp, 1) == lpszDelimit)
                    {
                        // 무조건 추가 
                        rArr.Add("");
                    }
                    else
                    {
                        // 나머지 문자열 추가 
                        String lpszSubText = Mid(lpszTemp, nBegin, lpszTemp.Length - nBegin);
                        lpszSubText.Trim();
                        rArr.Add(lpszSubText);
                    }
                    break;
                }

                nCount++;
            }
            return rArr.Count;
        }
        /// <summary>
        /// Finds the first entry whose text before the first '=' matches lpszKey ignoring case,
        /// skipping entries with an empty key. The value is the text after the last '=', so "a=b=c"
        /// yields "c", and an entry with no '=' that equals the key yields the key itself; no match
        /// gives an empty string.
        /// </summary>
        public static string StrArrayValue(ref List<String> rArr, String lpszKey)
        {

            string lpszVal = string.Empty;

            for (int nCount = 0; nCount < rArr.Count(); nCount++)
            {
                string lpszRow = rArr[nCount];

                string[] keyValSp = lpszRow.Split('=');
                string key = keyValSp[0];

                if (string.Compare(key, string.Empty, true) == 0 || (string.Compare(key, lpszKey, true) != 0))
                {
                    continue;
                }

                lpszVal = keyValSp[keyValSp.Length - 1];
                break;
            }
            return lpszVal;
        }
        /// <summary>
        /// Endint is passed to Substring as a length, not an end index, which matches the nEnd -
        /// nBegin lengths SplitToStrArray passes in.
        /// </summary>
        public static string Mid(string Text, int Startint, int Endint)
        {
            Text.Replace("\\0", "");
            // The whole text comes back unchanged only when both the start and the length are at
            // or beyond Text.Length.
            if (Startint < Text.Length || Endint < Text.Length)
            {
                string str = Text.Substring(Startint, Endint);
                return str;
            }
            else
                return Text;
        }
        public static string Right(string Text, int TextLength)
        {
            // Clamps the count, so asking for more characters than the text has returns the whole
            // text; a negative count throws in Substring.
            if (Text.Length < TextLength)
            {
                TextLength = Text.Length;
            }

            string str = Text.Substring(Text.Length - TextLength, TextLength);
            return str;
        }
        public static string Left(string Text, int TextLength)
        {
            // Same clamping as Right, but it takes the characters from the start.
            if (Text.Length < TextLength)
            {
                TextLength = Text.Length;
            }

            string str = Text.Substring(0, TextLength);
            return str;
        }

        public static string GetMACAddress()
        {
            string macAddress = ""; // 맥

            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            // Takes the first interface, in the order GetAllNetworkInterfaces returns them, with a
            // non-empty address, so interfaces with no hardware address are skipped; the result is
            // uppercase hex with no separators, or empty if none qualifies.
            foreach (NetworkInterface adapter in nics)
            {
                PhysicalAddress address = adapter.GetPhysicalAddress();
                if (address != null && !address.ToString().Equals(""))
                {
                    macAddress = address.ToString();
                    break;
                }
            }
            return macAddress;
        }
    }
}
