using System;
using System.Collections;

namespace TalteLin.AddictivePoker
{
	/// <summary>
	/// Summary description for Hand.
	/// </summary>
    internal class Hand
    {
        private Deck deck;
        private CardButton[] cards;

        /// <summary>
        /// Wraps the five card buttons and scores them. The deck is shared, so cards flow back to
        /// it between deals.
        /// </summary>
        public Hand(Deck deck, CardButton[] cards)
        {
            this.deck = deck;
            this.cards = cards;
        }

        /// <summary>
        /// Deals a fresh hand. Every shown card goes back to the returned pile, then five new ones
        /// slide in one after another.
        /// </summary>
        public void Draw5Cards()
        {
            // set all cards to none
            foreach (CardButton b in cards)
            {
                b.Held = false;
                b.Visible = false;
                b.Enabled = true;

                // add back into deck if it was visible
                if (b.Card != null)
                    deck.AddCard(b.Card);

                // All buttons are emptied before any pick, since hasCard scans the whole row.
                b.Card = null;
            }

            // now set cards back
            foreach (CardButton b in cards)
            {
                // pick a card from deck
                Card pickedCard = deck.PickCard();

                // in case of duplicates - we don't want to display the same card twice
                if (hasCard(pickedCard) == true)
                    throw new Exception("The hand already has the picked card.");

                // show this card
                b.Card = pickedCard;
                // Each card finishes sliding before the next one is picked.
                b.Launch(cards);
            }
        }

        /// <summary>
        /// Replaces every card not held, and disables the row so holds cannot change after the
        /// draw.
        /// </summary>
        public void DrawMoreCards()
        {
            // Discards are collected here and handed back only after the replacements are picked,
            // so a card just thrown away cannot be dealt straight back.
            ArrayList oldCards = new ArrayList();
            foreach (CardButton b in cards)
            {
                // disable button
                b.Enabled = false;

                if (b.Held != true)
                {
                    // do old deck processing
                    b.Visible = false;

                    // add old card back to deck
                    if (b.Card != null)
                        oldCards.Add(b.Card);

                    // and, mark this is nothing
                    b.Card = null;
                }
            }

            // now, set new cards back
            foreach (CardButton b in cards)
            {
                if (b.Held != true)
                {
                    // pick a card from deck
                    Card pickedCard = deck.PickCard();

                    // in case of duplicates - we don't want to display the same card twice
                    if (hasCard(pickedCard) == true)
                        throw new Exception("The hand already has the picked card.");

                    // show this card
                    b.Card = pickedCard;
                    b.Launch(cards);
                }
            }

            // place the old cards into the new deck
            deck.AddCards(oldCards);
        }

        public int NumHeld
        {
            get
            {
                int FoundHeld = 0;
                foreach (CardButton b in cards)
                {
                    if (b.Held == true)
                        FoundHeld++;
                }

                return FoundHeld;
            }
        }

        /// <summary>
        /// Checks from the highest payout down and stops at the first match, so a hand counts once
        /// at its best rank and the cards that made it are highlighted. Payouts run 1000, 400, 200,
        /// 125, 75, 40, 25, 20, 15, 10, 5, 0. A pair of sevens pays nothing, since only pairs of
        /// aces or faces count.
        /// </summary>
        public HandResult GetHandResult()
        {
            HandResult result;

            CardButton[] results;

            // Royal flush must be tested before straight flush, because ten to ace in one suit
            // also passes the straight flush check.
            if ((results = checkRoyalFlush()) != null)
                result = new HandResult(1000, "ROYAL FLUSH!!! You have been awarded 1000$.");
            else if (((results = checkStraightFlush())) != null)
                result = new HandResult(400, "STRAIGHT FLUSH!!! You have been awarded $400.");
            else if ((results = check4KindAces()) != null)
                result = new HandResult(200, "FOUR of a KIND, ACES!!! You have been awarded $200.");
            else if ((results = check4KindFaces()) != null)
                result = new HandResult(125, "FOUR of a KIND, FACES!!! You have been awarded $125.");
            else if ((results = check4Kind()) != null)
                result = new HandResult(75, "FOUR of a KIND!!! You have been awarded $75.");
            else if ((results = checkFullHouse()) != null)
                result = new HandResult(40, "FULL HOUSE!!! You have been awarded $40.");
            else if ((results = checkFlush()) != null)
                result = new HandResult(25, "FLUSH!!! You have been awarded $25.");
            else if ((results = checkStraight()) != null)
                result = new HandResult(20, "STRAIGHT!!! You have been awarded $20.");
            else if ((results = check3Kind()) != null)
                result = new HandResult(15, "THREE of a KIND!!! You have been awarded $15");
            else if ((results = check2Pair()) != null)
                result = new HandResult(10, "TWO PAIR!!! You have been awarded $10");
            else if ((results = checkFacePair()) != null)
                result = new HandResult(5, "PAIR OF FACES!!! You have been awarded $5.");
            else
                result = new HandResult(0, "NOTHING!!! You have been awarded ZILCH!");

            // highlight the checkboxes on result
            if (results != null)
            {
                // A losing hand leaves results null and highlights nothing; a royal flush
                // highlights all five.
                foreach (CardButton b in results)
                    b.Highlight();
            }

            return result;
        }

