using System;
using System.Linq;
using System.Windows.Shapes;
using System.Windows.Threading;
using MissileCommand;
using Xunit;

namespace MissileCommand.Tests
{
    // The game driven as the plug-in drives it: App's Startup and Exit, clicks on the page and
    // timer ticks, read back from what the page shows. One class, so no two games tick at once.
    public class GameTests
    {
        static App Started()
        {
            var app = new App();
            app.RaiseStartup();
            return app;
        }

        [Fact]
        public void StartupShowsThePageWithScoreMessageAndFourCities()
        {
            var app = Started();

            Assert.IsType<GameControl>(app.RootVisual);
            Assert.StartsWith("SCORE 0 | Click to Start | Canvas 5, Ellipse 0, Line 0, Polygon 1, Rectangle ", Page.Show(app.RootVisual));
        }

        [Fact]
        public void StartingClickDropsFiveBombsThatTheTimerMoves()
        {
            var app = Started();

            Page.Click(app.RootVisual, 250, 250);
            Assert.StartsWith("SCORE 0 | Canvas 10, Ellipse 5, Line 5, Polygon 1, Rectangle ", Page.Show(app.RootVisual));

            DispatcherTimer.RunTicks(2);
            Assert.All(Page.All(app.RootVisual).OfType<Line>(), l => Assert.NotEqual(l.Y1, l.Y2));
        }

        [Fact]
        public void ExitDetachesClicksAndStopsTheTimer()
        {
            var app = Started();
            Page.Click(app.RootVisual, 250, 250);
            app.RaiseExit();
            var shown = Page.Show(app.RootVisual);
            var bomb = Page.All(app.RootVisual).OfType<Line>().First();

            Page.Click(app.RootVisual, 100, 300);
            DispatcherTimer.RunTicks(10);

            Assert.Equal(shown, Page.Show(app.RootVisual));
            Assert.Equal(0, bomb.Y2);
        }
    }
}
