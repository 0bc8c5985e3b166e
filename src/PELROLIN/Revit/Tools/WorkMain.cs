using System.Collections.Generic;
using Autodesk.Revit.DB;
using WELBENO.Utils;

namespace PELROLIN.Revit.Tools
{
    /// <summary>
    /// The add-in's shared state: the licence state, and the parameters that Copy Parameters
    /// hands to Paste Parameters.
    /// </summary>
    public class WorkMain
    {
        private static WorkMain m_instance = null;

        // True only after the licence web service has confirmed the licence (FormAuth).
        private bool m_bValid = false;

        public static WorkMain GetInstance()
        {
            if (m_instance == null)
                m_instance = new WorkMain();
            return m_instance;
        }

        public bool IsValid
        {
            get { return m_bValid; }
        }

        /// <summary>
        /// Sends the licence request ("key=value|...") to the licence web service. The licence is
        /// valid only when the service's reply says result=1; any other reply makes it invalid.
        /// </summary>
        internal bool Authorize(string request, ref List<string> reply)
        {
            m_bValid = CommonFunc.CallAspx(request, ref reply);
            return m_bValid;
        }

        public Element CopiedParametersElement { get; set; }

        public List<Autodesk.Revit.DB.Parameter> CopiedParameters { get; set; } = new List<Autodesk.Revit.DB.Parameter>();
    }
}
