/*
 * Shows the password dialog in its two states with queued answers, then checks the result, the
 * messages seen, and what is left in MainForm.GlobalPassword and the registry. NewUser creates the
 * password and Login checks a typed one against it. A failed or cancelled dialog leaves
 * GlobalPassword at AppConst.TerminatePassword.
 */
using System.Windows.Forms;

using Xunit;

namespace CompactLocker.Tests
{
    public class PasswordFormTests
    {
        /// <summary>
        /// Creates one dialog, shows it modally, disposes it and returns how it closed.
        /// </summary>
        private static DialogResult Show(PasswordFormState state)
        {
            using (PasswordForm form = new PasswordForm(state))
            {
                return form.ShowDialog();
            }
        }

        [Fact]
        public void FirstRunCreatesThePasswordThatLoginAcceptsWhileAWrongOneIsRefused()
        {
            Env.Reset();
            Ui.Run(delegate(Ui u)
            {
                u.Answer(Ui.Click("btnOK", "txtPassword", "alpha", "txtConfirm", "alpha"));
                Assert.Equal(DialogResult.OK, Show(PasswordFormState.NewUser));
                // The accepted password is kept with AppConst.SaltValue appended.
                Assert.Equal("alpha" + AppConst.SaltValue, MainForm.GlobalPassword);

                // Resetting it first shows that the following login is what sets it again.
                MainForm.GlobalPassword = AppConst.TerminatePassword;
                // A wrong password shows its message and keeps the dialog open for another try.
                u.Answer(Ui.Click("btnOK", "txtPassword", "wrong"), Ui.Press(DialogResult.OK),
                         Ui.Click("btnOK", "txtPassword", "alpha"));
                Assert.Equal(DialogResult.OK, Show(PasswordFormState.Login));
                Assert.Equal("alpha" + AppConst.SaltValue, MainForm.GlobalPassword);
                Assert.True(u.Saw(Resources.GetString("STR_PASSFORM_MSGBOX_WRONGPASS")));
            });
        }

        [Fact]
        public void ThirdWrongPasswordOrCancelEndsTheLoginWithoutAKey()
        {
            Env.Reset();
            Ui.Run(delegate(Ui u)
            {
                u.Answer(Ui.Click("btnOK", "txtPassword", "alpha", "txtConfirm", "alpha"));
                Show(PasswordFormState.NewUser);
                MainForm.GlobalPassword = AppConst.TerminatePassword;

                // After three wrong passwords in a row, the third ends the dialog with Cancel once
                // the attempts-exceeded message is shown.
                u.Answer(Ui.Click("btnOK", "txtPassword", "x1"), Ui.Press(DialogResult.OK),
                         Ui.Click("btnOK", "txtPassword", "x2"), Ui.Press(DialogResult.OK),
                         Ui.Click("btnOK", "txtPassword", "x3"), Ui.Press(DialogResult.OK));
                Assert.Equal(DialogResult.Cancel, Show(PasswordFormState.Login));
                Assert.True(u.Saw(Resources.GetString("STR_PASSFORM_MSGBOX_LOGATTEMPTS_EXCEED")));

                // Cancel ends the dialog even with the right password typed, leaving
                // GlobalPassword untouched.
                u.Answer(Ui.Click("btnCancel", "txtPassword", "alpha"), Ui.Press(DialogResult.OK));
                Assert.Equal(DialogResult.Cancel, Show(PasswordFormState.Login));
                Assert.True(u.Saw(Resources.GetString("STR_PASSFORM_LOGINCANCEL")));
                Assert.Equal(AppConst.TerminatePassword, MainForm.GlobalPassword);

                // Cancelled at the start, the main window is left without its list and toolbar.
                u.Answer(Ui.Click("btnClose"), Ui.Click("btnCancel"), Ui.Press(DialogResult.OK));
                using (MainForm form = new MainForm())
                {
                    Assert.Empty(form.Controls);
                }
            });
        }

        [Fact]
        public void EmptyOrDifferentConfirmationIsRefusedAndCancelStoresNothing()
        {
            Env.Reset();
            Ui ui = Ui.Run(delegate(Ui u)
            {
                // A password with no confirmation is refused, then a confirmation that differs,
                // and Cancel asks before quitting the first login.
                u.Answer(Ui.Click("btnOK", "txtPassword", "alpha"), Ui.Press(DialogResult.OK),
                         Ui.Click("btnOK", "txtConfirm", "alpha2"), Ui.Press(DialogResult.OK),
                         Ui.Click("btnCancel"), Ui.Press(DialogResult.OK));
                Assert.Equal(DialogResult.Cancel, Show(PasswordFormState.NewUser));
            });
            Assert.True(ui.Saw(Resources.GetString("STR_PASSFORM_MSGBOX_PASSWORDCONFIRM")));
            Assert.True(ui.Saw(Resources.GetString("STR_PASSFORM_MSGBOX_IDENTICALPASSWORD")));
            Assert.True(ui.Saw(Resources.GetString("STR_PASSFORM_MSGBOX_QUITFIRSTLOGIN")));
            // Nothing was stored, since the registry holds no password hash.
            Assert.Null(AppRegistry.GetPasswordValue());
            Assert.Equal(AppConst.TerminatePassword, MainForm.GlobalPassword);
        }
    }
}
