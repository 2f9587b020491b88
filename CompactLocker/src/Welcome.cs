/*
 * A borderless navy splash screen showing a localized greeting, which closes itself. The designer
 * enables a 1500 ms timer; its first tick stops the timer and closes the form.
 */
using System;
using System.Windows.Forms;

namespace CompactLocker
{
    /// <summary>
    /// Splash shown at start; it closes itself after a short moment.
    /// </summary>
    public class Welcome : Form
    {
        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblWelcome;
        private System.Windows.Forms.Timer timerClose;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The timer was created with `components` as its container, so disposing the container
            // releases the timer as well.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblWelcome = new System.Windows.Forms.Label();
            this.timerClose = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lblWelcome
            // 
            this.lblWelcome.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblWelcome.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.lblWelcome.ForeColor = System.Drawing.Color.White;
            this.lblWelcome.Name = "lblWelcome";
            this.lblWelcome.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // timerClose
            // 
            this.timerClose.Enabled = true;
            this.timerClose.Interval = 1500;
            this.timerClose.Tick += new System.EventHandler(this.timerClose_Tick);
            // 
            // Welcome
            // 
            this.BackColor = System.Drawing.Color.Navy;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.lblWelcome);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Welcome";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
        #endregion

        public Welcome()
        {
            InitializeComponent();
            this.lblWelcome.Text = Resources.GetString("STR_WELCOME");
        }

        private void timerClose_Tick(object sender, EventArgs e)
        {
            // Stopping the timer first means no later tick calls `Close` again on a form that is
            // already closing.
            timerClose.Enabled = false;
            Close();
        }
    }
}
