using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace TalteLin.AddictivePoker
{
	/// <summary>
	/// Summary description for Deck.
	/// </summary>
	internal class Deck : System.Windows.Forms.Form
	{
        private static readonly int cardBoxSize = 18;

        private Suit[] suits;
        private Random rand = new Random();
        /// <summary>
        /// Draw pile: only these cards are picked, and only these show as checked in the tracker.
        /// </summary>
        private ArrayList cards = new ArrayList();
        /// <summary>
        /// Cards given back from the hand wait here and return to the draw pile only once it is
        /// empty, so a dealt card cannot come back until the pile is exhausted.
        /// </summary>
        private ArrayList newCards = new ArrayList();
        /// <summary>
        /// Indexed as [value - 1, suit.Index]; a box is checked while its card is in the draw pile.
        /// </summary>
        private CheckBox[,] cardBoxes;

        #region members
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        #endregion

		public Deck()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // initialize suit array
            suits = new Suit[4];
            // Each suit's Index is used as its row in cardBoxes, while the loops here use array
            // position, so the two must agree.
            suits[0] = new Suit("clubs.gif",    Color.Black,    0);
            suits[1] = new Suit("diamonds.gif", Color.Red,      1);
            suits[2] = new Suit("spades.gif",   Color.Black,    2);
            suits[3] = new Suit("hearts.gif",   Color.Red,      3);

            // create form size
            ClientSize = new Size(cardBoxSize * 14, cardBoxSize * (suits.Length + 1));

            // initialize checkboxes
            cardBoxes = new CheckBox[13, suits.Length];
            // Column 0 holds the suit pictures and row 0 the value labels, so box (val, suit) sits
            // at (18 * val, 18 * (suit + 1)). The form is 14 by 5 cells, 252 by 90 pixels.
            for (int val = 1; val <= 13; val++)
                for (int suit = 0; suit < suits.Length; suit++)
                {
                    // create checkbox
                    CheckBox cb = new CheckBox();

                    // set location and size
                    cb.Location = new Point(
                        cardBoxSize * val,
                        cardBoxSize * (suit + 1));
                    cb.Size = new Size(
                        cardBoxSize, 
                        cardBoxSize);

                    // add a click event handler (to stop user from checking boxes)
                    cb.Click += new System.EventHandler(cb_Click);

                    // add in 2D array
                    cardBoxes[val - 1, suit] = cb;

                    // add control
                    Controls.Add(cb);
                }

            // for adding labels
            for (int val = 1; val <= 13; val++)
            {
                // create label
                Label l = new Label();
                l.Location = new Point(
                    cardBoxSize * val,
                    0);
                l.Size = new Size(
                    cardBoxSize,
                    cardBoxSize);
                l.Text = Card.GetValueString(val);
                l.TextAlign = ContentAlignment.BottomLeft;

                // add control
                Controls.Add(l);
            }

            // for adding pictures
            for (int suit = 0; suit < suits.Length; suit++)
            {
                // create picturebox
                PictureBox p = new PictureBox();
                p.Location = new Point(
                    0,
                    cardBoxSize * (suit + 1));
                p.Size = new Size(
                    cardBoxSize,
                    cardBoxSize);
                p.Image = suits[suit].Image;
                p.SizeMode = PictureBoxSizeMode.StretchImage;

                // add control
                Controls.Add(p);
            }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Fills the draw pile with all 52 cards and drops any returned ones.
        /// </summary>
        public void ResetDeck()
        {
            cards.Clear();
            newCards.Clear();

            // add all new cards
            for (int val = 1; val <= 13; val++)
                for (int suit = 0; suit < suits.Length; suit++)
                {
                    addIntoDeck(new Card(val, suits[suit]));
                }
        }

        /// <summary>
        /// Removes and returns a random card from the draw pile, first refilling it from the
        /// returned cards if it is empty. If both piles are empty, the index lookup throws.
        /// </summary>
        public Card PickCard()
        {
            // it's old, use new
            if (cards.Count == 0)
            {
                // Each returned card is checked against the pile as it moves back; one already
                // there throws.
                foreach (Card c in newCards)
                    addIntoDeck(c);

                // remove all references in newCard
                newCards.Clear();
            }

            // scan deck for duplicates, as a safety check
            scanForDuplicates();

            // pick a random card
            int index = rand.Next(cards.Count);
            Card card = (Card)cards[index];

            // remove from deck
            cards.RemoveAt(index);

            // uncheck from display
            cardBoxes[card.Value - 1, card.Suit.Index].Checked = false;

            return card;
        }

        /// <summary>
        /// A returned card is not shown in the tracker until the draw pile is refilled.
        /// </summary>
        public void AddCard(Card card)
        {
            if (newCards.Contains(card))
                throw new Exception("The newCards deck already contains the specified card.");

            newCards.Add(card);
        }

        /// <summary>
        /// All cards are checked before any is added, so a duplicate leaves newCards unchanged.
        /// </summary>
        public void AddCards(ArrayList cards)
        {
            // make sure there are no duplicates
            foreach (Card c in cards)
            {
                // check if it exists
                if (newCards.Contains(c))
                    throw new Exception("The newCards deck already contains the specified card.");
            }

            // add it
            newCards.AddRange(cards);
        }

        public Suit[] Suits
        {
            get
            {
                return suits;
            }
        }

        /// <summary>
        /// Compares every card with every other, about 52 * 52 checks on a full pile, and runs
        /// before each pick.
        /// </summary>
        private void scanForDuplicates()
        {
            // for all cards in deck
            foreach (Card c in cards)
            {
                // get the number of cards in deck matching this card
                if (getNumCards(c) > 1)
                {
                    // this card has a duplicate in the deck ERROR
                    throw new Exception("Duplicate cards found.");
                }
            }
        }

        // returns number of cards in deck matching specified card
        private int getNumCards(Card c)
        {
            int retval = 0;

            // get the number of cards in deck matching this card
            foreach (Card dc in cards)
            {
                // see if we find an equal card
                if (dc == c)
                    retval += 1;
            }

            // done
            return retval;
        }

        // utility function to add a card to the deck
        private void addIntoDeck(Card card)
        {
            // safely check if card already exists in deck
            if (cards.Contains(card))
                throw new Exception("The deck already contains the specified card.");

            // actually add it
            cards.Add(card);

            // set display
            cardBoxes[card.Value - 1, card.Suit.Index].Checked = true;
        }

        /// <summary>
        /// Closing only hides the window, so its boxes and piles survive and it can be shown again.
        /// </summary>
        private void Deck_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Hide();
            e.Cancel = true;
        }

        /// <summary>
        /// Undoes the toggle the click just made, so the boxes only ever reflect the deck.
        /// </summary>
        private void cb_Click(object sender, System.EventArgs e)
        {
            ((CheckBox)sender).Checked = !((CheckBox)sender).Checked;
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Deck));
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(248, 134);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Deck_Closing);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "Deck";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Deck Tracker";

		}
		#endregion
	}
}
