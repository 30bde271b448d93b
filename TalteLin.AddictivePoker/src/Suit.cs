namespace TalteLin.AddictivePoker {
    using System;
    using System.Drawing;
    
    // For now, a suit will only hold the image, so it can be simply layered between the background and the card image.
    // This first implementation is to remove the black background that formerly existed behind each face.
    // This class is also responsible for keeping the suit's color.
    internal class Suit {
        /// <summary>
        /// The image is layered between the background and the card face.
        /// </summary>
        private Image image;
        private Color color;
        private int index;
        
        /// <summary>
        /// The image file is loaded at construction, so a missing or unreadable file throws here
        /// rather than at drawing time.
        /// </summary>
        public Suit(string imageFilename, Color color, int index) {
            image = Image.FromFile(imageFilename);
            this.color = color;
            this.index = index;
        }
        
        public Image Image {
            get {
                return image;
            }
        }
        public Color Color {
            get {
                return color;
            }
        }
        public int Index {
            get {
                return index;
            }
        }
    }
}
