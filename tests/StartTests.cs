/*
 * Runs the program's entry point, then checks the first-start sequence and what it leaves on disk
 * and in the registry.
 */
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using MobileEncryptionClassLibrary;
using Xunit;

namespace CompactLocker.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartGoesFromLicenceAndNewPasswordToTheSafeWindow()
        {
            Env.Reset();
            Ui ui = Ui.Run(delegate(Ui u)
            {
                // The answers close the licence form, create the password "first", then close the
                // main window so that Main returns.
                u.Answer(Ui.Click("btnClose"),
                         Ui.Click("btnOK", "txtPassword", "first", "txtConfirm", "first"),
                         delegate(Form f) { f.Close(); });
                // Main is private and static, so it is found and invoked by reflection.
                MethodInfo main = typeof(MainForm).Assembly.GetType("CompactLocker.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
                main.Invoke(null, null);
            });

            Assert.Equal(3, ui.Seen.Count);
            Assert.StartsWith("LicenseForm: " + Resources.GetString("STR_MSGBOX_LICENSE"), ui.Seen[0]);
            Assert.StartsWith("PasswordForm: " + Resources.GetString("STR_PASSFORM_TITLE"), ui.Seen[1]);
            Assert.StartsWith("MainForm: " + Resources.GetString("STR_MAIN_TITLE"), ui.Seen[2]);
            Assert.True(Directory.Exists(AppConst.SafeFolderDirectoryName));
            Assert.True(Directory.Exists(AppConst.TempFolderDirectoryName));
            // The registry keeps the MD5 hash of the salted password, not the password itself.
            Assert.True(Hash.CompareMD5(Hash.HashStringMD5("first" + AppConst.SaltValue), AppRegistry.GetPasswordValue()));
        }
    }
}
