// Plain stand-in for the licence web service proxy (the service cannot be reached here): it calls no network and always refuses.
using System;
using System.ComponentModel;
using System.Text;

namespace PELROLIN.Revit.Tools.kr.co.ralnezo.newlicense
{
    /// <summary>
    /// Answers RequestBase in the service's own protocol: the request and the reply are
    /// "key=value|key=value..." texts, hex-encoded (two hex digits per byte of the default encoding).
    /// This stand-in never confirms a licence: every answer is "result=0" with a message.
    /// </summary>
    public class RALNEZO_License_WebService
    {
        public const string RefusalMessage = "라이선스를 확인할 수 없습니다.";

        public string RequestBase(string hexRequest)
        {
            return ToHex("result=0|msg=" + RefusalMessage);
        }

        private static string ToHex(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.Default.GetBytes(text))
                sb.Append(b.ToString("X2"));
            return sb.ToString();
        }
    }

    public class RequestBaseCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly string _result;

        public RequestBaseCompletedEventArgs(string result, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            _result = result;
        }

        public string Result
        {
            get { RaiseExceptionIfNecessary(); return _result; }
        }
    }
}
