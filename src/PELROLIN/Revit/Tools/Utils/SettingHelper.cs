/*
 * Keeps string settings in a shared static store and mirrors them to an XML file whose root holds
 * one child element per key, named by the key with the value as its text. Load clears the store,
 * remembers the path and refills it from the file; Save builds a fresh document from the current
 * entries and writes it to that remembered path, so it relies on FilePath having been set earlier.
 */
using System;
using System.IO;
using System.Xml;

namespace PELROLIN.Revit.Tools.Utils
{
    /// <summary>
    /// Setting Helper
    /// </summary>
    public class SettingHelper
    {
        private static string _s_FilePath;
        public static string FilePath { get { return _s_FilePath; } set { _s_FilePath = value; } }
        private static string _s_RootElementName;
        public static string RootElementName { get { return _s_RootElementName; } set { _s_RootElementName = value; } }
        protected static Configuration _configuration = new Configuration();
        /// <summary>
        /// Starts as the same object as _configuration; Load and Save only clear or fill that
        /// object and never replace it, so reads through this field see their changes while neither
        /// field is reassigned.
        /// </summary>
        public static Configuration Configuration = _configuration;

        static SettingHelper()
        {
            RootElementName = "configuration";
        }
        /// <summary>
        /// load setting
        /// </summary>
        /// <param name="filePath">file path</param>
        /// <returns>return : true = success / false = fail, exception</returns>
        public static bool Load(string filePath = "")
        {
            // Cleared first, so every false return below leaves the store empty.
            _configuration.Clear();

            if (false == string.IsNullOrEmpty(filePath))
            {
                FilePath = filePath;
            }

            // An empty argument keeps the earlier path, so Load() with no argument rereads the
            // last file.
            if (string.IsNullOrEmpty(FilePath) || false == File.Exists(FilePath))
            {
                return false;
            }

            try
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.Load(FilePath);

                // Looks for a top-level element with exactly this name; a file with a different
                // root loads nothing and returns false.
                XmlNode xroot = xdoc[RootElementName];

                if (null != xroot)
                {
                    foreach (XmlNode node in xroot.ChildNodes)
                    {
                        _configuration[node.Name] = node.InnerText;
                    }

                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                _configuration.Clear();
            }

            return false;
        }
        /// <summary>
        /// save setting
        /// </summary>
        /// <returns>return value : whether success</returns>
        public static bool Save()
        {
            if (string.IsNullOrEmpty(FilePath))
            {
                return false;
            }

            try
            {
                XmlDocument storage = new XmlDocument();
                // Starts from an empty root each time, so the written file holds only the current
                // entries and replaces the old content.
                storage.LoadXml(string.Format("<?xml version=\"1.0\" encoding=\"utf-8\"?><{0}></{0}>", RootElementName));

                XmlNode setting = storage[RootElementName];
                foreach (string key in _configuration.Keys)
                {
                    // A key that is not a valid XML name makes this throw, which ends in the catch
                    // and a false result.
                    XmlNode xnode = storage.CreateNode(XmlNodeType.Element, key, null);
                    xnode.InnerText = _configuration[key];
                    setting.AppendChild(xnode);
                }

                storage.Save(FilePath);

                return true;
            }
            catch (Exception ex)
            {
            }

            return false;
        }
    }
}
