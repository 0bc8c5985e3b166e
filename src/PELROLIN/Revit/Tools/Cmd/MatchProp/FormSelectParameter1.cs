using Autodesk.Revit.DB;

namespace PELROLIN.Revit.Tools.Cmd.MatchProp
{
    /// <summary>The parameter choice of match properties: the same dialog as the copy command's.</summary>
    public class FormSelectParameter1 : PELROLIN.Revit.Tools.Cmd.Parameter.FormSelectParameter
    {
        public FormSelectParameter1(Element element) : base(element) { }
    }
}
