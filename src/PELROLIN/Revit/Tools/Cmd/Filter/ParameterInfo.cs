/*
 * Plain holder pairing a parameter's name and integer id with a string value.
 */
namespace PELROLIN.Revit.Tools.Cmd.Filter
{
    public class ParameterInfo
    {
        public string Name  { get; set; }
        public int ParameterId  { get; set; }

        public string ParamValue { get; set; }

        public ParameterInfo()
        {
        }

    }
}
