/*
 * Registers the program with a user name and licence code. The constructor calls
 * `AppLicense.init()` and then fills the name box from its `UserName`. Register passes both boxes
 * to `AppLicense.Register`. Success closes the dialog with OK. Close ends it with Cancel, through
 * the button's `DialogResult` and the form's `CancelButton`.
 */
using System;
using System.Windows.Forms;

namespace CompactLocker
{
    /// <summary>
    /// Registration form: user name and licence code.
    /// </summary>
    public class LicenseForm : Form
    {
        #region Windows Form Designer generated code
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label lblLicenseCode;
        private System.Windows.Forms.TextBox txtLicenseCode;
        private System.Windows.Forms.Button btnRegister;
        private System.Windows.Forms.Button btnClose;

        private void InitializeComponent()
        {
            this.lblInfo = new System.Windows.Forms.Label();
            this.lblUserName = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.lblLicenseCode = new System.Windows.Forms.Label();
            this.txtLicenseCode = new System.Windows.Forms.TextBox();
            this.btnRegister = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.Location = new System.Drawing.Point(3, 8);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(234, 40);
            // 
            // lblUserName
            // 
            this.lblUserName.Location = new System.Drawing.Point(3, 56);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(234, 18);
            this.lblUserName.Text = "User Name";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(3, 76);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(234, 21);
            this.txtUserName.TabIndex = 0;
            // 
            // lblLicenseCode
            // 
            this.lblLicenseCode.Location = new System.Drawing.Point(3, 104);
            this.lblLicenseCode.Name = "lblLicenseCode";
            this.lblLicenseCode.Size = new System.Drawing.Size(234, 18);
            this.lblLicenseCode.Text = "License Code";
            // 
            // txtLicenseCode
            // 
            this.txtLicenseCode.Location = new System.Drawing.Point(3, 124);
            this.txtLicenseCode.Name = "txtLicenseCode";
            this.txtLicenseCode.Size = new System.Drawing.Size(234, 21);
            this.txtLicenseCode.TabIndex = 1;
            // 
            // btnRegister
            // 
            this.btnRegister.Location = new System.Drawing.Point(83, 160);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new System.Drawing.Size(72, 24);
            this.btnRegister.TabIndex = 2;
            this.btnRegister.Text = "Register";
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(165, 160);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(72, 24);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Close";
            // 
            // LicenseForm
            // 
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(240, 192);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnRegister);
            this.Controls.Add(this.txtLicenseCode);
            this.Controls.Add(this.lblLicenseCode);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.lblInfo);
            this.Name = "LicenseForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// License instance variable
        /// </summary>
        private NorroLin.License AppLicense = new NorroLin.License();

        public LicenseForm()
        {
            InitializeComponent();
            this.Text = Resources.GetString("STR_MSGBOX_LICENSE");
            lblInfo.Text = Resources.GetString("STR_REG_INFO");
            // `init()` runs before `UserName` is read, so the name box shows the value the licence
            // object holds after setup.
            AppLicense.init();
            txtUserName.Text = AppLicense.UserName;
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            // A name of only spaces counts as empty, and the dialog stays open. Only this check
            // trims: `Register` receives the name box text untrimmed.
            if (txtUserName.Text.Trim() == "")
            {
                MessageBox.Show(Resources.GetString("STR_LICENSEFORM_MSGBOX_NO_USER_NAME"), Resources.GetString("STR_LICENSEFORM_MSGBOX_NO_USER_NAME_TITLE"));
                return;
            }
            if (AppLicense.Register(txtUserName.Text, txtLicenseCode.Text))
            {
                MessageBox.Show(Resources.GetString("STR_LICENSEFORM_MSGBOX_REG_SUCESS"), Resources.GetString("STR_MSGBOX_LICENSE"));
                // Setting `DialogResult` ends the modal loop, so the dialog closes after the
                // success message is dismissed.
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                // The message is formatted with the name as argument 0 and the code as argument 1.
                // No `DialogResult` is set, so the user can correct the entry and try again.
                MessageBox.Show(String.Format(Resources.GetString("STR_LICENSEFORM_MSGBOX_REG_FAILED"), txtUserName.Text, txtLicenseCode.Text),
                                Resources.GetString("STR_MSGBOX_LICENSE"));
            }
        }
    }
}
