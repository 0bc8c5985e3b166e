/*
 * Defines the records a color-sorting feature saves: a category and parameter name pair, plus
 * entries that color either a single parameter value or a numeric span from Down to Up.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using System;
using ElementId = Autodesk.Revit.DB.ElementId;

namespace PELROLIN.Revit.Tools.Cmd.ColorSort
{
    public class DataStorage
    {
        public string categoryName { get; set; }
        public string parameterName { get; set; }

        public DataStorage()
        {
        }
    }

    public class DataByValue
    {
        public bool bisValue { get; set; }
        public DataStorage ds { get; set; }
        public Object ParamValue { get; set; }
        public System.Drawing.Color SelectedColor { get; set; }

        public DataByValue()
        {
            // bisValue starts true here and false in DataByRange; TblColor.loadJson reads this
            // flag on the first saved entry to tell which kind a JSON string holds.
            bisValue = true;
        }
    }

    public class DataByRange
    {
        public bool bisValue { get; set; }
        public DataStorage ds { get; set; }

        public Double Down { get; set; }
        public double Up { get; set; }
        public System.Drawing.Color SelCol { get; set; }

        public DataByRange()
        {
            bisValue = false;
        }
    }
}
