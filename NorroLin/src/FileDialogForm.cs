/*
 * A small folder browser for picking a file or folder. `FillList` lists one folder into
 * `lstEntries`: a `".."` entry tagged with the parent, bracketed subfolders tagged with
 * `DirectoryInfo`, and, unless `ShowOnlyFolders` is set, files tagged with `FileInfo`. Each time
 * the form becomes visible it relists the remembered folder, falling back to
 * `Common.GetAssemblyPath` if that folder is gone. Each hiding clears `ShowOnlyFolders`.
 * Double-clicking a folder entry descends into it, and OK stores a full path in `FullPath`. One
 * instance keeps its current folder across showings, starting at the Personal folder.
 */
#region 사용네임 스페이스

using System;
using System.IO;
using System.Windows.Forms;

#endregion

namespace NorroLin.FileDialog
{
    #region 파일 선택 폼(FileDialogForm)

    /// <summary>
    /// File explorer dialog: shows the current folder's subfolders and, unless ShowOnlyFolders,
    /// its files. A double-click opens a folder, the ".." entry goes up.
    /// </summary>
    public class FileDialogForm : Form
    {
        #region Windows Form Designer generated code
        private System.Windows.Forms.Label lblPath;
        private System.Windows.Forms.ListView lstEntries;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        private void InitializeComponent()
        {
            this.lblPath = new System.Windows.Forms.Label();
            this.lstEntries = new System.Windows.Forms.ListView();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblPath
            // 
            this.lblPath.Location = new System.Drawing.Point(3, 3);
            this.lblPath.Name = "lblPath";
            this.lblPath.Size = new System.Drawing.Size(234, 20);
            // 
            // lstEntries
            // 
            this.lstEntries.Columns.Add(this.colName);
            this.lstEntries.FullRowSelect = true;
            this.lstEntries.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lstEntries.Location = new System.Drawing.Point(3, 26);
            this.lstEntries.MultiSelect = false;
            this.lstEntries.Name = "lstEntries";
            this.lstEntries.Size = new System.Drawing.Size(234, 200);
            this.lstEntries.TabIndex = 0;
            this.lstEntries.View = System.Windows.Forms.View.Details;
            this.lstEntries.DoubleClick += new System.EventHandler(this.lstEntries_DoubleClick);
            // 
            // colName
            // 
            this.colName.Width = 190;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(83, 232);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(72, 24);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(165, 232);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 24);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // FileDialogForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(240, 260);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lstEntries);
            this.Controls.Add(this.lblPath);
            this.Name = "FileDialogForm";
            this.Text = "Open";
            this.VisibleChanged += new System.EventHandler(this.FileDialogForm_VisibleChanged);
            this.ResumeLayout(false);
        }
        #endregion

        #region Setup Members
        /// <summary>
        /// Folder whose entries are listed.
        /// </summary>
        private string m_strCurrentPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        /// <summary>
        /// Empty until OK is first pressed. A cancelled showing leaves the previous value in place.
        /// </summary>
        private string m_strFullPath = "";
        private bool m_bShowOnlyFolders;

        /// <summary>
        /// The entry picked with OK: the selected file or folder, else the current folder.
        /// </summary>
        public string FullPath
        {
            get { return m_strFullPath; }
        }

        /// <summary>
        /// Lists folders only. Holds for the next showing; the dialog lists files again after it.
        /// </summary>
        public bool ShowOnlyFolders
        {
            get { return m_bShowOnlyFolders; }
            set { m_bShowOnlyFolders = value; }
        }
        #endregion

        /// <summary>
        /// 생성자
        /// </summary>
        public FileDialogForm()
        {
            InitializeComponent();
        }

        #region Methods
        /// <summary>
        /// Lists the entries of pstrPath and makes it the current folder.
        /// </summary>
        private void FillList(string pstrPath)
        {
            DirectoryInfo oDirInfo = new DirectoryInfo(pstrPath);
            // Stores the absolute path from `DirectoryInfo`, so `lblPath` and any `FullPath` built
            // from it are absolute.
            m_strCurrentPath = oDirInfo.FullName;
            lblPath.Text = m_strCurrentPath;

            // Suspends redrawing while the list is rebuilt, instead of redrawing after each added
            // item.
            lstEntries.BeginUpdate();
            lstEntries.Items.Clear();
            // A root folder has no `Parent`, so no `".."` entry is listed there.
            if (oDirInfo.Parent != null)
            {
                ListViewItem lstUp = new ListViewItem("..");
                lstUp.Tag = oDirInfo.Parent;
                lstEntries.Items.Add(lstUp);
            }
            foreach (DirectoryInfo subDir in oDirInfo.GetDirectories())
            {
                // The brackets mark folders in the list only. `btnOK_Click` reads the `Tag`, so
                // `FullPath` receives the plain name.
                ListViewItem lstItem = new ListViewItem("[" + subDir.Name + "]");
                lstItem.Tag = subDir;
                lstEntries.Items.Add(lstItem);
            }
            if (!m_bShowOnlyFolders)
            {
                foreach (FileInfo aFileInfo in oDirInfo.GetFiles())
                {
                    ListViewItem lstItem = new ListViewItem(aFileInfo.Name);
                    lstItem.Tag = aFileInfo;
                    lstEntries.Items.Add(lstItem);
                }
            }
            lstEntries.EndUpdate();
        }

        /// <summary>
        /// Each showing lists the current folder afresh; each hiding ends ShowOnlyFolders.
        /// </summary>
        private void FileDialogForm_VisibleChanged(object sender, EventArgs e)
        {
            // The end of `ShowDialog` hides the form, which raises this handler; that is when the
            // flag is cleared.
            if (!this.Visible)
            {
                m_bShowOnlyFolders = false;
                return;
            }
            // The folder may have gone since the last showing.
            if (!Directory.Exists(m_strCurrentPath))
            {
                m_strCurrentPath = Common.GetAssemblyPath();
            }
            FillList(m_strCurrentPath);
        }

        private void lstEntries_DoubleClick(object sender, EventArgs e)
        {
            // Only folders and `".."` carry a `DirectoryInfo` tag, so double-clicking a file does
            // nothing.
            if (lstEntries.SelectedItems.Count > 0 && lstEntries.SelectedItems[0].Tag is DirectoryInfo)
            {
                FillList(((DirectoryInfo)lstEntries.SelectedItems[0].Tag).FullName);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // ".." stands for the way up, not for a pick, so it counts as no selection.
            if (lstEntries.SelectedItems.Count > 0 && lstEntries.SelectedItems[0].Text != "..")
            {
                // Every other entry is tagged with a `DirectoryInfo` or a `FileInfo`, both of
                // which are `FileSystemInfo`, so one cast serves both. For example, `"[sub]"`
                // selected in `C:\x` gives `C:\x\sub`.
                m_strFullPath = ((FileSystemInfo)lstEntries.SelectedItems[0].Tag).FullName;
            }
            else
            {
                // With nothing selected, or `".."` selected, the result is the folder being
                // viewed.
                m_strFullPath = m_strCurrentPath;
            }
            this.DialogResult = DialogResult.OK;
        }
        #endregion
    }

    #endregion
}
