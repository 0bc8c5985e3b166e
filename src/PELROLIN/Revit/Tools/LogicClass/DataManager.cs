/*
 * Keeps insulation settings for pipes and ducts, grouped by category, and converts them to and
 * from JSON, XML and Base64 text. TblDataStorage holds a two-level dictionary: a category name,
 * then one of the fixed keys "pipe" or "duct", each mapping to a list of DataStorage entries. Each
 * entry pairs a type name with a lagging type, a thickness and a per-diameter BoreList. A category
 * must be created with AddCategory before Add, Find, Remove or GetTable use it, because those
 * index the dictionaries directly and throw KeyNotFoundException for an unknown name. DataManager
 * supplies static helpers for XML serialisation, for stripping xsi:type attributes before
 * deserialising, and for UTF-8 Base64 encoding.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.Linq;
using System.Xml;
using Newtonsoft.Json;

using Autodesk.Revit.DB;

namespace PELROLIN.Revit.Tools.LogicClass
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class DataStorage
    {
        /// <summary>
        /// The type name that Find and Remove match with an exact, case-sensitive string
        /// comparison.
        /// </summary>
        public string strType { get; set; }
        public string strLaggingType { get; set; }     
        public double dblLaggingThickness { get; set; }

        /// <summary>
        /// Not written by toJson, so every entry restored by LoadJson comes back with false, the
        /// value the parameterless constructor sets.
        /// </summary>
        [JsonIgnore]
        public bool bisNew { get; set; }

        /// <summary>
        /// Serialised together with its entry, so the diameter-to-thickness pairs travel inside the
        /// JSON of each DataStorage.
        /// </summary>
        public List<PipeDiameterOfThickness> BoreList { get; set; }

        public DataStorage()
        {
            strType = string.Empty;
            strLaggingType = string.Empty;
            // Json.NET builds entries through this parameterless constructor, so a JSON object
            // without a thickness field still ends up with 20.
            dblLaggingThickness = 20;
            bisNew = false;

            BoreList = new List<PipeDiameterOfThickness>();
        }

        public DataStorage(string Type, string laggingType, double laggingThickness, bool isNew )
        {
            strType = Type;
            strLaggingType = laggingType;
            dblLaggingThickness = laggingThickness;
            bisNew = isNew;

            BoreList = new List<PipeDiameterOfThickness>();
        }
    }
    
    [System.Reflection.Obfuscation(Exclude = true)]
    [XmlInclude(typeof(DataStorage))]
    public class TblDataStorage
    {
        [XmlArray(ElementName = "DataStorage_List"), XmlArrayItem(ElementName = "DataStorage")]
        public Dictionary<string, Dictionary<string,List<DataStorage>>> m_table = null;

        public TblDataStorage()
        {
            m_table = new Dictionary<string, Dictionary<string, List<DataStorage>>>();
        }

        public void AddCategory( string strName )
        {
            // Both the "pipe" and "duct" lists are created up front so later calls can index them
            // without checks; Dictionary.Add throws ArgumentException if the category name already
            // exists.
            m_table.Add( strName, new Dictionary<string, List<DataStorage>>(){ { "pipe", new List<DataStorage>()}, { "duct", new List<DataStorage>()} } );
        }

        /// <summary>
        /// No duplicate check is made, so the same type can be added twice; Find and the
        /// three-argument Remove then act on the first match only.
        /// </summary>
        public void Add(string strCategoryName, bool bisPipe, string pipeType, string laggingType, double laggingThickness, bool isNew =false )
        {
            if( bisPipe )
            {
                m_table[strCategoryName]["pipe"].Add(new DataStorage(pipeType, laggingType, laggingThickness, isNew));
            }
            else
            {
                m_table[strCategoryName]["duct"].Add(new DataStorage(pipeType, laggingType, laggingThickness, isNew));
            }
        }

        /// <summary>
        /// List.Find returns null when no entry has this type, so callers must handle a null
        /// result.
        /// </summary>
        public DataStorage Find(string strCategoryName, bool bisPipe, string Type )
        {
            if( bisPipe )
                return m_table[strCategoryName]["pipe"].Find(x => x.strType == Type);
            else
                return m_table[strCategoryName]["duct"].Find(x => x.strType == Type);
        }

        public void Remove(string strCategoryName)
        {
            m_table.Remove(strCategoryName);
        }

        /// <summary>
        /// Only the first entry with the given type is removed; when none matches, Find yields null
        /// and Remove finds nothing to delete, because Add never inserts null.
        /// </summary>
        public void Remove(string strCategoryName, bool bisPipe, string Type)
        {
            if (bisPipe)
                m_table[strCategoryName]["pipe"].Remove(m_table[strCategoryName]["pipe"].Find(x => x.strType == Type));
            else
                m_table[strCategoryName]["duct"].Remove(m_table[strCategoryName]["duct"].Find(x => x.strType == Type));
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so any changes a caller makes go
        /// straight into this table and into the next toJson output.
        /// </summary>
        public Dictionary<string, Dictionary<string, List<DataStorage>>> GetTable()
        {
            return m_table;
        }

        /// <summary>
        /// Also returns the live list, so adding to or clearing it changes the stored data.
        /// </summary>
        public List<DataStorage> GetTable(string strCategoryName, bool bisPipe)
        {
            if (bisPipe)
                return m_table[strCategoryName]["pipe"];
            else
                return m_table[strCategoryName]["duct"];
        }

        public string toJson()
        {
            return JsonConvert.SerializeObject( m_table );
        }

        /// <summary>
        /// Replaces the whole table: categories missing from the JSON are dropped, and a JSON text
        /// of null leaves m_table null.
        /// </summary>
        public void LoadJson( string json )
        {
            m_table = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, List<DataStorage>>>>( json );
        }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public class InsulationType
    {
        public int index { get; set; }
        public string strType { get; set; }

        public InsulationType()
        {
            index = 0;
            strType = string.Empty;
        }

        public InsulationType(int idx, string Type )
        {
            index = idx;
            strType = Type;
        }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public class TblInsulationType
    {
        private int idx = 0;
        /// <summary>
        /// Index values come from idx, which starts at 0 and rises by one per Add; for example, the
        /// third type added gets index 2.
        /// </summary>
        private List<InsulationType> m_table = null;

        public TblInsulationType()
        {
            m_table = new List<InsulationType>();
        }

        public void Add( string strType )
        {
            m_table.Add( new InsulationType(idx, strType) );
            idx++;
        }

        public void Remove( string pipeType)
        {
                        
        }

        public List<InsulationType> GetTable()
        {
            return m_table;
        }
    }

    //관경 , 두께 
    [System.Reflection.Obfuscation(Exclude = true)]
    public class PipeDiameterOfThickness
    {
        public int nDiameter { get; set; }
        public double dblThickness { get; set; }

        public PipeDiameterOfThickness()
        {
            nDiameter = 0;
            dblThickness = 0;
        }

        /// <summary>
        /// The thickness arrives as an int and is widened to the double property, so 25 is stored
        /// as 25.0.
        /// </summary>
        public PipeDiameterOfThickness( int ndia, int thick )
        {
            nDiameter = ndia;
            dblThickness = thick;
        }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public class TblPipeDiameterOfThickness
    {
        private int idx = 0;
        private List<PipeDiameterOfThickness> m_table = null;

        public TblPipeDiameterOfThickness()
        {
            m_table = new List<PipeDiameterOfThickness>();
        }

        /// <summary>
        /// Appends the pair at the end, so the list keeps insertion order rather than sorting by
        /// diameter.
        /// </summary>
        public void Add(int dia, int thick )
        {
            m_table.Add(new PipeDiameterOfThickness(dia, thick ) );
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

    [System.Reflection.Obfuscation(Exclude = true)]
    static class DataManager
    {
        /// <summary>
        /// Converts an object to XML string.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true)]
        public static string XmlSerialize<T>(this T item, bool removeNamespaces = true)
        {

            object thisLock = new object();

            var xmlsn = new XmlSerializerNamespaces();

            // Mapping the empty prefix to the empty namespace keeps the serializer from writing
            // its default xmlns:xsi and xmlns:xsd declarations on the root element when
            // removeNamespaces is true.
            xmlsn.Add(string.Empty, string.Empty);
            var serializer = new XmlSerializer(typeof(T));
            // OmitXmlDeclaration leaves out the leading <?xml ...?> header, so the result starts
            // directly with the root element; Indent puts each element on its own line.
            XmlWriterSettings settings = new XmlWriterSettings()
            {
                Indent = true,
                OmitXmlDeclaration = true,
                Encoding = Encoding.UTF8
            };
            lock (thisLock)
            {
                var sb = new StringBuilder();
                using (var stringWriter = new StringWriter(sb))
                {
                    using (var writer = XmlWriter.Create(sb, settings))
                    {
                        if (removeNamespaces)
                        {
                            serializer.Serialize(writer, item, xmlsn);
                        }
                        else
                        {
                            serializer.Serialize(writer, item);
                        }

                        return sb.ToString();
                    }
                }
            }
        }
        /// <summary>
        /// Converts e string of XML to an object.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true)]
        public static TClass Deserialize<TClass>(string xml) where TClass : class, new()
        {
            TClass result = System.Activator.CreateInstance<TClass>();
            // Remove Type Tag

            xml = RemoveTypeTagFromXml(xml);

            // The root element of the XML must match what XmlSerializer expects for TClass;
            // otherwise Deserialize throws InvalidOperationException.
            XmlSerializer serializer = new XmlSerializer(typeof(TClass));
            using (TextReader tr = new StringReader(xml))
            {
                result = (TClass)serializer.Deserialize(tr);
            }
            return result;
        }

        /// <summary>
        /// Removes the Type Name as set by the XMLWriter when serializing an object
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true)]
        public static string RemoveTypeTagFromXml(string xml)
        {
            // For example, <Item xsi:type="DataStorage"> becomes <Item>, because the pattern also
            // removes the whitespace before the attribute; only type names made of word characters
            // match, so a value containing a colon or dot is left in place.
            if (!string.IsNullOrEmpty(xml))
            {
                //check whether the xml even has a tag?
                if (xml.Contains("xsi:type"))
                {
                    //regular expression to search for the xsi:type attribute and remove it from the xml passed in
                    xml = Regex.Replace(xml, "\\s+xsi:type=\"\\w+\"", "");
                }
            }

            //if null or empty string then return as is
            return xml;
        }

        public static string Base64Encode(string data)
        {
            try
            {
                byte[] encData_byte = new byte[data.Length];
                // The text is encoded as UTF-8 bytes and then as Base64; for example, "Hi" gives
                // the bytes 0x48 0x69, which become "SGk=".
                encData_byte = System.Text.Encoding.UTF8.GetBytes(data);
                return Convert.ToBase64String(encData_byte);
            }
            catch (Exception e)
            {
                // Any failure, including a NullReferenceException for null input, is rethrown as a
                // plain Exception that carries only the original message, with no inner exception.
                throw new Exception("Error in Base64Encode: " + e.Message);
            }
        }

        /// <summary>
        ///     Base64 decrypt
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string Base64Decode(string data)
        {
            try
            {
                var encoder = new System.Text.UTF8Encoding();
                System.Text.Decoder utf8Decode = encoder.GetDecoder();
                // Input that is not valid Base64 makes FromBase64String throw a FormatException,
                // which the catch below rewraps.
                byte[] todecode_byte = Convert.FromBase64String(data);
                // The decoder first counts the characters so the array can be sized exactly;
                // "SGk=" gives two bytes, which decode to the two characters of "Hi".
                int charCount = utf8Decode.GetCharCount(todecode_byte, 0, todecode_byte.Length);
                char[] decoded_char = new char[charCount];
                utf8Decode.GetChars(todecode_byte, 0, todecode_byte.Length, decoded_char, 0);
                return new String(decoded_char);
            }
            catch (Exception e)
            {
                throw new Exception("Error in Base64Decode: " + e.Message);
            }
        }
    }
}
