/*
 * Drives the main window's jobs by invoking its private handlers through reflection on a running
 * MainForm, then checks the safe and temp folders on disk. Start queues answers for the licence
 * and new-password dialogs that the MainForm constructor opens, and StartWithEntry also adds a.txt
 * so that one encrypted entry exists. Each job's dialogs are answered by what the test queues with
 * u.Answer just before the call, in the order they appear. Messages shown along the way are
 * checked through Saw and Seen.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Xunit;

namespace CompactLocker.Tests
{
    /// <summary>
    /// The main window's jobs, each started by its toolbar button or list menu item on a
    /// MainForm built as Program builds it, with the start's dialogs answered.
    /// </summary>
    public class MainFormJobTests
    {
        private static MainForm Start(Ui u)
        {
            // The answers close the licence form and set the password "first" during construction;
            // the window is added to u.Ignored because it is shown modelessly and is not a dialog
            // to answer.
            u.Answer(Ui.Click("btnClose"), Ui.Click("btnOK", "txtPassword", "first", "txtConfirm", "first"));
            MainForm form = new MainForm();
            u.Ignored.Add(form);
            form.Show();
            return form;
        }

        /// <summary>
        /// Starts and adds a.txt ("alpha text") from the scratch folder to the safe.
        /// </summary>
        private static MainForm StartWithEntry(Ui u, string strScratch)
        {
            Env.Write(strScratch, "a.txt", "alpha text");
            MainForm form = Start(u);
            u.Answer(Ui.Pick(strScratch, "a.txt"));
            Toolbar(form, "tbarbtnAddFile");
            return form;
        }

        private static void Toolbar(MainForm form, string button)
        {
            // Runs the same handler a real toolbar click does, with event args built from the
            // private button field of that name.
            Ui.Call(form, "toolBar_ButtonClick", form, new ToolBarButtonClickEventArgs(Ui.Field<ToolBarButton>(form, button)));
        }

        private static ListView List(MainForm form)
        {
            return Ui.Field<ListView>(form, "lstSafe");
        }

        private static void Select(MainForm form, int index)
        {
            // Selects only the item at the index and clears every other one, so a job acts on
            // exactly one entry.
            foreach (ListViewItem item in List(form).Items) { item.Selected = item.Index == index; }
        }

        private static string InSafe(string name)
        {
            // An entry is stored in the safe folder under its bare file name, even when it came
            // from a subfolder.
            return Path.Combine(AppConst.SafeFolderDirectoryName, name);
        }

        [Fact]
        public void AddEncryptsAFileAndAFolderIntoTheSafeUpToTheUnregisteredLimit()
        {
            string strScratch = Env.Reset();
            Env.Write(Path.Combine(strScratch, "two"), "b.txt", "bravo text");
            Env.Write(Path.Combine(strScratch, "two"), "c.txt", "charlie text");
            for (int i = 0; i < 3; i++) { Env.Write(Path.Combine(strScratch, "three"), "d" + i + ".txt", "d"); }
            Ui ui = Ui.Run(delegate(Ui u)
            {
                MainForm form = StartWithEntry(u, strScratch);
                // A name in brackets picks the folder itself; its two files become two more
                // entries, three in all.
                u.Answer(Ui.Pick(strScratch, "[two]"));
                Toolbar(form, "tbarbtnAddFile");
                Assert.Equal(3, List(form).Items.Count);

                // Adding a.txt again asks before overwriting, and No keeps the list at three.
                u.Answer(Ui.Pick(strScratch, "a.txt"), Ui.Press(DialogResult.No));
                Toolbar(form, "tbarbtnAddFile");
                Assert.True(u.Saw(string.Format(Resources.GetString("STR_MSGBOX_SAFE_OVERWRITEFILE"), "a.txt")));

                // Past AppConst.UnregisteredMaxSafeSize (5): a folder of three on top of three,
                // then a single file on top of five.
                u.Answer(Ui.Pick(strScratch, "[three]"), Ui.Press(DialogResult.OK));
                // The list menu's Add item refuses the whole folder, so none of its files is
                // added.
                Ui.Call(form, "miAddFile_Click", form, System.EventArgs.Empty);
                Assert.Equal(3, List(form).Items.Count);
                for (int i = 0; i < 3; i++)
                {
                    u.Answer(Ui.Pick(Path.Combine(strScratch, "three"), "d" + i + ".txt"));
                    // d0 makes four entries and d1 makes five; only d2 would be the sixth, so only
                    // d2 raises the size message that needs an OK.
                    if (i == 2) { u.Answer(Ui.Press(DialogResult.OK)); }
                    Toolbar(form, "tbarbtnAddFile");
                }
            });
            // There are two size messages: one for the folder and one for d2.
            Assert.Equal(2, ui.Seen.FindAll(delegate(string s) { return s.Contains(Resources.GetString("STR_MSGBOX_UNREGISTERED_MAX_SAFE_SIZE")); }).Count);
            foreach (string name in new string[] { "a.txt", "two/b.txt", "two/c.txt" })
            {
                // Each source file differs byte for byte from its entry, so the safe holds
                // encrypted content.
                Assert.NotEqual(File.ReadAllBytes(Path.Combine(strScratch, name)), File.ReadAllBytes(InSafe(Path.GetFileName(name))));
            }
            Assert.True(File.Exists(InSafe("d1.txt")));
            Assert.False(File.Exists(InSafe("d2.txt")));
        }

        [Fact]
        public void DecryptToGivesTheOriginalBackOrAsksForASelection()
        {
            string strScratch = Env.Reset();
            string strOut = Path.Combine(strScratch, "out");
            Directory.CreateDirectory(strOut);
            Ui ui = Ui.Run(delegate(Ui u)
            {
                MainForm form = StartWithEntry(u, strScratch);

                // With nothing selected, decryption only shows the select-an-entry message, which
                // is answered here with OK.
                u.Answer(Ui.Press(DialogResult.OK));
                Toolbar(form, "tbarDecryptFileTo");

                Select(form, 0);
                // Picking the out folder with no file name decrypts the entry there under its own
                // name.
                u.Answer(Ui.Pick(strOut, null));
                Toolbar(form, "tbarDecryptFileTo");
                Assert.Equal("alpha text", File.ReadAllText(Path.Combine(strOut, "a.txt")));

                // A cancelled picker decrypts nothing; the next Add lists files again.
                File.Delete(Path.Combine(strOut, "a.txt"));
                u.Answer(Ui.Press(DialogResult.Cancel));
                Toolbar(form, "tbarDecryptFileTo");
                Assert.False(File.Exists(Path.Combine(strOut, "a.txt")));
                Env.Write(strScratch, "b.txt", "bravo text");
                u.Answer(Ui.Pick(strScratch, "b.txt"));
                Toolbar(form, "tbarbtnAddFile");
                Assert.Equal(2, List(form).Items.Count);
            });
            Assert.True(ui.Saw(Resources.GetString("STR_MSGBOX_SELECT_ENTRY")));
        }

        [Fact]
        public void DeleteRemovesTheEntryOnlyAfterYes()
        {
            string strScratch = Env.Reset();
            Ui.Run(delegate(Ui u)
            {
                MainForm form = StartWithEntry(u, strScratch);
                Select(form, 0);

                u.Answer(Ui.Press(DialogResult.No));
                Ui.Call(form, "miDelete_Click", form, System.EventArgs.Empty);
                // No leaves both the encrypted file and its list item in place.
                Assert.True(File.Exists(InSafe("a.txt")));
                Assert.Equal(1, List(form).Items.Count);

                u.Answer(Ui.Press(DialogResult.Yes));
                Ui.Call(form, "miDelete_Click", form, System.EventArgs.Empty);
                // Yes removes the file from the safe and the item from the list together.
                Assert.False(File.Exists(InSafe("a.txt")));
                Assert.Equal(0, List(form).Items.Count);
            });
        }

        [Fact]
        public void ChangePasswordReencryptsTheSafeAndOnlyTheNewPasswordLogsIn()
        {
            string strScratch = Env.Reset();
            string strOut = Path.Combine(strScratch, "out");
            Directory.CreateDirectory(strOut);
            Ui.Run(delegate(Ui u)
            {
                MainForm form = StartWithEntry(u, strScratch);
                byte[] abOldEntry = File.ReadAllBytes(InSafe("a.txt"));

                // No overwrite is asked: an entry left under the old key would be lost.
                u.Answer(Ui.Click("btnOK", "txtPassword", "second", "txtConfirm", "second"),
                         Ui.Press(DialogResult.OK));
                // The answers set the new password "second" and acknowledge the closing message;
                // the entry is then re-encrypted under the new key, so its bytes change.
                Toolbar(form, "tbarChangePassword");
                Assert.NotEqual(abOldEntry, File.ReadAllBytes(InSafe("a.txt")));
                // The job leaves no working copies in the temp folder.
                Assert.Empty(Directory.GetFiles(AppConst.TempFolderDirectoryName));

                Select(form, 0);
                u.Answer(Ui.Pick(strOut, null));
                // The re-encrypted entry still decrypts to the original text, now under the new
                // key.
                Toolbar(form, "tbarDecryptFileTo");
                Assert.Equal("alpha text", File.ReadAllText(Path.Combine(strOut, "a.txt")));

                // The old password is refused once and acknowledged, and the new one then logs in.
                u.Answer(Ui.Click("btnOK", "txtPassword", "first"), Ui.Press(DialogResult.OK),
                         Ui.Click("btnOK", "txtPassword", "second"));
                using (PasswordForm login = new PasswordForm(PasswordFormState.Login))
                {
                    Assert.Equal(DialogResult.OK, login.ShowDialog());
                }
                // GlobalPassword holds the new password with the salt appended.
                Assert.Equal("second" + AppConst.SaltValue, MainForm.GlobalPassword);
            });
        }

        [Fact]
        public void PropertiesIsDisabledForAnUnregisteredCopy()
        {
            Env.Reset();
            Ui ui = Ui.Run(delegate(Ui u)
            {
                MainForm form = Start(u);
                u.Answer(Ui.Press(DialogResult.OK));
                // For an unregistered copy the job shows only the disabled-function message.
                Toolbar(form, "tbarProporties");
            });
            Assert.True(ui.Saw(Resources.GetString("STR_MSGBOX_FUNCTION_DISABLED_DEFAULT")));
        }

        [Fact]
        public void ViewDecryptsTheEntryIntoTemp()
        {
            string strScratch = Env.Reset();
            Ui.Run(delegate(Ui u)
            {
                MainForm form = StartWithEntry(u, strScratch);
                Select(form, 0);
                // The viewer step after the decryption cannot run under Mono (see README): its
                // error is shown and the program goes on.
                u.Answer(Ui.Press(DialogResult.OK));
                Toolbar(form, "tbarRun");
                Assert.True(u.Saw(Resources.GetString("STR_MSGBOX_ERROR_TITLE")));
                string strTemp = Path.Combine(AppConst.TempFolderDirectoryName, "a.txt");
                // The decrypted copy lands in the temp folder under the entry's name; it is then
                // deleted so the temp folder is empty again.
                Assert.Equal("alpha text", File.ReadAllText(strTemp));
                File.Delete(strTemp);
            });
        }

        [Fact]
        public void CloseAsksFirstAndOffersTempFilesBackToTheSafe()
        {
            Env.Reset();
            Ui ui = Ui.Run(delegate(Ui u)
            {
                MainForm form = Start(u);
                u.Answer(Ui.Press(DialogResult.No));
                // Answering No to the closing question leaves the window open.
                Toolbar(form, "tbarClose");
                Assert.True(form.Visible);

                Env.Write(AppConst.TempFolderDirectoryName, "left.txt", "left behind");
                // The first Yes confirms closing, and the second accepts the offer to put the
                // leftover temp file back into the safe.
                u.Answer(Ui.Press(DialogResult.Yes), Ui.Press(DialogResult.Yes));
                Toolbar(form, "tbarClose");
                Assert.False(form.Visible);
            });
            Assert.False(File.Exists(Path.Combine(AppConst.TempFolderDirectoryName, "left.txt")));
            Assert.True(ui.Saw(Resources.GetString("STR_MSGBOX_SHUTDOWN_DELETE_TEMP")));
            Assert.True(File.Exists(InSafe("left.txt")));
            // The file returned from temp is stored encrypted, so its copy in the safe no longer
            // reads as the plain text.
            Assert.NotEqual("left behind", File.ReadAllText(InSafe("left.txt")));
        }

        [Fact]
        public void ALandscapeScreenGetsTheLandscapeLayout()
        {
            Env.Reset();
            Ui.Run(delegate(Ui u)
            {
                MainForm form = Start(u);
                // The expected layout holds only for a landscape primary screen, so that is
                // asserted first.
                Assert.True(Screen.PrimaryScreen.Bounds.Width > Screen.PrimaryScreen.Bounds.Height);
                form.Size = new Size(form.Width + 20, form.Height - 20);
                // The list sits at y 10 and is 140 high, so it ends at 150; the output box starts
                // 10 below that, at 160.
                Assert.Equal(new Point(0, 10), List(form).Location);
                Assert.Equal(new Size(320, 140), List(form).Size);
                Assert.Equal(new Point(0, 160), Ui.Field<TextBox>(form, "txtOutput").Location);
            });
        }
    }
}
