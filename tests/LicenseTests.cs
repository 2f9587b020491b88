/*
 * Checks the license state read from the registry and the registration dialog of an unregistered
 * copy.
 */
using System;
using System.Windows.Forms;

using Microsoft.Win32;
using Xunit;

namespace CompactLocker.Tests
{
    public class LicenseTests
    {
        [Fact]
        public void StartIsUnregisteredWithAKnownUserNameEvenWithAStoredCode()
        {
            Env.Reset();
            NorroLin.License license = new NorroLin.License();
            // With nothing stored, init returns false and the copy is unregistered, yet the user
            // name is valid and comes from the logged-on account.
            Assert.False(license.init());
            Assert.False(license.isRegister);
            Assert.True(license.ValidUserName);
            Assert.Equal(Environment.UserName, license.UserName);

            // The next init reads the stored values: the stored user name replaces the account
            // name, while the stored code still leaves init false.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(AppConst.RegistryAppLicense);
            key.SetValue("UserName", "Owner");
            key.SetValue("LicenseCode", "0000-0000");
            key.Close();
            Assert.False(license.init());
            Assert.Equal("Owner", license.UserName);
        }

        [Fact]
        public void RegistrationIsRefusedAndStoresNothingAndAnEmptyUserNameIsRefused()
        {
            Env.Reset();
            Ui ui = Ui.Run(delegate(Ui u)
            {
                // The answers, in order: register with a code, acknowledge the refusal, register
                // with a blank user name, acknowledge that too, then close the form.
                u.Answer(Ui.Click("btnRegister", "txtLicenseCode", "1234-5678"), Ui.Press(DialogResult.OK),
                         Ui.Click("btnRegister", "txtUserName", " "), Ui.Press(DialogResult.OK),
                         Ui.Click("btnClose"));
                using (LicenseForm form = new LicenseForm())
                {
                    Assert.Equal(Environment.UserName, Ui.Find<TextBox>(form, "txtUserName").Text);
                    Assert.Equal(DialogResult.Cancel, form.ShowDialog());
                }
            });
            Assert.True(ui.Saw(String.Format(Resources.GetString("STR_LICENSEFORM_MSGBOX_REG_FAILED"), Environment.UserName, "1234-5678")));
            Assert.True(ui.Saw(Resources.GetString("STR_LICENSEFORM_MSGBOX_NO_USER_NAME")));
            // Neither refused attempt created the license key in the registry.
            Assert.Null(Registry.CurrentUser.OpenSubKey(AppConst.RegistryAppLicense));
        }
    }
}
