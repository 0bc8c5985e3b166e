using System.Collections.Generic;
using Autodesk.Revit.DB;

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

        public Element CopiedParametersElement { get; set; }

        public List<Autodesk.Revit.DB.Parameter> CopiedParameters { get; set; } = new List<Autodesk.Revit.DB.Parameter>();
    }
}
