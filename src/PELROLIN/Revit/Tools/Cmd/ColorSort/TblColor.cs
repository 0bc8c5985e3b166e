/*
 * Holds two color tables, one keyed by parameter value and one by numeric range, and converts
 * either to and from JSON, with a bool argument choosing value (true) or range (false).
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace PELROLIN.Revit.Tools.Cmd.ColorSort
{
    public class TblColor
    {
        /// <summary>
        /// Both lists start empty, so toJson on a new table yields an empty JSON array.
        /// </summary>
        public List<DataByValue> m_table_Value = new List<DataByValue>();
        public List<DataByRange> m_table_Range = new List<DataByRange>();

        public TblColor()
        {
        }

        public string toJson(bool valueOrRange)
        {
            if(valueOrRange)
            {
                return JsonConvert.SerializeObject(m_table_Value);
            }
            else if(!valueOrRange)
            {
                return JsonConvert.SerializeObject(m_table_Range);
            }

            return null;
        }

        /// <summary>
        /// Replaces the chosen list with the deserialized one, then checks only the first entry's
        /// bisValue. If it marks the other kind, a message box appears and the list is emptied, so
        /// a range file loaded as values ends with no entries. An empty list skips the check.
        /// </summary>
        public void loadJson(string json, bool valueOrRange)
        {
            if (valueOrRange)
            {
                m_table_Value = JsonConvert.DeserializeObject<List<DataByValue>>(json);
                if (m_table_Value.Count > 0)
                {
                    if(!m_table_Value.First().bisValue)
                    {
                        MessageBox.Show("값으로 저장된 데이터가 아닙니다.");
                        m_table_Value.Clear();
                    }
                }
            }
            else if (!valueOrRange)
            {
                m_table_Range = JsonConvert.DeserializeObject<List<DataByRange>>(json);
                if(m_table_Range.Count > 0)
                {
                    if (m_table_Range.First().bisValue)
                    {
                        MessageBox.Show("범위로 저장된 데이터가 아닙니다.");
                        m_table_Range.Clear();
                    }
                }
            }
        }
    }

    public class ParameterInfo
    {
        public string Name { get; set; }
        public int ParameterId { get; set; }
        public string ParamValue { get; set; }
    }

    public class SelectColorByRange
    {
        /// <summary>
        /// 검색 범위
        /// </summary>
        public double Down { get; set; }
        public double Up { get; set; }
        /// <summary>
        /// 변경할 색상.
        /// </summary>
        public System.Drawing.Color SelCol { get; set; }
    }

    public class ShowValue
    {
        public string ValueToShow { get; set; }
        public System.Drawing.Color SelCol { get; set; }
    }
}
