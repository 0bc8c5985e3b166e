/*
 * Stores typed settings as JSON strings inside the XML-backed SettingHelper store. Every get or
 * set first reloads the whole file through Init, defaulting to Setting.json beside this assembly.
 * Reads fall back to a new T on a missing file, an empty value or an exception, and writes
 * serialise the value, put it under the key and save the file back.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Reflection;

namespace PELROLIN.Revit.Tools.Utils
{
    public class SettingManager
    {

        private static string DefaultSettingFilePath()
        {
            return Path.Combine(Path.GetDirectoryName(typeof(SettingManager).Assembly.Location), "Setting.json");
        }

        private static bool Init(string configFileName = "")
        {
            if (configFileName == "")
            {
                configFileName = DefaultSettingFilePath();
            }
            if (!File.Exists(configFileName))
            {
                return false;
            }

            // Load's result is not checked, so true means only that the file exists. The call also
            // makes this file the path that Save later writes to.
            SettingHelper.Load(configFileName);

            return true;
        }

        public static T GetSetting<T>(string indexKey, string settingFile = "") where T : class, new()
        {
            //获取键值对
            try
            {
               
                if (!Init(settingFile))
                {
                    return new T();
                }
                var val = SettingHelper.Configuration == null ? null : SettingHelper.Configuration[indexKey];
                if (string.IsNullOrEmpty(val))
                {
                    return new T();
                }
                // JSON that cannot be parsed throws and lands in the catch, which gives a new T.
                return JsonConvert.DeserializeObject<T>(val);

            }
            catch (Exception)
            {
                return new T();
            }
      
        }

        public static bool SetSetting<T>(string indexKey,T val, string settingFile = "")
        {
            try
            {
                if (val == null)
                {
                    return false;
                }
               
                // The file must already exist, because nothing is created for a new path.
                if (!Init(settingFile))
                {
                    return false;
                }

                SettingHelper.Configuration[indexKey] = JsonConvert.SerializeObject(val);
                // Save's result is ignored, so true means the value reached the in-memory store.
                SettingHelper.Save();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
