/*
 * Creates, checks or changes the master password, according to the `PasswordFormState` given to
 * the constructor. The typed password plus `AppConst.SaltValue` is the key; its MD5 hash is what
 * `AppRegistry` stores. Login compares hashes and puts the key in `MainForm.GlobalPassword`,
 * cancelling after three wrong tries. A first password or a new password must be typed twice, and
 * its hash is written to the registry. After that, a first password becomes `GlobalPassword` at
 * once, while a new one is passed unsalted in `MainForm.m_NewPassword`.
 */
using System;
using System.Windows.Forms;

using MobileEncryptionClassLibrary;

namespace CompactLocker
{
    /// <summary>
    /// Creates, checks or changes the master password, as its PasswordFormState says.
    /// </summary>
    public class PasswordForm : Form
    {
        #region Windows Form Designer generated code
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblConfirm;
        private System.Windows.Forms.TextBox txtConfirm;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        private void InitializeComponent()
        {
            this.lblInfo = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblConfirm = new System.Windows.Forms.Label();
            this.txtConfirm = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.Location = new System.Drawing.Point(3, 8);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(234, 70);
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(3, 88);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(234, 18);
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(3, 108);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(234, 21);
            this.txtPassword.TabIndex = 0;
            // 
            // lblConfirm
            // 
            this.lblConfirm.Location = new System.Drawing.Point(3, 136);
            this.lblConfirm.Name = "lblConfirm";
            this.lblConfirm.Size = new System.Drawing.Size(234, 18);
            // 
            // txtConfirm
            // 
            this.txtConfirm.Location = new System.Drawing.Point(3, 156);
            this.txtConfirm.Name = "txtConfirm";
            this.txtConfirm.PasswordChar = '*';
            this.txtConfirm.Size = new System.Drawing.Size(234, 21);
            this.txtConfirm.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(43, 192);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(112, 24);
            this.btnOK.TabIndex = 2;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(165, 192);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 24);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // PasswordForm
            // 
            this.AcceptButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(240, 224);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtConfirm);
            this.Controls.Add(this.lblConfirm);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.lblInfo);
            this.Name = "PasswordForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
        #endregion

        #region Setup Members
        /// <summary>
        /// Wrong passwords allowed before the login ends.
        /// </summary>
        private const int MaxLoginAttempts = 3;
        /// <summary>
        /// Read by the constructor to set texts and visibility, and by both buttons to choose their
        /// path.
        /// </summary>
        private PasswordFormState m_State;
        /// <summary>
        /// Counts wrong logins for this form instance. It starts at 0 and is never reset.
        /// </summary>
        private int m_nLoginAttempts;
        #endregion

        public PasswordForm(PasswordFormState pState)
        {
            InitializeComponent();
            m_State = pState;
            this.Text = Resources.GetString("STR_PASSFORM_TITLE");
            lblPassword.Text = Resources.GetString("STR_PASSFORM_LBL1");
            lblConfirm.Text = Resources.GetString("STR_PASSFORM_LBL2");
            btnCancel.Text = Resources.GetString("STR_PASSFORM_BTN_CANCEL");
            btnOK.Text = Resources.GetString("STR_PASSFORM_BTN_SAVE_LOGIN");
            // Any state other than `NewUser` and `Login` is treated as a password change. It keeps
            // the confirm box and relabels OK as save only.
            if (m_State == PasswordFormState.NewUser)
            {
                lblInfo.Text = Resources.GetString("STR_PASSFORM_LBLINFO_NOPASSWORD");
            }
            else if (m_State == PasswordFormState.Login)
            {
                lblInfo.Text = Resources.GetString("STR_PASSFORM_LBLINFO_LOGIN");
                // Login needs no confirmation; `btnOK_Click` never reads the confirm box in this
                // state.
                lblConfirm.Visible = false;
                txtConfirm.Visible = false;
            }
            else
            {
                lblInfo.Text = Resources.GetString("STR_PASSFORM_LBLINFO_NEWPASSWORD");
                btnOK.Text = Resources.GetString("STR_PASSFORM_BTN_SAVE");
            }
        }

        #region Methods
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The stored hash and the key both carry AppConst.SaltValue, as MainForm.ChangePassword
            // builds the key.
            string strKey = txtPassword.Text + AppConst.SaltValue;
            if (m_State == PasswordFormState.Login)
            {
                if (Hash.CompareMD5(Hash.HashStringMD5(strKey), AppRegistry.GetPasswordValue()))
                {
                    // The salted string itself, not its hash, becomes the global key.
                    MainForm.GlobalPassword = strKey;
                    this.DialogResult = DialogResult.OK;
                }
                else if (++m_nLoginAttempts >= MaxLoginAttempts)
                {
                    // The counter is pre-incremented: wrong entries 1 and 2 show the retry
                    // message, and entry 3 reaches `MaxLoginAttempts` (3) and ends the dialog.
                    MessageBox.Show(Resources.GetString("STR_PASSFORM_MSGBOX_LOGATTEMPTS_EXCEED"), Resources.GetString("STR_PASSFORM_MSGBOX_LOGATTEMPTS_EXCEED_TITLE"));
                    this.DialogResult = DialogResult.Cancel;
                }
                else
                {
                    MessageBox.Show(Resources.GetString("STR_PASSFORM_MSGBOX_WRONGPASS"), Resources.GetString("STR_PASSFORM_MSGBOX_WRONGPASS_TITLE"));
                }
                // A login never reaches the confirm checks and never writes the registry.
                return;
            }

            // The confirm box must be non-empty and equal to the password box, so an empty
            // password can never be saved.
            if (txtConfirm.Text == "")
            {
                MessageBox.Show(Resources.GetString("STR_PASSFORM_MSGBOX_PASSWORDCONFIRM"), Resources.GetString("STR_PASSFORM_MSGBOX_PASSWORDCONFIRM_TITLE"));
                return;
            }
            if (txtConfirm.Text != txtPassword.Text)
            {
                MessageBox.Show(Resources.GetString("STR_PASSFORM_MSGBOX_IDENTICALPASSWORD"), Resources.GetString("STR_PASSFORM_MSGBOX_IDENTICALPASSWORD_TITLE"));
                return;
            }
            // The hash is stored here, before the caller sees the OK result.
            AppRegistry.SetPasswordValue(Hash.HashStringMD5(strKey));
            // A new password is handed to MainForm.ChangePassword, which re-encrypts the safe
            // with it; a first password is the key at once.
            if (m_State == PasswordFormState.NewPassword)
            {
                // Unlike `GlobalPassword`, this field receives the bare password, without
                // `AppConst.SaltValue`.
                MainForm.m_NewPassword = txtPassword.Text;
            }
            else
            {
                MainForm.GlobalPassword = strKey;
            }
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel always returns Cancel. Only the first-run and login states show a warning
            // first; a password change cancels silently.
            if (m_State == PasswordFormState.NewUser)
            {
                MessageBox.Show(Resources.GetString("STR_PASSFORM_MSGBOX_QUITFIRSTLOGIN"), Resources.GetString("STR_PASSFORM_MSGBOX_QUITFIRSTLOGIN_TITLE"));
            }
            else if (m_State == PasswordFormState.Login)
            {
                MessageBox.Show(Resources.GetString("STR_PASSFORM_LOGINCANCEL"), Resources.GetString("STR_PASSFORM_LOGINCANCEL1"));
            }
            this.DialogResult = DialogResult.Cancel;
        }
        #endregion
    }
}
