/*
 * Keeps a list of DataByValue rows and converts it to and from JSON with Newtonsoft.Json. Loading
 * replaces the list, and empties it after a message box when the first row is not flagged as value
 * data.
 */
using Newtonsoft.Json;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;



namespace PELROLIN.Revit.Tools.Cmd.Filter
{
    public class TblFilter
    {

        public List<DataByValue> m_table_Value = new List<DataByValue>();

        public TblFilter()
        {
        }


        public string toJson()
        {
            return JsonConvert.SerializeObject(m_table_Value);
        }


        public void loadJson(string json, bool valueOrRange)
        {

            // A JSON "null" input deserializes to null and becomes an empty list, so the table is
            // never null after loading.
            m_table_Value = JsonConvert.DeserializeObject<List<DataByValue>>(json) ?? new List<DataByValue>();
            
            if (m_table_Value.Count > 0)
            {

                // Only the first row's flag is checked.
                if(!m_table_Value.First().bisValue){
                    MessageBox.Show("값으로 저장된 데이터가 아닙니다.");
                    // Leaves an empty table rather than the rejected rows.
                    m_table_Value.Clear();
                }
            }
        }
    }
}
