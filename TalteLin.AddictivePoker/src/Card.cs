namespace TalteLin.AddictivePoker {
    using System;
    
    // A card is a value from 1 (the ace) to 13 (the king) and the suit it belongs to.
    // Cards are compared by reference, so the deck makes each card only once.
    internal class Card {
        private int value;
        private Suit suit;
        
        public Card(int value, Suit suit) {
            this.value = value;
            this.suit = suit;
        }
        
        public int Value {
            get {
                return value;
            }
        }
        public Suit Suit {
            get {
                return suit;
            }
        }
        public string ValueString {
            get {
                return GetValueString(value);
            }
        }
        
        /// <summary>
        /// The label drawn for a value: A, 2 to 10, J, Q or K.
        /// </summary>
        public static string GetValueString(int value) {
            switch (value) {
                case 1:
                    return "A";
                case 11:
                    return "J";
                case 12:
                    return "Q";
                case 13:
                    return "K";
                default:
                    return value.ToString();
            }
        }
    }
}
