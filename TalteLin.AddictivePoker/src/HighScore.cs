/*
 * Shows one high-score row as three labels for position, money and name, and keeps the raw values
 * in fields behind them. CompareTo orders rows richest first, so any sort that uses IComparable
 * puts the biggest winner at the top. ToXml stores money and name under a node. FromXml rebuilds a
 * row from such a node, with a position the caller passes in, so the shown rank depends on the
 * caller and not on the file.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using TalteLin.Xml;

namespace TalteLin.AddictivePoker
{
	/// <summary>
	/// Summary description for HighScore.
	/// </summary>
	internal class HighScore : System.Windows.Forms.UserControl, IComparable
	{
        private System.Windows.Forms.Label IndexLabel;
        private System.Windows.Forms.Label MoneyLabel;
        private System.Windows.Forms.Label NameLabel;
        /// <summary>
        /// index only drives IndexLabel, while money is also the key CompareTo sorts by.
        /// </summary>
        private int index, money;
        private string name;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// index is zero-based, and the label shows it plus one.
		/// </summary>
		public HighScore(int index, int money, string name)
		{
			InitializeComponent();
            this.index = index;
            this.money = money;
            this.name = name;

            IndexLabel.Text = (index + 1).ToString();
            MoneyLabel.Text = "$" + money.ToString();
            NameLabel.Text = name;
        }

        /// <summary>
        /// Writes only Money and Name. FromXml reads the same names, so change both together. The
        /// position is not stored.
        /// </summary>
        public void ToXml(XmlDataWriter w, XmlNode n)
        {
            w.WriteObject(n, "Money", money);
            w.WriteObject(n, "Name", name);
        }

        /// <summary>
        /// Sorts richest first. With 300 here and 100 in obj it returns -200, which places this
        /// entry ahead.
        /// </summary>
        public int CompareTo(object obj)
        {
            HighScore other = (HighScore)obj;
            // Equal money returns 0, so this comparison alone gives no order between two such
            // entries.
            return other.money - money;
        }

        public int Money { get { return money; } }

        public int Index
        {
            get
            {
                return index;
            }
            set
            { 
                index = value;
                // The label is refreshed together with the field so the shown rank always follows
                // Index, for example setting 2 shows "3".
                IndexLabel.Text =  (index + 1).ToString();
            }
        }

        /// <summary>
        /// The position comes from the caller, not from the file.
        /// </summary>
        public static HighScore FromXml(XmlDataReader r, XmlNode n, int index)
        {
            // Both values are cast from what the reader returns, and they feed the constructor,
            // which also fills the labels.
            return new HighScore(
                index,
                (int)r.ReadObject(n, "Money", typeof(int)),
                (string)r.ReadObject(n, "Name", typeof(string)));
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.IndexLabel = new System.Windows.Forms.Label();
            this.MoneyLabel = new System.Windows.Forms.Label();
            this.NameLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // IndexLabel
            // 
            this.IndexLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.IndexLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.IndexLabel.Location = new System.Drawing.Point(0, 0);
            this.IndexLabel.Name = "IndexLabel";
            this.IndexLabel.Size = new System.Drawing.Size(40, 24);
            this.IndexLabel.TabIndex = 0;
            this.IndexLabel.Text = "1";
            this.IndexLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MoneyLabel
            // 
            this.MoneyLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.MoneyLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.MoneyLabel.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(192)), ((System.Byte)(0)));
            this.MoneyLabel.Location = new System.Drawing.Point(40, 0);
            this.MoneyLabel.Name = "MoneyLabel";
            this.MoneyLabel.Size = new System.Drawing.Size(80, 24);
            this.MoneyLabel.TabIndex = 1;
            this.MoneyLabel.Text = "$100";
            this.MoneyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // NameLabel
            // 
            this.NameLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.NameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.NameLabel.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(0)), ((System.Byte)(0)));
            this.NameLabel.Location = new System.Drawing.Point(120, 0);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(184, 24);
            this.NameLabel.TabIndex = 2;
            this.NameLabel.Text = "Your Name Here";
            this.NameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // HighScore
            // 
            this.Controls.Add(this.NameLabel);
            this.Controls.Add(this.MoneyLabel);
            this.Controls.Add(this.IndexLabel);
            this.Name = "HighScore";
            this.Size = new System.Drawing.Size(304, 24);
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
