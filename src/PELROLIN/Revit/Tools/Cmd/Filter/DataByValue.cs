/*
 * Defines how one value-based row is stored: a category and parameter name pair, the value to
 * compare, an integer comparison code and a logical flag.
 */
using System;

namespace PELROLIN.Revit.Tools.Cmd.Filter
{
    public class DataStorage
    {
        public String categoryName { get; set; }
        public String parameterName { get; set; }
    }


    public class DataByValue
    {
        public Boolean bisValue { get; set; }
        public DataStorage ds { get; set; }
        public object ParamValue { get; set; }
        public int comparison { get; set; }
        public Boolean logical { get; set; }

        public DataByValue()
        {
            // Defaults to true, because TblFilter.loadJson rejects a whole list when the first
            // row's flag is false.
            bisValue = true;
        }

    }
}
