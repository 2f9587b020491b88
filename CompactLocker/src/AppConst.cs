using NorroLin;

namespace CompactLocker
{
    class AppConst
    {
        public static bool bNagUserName = true;

        // Registry locations
        //
        public static string RegistryAppMain
        { 
            // The Settings and License keys below are subkeys of this path, so renaming it moves
            // all stored values.
            get { return @"Software\NorroLin\CompactLocker"; } 
        }

        public static string RegistrySettings
        {
            get { return @"Software\NorroLin\CompactLocker\Settings"; }
        }

        // Registry Value Name
        //
        public static string PasswordRegistryValueName
        {
            get { return "Password"; }
        }

        //Passtrim Salt Value
        //
        public static string SaltValue
        {
            get { return "ilhvm"; }
        }
        
        // Passowrd to terminate the application without saving
        // Content.
        //
        public const string TerminatePassword = "Term";

        // Safe Folder Default path
        public static string SafeFolderDirectoryName
        {
            // AppRegistry.SafeFolderPath falls back to this same path when no SafeFolderPath value
            // is stored.
            get { return Common.GetAssemblyPath() + @"\Safe"; }
        }

        public static string TempFolderDirectoryName
        {
            get { return Common.GetAssemblyPath() + @"\Temp"; }
        }

        public static string RegistryAppLicense
        {
            get { return @"Software\NorroLin\CompactLocker\License"; }
        }

        // Max size of content folder for unregistered users.
        public static int UnregisteredMaxSafeSize
        { 
            // Kept in step with the 5MB limit named in STR_MSGBOX_UNREGISTERED_MAX_SAFE_SIZE.
            get{ return 5; }
        }
    }
}
