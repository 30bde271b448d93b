/*
 * Shows one playing card as a picture above a toggle button, and the player clicks either part to
 * mark the card held or not. The Held setter restyles the button and raises HeldChanged. The Card
 * setter loads the suit image, and Picture_Paint draws the value text over it. Launch slides the
 * control in from the parent form's right edge to its resting spot, and the caller waits until the
 * slide ends.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace TalteLin.AddictivePoker
{
	/// <summary>
	/// Summary description for CardButton.
	/// </summary>
	internal class CardButton : System.Windows.Forms.UserControl
	{
        private Button Button;
        private PictureBox Picture;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        // glide distance in pixels
        private int glideDistance = 50;
        // glide interval in milliseconds
        private int glideInterval = 10;
        private bool held = false;
        private Card card = null;
        private Point originalLocation = new Point();

        public event EventHandler HeldChanged;

		public CardButton()
		{
			InitializeComponent();
            // Starts hidden; Launch is what makes it visible.
            Visible = false;
        }

        public void Highlight()
        {
            Button.ForeColor = Color.Black;
            Button.BackColor = Color.Yellow;
        }

        public void PerformClick()
        {
            // Goes through the Held setter so the restyling and HeldChanged both happen.
            Held = !Held;
        }

        public void Launch(CardButton[] refreshButtons)
        {
            // Only the first Launch records the resting spot, so later launches return there even
            // if Location has moved since.
            if (originalLocation.IsEmpty) originalLocation = Location;
            Point newLoc = Location;
            newLoc.X = ParentForm.ClientSize.Width;
            Location = newLoc;
            Visible = true;

            // With a client width of 600 and a resting X of 230, X steps 600, 550 … 250, then 200
            // is clamped to 230 and the loop ends.
            while (Location.X > originalLocation.X)
            {
                newLoc = Location;
                newLoc.X -= glideDistance;
                if (newLoc.X < originalLocation.X) newLoc.X = originalLocation.X;
                Invalidate();
                Location = newLoc;

                // Repaints every passed button on each step so the cards behind it do not smear
                // during the loop.
                foreach (CardButton b in refreshButtons)
                    b.Refresh();

                Thread.Sleep(glideInterval);
                // Lets pending messages such as paints and clicks run between steps.
                Application.DoEvents();
            }
        }

        public bool Held
        {
            get
            {
                return held;
            }
            set
            {
                // HeldChanged is raised on every assignment, even when the value does not change.
                held = value;

                if (held != true)
                {
                    Button.BackColor = Color.White;
                    Button.ForeColor = Color.Black;
                    Button.Text = "HOLD";
                }
                else
                {
                    Button.BackColor = Color.Black;
                    Button.ForeColor = Color.White;
                    Button.Text = "HELD";
                }

                invokeHeldChanged();
            }
        }

        public Card Card
        {
            get
            {
                return card;
            }
            set
            {
                card = value;
                // A null card clears the image, and the following Refresh makes Picture_Paint draw
                // "?".
                if (card == null)
                    Picture.Image = null;
                else
                    Picture.Image = card.Suit.Image;

                Refresh();
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            // A disabled card that is not held loses its "HOLD" caption, while a held card keeps
            // "HELD".
            if (Enabled != true && Held != true)
                Button.Text = "";
            base.OnEnabledChanged(e);
        }

        private void invokeHeldChanged()
        {
            if (HeldChanged != null)
                HeldChanged(this, new EventArgs());
        }

        private void Picture_Click(object sender, System.EventArgs e)
        {
            // Calls the inner Button's PerformClick, which raises Button_Click, so a picture click
            // toggles Held once, just like a button click.
            Button.PerformClick();
        }

        private void Button_Click(object sender, System.EventArgs e)
        {
            PerformClick();
        }

        #region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.Button = new System.Windows.Forms.Button();
            this.Picture = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // Button
            // 
            this.Button.BackColor = System.Drawing.Color.White;
            this.Button.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Button.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Button.ForeColor = System.Drawing.Color.Black;
            this.Button.Location = new System.Drawing.Point(0, 0);
            this.Button.Name = "Button";
            this.Button.Size = new System.Drawing.Size(100, 150);
            this.Button.TabIndex = 0;
            this.Button.Text = "HOLD";
            this.Button.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.Button.Click += new System.EventHandler(this.Button_Click);
            // 
            // Picture
            // 
            this.Picture.BackColor = System.Drawing.Color.White;
            this.Picture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Picture.Location = new System.Drawing.Point(8, 8);
            this.Picture.Name = "Picture";
            this.Picture.Size = new System.Drawing.Size(80, 112);
            this.Picture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.Picture.TabIndex = 1;
            this.Picture.TabStop = false;
            this.Picture.Click += new System.EventHandler(this.Picture_Click);
            this.Picture.Paint += new System.Windows.Forms.PaintEventHandler(this.Picture_Paint);
            // 
            // CardButton
            // 
            this.Controls.Add(this.Picture);
            this.Controls.Add(this.Button);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Name = "CardButton";
            this.Size = new System.Drawing.Size(100, 150);
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Draws the value in the top-left corner in the suit's colour and the control's bold font,
        /// or a blue "?" when no card is set.
        /// </summary>
        private void Picture_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // construct brush
            Brush brush = new SolidBrush(card != null ? card.Suit.Color : Color.Blue);

            // drawing card value
            e.Graphics.DrawString(card != null ? card.ValueString : "?", Font, brush, 0, 0);
            // The brush is created and freed on each paint.
            brush.Dispose();
        }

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
