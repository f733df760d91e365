// Stand-in for Silverlight's System.Windows: only the types and members the game calls, plus the
// hooks its host needs (raise Startup and Exit, deliver a left click). It stores what the game
// sets and draws nothing.
using System;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public class StartupEventArgs : EventArgs
    {
    }

    public class Application
    {
        public event StartupEventHandler Startup;
        public event EventHandler Exit;

        public UIElement RootVisual { get; set; }

        /// <summary>Host hook: the plug-in has loaded the application.</summary>
        public void RaiseStartup()
        {
            Startup?.Invoke(this, new StartupEventArgs());
        }

        /// <summary>Host hook: the plug-in is closing.</summary>
        public void RaiseExit()
        {
            Exit?.Invoke(this, EventArgs.Empty);
        }
    }

    public class UIElement
    {
        public event MouseButtonEventHandler MouseLeftButtonDown;

        public TranslateTransform RenderTransform { get; set; }
        public double Opacity { get; set; } = 1;

        /// <summary>The panel or control that holds this element, set when it is added.</summary>
        internal UIElement Parent { get; set; }

        /// <summary>
        /// Host hook: a left click at a page point on this element, raised on it and then on each
        /// parent in turn, as Silverlight bubbles it.
        /// </summary>
        public void RaiseMouseLeftButtonDown(Point position)
        {
            var args = new MouseButtonEventArgs(position);
            for (var element = this; element != null; element = element.Parent)
            {
                element.MouseLeftButtonDown?.Invoke(element, args);
            }
        }
    }

    public class FrameworkElement : UIElement
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public Cursor Cursor { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
    }

    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public enum HorizontalAlignment { Left, Center, Right, Stretch }

    public enum VerticalAlignment { Top, Center, Bottom, Stretch }
}
