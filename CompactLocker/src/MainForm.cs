using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using MobileEncryptionClassLibrary;
using NorroLin;
using NorroLin.FileDialog;


namespace CompactLocker
{
    /// <summary>
    /// Main Form
    /// </summary>
	public class MainForm : Form
	{
        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.ListView lstSafe;
		private System.Windows.Forms.ToolBar toolBar;
		private System.Windows.Forms.ToolBarButton tbarbtnAddFile;
		private System.Windows.Forms.ImageList imagelistToolbar;
		private System.Windows.Forms.ColumnHeader colFileName;
		private System.Windows.Forms.ColumnHeader colFileCreated;
		private System.Windows.Forms.ColumnHeader colFileLastAccess;
		private System.Windows.Forms.ColumnHeader colSize;
        private System.Windows.Forms.ToolBarButton tbarDecryptFileTo;
		private System.Windows.Forms.ContextMenu cmSafeList;
		private System.Windows.Forms.MenuItem miRun;
		private System.Windows.Forms.MenuItem miDecryptTo;
		private System.Windows.Forms.MenuItem miAddFile;
		private System.Windows.Forms.MenuItem miDelete;
		private System.Windows.Forms.TextBox txtOutput;
		private System.Windows.Forms.ToolBarButton tbarProporties;
        private System.Windows.Forms.ToolBarButton tbarChangePassword;
        private System.Windows.Forms.ToolBarButton tbarRun;
        private System.Windows.Forms.ToolBarButton tbarClose;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.lstSafe = new System.Windows.Forms.ListView();
            this.colFileName = new System.Windows.Forms.ColumnHeader();
            this.colFileCreated = new System.Windows.Forms.ColumnHeader();
            this.colFileLastAccess = new System.Windows.Forms.ColumnHeader();
            this.colSize = new System.Windows.Forms.ColumnHeader();
            this.cmSafeList = new System.Windows.Forms.ContextMenu();
            this.miRun = new System.Windows.Forms.MenuItem();
            this.miDecryptTo = new System.Windows.Forms.MenuItem();
            this.miAddFile = new System.Windows.Forms.MenuItem();
            this.miDelete = new System.Windows.Forms.MenuItem();
            this.toolBar = new System.Windows.Forms.ToolBar();
            this.tbarbtnAddFile = new System.Windows.Forms.ToolBarButton();
            this.tbarDecryptFileTo = new System.Windows.Forms.ToolBarButton();
            this.tbarRun = new System.Windows.Forms.ToolBarButton();
            this.tbarChangePassword = new System.Windows.Forms.ToolBarButton();
            this.tbarProporties = new System.Windows.Forms.ToolBarButton();
            this.imagelistToolbar = new System.Windows.Forms.ImageList();
            this.txtOutput = new System.Windows.Forms.TextBox();
            this.tbarClose = new System.Windows.Forms.ToolBarButton();
            this.SuspendLayout();
            // 
            // lstSafe
            // 
            this.lstSafe.Activation = System.Windows.Forms.ItemActivation.TwoClick;
            this.lstSafe.Columns.Add(this.colFileName);
            this.lstSafe.Columns.Add(this.colFileCreated);
            this.lstSafe.Columns.Add(this.colFileLastAccess);
            this.lstSafe.Columns.Add(this.colSize);
            this.lstSafe.ContextMenu = this.cmSafeList;
            this.lstSafe.FullRowSelect = true;
            this.lstSafe.Location = new System.Drawing.Point(3, 26);
            this.lstSafe.Name = "lstSafe";
            this.lstSafe.Size = new System.Drawing.Size(235, 169);
            this.lstSafe.TabIndex = 0;
            this.lstSafe.View = System.Windows.Forms.View.Details;
            // 
            // colFileName
            // 
            this.colFileName.Text = "File Name";
            this.colFileName.Width = 90;
            // 
            // colFileCreated
            // 
            this.colFileCreated.Text = "File Created";
            this.colFileCreated.Width = 80;
            // 
            // colFileLastAccess
            // 
            this.colFileLastAccess.Text = "Last Access";
            this.colFileLastAccess.Width = 80;
            // 
            // colSize
            // 
            this.colSize.Text = "Size";
            this.colSize.Width = 60;
            // 
            // cmSafeList
            // 
            this.cmSafeList.MenuItems.Add(this.miRun);
            this.cmSafeList.MenuItems.Add(this.miDecryptTo);
            this.cmSafeList.MenuItems.Add(this.miAddFile);
            this.cmSafeList.MenuItems.Add(this.miDelete);
            this.cmSafeList.Popup += new System.EventHandler(this.cmSafeList_Popup);
            // 
            // miRun
            // 
            this.miRun.Text = "View";
            this.miRun.Click += new System.EventHandler(this.miRun_Click);
            // 
            // miDecryptTo
            // 
            this.miDecryptTo.Text = "Decrypt To";
            this.miDecryptTo.Click += new System.EventHandler(this.miDecryptTo_Click);
            // 
            // miAddFile
            // 
            this.miAddFile.Text = "Add File To Safe";
            this.miAddFile.Click += new System.EventHandler(this.miAddFile_Click);
            // 
            // miDelete
            // 
            this.miDelete.Text = "Delete";
            this.miDelete.Click += new System.EventHandler(this.miDelete_Click);
            // 
            // toolBar
            // 
            this.toolBar.Buttons.Add(this.tbarbtnAddFile);
            this.toolBar.Buttons.Add(this.tbarDecryptFileTo);
            this.toolBar.Buttons.Add(this.tbarRun);
            this.toolBar.Buttons.Add(this.tbarChangePassword);
            this.toolBar.Buttons.Add(this.tbarProporties);
            this.toolBar.Buttons.Add(this.tbarClose);
            this.toolBar.ImageList = this.imagelistToolbar;
            this.toolBar.Name = "toolBar";
            this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
            // 
            // tbarbtnAddFile
            // 
            this.tbarbtnAddFile.ImageIndex = 0;
            // 
            // tbarDecryptFileTo
            // 
            this.tbarDecryptFileTo.ImageIndex = 1;
            // 
            // tbarRun
            // 
            this.tbarRun.ImageIndex = 5;
            // 
            // tbarChangePassword
            // 
            this.tbarChangePassword.ImageIndex = 3;
            // 
            // tbarProporties
            // 
            this.tbarProporties.ImageIndex = 4;
            // 
            // imagelistToolbar
            // 
            this.imagelistToolbar.ImageSize = new System.Drawing.Size(28, 18);
            this.imagelistToolbar.Images.Clear();
            this.imagelistToolbar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.imagelistToolbar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this.imagelistToolbar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
            this.imagelistToolbar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
            this.imagelistToolbar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
            this.imagelistToolbar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource5"))));
            this.imagelistToolbar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource6"))));
            // 
            // txtOutput
            // 
            this.txtOutput.Location = new System.Drawing.Point(0, 227);
            this.txtOutput.Name = "txtOutput";
            this.txtOutput.Size = new System.Drawing.Size(240, 21);
            this.txtOutput.TabIndex = 5;
            // 
            // tbarClose
            // 
            this.tbarClose.ImageIndex = 6;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Navy;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.txtOutput);
            this.Controls.Add(this.toolBar);
            this.Controls.Add(this.lstSafe);
            this.Menu = this.mainMenu1;
            this.Name = "MainForm";
            this.Text = "Form1";
            this.Deactivate += new System.EventHandler(this.MainForm_Deactivate);
            this.Closed += new System.EventHandler(this.MainForm_Closed);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.ResumeLayout(false);
        }

        #endregion
        
        #region Setup Members
        
        /// <summary>
        /// Thread lock Object
        /// </summary>
        private object thisLock=new object();
        /// <summary>
        /// File Dialog Form instance variable
        /// </summary>
        private FileDialogForm FileDialog=new FileDialogForm();
        /// <summary>
        /// file Monitor instance variable
        /// </summary>
        private FileSystemMonitor FileMonitor;
        /// <summary>
        /// File Monitor Thread
        /// </summary>
        private System.Threading.Thread FileMonitorThread;
        /// <summary>
        /// Process Monitor instance variable
        /// </summary>
        private ProcessMonitor ProcMonitor;
        /// <summary>
        /// Process Monitor Thread
        /// </summary>
        private System.Threading.Thread ProcMonitorThread;
        /// <summary>
        /// License instance variable
        /// </summary>       
        private NorroLin.License AppLicense = new NorroLin.License();
        /// <summary>
        /// Process List
        /// </summary>
        private List<ProcessMonitor> ProcessList = new List<ProcessMonitor>();
        /// <summary>
        /// File Monitor List
        /// </summary>
        private List<FileSystemMonitor> FileMonitorList = new List<FileSystemMonitor>();
        /// <summary>
        /// bMonitor is true when user tries to open file from the SafeFolder.        
        /// No new file opening is allowed
        /// </summary>
        private bool bMonitor;
        /// <summary>
        /// true if user is trying to minimize or maximize form
        /// </summary>
        private bool ModeChange = true;
        /// <summary>
        /// Safe Path
        /// </summary>
        private String AppSafePath;
        /// <summary>
        /// Temp folder path
        /// </summary>
        private String AppTempPath;
        /// <summary>
        /// Global Password
        /// </summary>
        public static string GlobalPassword
        {
            // Static, so the value is shared across all forms. It starts as
            // AppConst.TerminatePassword, which the constructor reads as not logged in.
            get{return strPassword;}
            set{strPassword=value;}
        }
        /// <summary>
        /// New password entered in the password form
        /// </summary>
        internal static string m_NewPassword="";
        /// <summary>
        /// Global Password
        /// </summary>
        private static string strPassword=AppConst.TerminatePassword;
        #endregion
        
        #region Constructor

        public MainForm()
		{
            // The order matters here. InitApp must set AppSafePath and AppTempPath before the
            // password dialog and InitSafeList, and the controls are built only after a successful
            // login.
            using (Welcome AppWelcome = new Welcome())
            {
                AppWelcome.ShowDialog();
            }

            if (!AppLicense.init())
            {
                if (!AppLicense.ValidUserName)
                {
                    MessageBox.Show(Resources.GetString("STR_LICENSEFORM_MSGBOX_NO_USER_NAME"), Resources.GetString("STR_LICENSEFORM_MSGBOX_NO_USER_NAME_TITLE"));
                }
                else
                {
                    using (LicenseForm AppLicenseForm = new LicenseForm())
                    {
                        AppLicenseForm.ShowDialog();                   
                    }                
                    GC.Collect();
                }
            }

            //initialize application environment. Create saef path and temporary folder
            if (!InitApp())
            {
                // Close disposes the unshown form but does not end the constructor, so the start
                // stops here and Program runs nothing.
                Close();
                return;
            }

            // With no stored password value the dialog runs in NewUser mode to create one;
            // otherwise it asks the user to log in.
            using (PasswordForm AppPassword = (AppRegistry.GetPasswordValue() == null)? new PasswordForm(PasswordFormState.NewUser): new PasswordForm(PasswordFormState.Login))
            {
                DialogResult dlgReturn = AppPassword.ShowDialog();
                if (DialogResult.OK != dlgReturn)
                {
                    Application.Exit();
                    return;
                }
                AppPassword.Dispose();
                // GlobalPassword keeps its starting value AppConst.TerminatePassword unless the
                // dialog stored a key, so that value here means no login took place.
                // Application.Exit does not end the constructor, so the form is left unbuilt.
                if (GlobalPassword == AppConst.TerminatePassword)
                {
                    Application.Exit();
                    return;
                }
                
                InitializeComponent();
                InitSafeList();
            }
		}
        /// <summary>
        /// Initializes application environment. Create saef path and temporary folder
        /// </summary>
        /// <returns></returns>
        private bool InitApp()
        {
            //This application will use 2 folders to store files
            //one folder to hold all encrypted files "SafeFolder"
            //another folder to hold all decrypted files "TempFolder"
            //NOTE: For registered users, SafeFolder Path and TempFolder Path are defined in application registry.
            //----------------------
            try
            {
                //Read registry to check if the application is registered or not.
                AppRegistry.init();

                if (AppLicense.isRegister)
                {
                    //Check if safe folder exists or not. If not, create one.
                    // Register user can create safe folders wherever he likes
                    if (!System.IO.Directory.Exists(AppRegistry.SafeFolderPath))
                    {
                        try
                        {
                            // A registered user's safe path comes from the registry. If it cannot
                            // be created, the default folder is used and written back to the
                            // registry.
                            System.IO.Directory.CreateDirectory(AppRegistry.SafeFolderPath);
                            AppSafePath = AppRegistry.SafeFolderPath;
                        }
                        catch (Exception)
                        {
                            System.IO.Directory.CreateDirectory(AppConst.SafeFolderDirectoryName);
                            AppRegistry.SafeFolderPath = AppConst.SafeFolderDirectoryName;   //change the safe folder path to the default path.
                            AppSafePath = AppConst.SafeFolderDirectoryName;
                            MessageBox.Show(Resources.GetString("STR_ERR_CREATE_TEMP_FOLDER"));

                        }
                    }
                    else
                        AppSafePath = AppRegistry.SafeFolderPath;

                    //Use the temp folder from the registry if it exists.
                    // Register user can create temp folders wherever he likes
                    if (System.IO.Directory.Exists(AppRegistry.TempFolderPath))
                    {
                        AppTempPath = AppRegistry.TempFolderPath;
                    }
                    else
                    {
                        // A missing registry temp folder is created, as the safe folder is above.
                        System.IO.Directory.CreateDirectory(AppRegistry.TempFolderPath);
                        AppTempPath = AppRegistry.TempFolderPath;
                    }
                }
                else
                {

                    ///Unregistered users can only create safe folders under the application directory                                       
                    AppSafePath = AppConst.SafeFolderDirectoryName;
                    // Unregistered copies always use the fixed folder names from AppConst,
                    // whatever the registry holds.
                    try
                    {
                        if (!System.IO.Directory.Exists(AppSafePath))
                        {
                            System.IO.Directory.CreateDirectory(AppSafePath);                                
                        }
                    }
                    catch (Exception ex)
                    {
                        System.IO.Directory.CreateDirectory(AppConst.SafeFolderDirectoryName);
                        AppRegistry.SafeFolderPath = AppConst.SafeFolderDirectoryName;
                        AppSafePath = AppConst.SafeFolderDirectoryName;                       
                        MessageBox.Show(ex.Message);
                    }
                    ///Unregistered users can only create temp folders under the application directory
                    AppTempPath = AppConst.TempFolderDirectoryName;
                    try
                    {
                        if (!System.IO.Directory.Exists(AppTempPath))
                            System.IO.Directory.CreateDirectory(AppTempPath);
                    }
                    catch (Exception ex)
                    {
                        System.IO.Directory.CreateDirectory(AppConst.TempFolderDirectoryName);
                        AppRegistry.TempFolderPath = AppConst.TempFolderDirectoryName;
                        AppTempPath = AppConst.TempFolderDirectoryName; 
                        MessageBox.Show(ex.Message);
                    }

                }

                return true;
            }
            catch (Exception ex)
            {

                MessageBox.Show(Resources.GetString("STR_INIT_EXCEPTION_MSGBOX1")
                                   + ex.Message
                                   + Resources.GetString("STR_INIT_EXCEPTION_MSGBOX2"),
                                   Resources.GetString("STR_INIT_EXCEPTION_MSGBOX_TITLE"),
                                   MessageBoxButtons.OK,
                                   MessageBoxIcon.Error,
                                   MessageBoxDefaultButton.Button1);
                // False tells the constructor the environment could not be prepared.
                return false;
            }
        }
        /// <summary>
        /// Initialize the safe list content
        /// </summary>
        private void InitSafeList()
        {
            ///Note: This function will also be invoked by multiple threads. Most of the invocation
            ////      is from calling thread. lock is needed to make it thread safe.
            lock(thisLock)
            {
                try
                {
                    // ListView.Clear removes the columns as well as the items, so the four headers
                    // are added back before any rows.
                    lstSafe.Clear();

                    lstSafe.Columns.Add(colFileName);
                    lstSafe.Columns.Add(colFileCreated);
                    lstSafe.Columns.Add(colFileLastAccess);
                    lstSafe.Columns.Add(colSize);
                    foreach (System.IO.FileInfo File in Common.IterateDirectoryRecursive(AppSafePath))
                    {
                        ListViewItem lstItem = new ListViewItem(File.Name);

                        lstItem.SubItems.Add(File.CreationTime.ToString());
                        lstItem.SubItems.Add(File.LastAccessTime.ToString());

                        lstItem.SubItems.Add(File.Length.ToString());
                        // The FileInfo kept in Tag is what decrypt, view and delete read back, so
                        // the list text is for display only.
                        lstItem.Tag = File;
                        lstSafe.Items.Add(lstItem);
                    }
                    // The header text is set again from resources so that it survives the rebuild.
                    colFileName.Text = Resources.GetString("STR_MAIN_COL_FILENAME");
                    colFileCreated.Text = Resources.GetString("STR_MAIN_COL_FILECREATED");
                    colFileLastAccess.Text = Resources.GetString("STR_MAIN_COL_FILELASTACCESS");
                    colSize.Text = Resources.GetString("STR_MAIN_COL_FILESIZE");
                    lstSafe.Refresh();

                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }//End of lock function
        }
        #endregion  
              
        #region Form activities
        /// <summary>
        /// Get text from resources file
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            this.Text = Resources.GetString("STR_MAIN_TITLE");
            colFileName.Text = Resources.GetString("STR_MAIN_COL_FILENAME");
            colFileCreated.Text = Resources.GetString("STR_MAIN_COL_FILECREATED");
            colFileLastAccess.Text = Resources.GetString("STR_MAIN_COL_FILELASTACCESS");
            colSize.Text = Resources.GetString("STR_MAIN_COL_FILESIZE");

            tbarbtnAddFile.ToolTipText = Resources.GetString("STR_MAIN_TBTN_ADD");
            tbarDecryptFileTo.ToolTipText = Resources.GetString("STR_MAIN_TBTN_DECRYPT");
            tbarRun.ToolTipText = Resources.GetString("STR_MAIN_TBTN_RUN");
            tbarProporties.ToolTipText = Resources.GetString("STR_MAIN_TBTN_PROPORTIES");
            tbarChangePassword.ToolTipText = Resources.GetString("STR_MAIN_TBTN_CHANGEPASSWORD");
            tbarClose.ToolTipText = Resources.GetString("STR_MAIN_TBTN_SHUTDOWN");
         
            miRun.Text = Resources.GetString("STR_MENU_LIST_RUN");
            miDecryptTo.Text = Resources.GetString("STR_MENU_LIST_DECRYPT");
            miAddFile.Text = Resources.GetString("STR_MENU_LIST_ADDFILE");
            miDelete.Text = Resources.GetString("STR_MENU_LIST_DELETE");
        }
        /// <summary>
        /// Called when a decrypted file is closed by the user.
        /// </summary>
        /// <param name="ProcMonitorObj"></param>
        /// <param name="Proc"></param>
        /// <param name="args"></param>
        /// <remarks>
        /// Uses threads and other invoke methods of form to actually perform events.
        /// </remarks>
        private void MainForm_ProcTerminate(Object ProcMonitorObj, System.Diagnostics.Process Proc, ProcessMonitor.ProcessMonitorEventArgs args)
        {
            // The monitor raises this event on its own thread. The call is re-posted to the UI
            // thread, because the list and cursor may only be touched there.
            if(this.InvokeRequired)
            {
                ProcessMonitor.ProcessTerminateEventHandler ev = new ProcessMonitor.ProcessTerminateEventHandler(MainForm_ProcTerminate);
				this.Invoke(ev, new object[]{ProcMonitorObj, Proc, args});
				return;
            }

            // bMonitor is true only while a file opened from the safe is being watched. Otherwise
            // the exit is ignored and the flag is just cleared.
            if(bMonitor)
			{
                this.Focus();
				Cursor.Current = Cursors.WaitCursor;
                
				// The decrypted copy is encrypted back into the safe before it is deleted below,
				// so edits made right before the viewer closed are kept.
				AddFileToSafe(Proc.StartInfo.FileName);

                FileMonitorThread.Abort();
                System.IO.File.Delete(Proc.StartInfo.FileName);

                InitSafeList();
				GC.Collect();
				Cursor.Current = Cursors.Default;
            }
            // Clearing the flag is what lets DecryptAndLoadProcess open another file.
            bMonitor=false;
        }
        /// <summary>
        /// Called when a decrypted file is changed by the user.
        /// </summary>       
        /// <remarks>
        /// Uses threads and other invoke methods of form to actually perform events.
        /// </remarks>
        void MainForm_FileChanged(Object Sender, System.IO.FileInfo MonitoredFile, FileSystemMonitor.FileSystemMonitorEventArgs args)
        {   
            // The file monitor raises this event on its own thread, so the call is marshalled to
            // the UI thread before any control is touched.
            if(this.InvokeRequired)
            {
                FileSystemMonitor.FileSystemChangeEventHandler FileChngEvent = new FileSystemMonitor.FileSystemChangeEventHandler(MainForm_FileChanged);                
				this.Invoke(FileChngEvent, new object[]{Sender, MonitoredFile, args});
				return;
            }

            if(bMonitor)
			{
				Cursor.Current = Cursors.WaitCursor;
                
				// The safe entry already exists at this point, so AddFileToSafe asks before
				// overwriting on every reported change. Answering No keeps the older encrypted
				// copy.
				AddFileToSafe(MonitoredFile.FullName);
				InitSafeList();
				
				Cursor.Current = Cursors.Default;
            }
        }
       /// <summary>
       /// Ensures user has selected an entry in the safe list before running an operation on it
       /// </summary>
       /// <returns></returns>
        private bool ListEntrySelected()
        {
            // This is checked before decrypt and view from the toolbar, since both read
            // SelectedIndices[0].
            if(lstSafe.SelectedIndices.Count>0)
            {
               return true;
            }
            else
            {
                MessageBox.Show(Resources.GetString("STR_MSGBOX_SELECT_ENTRY"));
                return false;
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// ToolBar method. Performs ToolBar functions.
        /// </summary>
        private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // After an add the list is rebuilt, so new entries show even when the add ended early
            // or with an error.
            if (e.Button == tbarbtnAddFile)
            {
                AddFileToSafe(); 
                InitSafeList();
            }    
            if (e.Button == tbarDecryptFileTo)
            {
                if(ListEntrySelected())
                    DecrypteFileTo();
            }
            if (e.Button == tbarRun)
            {
                if (ListEntrySelected())
                    DecryptAndLoadProcess();
            }
            if (e.Button == tbarProporties)
            {
                LoadProportiesForm();
            }
            if (e.Button == tbarChangePassword)
            {
                ChangePassword();             
            }
            if (e.Button == tbarClose)
            {
                CloseApplication();
            }
        }
        /// <summary>
        /// Ask for close confirmation.
        /// </summary>
        private void CloseApplication()
        {
            // The default button is No, so the app closes only on an explicit Yes.
            if (MessageBox.Show(Resources.GetString("STR_MSGBOX_CLOSE_CONFIRM"),
                  Resources.GetString("STR_MSGBOX_CLOSE_CONFIRM_TITLE"),
                  MessageBoxButtons.YesNo,
                  MessageBoxIcon.Asterisk,
                  MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                Close();
            }
        }
        /// <summary>
        /// Gets new password from user. 
        /// </summary>
        /// <remarks>
        /// It will proceed only if change password form returned okay. 
        /// Then it ask user for new  password again. If password are same, it decrytps all files
        /// currently in the safe to a temporary folder. Then replaces master password
        /// Finally reads all the file from temporary folder and encrypts it again to safe folder.
        /// </remarks>
        private void ChangePassword()
        {
            using (PasswordForm AppPassword = new PasswordForm(PasswordFormState.NewPassword))
            {
                DialogResult dlgReturn = AppPassword.ShowDialog();
                // An empty m_NewPassword means no new password was given, so the safe is left
                // untouched; the list is still rebuilt below.
                if (DialogResult.OK == dlgReturn && m_NewPassword != "")
                {
                    Cursor.Current = Cursors.WaitCursor;                    
                    MessageBox.Show(Resources.GetString("STR_MSGBOX_CHANGE_PASSWORD"), 
                                    Resources.GetString("STR_MSGBOX_CHANGE_PASSWORD_TITLE"));
                    // Decrypte all the files in safe folder to temp folder
                    foreach (System.IO.FileInfo File in Common.IterateDirectoryRecursive(AppSafePath))
                    {
                        // Every safe entry is decrypted with the old key before GlobalPassword is
                        // replaced just below. DecryptFileTo reads GlobalPassword, so setting the
                        // new key first would decrypt with the wrong key. Only the file name is
                        // kept, so entries with the same name in different subfolders of the safe
                        // map to one temp path.
                        DecryptFileTo(File.FullName, AppTempPath + "\\" + File.Name);
                    }
                    //replace all files with new password.
                    GlobalPassword = m_NewPassword + AppConst.SaltValue;

                    // By now GlobalPassword holds the new key, which is the entered text with
                    // AppConst.SaltValue appended. Each temp copy is encrypted back into the safe
                    // under that key, and it is deleted only after AddFileToSafe returns. The old
                    // entry is removed first: its key is gone, so no overwrite is asked.
                    foreach (System.IO.FileInfo File in Common.IterateDirectoryRecursive(AppTempPath))
                    {
                        System.IO.File.Delete(AppSafePath + "\\" + File.Name);
                        AddFileToSafe(File.FullName);
                        File.Delete();
                    }
                    Cursor.Current = Cursors.Default;
                }
            }
            GC.Collect();
            InitSafeList();
        }
        ///<summary>
        ///Decrypte a file in the safe list to a temporay folder
        /// </summary>
        private void DecrypteFileTo()
		{
			FileDialog.ShowOnlyFolders = true;
            if (DialogResult.OK != FileDialog.ShowDialog())
                return;
            // Only the first selected entry is used. The output is the chosen folder plus the
            // entry's file name.
            ListViewItem lstItem = lstSafe.Items[lstSafe.SelectedIndices[0]];

            if (lstItem != null)
            {
                System.IO.FileInfo File = (System.IO.FileInfo)lstItem.Tag;
                DecryptFileTo(File.FullName, FileDialog.FullPath+"\\"+File.Name);
            }
		}

        #region Add  file functions
        /// <summary>
        /// Returns true of the maximum allowable safe size is reached of the current user.
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        private bool ReachedMaximumSafeSize(string strPath)
        {
            //if adding this file will not go over the limit, then return false;
            bool bReached = true;
            System.IO.DirectoryInfo dirInfo=new System.IO.DirectoryInfo(AppSafePath);
            // GetFiles counts only files directly in the safe folder, while a folder being added
            // is counted recursively. For example, if the limit were 5 and the safe held 4 files,
            // adding one file gives 5 and is allowed. A folder holding 2 files gives 6 and is
            // refused.
            int nSafeContent=dirInfo.GetFiles().Length;
            if(System.IO.Directory.Exists(strPath))
            {
                if (Common.IterateDirectoryRecursive(strPath).Count + nSafeContent <= AppConst.UnregisteredMaxSafeSize)
                {
                    bReached = false;
                }
            }
            else
            {
                // The file being checked is not in the safe yet, so it is counted here. Adding a
                // file that would overwrite an existing entry is still counted as one more.
                nSafeContent++;//Plus one here since this function is called before adding the file 
                if (nSafeContent <= AppConst.UnregisteredMaxSafeSize)
                {
                    bReached = false;
                }
            }

            dirInfo = null;            
            return bReached;
        }
        /// <summary>
        /// This function displays "file explorer" dialog form and let user specify the file to be included into the safe.
        /// </summary>
		private void AddFileToSafe()
		{
            if(DialogResult.OK==FileDialog.ShowDialog())
            {
                this.Refresh();
                string strFullPath=FileDialog.FullPath;
                if (!AppLicense.isRegister)
                {
                    // The size limit applies only to unregistered copies. Registered users may add
                    // without a count check.
                    if (ReachedMaximumSafeSize(strFullPath))
                    {
                        MessageBox.Show(Resources.GetString("STR_MSGBOX_UNREGISTERED_MAX_SAFE_SIZE"), Resources.GetString("STR_MSGBOX_LICENSE"));
                        return;
                    }
                }
            
				Cursor.Current = Cursors.WaitCursor;
                
                try
                {
                    if (System.IO.Directory.Exists(strFullPath))
                    {
                        // The list is rebuilt after every 10 files, so a large folder shows
                        // progress without a full reload for each file.
                        int intRefreshCount = 0;
                        foreach (System.IO.FileInfo File in Common.IterateDirectoryRecursive(strFullPath))
                        {
                            intRefreshCount++;
                            txtOutput.Text = Resources.GetString("STR_DECRYPTING") + " " + File.Name + 
                                             Resources.GetString("STR_TO_THE_SAFE");
                            AddFileToSafe(File.FullName);
                            if (intRefreshCount == 10)
                            {
                                InitSafeList();
                                intRefreshCount = 0;
                            }
                        }
                    }
                    else
                    {
                        if (System.IO.File.Exists(strFullPath))
                        {
                            AddFileToSafe(strFullPath);
                        }
                        else
                        {
                            // Neither a folder nor a file exists at the chosen path. The message
                            // reaches the user through the general catch below.
                            throw new Exception(Resources.GetString("STR_ERR_FILENOTFOUND"));
                        }
                    }
                }
                catch (System.IO.IOException)
                {
                    MessageBox.Show(Resources.GetString("STR_ERR_IO"));
                    InitSafeList();                                    
                    Cursor.Current = Cursors.Default;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    InitSafeList();                    
                    Cursor.Current = Cursors.Default;
                }
            }
            Cursor.Current = Cursors.Default;
              
		}
		/// <summary>
        /// This function encrypts the file in file specified by user and moves encrypted file to "Safe" folder.
		/// </summary>
        private void AddFileToSafe(string strInputFullPath)
        {// encrypt the file to a copy of itself
            // This shares thisLock with InitSafeList. Monitor locks are re-entrant, so the same
            // thread can hold both.
            lock (thisLock)
            {
                if (System.IO.File.Exists(AppSafePath + "\\" + System.IO.Path.GetFileName(strInputFullPath)))
                {
                    // The default button is No, so a stray Enter keeps the existing encrypted
                    // entry.
                    if (MessageBox.Show(String.Format(Resources.GetString("STR_MSGBOX_SAFE_OVERWRITEFILE"), System.IO.Path.GetFileName(strInputFullPath)),
                                    Resources.GetString("STR_MSGBOX_DELETE_TITLE1"),
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question,
                                    MessageBoxDefaultButton.Button2) == DialogResult.No)
                        return;
                }

                try
                {
                    // The target is the safe root plus the bare file name, so subfolders of an
                    // added folder are flattened into one level. Only IOException is handled here;
                    // any other failure goes to the caller.
                    Encryption.EncryptFileRijndael(strInputFullPath, AppSafePath + "\\" + System.IO.Path.GetFileName(strInputFullPath), GlobalPassword);
                }
                catch (System.IO.IOException ex)
                {
                    MessageBox.Show(ex.Message, Resources.GetString("STR_MSGBOX_IO_EXCEPTION_TITLE"));
                }
            }//End of lock block
        }
        #endregion
        
        #region Process file from List
        /// <summary>
        /// This function decrypts the file in file specified in the list and loads process to view the file
        /// </summary>
        /// <returns>Returns true of the process is loaded succedsfully</returns>
        private bool DecryptAndLoadProcess()
        {           
            ListViewItem lstItem=lstSafe.Items[lstSafe.SelectedIndices[0]];

            if (lstItem != null)
            {
                System.IO.FileInfo file=(System.IO.FileInfo) lstItem.Tag;
                // bMonitor is set only after the viewer has been started and both monitors
                // launched. A refused or failed open leaves it false.
                if (DecryptAndLoadProcess(file.FullName,AppTempPath + "\\" + file.Name))
                {
                    bMonitor=true; 
                    InitSafeList();
                    lstItem = null;
                    file=null;
                    return true;
                }
                else
                {
                    lstItem=null; 
                    file=null;
                    return false;
                }
            }
            else
            {
                
                return false;
            }
        }
		private bool DecryptAndLoadProcess(string pstrPathinput,string pstrOutput)
		{

			try
			{
				Cursor.Current = Cursors.WaitCursor;
                // Only one decrypted file may be open at a time. bMonitor stays set until
                // MainForm_ProcTerminate sees that viewer exit.
                if (bMonitor == true)
                {
                    MessageBox.Show(Resources.GetString("STR_MSGBOX_RUN_ONE_FILE"), Resources.GetString("STR_MSGBOX_RUN_ONE_FILE_TITLE"));
                    Cursor.Current = Cursors.Default;
                    return false;
                }
                // The temporary file exist in the temp folder then delete it.
                if (System.IO.File.Exists(pstrOutput))
                {
                    if (MessageBox.Show(Resources.GetString("STR_MSGBOX_DELETEFILE1") + " " + pstrOutput + " " + 
                                        Resources.GetString("STR_MSGBOX_DELETEFILE2"),
                                        Resources.GetString("STR_MSGBOX_DELETEFILE_TITLE"), 
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Warning, 
                                        MessageBoxDefaultButton.Button2)
                                        == DialogResult.Yes)
                    {
                        System.IO.File.Delete(pstrOutput);
                    }
                    else
                    {
                        Cursor.Current = Cursors.Default;
                        return false;
                    }
                }

                try
                {
                    Encryption.DecryptFileRijndael(pstrPathinput, pstrOutput, GlobalPassword);//decrypte the file from safe
                    Cursor.Current = Cursors.Default;
                }
                catch (Exception ex1)
                {
                    MessageBox.Show(ex1.Message);
                    Cursor.Current = Cursors.Default;
                    return false;
                }

				System.Diagnostics.Process Proc = new System.Diagnostics.Process();
				Proc.StartInfo.FileName = pstrOutput;
				// The shell opens the decrypted data file with whatever program is associated with
				// its type. The process monitor then watches that process.
				Proc.StartInfo.UseShellExecute = true;
				Proc.Start();			
 
				//Create Process Monitor thread
				ProcMonitor = new ProcessMonitor(Proc);
				ProcMonitor.TerminateEvent += new ProcessMonitor.ProcessTerminateEventHandler(MainForm_ProcTerminate);

				ProcMonitorThread = new System.Threading.Thread(new System.Threading.ThreadStart(ProcMonitor.MonitorProcess));
				ProcMonitorThread.Priority = System.Threading.ThreadPriority.BelowNormal;
				ProcMonitorThread.Name = "ProcessMonitorThread";
				// As background threads, the monitors do not keep the application alive after the
				// main form closes.
				ProcMonitorThread.IsBackground=true;
				ProcMonitorThread.Start();
                ProcessList.Add(ProcMonitor);
                LaunchFileSystemMonitor(pstrOutput);
                return true;
			}
			catch(System.IO.IOException ex)
			{
				MessageBox.Show(ex.Message,Resources.GetString("STR_MSGBOX_ERROR_TITLE"));
				Cursor.Current = Cursors.Default;
				return false;
			}
			catch(System.ComponentModel.Win32Exception ex)
			{
				// No program opens the decrypted copy's type. It stays in the temp folder, which
				// is offered back to the safe on close.
				MessageBox.Show(ex.Message,Resources.GetString("STR_MSGBOX_ERROR_TITLE"));
				Cursor.Current = Cursors.Default;
				return false;
			}
		}
        /// <summary>
        /// This function creates a FileSystemMonitor instance, launches a thread for it
        /// and adds file to be monitored.
        /// </summary>
        /// <param name="strFullPath"></param>
        private void LaunchFileSystemMonitor(string strFullPath)
        {
            FileMonitor = new FileSystemMonitor(strFullPath);
            FileMonitor.ChangeEvent += new FileSystemMonitor.FileSystemChangeEventHandler(MainForm_FileChanged);
            
            // FileMonitorThread always points to the latest launch, and MainForm_ProcTerminate
            // aborts that one. Earlier monitors stay reachable only through FileMonitorList.
            FileMonitorThread = new System.Threading.Thread(new System.Threading.ThreadStart(FileMonitor.MonitorFiles));
            FileMonitorThread.Priority = System.Threading.ThreadPriority.BelowNormal;
            FileMonitorThread.Name = "FileMonitorThread";
            FileMonitorThread.IsBackground = true;
            FileMonitorThread.Start();
            FileMonitorList.Add(FileMonitor);
        }
        #endregion
        #region Tool Bar, Menu Item, Context Menu button click.
		private void button1_Click_1(object sender, System.EventArgs e)
		{            
            LoadProportiesForm();			
		}
        /// <summary>
        /// Load ProportiesForm
        /// </summary>
        private void LoadProportiesForm()
        {
            // Changing folders is limited to registered copies.
            if (!AppLicense.isRegister)
            {
                MessageBox.Show(Resources.GetString("STR_MSGBOX_FUNCTION_DISABLED_DEFAULT"), Resources.GetString("STR_MSGBOX_FUNCTIO_DISABLED_TITLE"));
                return;
            }
            using (PropertiesForm frmProp = new PropertiesForm())
            {
                frmProp.ShowDialog();
            }
            // The properties dialog may change both folders in the registry. The paths are reread
            // and the list rebuilt so later operations use the new locations.
            AppSafePath = AppRegistry.SafeFolderPath;
            AppTempPath = AppRegistry.TempFolderPath;
            InitSafeList();
            GC.Collect();
        }

        private void miRun_Click(object sender, System.EventArgs e)
		{
			DecryptAndLoadProcess();
		}

		private void miDecryptTo_Click(object sender, System.EventArgs e)
		{
            FileDialog.ShowOnlyFolders = true;
            if (DialogResult.OK != FileDialog.ShowDialog())
                return;
			// Only the first selected entry is decrypted, into the chosen folder under its own
			// file name.
			ListViewItem lstItem = lstSafe.Items[lstSafe.SelectedIndices[0]];
			if (lstItem != null)
			{
                System.IO.FileInfo File = (System.IO.FileInfo)lstItem.Tag;
                DecryptFileTo(File.FullName, FileDialog.FullPath+"\\"+File.Name);
            }
		}
        /// <summary>
        /// This function decrypts "InputFile" and save it to a location specified in "OutputFile"
        /// </summary>
        private void DecryptFileTo(string InputFile, string OutputFile)
		{
            // The same GlobalPassword key that AddFileToSafe used is required. The method does no
            // error handling of its own.
            Encryption.DecryptFileRijndael(InputFile, OutputFile, GlobalPassword);//decrypte the file from safe
		}
        /// <summary>
        /// Performs Safe List Item editing functions when context menu is about to be shown.
        /// </summary>
        private void cmSafeList_Popup(object sender, System.EventArgs e)
		{
            try
            {
                // Adding is offered only when nothing is selected; decrypt and view need a
                // selection.
                if (lstSafe.SelectedIndices.Count == 0)
                {
                    miAddFile.Enabled = true;
                    miDecryptTo.Enabled = false;
                    miRun.Enabled = false;
                }
                else
                {
                    miAddFile.Enabled = false;
                    miDecryptTo.Enabled = true;
                    miRun.Enabled = true;
                }
            }
            catch(Exception ex)
            {

            }
		}

		private void miDelete_Click(object sender, System.EventArgs e)
		{
			DeleteFromSafe();
		}
		private bool DeleteFromSafe()
		{
			try
			{
				// With no selection, nothing is asked and false is returned.
				if (lstSafe.SelectedIndices.Count == 0)
				{
					return false;
				}
				if (MessageBox.Show(Resources.GetString("STR_MSGBOX_DELETE_MSG"),
          Resources.GetString("STR_MSGBOX_DELETE_TITLE"),
          MessageBoxButtons.YesNo,
          MessageBoxIcon.Question,
          MessageBoxDefaultButton.Button2) == DialogResult.Yes)
				{
					// Only the encrypted file in the safe is removed. Any decrypted copy in the
					// temp folder is left alone.
					ListViewItem lstItem = lstSafe.Items[lstSafe.SelectedIndices[0]];
					System.IO.FileInfo File = (System.IO.FileInfo)lstItem.Tag;
					File.Delete();
					InitSafeList();
					return true;
				}
                return false;
			}
			catch(Exception exp)
			{
				MessageBox.Show(exp.Message);
				return false;
			}
		}

		private void miAddFile_Click(object sender, System.EventArgs e)
		{
			AddFileToSafe();
			InitSafeList();
		}
        private void MainForm_Deactivate(object sender, System.EventArgs e)
		{

		}
        /// <summary>
        /// If user tries to close by clicking on X button e.g. not using a menu/toolbar oon the application, This function is called.
        /// </summary>
        private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (Common.IterateDirectoryRecursive(AppTempPath).Count > 0)
            {
                if (DialogResult.Yes == MessageBox.Show(Resources.GetString("STR_MSGBOX_SHUTDOWN_DELETE_TEMP"), 
                                                        Resources.GetString("STR_MSGBOX_SHUTDOWN_DELETE_TEMP_TITLE"), 
                                                        MessageBoxButtons.YesNo,
                                                        MessageBoxIcon.Question,
                                                         MessageBoxDefaultButton.Button1))
                {
                    foreach (System.IO.FileInfo File in Common.IterateDirectoryRecursive(AppTempPath))
                    {
                        AddFileToSafe(File.FullName);
                        File.Delete();
                    }
                }
            }
        }
        /// <summary>
        /// When the form is closed, the user may add all temp files back to safe.
        /// </summary>
        private void MainForm_Closed(object sender, System.EventArgs e)
        {
            // Files still in the temp folder are plain copies. Answering Yes encrypts each one
            // back into the safe under its file name and deletes the plain copy.
            if (Common.IterateDirectoryRecursive(AppTempPath).Count > 0)
            {
                if (DialogResult.Yes == MessageBox.Show(Resources.GetString("STR_MSGBOX_SHUTDOWN_DELETE_TEMP"), 
                                                        Resources.GetString("STR_MSGBOX_SHUTDOWN_DELETE_TEMP_TITLE"), 
                                                        MessageBoxButtons.YesNo,
                                                        MessageBoxIcon.Question,
                                                        MessageBoxDefaultButton.Button1))
                {
                    foreach (System.IO.FileInfo File in Common.IterateDirectoryRecursive(AppTempPath))
                    {
                        AddFileToSafe(File.FullName);
                        File.Delete();
                    }
                }
            }

        }
        /// <summary>
        /// Switching between different modes cause this event to be called.
        /// </summary>
        private void MainForm_Resize(object sender, System.EventArgs e)
        {
            if (ModeChange)
            {
                Rectangle rec = Screen.PrimaryScreen.Bounds;
                // The orientation is taken from the screen bounds, not from the form size: wider
                // than tall means landscape.
                if (rec.Width > Screen.PrimaryScreen.Bounds.Height)
                {
                    Landscape();
                }
                else
                {
                    Portrait();
                }
            }
            else
            {
                ModeChange = true;
            }
        }
        private void Portrait()
        {
            // These values match the designer layout, so switching back restores the starting
            // positions.
            lstSafe.Location = new Point(3,26);
            lstSafe.Size = new Size(235, 169);

            colFileName.Width = 90;
            colFileCreated.Width = 80;
            colFileLastAccess.Width = 80;
            colSize.Width = 60;
            txtOutput.Location = new Point(0, 227);
            txtOutput.Size = new Size(240, 21);
        }
        private void Landscape()
        {
            // Landscape gives the list a 320-pixel width and raises the output box to fit the
            // shorter screen. Column widths stay the same as in Portrait.
            lstSafe.Location = new Point(0,10);
            lstSafe.Size = new Size(320, 140);

            colFileName.Width = 90;
            colFileCreated.Width = 80;
            colFileLastAccess.Width = 80;
            colSize.Width = 60;
            txtOutput.Location = new Point(0, 160);
            txtOutput.Size = new Size(320, 21);
        }
        #endregion
        #endregion
	}
}
