/*
 * Holds a category's name together with its integer id.
 */
using System;

namespace PELROLIN.Revit.Tools.Cmd.Filter
{
    public class CategoryInfo
    {
        public String Name { get; set; }
        public Int32 IntegerId { get; set; }
    }
}
