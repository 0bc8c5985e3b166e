using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace PELROLIN
{
    /// <summary>Admits elements of the given types; references (points on linked models) are always admitted.</summary>
    public class AvoidObstructionSelectionFilter : ISelectionFilter
    {
        private readonly List<Type> m_Types;

        public AvoidObstructionSelectionFilter(List<Type> types)
        {
            m_Types = types;
        }

        public bool AllowElement(Element elem)
        {
            return elem != null && m_Types.Contains(elem.GetType());
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return true;
        }
    }
}