        // This function only checks the hand without changing anything
        // Returns null if no pair of cards found
        private CardButton[] checkFacePair()
        {
            // Check for Aces
            CardButton[] cb = getMatchingCards(1);
            // Exactly two, so three or four of a kind do not count here. Those ranks are tested
            // earlier.
            if (cb.Length == 2)
                return cb;

            // Otherwise, check for any face
            for (int i = 11; i <= 13; i++)
            {
                cb = getMatchingCards(i);
                if (cb.Length == 2)
                    return cb;
            }

            // No result
            return null;
        }

        // This function only checks the hand without changing anything
        // Returns null if no 2 pair  found
        private CardButton[] check2Pair()
        {
            // Returns the first pair found together with any other pair. Three of a kind never
            // counts as a pair here.
            for (int i = 1; i <= 13; i++)
            {
                CardButton[] cards = getMatchingCards(i);
                if (cards.Length == 2)
                {
                    for (int j = 1; j <= 13; j++)
                        if (j != i)
                        {
                            CardButton[] cards2 = getMatchingCards(j);
                            if (cards2.Length == 2)
                            {
                                // we found a pair
                                return new CardButton[4] { cards[0], cards[1], cards2[0], cards2[1] };
                            }
                        }
                }
            }

            // No result
            return null;
        }

        // This function only checks the hand without changing anything
        // Returns null if no 3 kind found
        private CardButton[] check3Kind()
        {
            for (int i = 1; i <= 13; i++)
            {
                CardButton[] cb = getMatchingCards(i);
                if (cb.Length == 3) return cb;
            }

            // No result
            return null;
        }

        // This function only checks the hand without changing anything
        // Returns null if no straight found
        private CardButton[] checkStraight()
        {
            // start from Ace (which would be a card value of 14 when Ace is high)
            for (int i = 1; i <= 14 - (cards.Length - 1); i++)
            {
                // the matches
                CardButton[] matches = new CardButton[cards.Length];

                // find lowest to highest matches
                for (int j = 0; j < cards.Length; j++)
                {
                    // The window runs from i to i + 4 for a five-card hand, with i from 1 to 10. i
                    // = 1 is ace to five, and i = 10 is ten to ace, since 14 also matches aces.
                    // Wraps such as queen, king, ace, two, three are never found.
                    CardButton[] cb = getMatchingCards(i + j);
                    // Each value must appear exactly once. Breaking early leaves nulls in matches,
                    // which marks the window as failed.
                    if (cb.Length != 1)
                        break;  // no point going on

                    matches[j] = cb[0];
                }

                // check if all matches found
                bool found = true;
                foreach (CardButton c in matches)
                    if (c == null)
                    {
                        found = false;
                        break;
                    }

                if (found == true)
                    return matches;
            }

            // no matches found
            return null;
        }

        // This function only checks the hand without changing anything
        // Returns null if no flush found
        private CardButton[] checkFlush()
        {
            // Cards share the Suit objects the deck created, so == finds the cards of one suit.
            foreach (Suit s in deck.Suits)
            {
                CardButton[] cb = getMatchingCards(s);
                // Every card in the hand must share the suit.
                if (cb.Length == cards.Length) return cb;
            }

            // No result
            return null;
        }

        // This function only checks the hand without changing anything
        // Returns null if no full house found
        private CardButton[] checkFullHouse()
        {
            for (int i = 1; i <= 13; i++)
            {
                // Needs exactly three of one value and exactly two of another.
                CardButton[] cards = getMatchingCards(i);
                if (cards.Length == 3)
                {
                    for (int j = 1; j <= 13; j++)
                        if (j != i)
                        {
                            CardButton[] cards2 = getMatchingCards(j);
                            if (cards2.Length == 2)
                            {
                                // we found a full house
                                return new CardButton[5] { cards[0], cards[1], cards[2], cards2[0], cards2[1] };
                            }
                        }
                }
            }

            // No result
            return null;
        }

        // This function only checks the hand without changing anything
        // Returns null if no 4 kind found
        private CardButton[] check4Kind()
        {
            // Values 2 to 10 only; aces and faces pay more and are tested first.
            for (int i = 2; i < 11; i++)
            {
                CardButton[] cb = getMatchingCards(i);
                if (cb.Length == 4) return cb;
            }

            // No result
            return null;
        }

