/*
 * Reads and writes string values in two fixed registry subkeys: one under
 * Software\Microsoft\Notepad for authorisation values, and the product's versioned key. The
 * getters open read-only and return an empty string when the subkey is missing, and
 * Convert.ToString also turns a missing value into an empty string. The setters create the subkey
 * if needed and store values as REG_SZ.
 */
using System;

using System.Management;
using Microsoft.Win32;


namespace WELBENO.Utils
{
    public static class Reg
    {
        // 인증판 정보 레지스트리 변경  
        public static string GetAuthRegistry(RegistryKey reg, string regKey)
        {
            // The reg argument only picks the root hive, such as Registry.CurrentUser, under which
            // the relative path is opened.
            reg = reg.OpenSubKey(@"Software\Microsoft\Notepad\", false);
            

            // 값이 없을때 
            if (reg == null)
                return "";

            return Convert.ToString(reg.GetValue(regKey));
        }

        public static void SetAuthRegistry(RegistryKey reg, string regKey, string regVal)
        {
            // CreateSubKey opens the subkey if it already exists, so repeated calls overwrite the
            // value in place.
            reg = reg.CreateSubKey(@"Software\Microsoft\Notepad\", RegistryKeyPermissionCheck.ReadWriteSubTree);

            reg.SetValue(regKey, regVal, RegistryValueKind.String);
            reg.Close();
        }


        // 레지스트리 정보 
        public static string getReg(RegistryKey reg, string regKey)
        {
            // Same lookup as the one-argument getReg, but under a hive the caller chooses instead
            // of the current user's.
            reg = reg.OpenSubKey(@"Software\RALNEZO_COME\PELROLIN\3.0", false);


            // 값이 없을때 
            if (reg == null)
                return "";

            return Convert.ToString(reg.GetValue(regKey));
        }


        // 레지스트리 정보 
        public static string getReg(string regKey)
        {
            RegistryKey reg = Registry.CurrentUser;
            reg = reg.OpenSubKey(@"Software\RALNEZO_COME\PELROLIN\3.0", false);
            

            // 값이 없을때 
            if (reg == null)
                return "";

            return Convert.ToString(reg.GetValue(regKey));
        }
        public static void setReg(string regKey, string regVal)
        {
            RegistryKey reg = Registry.CurrentUser;
            reg = reg.CreateSubKey(@"Software\RALNEZO_COME\PELROLIN\3.0", RegistryKeyPermissionCheck.ReadWriteSubTree);

            reg.SetValue(regKey, regVal, RegistryValueKind.String);
            reg.Close();
        }
    }
}
