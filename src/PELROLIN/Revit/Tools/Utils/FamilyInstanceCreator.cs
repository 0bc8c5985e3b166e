using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace PELROLIN.Revit.Tools.Utils
{
    /// <summary>
    /// Places instances of one face-based family symbol (a sleeve or opening) on host faces.
    /// CheckFamilySymbol chooses the symbol, loading its family file when the model lacks it; it
    /// must run inside an open transaction.
    /// </summary>
    public class FamilyInstanceCreator
    {
        private readonly Document m_doc;
        private FamilySymbol m_symbol;

        public FamilyInstanceCreator(UIApplication uiApp)
        {
            m_doc = uiApp.ActiveUIDocument.Document;
        }

        /// <summary>Finds the named symbol of the file's family, loads it from the file when absent, and activates it; null when neither works.</summary>
        public FamilySymbol CheckFamilySymbol(FileInfo familyFile, string symbolName)
        {
            string familyName = Path.GetFileNameWithoutExtension(familyFile.Name.Replace('\\', Path.DirectorySeparatorChar));
            m_symbol = new FilteredElementCollector(m_doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .FirstOrDefault(s => s.Name == symbolName && s.FamilyName == familyName);

            if (m_symbol == null)
                m_doc.LoadFamilySymbol(familyFile.FullName, symbolName, out m_symbol);

            if (m_symbol != null && !m_symbol.IsActive)
                m_symbol.Activate();

            return m_symbol;
        }

        /// <summary>Places the symbol on the referenced face at the point, its X axis along refDirection; null without a symbol or face.</summary>
        public FamilyInstance CreateOpening(Reference hostFace, XYZ point, XYZ refDirection)
        {
            if (m_symbol == null || hostFace == null || point == null)
                return null;

            return m_doc.Create.NewFamilyInstance(hostFace, point, refDirection, m_symbol);
        }
    }
}
