// Stand-in for Silverlight's System.Windows.Input: the pointer's cursor and left-button clicks.
namespace System.Windows.Input
{
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class MouseButtonEventArgs : EventArgs
    {
        readonly Point position;

        internal MouseButtonEventArgs(Point position)
        {
            this.position = position;
        }

        /// <summary>
        /// The click's point; nothing is laid out here, so every element starts at the page's
        /// corner and the page point is the same relative to any of them.
        /// </summary>
        public Point GetPosition(UIElement relativeTo)
        {
            return position;
        }
    }

    public sealed class Cursor
    {
    }

    public static class Cursors
    {
        public static Cursor Stylus { get; } = new Cursor();
    }
}
