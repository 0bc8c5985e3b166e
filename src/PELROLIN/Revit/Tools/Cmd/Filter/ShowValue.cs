/*
 * Plain holder for one string value to display.
 */
namespace PELROLIN.Revit.Tools.Cmd.Filter
{
    public class ShowValue
    {
        public string ValueToShow  { get; set; }

        public ShowValue()
        {
        }
    }


}
