/*
 * Hosts the game: it shows a new GameControl as the root visual on startup, and disposes it when
 * the application exits.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MissileCommand
{
    public class App : Application
    {
        public App()
        {
            var g = new GameControl();
            this.Startup += (_, _0) =>
                {
                    this.RootVisual = g;
                };
            this.Exit += (_, _1) => g.Dispose();
        }
    }
}
