// The licence-code check in this file (CheckLicenseCode) is a stand-in: the maker's algorithm is
// not among these files, so it refuses every code. Registered-only paths stay closed behind it.
using System;

using Microsoft.Win32;

using CompactLocker;

namespace NorroLin
{
    /// <summary>
    /// Reads and stores the user name and licence code under AppConst.RegistryAppLicense.
    /// </summary>
    public class License
    {
        private string m_strUserName = "";
        private bool m_bValidUserName;
        private bool m_bRegister;

        /// <summary>
        /// The known user name: the stored one, else the machine's user name.
        /// </summary>
        public string UserName
        {
            get { return m_strUserName; }
        }

        /// <summary>
        /// True when init found a user name.
        /// </summary>
        public bool ValidUserName
        {
            get { return m_bValidUserName; }
        }

        /// <summary>
        /// True when the stored licence code passes the check.
        /// </summary>
        public bool isRegister
        {
            get { return m_bRegister; }
        }

        /// <summary>
        /// Reads the stored user name and licence code and checks them.
        /// </summary>
        /// <returns>isRegister</returns>
        public bool init()
        {
            string strLicenseCode = null;
            m_strUserName = null;
            RegistryKey rkLicenseKey = Registry.CurrentUser.OpenSubKey(AppConst.RegistryAppLicense, false);
            if (rkLicenseKey != null)
            {
                m_strUserName = rkLicenseKey.GetValue("UserName") as string;
                strLicenseCode = rkLicenseKey.GetValue("LicenseCode") as string;
                rkLicenseKey.Close();
            }
            // The machine's user name stands in for the pocket device's owner name.
            if (m_strUserName == null || m_strUserName == "")
            {
                m_strUserName = Environment.UserName;
            }
            m_bValidUserName = (m_strUserName != null && m_strUserName != "");
            m_bRegister = m_bValidUserName && strLicenseCode != null
                          && CheckLicenseCode(m_strUserName, strLicenseCode);
            return m_bRegister;
        }

        /// <summary>
        /// Checks the code and stores user name and code only when it passes.
        /// </summary>
        /// <returns>true when the code passes</returns>
        public bool Register(string pstrUserName, string pstrLicenseCode)
        {
            if (!CheckLicenseCode(pstrUserName, pstrLicenseCode))
            {
                return false;
            }
            RegistryKey rkLicenseKey = Registry.CurrentUser.CreateSubKey(AppConst.RegistryAppLicense);
            rkLicenseKey.SetValue("UserName", pstrUserName, RegistryValueKind.String);
            rkLicenseKey.SetValue("LicenseCode", pstrLicenseCode, RegistryValueKind.String);
            rkLicenseKey.Close();
            m_strUserName = pstrUserName;
            m_bRegister = true;
            return true;
        }

        /// <summary>
        /// Stand-in for the maker's licence-code algorithm: refuses every code.
        /// </summary>
        private static bool CheckLicenseCode(string pstrUserName, string pstrLicenseCode)
        {
            return false;
        }
    }
}
