/*
 * Keeps per-user settings under HKEY_CURRENT_USER: a binary password value and the safe and temp
 * folder paths, all in the Settings subkey. init creates the main and Settings keys. Every other
 * member opens Settings with OpenSubKey, which gives null for a missing key, so init should run
 * first. Each member opens the key, reads or writes one value and closes it again, holding no
 * state between calls.
 */
using System;

using Microsoft.Win32;

using NorroLin;

namespace CompactLocker
{
    /// <summary>
    /// All members are static; the private constructor keeps the class from being instantiated.
    /// </summary>
    class AppRegistry
    {
        private AppRegistry()
        { }

        /// <summary>
        /// Initializes application default registry settings.
        /// </summary>
        /// <returns>bool</returns>
        public static bool init()
        {
            // CreateSubKey opens a key that already exists, so repeated calls leave stored values
            // untouched; any failure, such as denied access, becomes false.
            try
            {
                RegistryKey rkAppMainKey =
                        Registry.CurrentUser.CreateSubKey(AppConst.RegistryAppMain);
                RegistryKey rkAppSettingsKey =
                        Registry.CurrentUser.CreateSubKey(AppConst.RegistrySettings);

                rkAppMainKey.Close();
                rkAppSettingsKey.Close();

                return true;
            }
            catch (Exception)
            { return false; }
        }

        /// <summary>
        /// Returns current existing password registry value.
        /// May return null if no password is registered.
        /// </summary>
        public static byte[] GetPasswordValue()
        {
            try
            {
                // Read-only access; a missing Settings key gives null here, and the GetValue call
                // below then throws the NullReferenceException caught at the end.
                RegistryKey rkAppSettingsKey =
                    Registry.CurrentUser.OpenSubKey(AppConst.RegistrySettings, false);

                object value = rkAppSettingsKey.GetValue(AppConst.PasswordRegistryValueName);
                rkAppSettingsKey.Close();

                // A missing value makes GetValue return null, which the cast passes through, so
                // null means no password in both cases.
                return (byte[])value; //*Exception
            }
            catch (NullReferenceException)
            {
                // There is no password registered.
                return null;
            }
        }

        /// <summary>
        /// Sets Password value to pPasswordValue.
        /// Previous value if there is any is overwritten by the new value.
        /// </summary>
        /// <param name="pPasswordVal"></param>
        public static bool SetPasswordValue(byte[] pPasswordVal)
        {
            try
            {
                // Opened writable; a missing key makes SetValue throw, and the catch rethrows, so
                // failures reach the caller instead of returning false.
                RegistryKey rkAppSettingsKey =
                    Registry.CurrentUser.OpenSubKey(AppConst.RegistrySettings, true);

                rkAppSettingsKey.SetValue(AppConst.PasswordRegistryValueName,
                                          pPasswordVal,
                                          RegistryValueKind.Binary);
                rkAppSettingsKey.Close();

                return true;
            }
            catch (Exception e)
            { throw e; }
        }

        // Retrieve and save safe folder path setting
        // into the registry.
        //
        public static string SafeFolderPath
        {
            get
            {
                RegistryKey rkAppSettingsKey =
                    Registry.CurrentUser.OpenSubKey(AppConst.RegistrySettings, true);

                // With no stored value, the Safe folder beside the assembly is returned, the same
                // path AppConst.SafeFolderDirectoryName builds, but it is not written back.
                string strPath = (string)rkAppSettingsKey.GetValue("SafeFolderPath",
                    Common.GetAssemblyPath() + @"\Safe");
                rkAppSettingsKey.Close();
                return strPath;
            }

            set
            {
                RegistryKey rkAppSettingsKey =
                    Registry.CurrentUser.OpenSubKey(AppConst.RegistrySettings, true);

                // Stored as a string value, replacing any earlier path; later gets return it
                // instead of the default.
                rkAppSettingsKey.SetValue("SafeFolderPath", value, RegistryValueKind.String);
                rkAppSettingsKey.Close();
            }
        }

        // Retrieve and save temp folder path setting
        // into the registry.
        //
        public static string TempFolderPath
        {
            get
            {
                RegistryKey rkAppSettingsKey =
                    Registry.CurrentUser.OpenSubKey(AppConst.RegistrySettings, true);

                // Same fallback as SafeFolderPath, here the Temp folder beside the assembly,
                // matching AppConst.TempFolderDirectoryName.
                string strPath = (string)rkAppSettingsKey.GetValue("TempFolderPath",
                    Common.GetAssemblyPath() + @"\Temp");
                rkAppSettingsKey.Close();
                return strPath;
            }

            set
            {
                RegistryKey rkAppSettingsKey =
                    Registry.CurrentUser.OpenSubKey(AppConst.RegistrySettings, true);

                rkAppSettingsKey.SetValue("TempFolderPath", value, RegistryValueKind.String);
                rkAppSettingsKey.Close();
            }

        }


    }
}
