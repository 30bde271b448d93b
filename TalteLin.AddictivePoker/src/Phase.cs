namespace TalteLin.AddictivePoker {
    using System.Drawing.Drawing2D;
    using System.Media;
    using System.Windows.Forms;
    
    // Keeps track of the game phase.
    internal enum Phase {
        First,
        Second,
    }
}
