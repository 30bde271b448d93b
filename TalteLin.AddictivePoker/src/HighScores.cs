namespace TalteLin.AddictivePoker {
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Serialization;
    using TalteLin.Xml;
    
    // When this class is instantiated, it reads the high scores from the file specified.
    // An index card-like strip is added for each score.  If a new highscore is achieved during a game, then
    // the HandleMoney(int) method will be called.  It will check to see if the money qualifies, and 
    // if so, then it gets the player's name and graphically makes an index card for that index.
    // SaveScores writes the scores back to the file.
    internal class HighScores : Form {
        Container components;
        private ArrayList scores = new ArrayList();
        private const int maxHighScores = 10;
        
        public HighScores() {
            InitializeComponent();
            XmlFile file = new XmlFile("HighScores.xml");
            XmlNode node = file.ReadXmlNode("HighScores");
            int i = 0;
            
            foreach (XmlNode scoreNode in node.ChildNodes) {
                HighScore score = HighScore.FromXml(file.Reader, scoreNode, i);
                score.Dock = DockStyle.Top;
                scores.Add(score);
                Controls.Add(score);
                score.BringToFront();
                i++;
            }
            // The window is sized so the last docked strip's bottom edge is the client height;
            // with no scores the height is zero.
            Size size = this.ClientSize;
            if (scores.Count > 0) {
                size.Height = ((HighScore)scores[scores.Count - 1]).Bottom;
            }
            else {
                size.Height = 0;
            }
            this.ClientSize = size;
        }
        
        private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(HighScores));
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(342, 366);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "HighScores";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Richest Players";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.HighScores_Closing);
        }
        
        public void SaveScores() {
            XmlFile file = new XmlFile("HighScores.xml");
            XmlNode node = file.ReadXmlNode("HighScores");
            int i = 0;
            foreach (HighScore score in scores) {
                // Nodes are named Score0, Score1 and so on by list position, so saving after a
                // sort rewrites each slot with its new occupant.
                XmlNode scoreNode = XmlDataWriter.FindWritableNode(node, "Score" + i);
                score.ToXml(file.Writer, scoreNode);
                i++;
            }
            file.Save();
        }
        
        private bool checkPlayerMoney(int money) {
            // A full list only admits money strictly greater than its last entry, so a tie does
            // not qualify; with fewer than ten entries any amount qualifies.
            if (scores.Count > 0 && scores.Count >= maxHighScores) {
                if (money > ((HighScore)scores[scores.Count - 1]).Money) 
                    return true;
                else 
                    return false;
            }
            return true;
        }
        
        public void HandleMoney(int money) {
            if (checkPlayerMoney(money)) {
                EnterName enterName = new EnterName();
                enterName.ShowDialog();
                string name = enterName.EnteredName;
                enterName.Dispose();
                
                HighScore score = new HighScore(scores.Count, money, name);
                score.Dock = DockStyle.Top;
                scores.Add(score);
                // The sort order comes from HighScore's own comparison, so the last entry is taken
                // as the lowest score both here and in checkPlayerMoney.
                scores.Sort();
                // At most one entry is added per call, so dropping one tail item keeps the list at
                // maxHighScores or fewer.
                if (scores.Count > maxHighScores) {
                    ((HighScore)scores[scores.Count - 1]).Dispose();
                    scores.RemoveAt(scores.Count - 1);
                }
                // Removing every control and re-adding them in sorted order rebuilds the docking
                // stack, since each BringToFront docks the strip below the one before it.
                Controls.Clear();
                int i = 0;
                foreach (HighScore s in scores) {
                    // The index is zero-based, as at construction; the strip shows it plus one.
                    s.Index = i;
                    Controls.Add(s);
                    s.BringToFront();
                    i++;
                }
                Size size = this.ClientSize;
                if (scores.Count > 0) {
                    size.Height = ((HighScore)scores[scores.Count - 1]).Bottom;
                }
                else {
                    size.Height = 0;
                }
                this.ClientSize = size;
            }
        }
		
		/// <summary>
		/// Canceling the close keeps the form and its score list alive so it can be shown again.
		/// </summary>
		private void HighScores_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			e.Cancel = true;			// do not allow this form to close, if the user clicks on the Close box
			this.Hide();			// instead, just hide the form
		}
		
		protected override void Dispose(bool disposing) {
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
    }
}
