/*
 * Edits the Safe and Temp folder paths kept by `AppRegistry`. Both boxes are filled from the
 * registry at construction. Each Browse button opens the one shared `FileDialogForm` in
 * folder-only mode and copies the chosen path into its box. Apply writes both boxes back and
 * closes. Closing any other way writes nothing.
 */
using System;
using System.Windows.Forms;

using NorroLin.FileDialog;

namespace CompactLocker
{
    /// <summary>
    /// Sets the Safe and Temp folders in the registry.
    /// </summary>
    public class PropertiesForm : Form
    {
        #region Windows Form Designer generated code
        private System.Windows.Forms.Label lblSafe;
        private System.Windows.Forms.TextBox txtSafe;
        private System.Windows.Forms.Button btnBrowseSafe;
        private System.Windows.Forms.Label lblTemp;
        private System.Windows.Forms.TextBox txtTemp;
        private System.Windows.Forms.Button btnBrowseTemp;
        private System.Windows.Forms.Button btnApply;

        private void InitializeComponent()
        {
            this.lblSafe = new System.Windows.Forms.Label();
            this.txtSafe = new System.Windows.Forms.TextBox();
            this.btnBrowseSafe = new System.Windows.Forms.Button();
            this.lblTemp = new System.Windows.Forms.Label();
            this.txtTemp = new System.Windows.Forms.TextBox();
            this.btnBrowseTemp = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblSafe
            // 
            this.lblSafe.Location = new System.Drawing.Point(3, 8);
            this.lblSafe.Name = "lblSafe";
            this.lblSafe.Size = new System.Drawing.Size(234, 18);
            // 
            // txtSafe
            // 
            this.txtSafe.Location = new System.Drawing.Point(3, 28);
            this.txtSafe.Name = "txtSafe";
            this.txtSafe.Size = new System.Drawing.Size(162, 21);
            this.txtSafe.TabIndex = 0;
            // 
            // btnBrowseSafe
            // 
            this.btnBrowseSafe.Location = new System.Drawing.Point(171, 27);
            this.btnBrowseSafe.Name = "btnBrowseSafe";
            this.btnBrowseSafe.Size = new System.Drawing.Size(66, 23);
            this.btnBrowseSafe.TabIndex = 1;
            this.btnBrowseSafe.Click += new System.EventHandler(this.btnBrowseSafe_Click);
            // 
            // lblTemp
            // 
            this.lblTemp.Location = new System.Drawing.Point(3, 60);
            this.lblTemp.Name = "lblTemp";
            this.lblTemp.Size = new System.Drawing.Size(234, 18);
            // 
            // txtTemp
            // 
            this.txtTemp.Location = new System.Drawing.Point(3, 80);
            this.txtTemp.Name = "txtTemp";
            this.txtTemp.Size = new System.Drawing.Size(162, 21);
            this.txtTemp.TabIndex = 2;
            // 
            // btnBrowseTemp
            // 
            this.btnBrowseTemp.Location = new System.Drawing.Point(171, 79);
            this.btnBrowseTemp.Name = "btnBrowseTemp";
            this.btnBrowseTemp.Size = new System.Drawing.Size(66, 23);
            this.btnBrowseTemp.TabIndex = 3;
            this.btnBrowseTemp.Click += new System.EventHandler(this.btnBrowseTemp_Click);
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(165, 116);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(72, 24);
            this.btnApply.TabIndex = 4;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // PropertiesForm
            // 
            this.ClientSize = new System.Drawing.Size(240, 148);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnBrowseTemp);
            this.Controls.Add(this.txtTemp);
            this.Controls.Add(this.lblTemp);
            this.Controls.Add(this.btnBrowseSafe);
            this.Controls.Add(this.txtSafe);
            this.Controls.Add(this.lblSafe);
            this.Name = "PropertiesForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Properties";
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// File Dialog Form instance variable
        /// </summary>
        private FileDialogForm FileDialog = new FileDialogForm();

        public PropertiesForm()
        {
            InitializeComponent();
            this.Text = Resources.GetString("STR_MAIN_TBTN_PROPORTIES");
            lblSafe.Text = Resources.GetString("STR_PROP_LBL_SAFE");
            lblTemp.Text = Resources.GetString("STR_PROP_LBL_TEMP");
            btnBrowseSafe.Text = Resources.GetString("STR_PROP_BTN_BROWSE");
            btnBrowseTemp.Text = Resources.GetString("STR_PROP_BTN_BROWSE");
            btnApply.Text = Resources.GetString("STR_PROP_BTN_APPLY");
            // Because the boxes start from the stored values, Apply without browsing writes the
            // same values back.
            txtSafe.Text = AppRegistry.SafeFolderPath;
            txtTemp.Text = AppRegistry.TempFolderPath;
        }

        /// <summary>
        /// Lets the user pick a folder into pTextBox.
        /// </summary>
        private void BrowseFolder(TextBox pTextBox)
        {
            // The flag is set before every showing because `FileDialogForm` clears it each time it
            // is hidden.
            FileDialog.ShowOnlyFolders = true;
            // On Cancel the box keeps its current text. On OK it receives `FullPath`: the chosen
            // folder, or the folder being viewed if nothing was chosen.
            if (DialogResult.OK == FileDialog.ShowDialog())
            {
                pTextBox.Text = FileDialog.FullPath;
            }
        }

        private void btnBrowseSafe_Click(object sender, EventArgs e)
        {
            BrowseFolder(txtSafe);
        }

        private void btnBrowseTemp_Click(object sender, EventArgs e)
        {
            BrowseFolder(txtTemp);
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            // Both values are written exactly as the boxes read, whether or not either one
            // changed.
            AppRegistry.SafeFolderPath = txtSafe.Text;
            AppRegistry.TempFolderPath = txtTemp.Text;
            Close();
        }
    }
}
