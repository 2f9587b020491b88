using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CompactLocker.Tests
{
    /// <summary>
    /// Runs a UI test body on a thread of its own (a fresh message queue, so that one test's
    /// Application.Exit cannot end the next) and answers the forms it opens, in order, from a
    /// timer on that thread. Every form handled is described in Seen.
    /// </summary>
    sealed class Ui
    {
        public readonly List<string> Seen = new List<string>();
        public readonly List<Form> Ignored = new List<Form>();
        private readonly Queue<Action<Form>> m_Steps = new Queue<Action<Form>>();
        private Form m_LastHandled;
        private int m_nUnexpected;

        public void Answer(params Action<Form>[] steps)
        {
            foreach (Action<Form> step in steps)
            {
                m_Steps.Enqueue(step);
            }
        }

        public static Ui Run(Action<Ui> body)
        {
            Ui ui = new Ui();
            Exception error = null;
            Thread thread = new Thread(delegate()
            {
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = 50;
                timer.Tick += delegate { ui.Tick(); };
                timer.Start();
                try { body(ui); }
                catch (Exception ex) { error = ex; }
                timer.Stop();
                foreach (Form f in new List<Form>(OpenForms())) { f.Dispose(); }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            if (!thread.Join(90000))
            {
                thread.Abort();
                Assert.True(false, "UI test timed out; dialogs seen: " + string.Join(" / ", ui.Seen.ToArray()));
            }
            if (error != null)
            {
                throw new Exception("UI test failed; dialogs seen: " + string.Join(" / ", ui.Seen.ToArray()), error);
            }
            Assert.True(ui.m_nUnexpected == 0, "unexpected dialogs or failed steps: " + string.Join(" / ", ui.Seen.ToArray()));
            Assert.Empty(ui.m_Steps);
            return ui;
        }

        private static List<Form> OpenForms()
        {
            List<Form> forms = new List<Form>();
            foreach (Form f in Application.OpenForms) { forms.Add(f); }
            return forms;
        }

        private void Tick()
        {
            Form top = null;
            foreach (Form f in OpenForms())
            {
                if (f.Visible && !(f is Welcome) && !Ignored.Contains(f)) { top = f; }
            }
            if (top == null || top == m_LastHandled) { return; }
            m_LastHandled = top;
            // A form shown again after it was hidden (a dialog kept for reuse) is a new showing.
            top.VisibleChanged -= Hidden;
            top.VisibleChanged += Hidden;
            Seen.Add(Describe(top));
            Action<Form> step;
            if (m_Steps.Count == 0)
            {
                m_nUnexpected++;
                step = delegate(Form f) { f.DialogResult = DialogResult.Cancel; f.Close(); };
            }
            else
            {
                step = m_Steps.Dequeue();
            }
            // Run from the message loop, not inside the tick, so that the dialogs a step opens
            // are answered too. A failing step closes its form and fails the test.
            top.BeginInvoke(new Action<Form>(delegate(Form f)
            {
                try { step(f); }
                catch (Exception ex)
                {
                    m_nUnexpected++;
                    Seen.Add("STEP FAILED: " + ex);
                    f.DialogResult = DialogResult.Cancel;
                    f.Close();
                }
            }), top);
        }

        private void Hidden(object sender, EventArgs e)
        {
            if (sender == m_LastHandled && !m_LastHandled.Visible) { m_LastHandled = null; }
        }

        /// <summary>
        /// The form's caption and the strings it holds (a message box keeps its text in a field).
        /// </summary>
        private static string Describe(Form f)
        {
            List<string> texts = new List<string>();
            texts.Add(f.Text);
            foreach (FieldInfo field in f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                if (field.FieldType == typeof(string)) { texts.Add((string)field.GetValue(f)); }
            }
            return f.GetType().Name + ": " + string.Join(" | ", texts.ToArray());
        }

        public bool Saw(string text)
        {
            return Seen.Exists(delegate(string s) { return s.Contains(text); });
        }

        #region Answers
        public static Action<Form> Press(DialogResult result)
        {
            return delegate(Form f) { f.DialogResult = result; };
        }

        public static Action<Form> Click(string button, params string[] namesAndTexts)
        {
            return delegate(Form f)
            {
                for (int i = 0; i + 1 < namesAndTexts.Length; i += 2)
                {
                    Find<Control>(f, namesAndTexts[i]).Text = namesAndTexts[i + 1];
                }
                Find<Button>(f, button).PerformClick();
            };
        }

        /// <summary>
        /// Walks a FileDialogForm to pstrFolder by its double-click, selects pstrEntry
        /// (or nothing, for null) and presses OK.
        /// </summary>
        public static Action<Form> Pick(string pstrFolder, string pstrEntry)
        {
            return delegate(Form f)
            {
                ListView list = Find<ListView>(f, "lstEntries");
                string target = new DirectoryInfo(pstrFolder).FullName;
                for (int guard = 0; guard < 64; guard++)
                {
                    string current = Find<Label>(f, "lblPath").Text;
                    if (current == target) { break; }
                    string next = target.StartsWith(current.TrimEnd('/') + "/")
                        ? "[" + target.Substring(current.TrimEnd('/').Length + 1).Split('/')[0] + "]" : "..";
                    Select(list, next);
                    Call(f, "lstEntries_DoubleClick", list, EventArgs.Empty);
                }
                if (pstrEntry != null) { Select(list, pstrEntry); }
                Find<Button>(f, "btnOK").PerformClick();
            };
        }

        private static void Select(ListView list, string text)
        {
            foreach (ListViewItem item in list.Items)
            {
                item.Selected = item.Text == text;
            }
            Assert.True(list.SelectedItems.Count == 1, "no entry " + text);
        }
        #endregion

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        public static object Call(object target, string method, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }
    }

    /// <summary>
    /// A clean start: no stored password or licence, empty Safe and Temp folders, nobody logged
    /// in, and a scratch folder for the test's own files.
    /// </summary>
    static class Env
    {
        public static string Reset()
        {
            // The registry under Mono is a file store in $HOME; the README's test command points
            // HOME at a new temp folder, so nothing here touches a real user's settings.
            Assert.StartsWith(Path.GetTempPath(), Environment.GetEnvironmentVariable("HOME") + "/");
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\NorroLin", false);
            AppRegistry.init();
            foreach (string strFolder in new string[] { AppConst.SafeFolderDirectoryName, AppConst.TempFolderDirectoryName })
            {
                if (Directory.Exists(strFolder)) { Directory.Delete(strFolder, true); }
            }
            MainForm.GlobalPassword = AppConst.TerminatePassword;
            MainForm.m_NewPassword = "";
            string strScratch = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "cl-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strScratch);
            return strScratch;
        }

        public static string Write(string pstrFolder, string pstrName, string pstrText)
        {
            Directory.CreateDirectory(pstrFolder);
            string strPath = Path.Combine(pstrFolder, pstrName);
            File.WriteAllText(strPath, pstrText);
            return strPath;
        }
    }
}
