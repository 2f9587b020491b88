/*
 * Tests `FileDialogForm`'s results and `PropertiesForm`'s write-back against a scratch folder
 * holding `a.txt` and a `sub` folder containing `b.txt`. The first test reuses one dialog instance
 * for four showings, so it also covers what carries over between showings: the current folder,
 * `FullPath` and the clearing of `ShowOnlyFolders`. The second test checks the Safe box's starting
 * text, then reads both picked folders back through `AppRegistry`.
 */
using System.IO;
using System.Windows.Forms;

using NorroLin.FileDialog;
using Xunit;

namespace CompactLocker.Tests
{
    public class FileDialogTests
    {
        [Fact]
        public void PickerReturnsAChosenFileAFolderTheCurrentFolderOrCancel()
        {
            string strScratch = Env.Reset();
            string strFile = Env.Write(strScratch, "a.txt", "a");
            string strSub = Path.Combine(strScratch, "sub");
            Env.Write(strSub, "b.txt", "b");
            Ui.Run(delegate(Ui u)
            {
                FileDialogForm dialog = new FileDialogForm();
                u.Answer(Ui.Pick(strScratch, "a.txt"));
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                // With files listed, choosing `a.txt` yields its absolute path, the value held in
                // `strFile`.
                Assert.Equal(strFile, dialog.FullPath);

                // The flag must be set again here because the hiding at the end of the previous
                // showing cleared it.
                dialog.ShowOnlyFolders = true;
                // The expected count of 2 is `".."` plus `"[sub]"`, which assumes `strScratch` has
                // a parent folder.
                u.Answer(delegate(Form f)
                {
                    // Only folders are listed: the file is not there to pick.
                    Assert.Equal(2, Ui.Find<ListView>(f, "lstEntries").Items.Count);
                    Ui.Pick(strScratch, "[sub]")(f);
                });
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                // `FullPath` comes from the `DirectoryInfo` tag, so it carries no brackets.
                Assert.Equal(strSub, dialog.FullPath);

                // With no entry named, the expected result is the folder itself: the
                // current-folder case in `btnOK_Click`.
                u.Answer(Ui.Pick(strSub, null));
                dialog.ShowDialog();
                Assert.Equal(strSub, dialog.FullPath);

                u.Answer(Ui.Click("btnCancel"));
                // Only the result is checked. `FullPath` keeps the value from the last OK.
                Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
            });
        }

        [Fact]
        public void PropertiesApplyWritesBothFoldersThatAppRegistryReadsBack()
        {
            string strScratch = Env.Reset();
            Directory.CreateDirectory(Path.Combine(strScratch, "safe2"));
            Directory.CreateDirectory(Path.Combine(strScratch, "temp2"));
            Ui.Run(delegate(Ui u)
            {
                u.Answer(Ui.Click("btnBrowseSafe"), Ui.Pick(strScratch, "[safe2]"),
                         Ui.Click("btnBrowseTemp"), Ui.Pick(strScratch, "[temp2]"),
                         Ui.Click("btnApply"));
                using (PropertiesForm form = new PropertiesForm())
                {
                    // Read before showing, when the constructor has already copied
                    // `AppRegistry.SafeFolderPath` into the box.
                    Assert.Equal(AppConst.SafeFolderDirectoryName, Ui.Find<TextBox>(form, "txtSafe").Text);
                    form.ShowDialog();
                }
            });
            // Read back through `AppRegistry` after the form is disposed, so the check covers what
            // Apply wrote to the registry, not just the text box.
            Assert.Equal(Path.Combine(strScratch, "safe2"), AppRegistry.SafeFolderPath);
            Assert.Equal(Path.Combine(strScratch, "temp2"), AppRegistry.TempFolderPath);
        }
    }
}
