using System.Collections.Generic;

namespace PELROLIN.Revit.Tools.Utils
{
    /// <summary>
    /// The settings SettingHelper loads and saves: text values by key; a missing key reads as null.
    /// </summary>
    public class Configuration : Dictionary<string, string>
    {
        public new string this[string key]
        {
            get { return TryGetValue(key, out string value) ? value : null; }
            set { base[key] = value; }
        }
    }
}
