/*
 * Each test writes HighScores.xml with chosen scores, builds a fresh MainForm and drives it
 * through PerformClick on controls found by name, then reads labels and card buttons back. Some
 * clicks run a nested loop, either the card slide-in or a modal name dialog. In those tests a
 * WinForms timer acts while the click is still running, and the timer is disposed once the click
 * returns. Parallel runs are off because the tests share HighScores.xml and static state.
 */
using System;
using System.IO;
using System.Windows.Forms;
using TalteLin.Xml;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TalteLin.AddictivePoker.Tests
{
    // The game's jobs, played through the main window's own buttons. The pictures and
    // HighScores.xml are read from the working folder, the test output folder.
    public class GameTests
    {
        /// <summary>
        /// The scores are written as Score0, Score1 and so on, each holding a Money value and a
        /// quoted name "P0", "P1" and so on. startGame() writes an empty
        /// &lt;HighScores&gt;&lt;/HighScores&gt;.
        /// </summary>
        private static MainForm startGame(params int[] scores)
        {
            string xml = "<HighScores>";
            for (int i = 0; i < scores.Length; i++)
                xml += "<Score" + i + "><Money>" + scores[i] + "</Money><Name>\"P" + i + "\"</Name></Score" + i + ">";
            File.WriteAllText("HighScores.xml", xml + "</HighScores>");
            MainForm form = new MainForm();
            form.Show();
            return form;
        }

        /// <summary>
        /// The name is the Name set in InitializeComponent, such as "Deal" or "CashOut".
        /// </summary>
        private static void click(Form form, string name)
        {
            ((Button)form.Controls[name]).PerformClick();
        }

        /// <summary>
        /// The index runs from 1 to 5, matching the names Card1 to Card5.
        /// </summary>
        private static CardButton card(Form form, int i)
        {
            return (CardButton)form.Controls["Card" + i];
        }

        [Fact]
        public void DealTakesTheBetAndShowsFiveDifferentCards()
        {
            using (MainForm form = startGame())
            {
                // A second click of DEAL, made while the first card slides in, deals nothing.
                bool again = false;
                // A 1 ms tick can only run while messages are pumped, which here means inside the
                // first click's slide-in.
                Timer timer = new Timer();
                timer.Interval = 1;
                timer.Tick += delegate
                {
                    timer.Stop();
                    again = true;
                    click(form, "Deal");
                };
                timer.Start();
                click(form, "Deal");
                timer.Dispose();
                // This proves the tick ran during the first click, so the checks below test a
                // blocked second click. If that click had gone through, it would have drawn: Deal
                // would read DEAL again and the income would be added.
                Assert.True(again);
                Assert.Equal("$95", form.Controls["MoneyLabel"].Text);
                Assert.Equal("DRAW", form.Controls["Deal"].Text);
                Assert.False(form.Controls["CashOut"].Enabled);
                for (int i = 1; i <= 5; i++)
                {
                    Assert.True(card(form, i).Visible);
                    // Cards are compared by reference, and each of the 10 pairs is checked once.
                    for (int j = 1; j < i; j++)
                        Assert.NotSame(card(form, j).Card, card(form, i).Card);
                }
            }
        }

        [Fact]
        public void HoldIsCountedAndLockedByTheDraw()
        {
            using (MainForm form = startGame())
            {
                click(form, "Deal");
                card(form, 2).PerformClick();
                Assert.Equal("Held: 1", form.Controls["HeldLabel"].Text);
                click(form, "Deal");

                // Under Mono a click reaches a control whose own window is still enabled.
                Control inner = card(form, 1).Controls["Button"];
                // Hwnd is an internal type of Mono's WinForms and is reached by reflection.
                // Without it GetType gives null, so this test needs that runtime.
                Type hwnd = typeof(Control).Assembly.GetType("System.Windows.Forms.Hwnd");
                object window = hwnd.GetMethod("ObjectFromHandle").Invoke(null, new object[] { inner.Handle });
                // After the draw, the inner button's native window must be disabled, so holds can
                // no longer be changed.
                Assert.False((bool)hwnd.GetProperty("Enabled").GetValue(window, null));
            }
        }

        [Fact]
        public void DrawKeepsHeldCardsAndPaysTheHand()
        {
            using (MainForm form = startGame())
            {
                click(form, "Deal");
                Card held = card(form, 1).Card;
                card(form, 1).PerformClick();
                click(form, "Deal");

                // The result is read again from the cards now showing, which is the hand that was
                // just paid.
                HandResult result = form.hand.GetHandResult();
                Assert.Same(held, card(form, 1).Card);
                // 95 is the start money of 100 less the bet of 5.
                Assert.Equal("$" + (95 + result.Income), form.Controls["MoneyLabel"].Text);
                Assert.Equal(result.Message, form.Controls["MessageLabel"].Text);
                Assert.Equal("DEAL", form.Controls["Deal"].Text);
            }
        }

        [Fact]
        public void DeckTrackerShowsTheCardsLeftInThePile()
        {
            using (MainForm form = startGame())
            {
                click(form, "Deal");
                click(form, "ShowDeck");
                Assert.True(form.deck.Visible);

                // The boxes were added value by value, four suits each.
                CheckBox[] boxes = new CheckBox[52];
                int n = 0, left = 0;
                foreach (Control c in form.deck.Controls)
                    if (c is CheckBox)
                    {
                        boxes[n++] = (CheckBox)c;
                        if (((CheckBox)c).Checked) left++;
                    }
                // 52 cards less the 5 dealt leaves 47 checked boxes.
                Assert.Equal(47, left);
                for (int i = 1; i <= 5; i++)
                {
                    Card dealt = card(form, i).Card;
                    // For example, a 7 of suit index 2 sits at (7 - 1) * 4 + 2 = 26.
                    Assert.False(boxes[(dealt.Value - 1) * 4 + dealt.Suit.Index].Checked);
                }
                // The deck window is not among the form's controls, so the using block would not
                // dispose it.
                form.deck.Dispose();
            }
        }

        /// <summary>
        /// It is static so the timer delegate and the test can both reach it, and parallel runs are
        /// off.
        /// </summary>
        private static bool asked;

        /// <summary>
        /// Cash Out may open a modal EnterName dialog that blocks inside the click. Every 100 ms
        /// the timer looks for it, types the name and presses Okay. If no dialog ever shows, asked
        /// stays false and the click simply returns.
        /// </summary>
        private static void cashOut(MainForm form, string name)
        {
            asked = false;
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                    if (f is EnterName && f.Visible)
                    {
                        timer.Stop();
                        asked = true;
                        f.Controls["UserName"].Text = name;
                        click(f, "Okay");
                        return;
                    }
            };
            timer.Start();
            click(form, "CashOut");
            timer.Dispose();
        }

        /// <summary>
        /// The * step matches any child of HighScores, so Score0 to Score9 are all read in document
        /// order.
        /// </summary>
        private static object[] saved(string what, Type type)
        {
            return new XmlFile("HighScores.xml").ReadObjects("HighScores/*/" + what, type);
        }

        [Fact]
        public void CashOutRecordsAQualifyingScore()
        {
            // The lowest of the ten is 90, and the $100 held at the start beats it. It takes tenth
            // place and 90 falls off, so the list stays at ten.
            using (MainForm form = startGame(1000, 900, 800, 700, 600, 500, 400, 300, 200, 90))
            {
                cashOut(form, "Ann");
                Assert.True(asked);
                Assert.Equal(new object[] { 1000, 900, 800, 700, 600, 500, 400, 300, 200, 100 }, saved("Money", typeof(int)));
                Assert.Equal("Ann", saved("Name", typeof(string))[9]);
                Assert.Equal("$100", form.Controls["MoneyLabel"].Text);
            }
        }

        [Fact]
        public void CashOutTiedWithTheTenthIsNotRecorded()
        {
            // A 100 does not beat the tenth place's 100, so no name is asked and P9 stays.
            using (MainForm form = startGame(1000, 900, 800, 700, 600, 500, 400, 300, 200, 100))
            {
                cashOut(form, "Ann");
                Assert.False(asked);
                Assert.Equal("P9", saved("Name", typeof(string))[9]);
            }
        }

        [Fact]
        public void EveryRankPaysItsOwnIncome()
        {
            // A Hand is built over loose buttons with no window, and cards are set on them
            // directly.
            Deck deck = new Deck();
            CardButton[] row = new CardButton[5];
            for (int i = 0; i < 5; i++) row[i] = new CardButton();
            Hand hand = new Hand(deck, row);

            // value, suit index: five cards, then the income the hand pays
            int[][] hands = {
                new int[] { 10, 0, 11, 0, 12, 0, 13, 0, 1, 0, 1000 },
                new int[] { 5, 1, 6, 1, 7, 1, 8, 1, 9, 1, 400 },
                new int[] { 1, 0, 1, 1, 1, 2, 1, 3, 9, 0, 200 },
                new int[] { 13, 0, 13, 1, 13, 2, 13, 3, 9, 0, 125 },
                new int[] { 7, 0, 7, 1, 7, 2, 7, 3, 9, 0, 75 },
                new int[] { 7, 0, 7, 1, 7, 2, 9, 3, 9, 0, 40 },
                new int[] { 2, 3, 5, 3, 7, 3, 9, 3, 11, 3, 25 },
                new int[] { 10, 0, 11, 1, 12, 2, 13, 3, 1, 0, 20 },
                new int[] { 1, 0, 2, 1, 3, 2, 4, 3, 5, 0, 20 },
                new int[] { 7, 0, 7, 1, 7, 2, 2, 3, 9, 0, 15 },
                new int[] { 7, 0, 7, 1, 9, 2, 9, 3, 2, 0, 10 },
                new int[] { 11, 0, 11, 1, 2, 2, 5, 3, 9, 0, 5 },
                new int[] { 7, 0, 7, 1, 2, 2, 5, 3, 9, 0, 0 },
            };
            foreach (int[] h in hands)
            {
                for (int i = 0; i < 5; i++)
                    row[i].Card = new Card(h[2 * i], deck.Suits[h[2 * i + 1]]);
                Assert.Equal(h[10], hand.GetHandResult().Income);
            }
        }
    }
}
