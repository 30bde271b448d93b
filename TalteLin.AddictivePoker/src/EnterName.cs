/*
 * Dialog that asks a player for a name to store among the richest players. OK is the AcceptButton
 * and the form has no control box, so Enter or the OK click is the only way out. The form hides
 * instead of closing, so the caller can still read EnteredName afterwards.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TalteLin.AddictivePoker
{
	/// <summary>
	/// Summary description for EnterName.
	/// </summary>
	internal class EnterName : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox UserName;
        private System.Windows.Forms.Button Okay;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public EnterName()
		{
			InitializeComponent();
        }

        public string EnteredName
        {
            get
            {
                // Returns the raw text, which can be empty if the player typed nothing.
                return UserName.Text;
            }
        }

        private void Okay_Click(object sender, System.EventArgs e)
        {
            // Setting DialogResult ends a ShowDialog call with OK, so the caller can tell this
            // path from any other.
            DialogResult = DialogResult.OK;
            Hide();
        }

        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EnterName));
            this.label1 = new System.Windows.Forms.Label();
            this.UserName = new System.Windows.Forms.TextBox();
            this.Okay = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(248, 32);
            this.label1.TabIndex = 0;
            this.label1.Text = "Congratulations! You are one of the ten richest players! You may enter your name below:";
            // 
            // UserName
            // 
            this.UserName.Location = new System.Drawing.Point(8, 40);
            this.UserName.Name = "UserName";
            this.UserName.Size = new System.Drawing.Size(232, 20);
            this.UserName.TabIndex = 1;
            this.UserName.Text = "";
            // 
            // Okay
            // 
            this.Okay.Location = new System.Drawing.Point(8, 72);
            this.Okay.Name = "Okay";
            this.Okay.Size = new System.Drawing.Size(232, 32);
            this.Okay.TabIndex = 2;
            this.Okay.Text = "OK";
            this.Okay.Click += new System.EventHandler(this.Okay_Click);
            // 
            // EnterName
            // 
            this.AcceptButton = this.Okay;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(250, 112);
            this.ControlBox = false;
            this.Controls.Add(this.Okay);
            this.Controls.Add(this.UserName);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "EnterName";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "New Richest Player!";
            this.ResumeLayout(false);
        }
		#endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
    }
}
