/*
 * Keeps named assembly records, each holding two lists of AssemblyData plus two measurements, in
 * one list that can be written to and rebuilt from JSON with Newtonsoft.Json. AssemTblDataStorage
 * owns that list. Add wraps its arguments into a new AssemDataStorage, Find and Remove locate an
 * entry by its AssemName, and GetTable hands out the list itself. Nested helper tables hold
 * insulation type names with running indices and diameter-to-thickness pairs, each backed by its
 * own private list.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PELROLIN.Revit.Tools.Cmd.Assembly
{
    /// <summary>
    /// One saved assembly. The parameterless constructor starts it with an empty name, empty lists
    /// and zero distances, so an instance built by a deserializer never holds null lists before its
    /// properties are filled.
    /// </summary>
    public class AssemDataStorage
    {
        public List<AssemblyData> MainAssemLst { get; set; }
        public List<AssemblyData> SubAssemLst { get; set; }
        public double dblMain2SubDist { get; set; }
        public double dblSubPipeDia { get; set; }

        public string AssemName { get; set; }
        public AssemDataStorage()
        {
            AssemName = string.Empty;
            MainAssemLst = new List<AssemblyData>();
            SubAssemLst = new List<AssemblyData>();
            dblMain2SubDist = 0.0;
            dblSubPipeDia = 0.0;
        }
        /// <summary>
        /// The given lists are stored as references, not copies, so later changes the caller makes
        /// through MainLst or SubLst show up in this entry.
        /// </summary>
        public AssemDataStorage(string AssemName, List<AssemblyData> MainLst, List<AssemblyData> SubLst, double Main2SubDist, double SubPipeDia)
        {
            this.AssemName = AssemName;
            MainAssemLst = MainLst;
            SubAssemLst = SubLst;
            dblMain2SubDist = Main2SubDist;
            dblSubPipeDia = SubPipeDia;
        }
    }

    [XmlInclude(typeof(AssemDataStorage))]
    public class AssemTblDataStorage
    {
        /// <summary>
        /// Under XmlSerializer the list is written as a DataStorage_List element with one
        /// DataStorage element per entry; Newtonsoft.Json in toJson and LoadJson does not use these
        /// attributes.
        /// </summary>
        [XmlArray(ElementName = "DataStorage_List")]
        [XmlArrayItem(ElementName = "DataStorage")]

        public List<AssemDataStorage> m_table = null;

        public AssemTblDataStorage()
        {
            m_table = new List<AssemDataStorage>();
        }
        
        public void Add(string AssemName, List<AssemblyData> MainDataLst, List<AssemblyData> SubDataLst, double Main2SubDst, double SubPipeDia)
        {
            m_table.Add(new AssemDataStorage(AssemName, MainDataLst, SubDataLst, Main2SubDst, SubPipeDia));
        }

        /// <summary>
        /// Returns the first entry whose AssemName equals Type by ordinal string comparison, or
        /// null when no entry matches.
        /// </summary>
        public AssemDataStorage Find(string strCategoryName, bool bisPipe, string Type)
        {
            return m_table.Find(x => (x.AssemName == Type));
        }
        /// <summary>
        /// Removes only the first entry named Type. When none exists, Find yields null, List.Remove
        /// finds nothing to remove and returns false, and the table stays unchanged.
        /// </summary>
        public void Remove(string Type)
        {
            m_table.Remove(m_table.Find(x => (x.AssemName == Type)));
        }

        /// <summary>
        /// Returns the live list rather than a copy, so additions or removals made by callers
        /// change this table directly.
        /// </summary>
        public List<AssemDataStorage> GetTable()
        {
            return m_table;
        }

        public List<AssemDataStorage> GetTable(string strCategoryName, bool bisPipe)
        {
            return m_table;
        }

        public string toJson()
        {
            return JsonConvert.SerializeObject(m_table);
        }

        public void LoadJson(string json)
        {
            // Replaces the whole table with the deserialized list instead of merging, so any
            // entries held before the call are dropped.
            m_table = JsonConvert.DeserializeObject<List<AssemDataStorage>>(json);
        }

        public class InsulationType
        {
            public int index { get; set; }
            public string strType { get; set; }

            public InsulationType()
            {
                index = 0;
                strType = string.Empty;
            }
            public InsulationType(int idx, string Type)
            {
                index = idx;
                strType = Type;
            }
        }
        public class TblInsulationType
        {
            private int idx = 0;
            List<InsulationType> m_table = null;

            public TblInsulationType()
            {
                m_table = new List<InsulationType>();
            }

            /// <summary>
            /// Each new entry takes the current counter value before it advances, so the first Add
            /// gets index 0, the second 1, and so on in insertion order.
            /// </summary>
            public void Add(string strType)
            {
                m_table.Add(new InsulationType(idx, strType));
                idx++;
            }

            public void Remove(string pipeType)
            {
                
            }

            public List<InsulationType> GetTable()
            {
                return m_table;
            }
        }


        public class PipeDiameterOfThickness
        {
            public int nDiameter { get; set; }
            public double dblThickness { get; set; }
            public PipeDiameterOfThickness()
            {
                nDiameter = 0;
                dblThickness = 0.0;
            }
            /// <summary>
            /// thick arrives as an int and is widened to double, so a value of 5 is stored as 5.0.
            /// </summary>
            public PipeDiameterOfThickness(int ndia, int thick)
            {
                nDiameter = ndia;
                dblThickness = thick;
            }
        }

        public class TblPipeDiameterOfThickness
        {
            private int idx = 0;
            List<PipeDiameterOfThickness> m_table = null;

            public TblPipeDiameterOfThickness()
            {
                m_table = new List<PipeDiameterOfThickness>();
            }

            public void Add(int dia, int thick)
            {
                m_table.Add(new PipeDiameterOfThickness(dia, thick));
                idx++;
            }

            public void Remove(string pipeType)
            {

            }

            public List<PipeDiameterOfThickness> GetTable()
            {
                return m_table;
            }
        }
    }
}
