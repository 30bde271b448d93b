/*
 * Runs a draw-poker game in two phases: a deal that takes the bet and shows five new cards, then a
 * draw that keeps the held cards and pays what the hand is worth. The constructor subscribes each
 * card button's HeldChanged to the held count, resets the deck and builds a Hand over the deck and
 * the five buttons. Every press of Deal goes through Deal_Click, which switches the phase and ends
 * in showMoney to refresh the money and the Deal button. Cash Out is off between deal and draw,
 * and it passes the money to HighScores before restarting at the start money.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TalteLin.AddictivePoker
{
	/// <summary>
	/// The game window: a row of five cards, the money, and the buttons that play a hand.
	/// </summary>
	internal class MainForm : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Label MoneyLabel;
        private System.Windows.Forms.Label HeldLabel;
        private System.Windows.Forms.Label MessageLabel;
        private TalteLin.AddictivePoker.CardButton Card1;
        private TalteLin.AddictivePoker.CardButton Card2;
        private TalteLin.AddictivePoker.CardButton Card3;
        private TalteLin.AddictivePoker.CardButton Card4;
        private TalteLin.AddictivePoker.CardButton Card5;
        private System.Windows.Forms.Button Deal;
        private System.Windows.Forms.Button ShowDeck;
        private System.Windows.Forms.Button ShowScores;
        private System.Windows.Forms.Button CashOut;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        private const int startMoney = 100;
        private const int bet = 5;
        internal Deck deck = new Deck();
        internal Hand hand;
        private HighScores highScores = new HighScores();
        private int money = startMoney;
        /// <summary>
        /// First means the next Deal click deals and takes the bet; Second means it draws and pays.
        /// </summary>
        private Phase phase = Phase.First;

		public MainForm()
		{
			InitializeComponent();

            // The array runs left to right across the window, Card1 at x 40 to Card5 at x 480.
            CardButton[] cards = new CardButton[] { Card1, Card2, Card3, Card4, Card5 };
            foreach (CardButton b in cards)
                b.HeldChanged += new EventHandler(Card_HeldChanged);

            deck.ResetDeck();
            hand = new Hand(deck, cards);
            showMoney();
        }

        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }

        /// <summary>
        /// The deal is offered only while the money covers the bet; the draw is always offered.
        /// </summary>
        private void showMoney()
        {
            MoneyLabel.Text = "$" + money.ToString();
            // With $3 in the First phase, 3 >= 5 is false and Deal turns off. In the Second phase
            // it stays on, because the bet for that hand was already taken.
            Deal.Enabled = phase == Phase.Second || money >= bet;
        }

        private void Deal_Click(object sender, System.EventArgs e)
        {
            // The cards slide in through Application.DoEvents, so a click then would deal again.
            Deal.Enabled = false;
            if (phase == Phase.First)
            {
                // The bet leaves the money before the cards are shown, so $100 becomes $95 at
                // once.
                money -= bet;
                MessageLabel.Text = "";
                CashOut.Enabled = false;
                hand.Draw5Cards();
                phase = Phase.Second;
                Deal.Text = "DRAW";
            }
            else
            {
                hand.DrawMoreCards();
                HandResult result = hand.GetHandResult();
                // Income can be zero, and then the hand only costs the bet. From $95, a pair of
                // jacks pays 5 and ends at $100, while a pair of sevens stays at $95.
                money += result.Income;
                MessageLabel.Text = result.Message;
                phase = Phase.First;
                Deal.Text = "DEAL";
                CashOut.Enabled = true;
            }
            // This is the only place Deal is turned back on, after the phase has been switched.
            showMoney();
        }

        private void Card_HeldChanged(object sender, System.EventArgs e)
        {
            // The count is read back from the hand after any one of the five buttons changes.
            HeldLabel.Text = "Held: " + hand.NumHeld.ToString();
        }

        private void ShowDeck_Click(object sender, System.EventArgs e)
        {
            deck.Show();
        }

        private void ShowScores_Click(object sender, System.EventArgs e)
        {
            highScores.Show();
        }

        /// <summary>
        /// Records the money if it ranks among the richest, then starts a new game.
        /// </summary>
        private void CashOut_Click(object sender, System.EventArgs e)
        {
            // The ranking and the prompt for a name happen inside HandleMoney, and the file is
            // written only after that.
            highScores.HandleMoney(money);
            highScores.SaveScores();
            // The phase is not touched here, because Cash Out is only enabled in the First phase.
            money = startMoney;
            MessageLabel.Text = "";
            showMoney();
        }

        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.MoneyLabel = new System.Windows.Forms.Label();
            this.HeldLabel = new System.Windows.Forms.Label();
            this.MessageLabel = new System.Windows.Forms.Label();
            this.Card1 = new TalteLin.AddictivePoker.CardButton();
            this.Card2 = new TalteLin.AddictivePoker.CardButton();
            this.Card3 = new TalteLin.AddictivePoker.CardButton();
            this.Card4 = new TalteLin.AddictivePoker.CardButton();
            this.Card5 = new TalteLin.AddictivePoker.CardButton();
            this.Deal = new System.Windows.Forms.Button();
            this.ShowDeck = new System.Windows.Forms.Button();
            this.ShowScores = new System.Windows.Forms.Button();
            this.CashOut = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // MoneyLabel
            // 
            this.MoneyLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.MoneyLabel.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(192)), ((System.Byte)(0)));
            this.MoneyLabel.Location = new System.Drawing.Point(40, 8);
            this.MoneyLabel.Name = "MoneyLabel";
            this.MoneyLabel.Size = new System.Drawing.Size(120, 32);
            this.MoneyLabel.TabIndex = 0;
            this.MoneyLabel.Text = "$100";
            // 
            // HeldLabel
            // 
            this.HeldLabel.Location = new System.Drawing.Point(480, 8);
            this.HeldLabel.Name = "HeldLabel";
            this.HeldLabel.Size = new System.Drawing.Size(100, 32);
            this.HeldLabel.TabIndex = 1;
            this.HeldLabel.Text = "Held: 0";
            this.HeldLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Card1
            // 
            this.Card1.Location = new System.Drawing.Point(40, 48);
            this.Card1.Name = "Card1";
            this.Card1.Size = new System.Drawing.Size(100, 150);
            this.Card1.TabIndex = 2;
            // 
            // Card2
            // 
            this.Card2.Location = new System.Drawing.Point(150, 48);
            this.Card2.Name = "Card2";
            this.Card2.Size = new System.Drawing.Size(100, 150);
            this.Card2.TabIndex = 3;
            // 
            // Card3
            // 
            this.Card3.Location = new System.Drawing.Point(260, 48);
            this.Card3.Name = "Card3";
            this.Card3.Size = new System.Drawing.Size(100, 150);
            this.Card3.TabIndex = 4;
            // 
            // Card4
            // 
            this.Card4.Location = new System.Drawing.Point(370, 48);
            this.Card4.Name = "Card4";
            this.Card4.Size = new System.Drawing.Size(100, 150);
            this.Card4.TabIndex = 5;
            // 
            // Card5
            // 
            this.Card5.Location = new System.Drawing.Point(480, 48);
            this.Card5.Name = "Card5";
            this.Card5.Size = new System.Drawing.Size(100, 150);
            this.Card5.TabIndex = 6;
            // 
            // MessageLabel
            // 
            this.MessageLabel.Location = new System.Drawing.Point(40, 208);
            this.MessageLabel.Name = "MessageLabel";
            this.MessageLabel.Size = new System.Drawing.Size(540, 24);
            this.MessageLabel.TabIndex = 7;
            this.MessageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Deal
            // 
            this.Deal.Location = new System.Drawing.Point(40, 240);
            this.Deal.Name = "Deal";
            this.Deal.Size = new System.Drawing.Size(120, 32);
            this.Deal.TabIndex = 8;
            this.Deal.Text = "DEAL";
            this.Deal.Click += new System.EventHandler(this.Deal_Click);
            // 
            // ShowDeck
            // 
            this.ShowDeck.Location = new System.Drawing.Point(180, 240);
            this.ShowDeck.Name = "ShowDeck";
            this.ShowDeck.Size = new System.Drawing.Size(120, 32);
            this.ShowDeck.TabIndex = 9;
            this.ShowDeck.Text = "Deck Tracker";
            this.ShowDeck.Click += new System.EventHandler(this.ShowDeck_Click);
            // 
            // ShowScores
            // 
            this.ShowScores.Location = new System.Drawing.Point(320, 240);
            this.ShowScores.Name = "ShowScores";
            this.ShowScores.Size = new System.Drawing.Size(120, 32);
            this.ShowScores.TabIndex = 10;
            this.ShowScores.Text = "Richest Players";
            this.ShowScores.Click += new System.EventHandler(this.ShowScores_Click);
            // 
            // CashOut
            // 
            this.CashOut.Location = new System.Drawing.Point(460, 240);
            this.CashOut.Name = "CashOut";
            this.CashOut.Size = new System.Drawing.Size(120, 32);
            this.CashOut.TabIndex = 11;
            this.CashOut.Text = "Cash Out";
            this.CashOut.Click += new System.EventHandler(this.CashOut_Click);
            // 
            // MainForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(600, 288);
            this.Controls.Add(this.CashOut);
            this.Controls.Add(this.ShowScores);
            this.Controls.Add(this.ShowDeck);
            this.Controls.Add(this.Deal);
            this.Controls.Add(this.MessageLabel);
            this.Controls.Add(this.Card5);
            this.Controls.Add(this.Card4);
            this.Controls.Add(this.Card3);
            this.Controls.Add(this.Card2);
            this.Controls.Add(this.Card1);
            this.Controls.Add(this.HeldLabel);
            this.Controls.Add(this.MoneyLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Addictive Poker";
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