        // This function only checks the hand without changing anything
        // Returns null if no 4 kind found
        private CardButton[] check4KindFaces()
        {
            // Check for any face
            for (int i = 11; i <= 13; i++)
            {
                CardButton[] cb = getMatchingCards(i);
                if (cb.Length == 4) return cb;
            }

            // No result
            return null;
        }

        // This function only checks the hand without changing anything
        // Returns null if no 4 kind aces found
        private CardButton[] check4KindAces()
        {
            // Check for Aces
            CardButton[] cb = getMatchingCards(1);
            if (cb.Length == 4) return cb;

            // No result
            return null;
        }

        // This function only checks the hand without changing anything
        // Returns null if no straight flush found
        private CardButton[] checkStraightFlush()
        {
            foreach (Suit s in deck.Suits)
            {
                CardButton[] cb = getMatchingCards(s);
                // Only an all-one-suit hand is scanned, so the straight check below needs no suit
                // test.
                if (cb.Length == cards.Length)
                {
                    // found suits, now we can scan for straight

                    // we don't need to check if total cards == cards.Length
                    // getMatchingCards to the rescue

                    // check a straight
                    for (int j = 1; j <= 14 - (cards.Length - 1); j++)
                    {
                        // the matches
                        CardButton[] matches = new CardButton[cards.Length];

                        // find lowest to highest matches
                        for (int k = 0; k < cards.Length; k++)
                        {
                            CardButton[] cb2 = getMatchingCards(j + k);
                            if (cb2.Length != 1)
                                break;  // no point going on

                            matches[k] = cb2[0];
                        }

                        // check if all matches found
                        bool found = true;
                        foreach (CardButton c in matches)
                            if (c == null)
                            {
                                found = false;
                                break;
                            }

                        if (found == true)
                            return matches;
                    }
                }
            }

            // No result
            return null;
        }


        // This function only checks the hand without changing anything
        // Returns null if no royal flush found
        private CardButton[] checkRoyalFlush()
        {
            // Needs the ten, jack, queen, king and ace of one suit, where 14 matches the ace. The
            // whole hand is returned for highlighting.
            foreach (Suit s in deck.Suits)
            {
                int royalCards = 0;

                royalCards += (getMatchingCards(14, s).Length == 1) ? 1 : 0;
                royalCards += (getMatchingCards(10, s).Length == 1) ? 1 : 0;
                royalCards += (getMatchingCards(11, s).Length == 1) ? 1 : 0;
                royalCards += (getMatchingCards(12, s).Length == 1) ? 1 : 0;
                royalCards += (getMatchingCards(13, s).Length == 1) ? 1 : 0;

                if (royalCards == 5)
                    return cards;
            }

            return null;
        }

        /// <summary>
        /// Compares with == against every button in the row, including empty ones.
        /// </summary>
        private bool hasCard(Card c)
        {
            // checks if hand has a setin card
            foreach (CardButton b in cards)
            {
                if (b.Card == c)
                    return true;
            }

            return false;
        }

        // CardButton[val] No Suit
        private CardButton[] getMatchingCards(int val)
        {
            // pick a array list
            ArrayList matches = new ArrayList();

            // Every button must hold a card here, so these helpers run only after a full deal.
            // Value 14 also matches aces, which are stored as 1.
            foreach (CardButton b in cards)
            {
                // special case - we need to replace 1 with 14
                if (val == 14 && b.Card.Value == 1)
                {
                    matches.Add(b);
                }
                else if (b.Card.Value == val)
                    matches.Add(b);
            }

            return (CardButton[])matches.ToArray(typeof(CardButton));
        }

        // null[val] suit[suit]
        private CardButton[] getMatchingCards(Suit suit)
        {
            // pick a array list
            ArrayList matches = new ArrayList();

            foreach (CardButton b in cards)
            {
                if (b.Card.Suit == suit)
                    matches.Add(b);
            }

            return (CardButton[])matches.ToArray(typeof(CardButton));
        }

        // Allows both combined
        // For array of 5 this should return a CardButton[] of only 1 card
        private CardButton[] getMatchingCards(int val, Suit suit)
        {
            // pick a array list
            ArrayList matches = new ArrayList();

            foreach (CardButton b in cards)
            {
                // special case - we need to replace 1 with 14
                if (val == 14 && b.Card.Value == 1 && b.Card.Suit == suit)
                {
                    matches.Add(b);
                }
                else if (b.Card.Value == val && b.Card.Suit == suit)
                    matches.Add(b);
            }

            return (CardButton[])matches.ToArray(typeof(CardButton));
        }
    }

    // here we select the structure of the return item
    internal struct HandResult
    {
        /// <summary>
        /// Winnings for the hand in dollars; zero when nothing pays.
        /// </summary>
        public int Income;
        public string Message;

        public HandResult(int income, string message)
        {
            Income  = income;
            Message = message;
        }
    }
}
