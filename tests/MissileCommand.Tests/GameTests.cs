/*
 * Each test starts an App through the host's Startup hook. It then drives the game either through
 * Page clicks and DispatcherTimer.RunTicks, or by calling GameControl's update, fireMissile and
 * startExplosion directly. Results are read back from Page.Show's one-line summary or from shape
 * geometry. The helpers find cities as canvases holding only rectangles, and blasts as large
 * ellipses centred on a point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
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

        /// <summary>
        /// Count &gt; 0 is needed because All is true for an empty canvas, which would otherwise
        /// count as a city.
        /// </summary>
        static List<Canvas> Cities(App app)
        {
            return Page.All(app.RootVisual).OfType<Canvas>()
                .Where(c => c.Children.Count > 0 && c.Children.All(e => e is Rectangle)).ToList();
        }

        /// <summary>
        /// The first rectangle's horizontal offset is taken as the city's left edge, so each city's
        /// first child must have a RenderTransform.
        /// </summary>
        static double Left(Canvas city)
        {
            return city.Children[0].RenderTransform.X;
        }

        /// <summary>
        /// Ellipses 3 wide or narrower are not counted as blasts. The centre is the transform
        /// offset plus half the size: width 20 at X 90 gives 100. Both axes must match within 1e-9.
        /// </summary>
        static bool BlastAt(App app, double x, double y)
        {
            return Page.All(app.RootVisual).OfType<Ellipse>().Any(e => e.Width > 3
                && Math.Abs(e.RenderTransform.X + e.Width / 2 - x) < 1e-9 && Math.Abs(e.RenderTransform.Y + e.Height / 2 - y) < 1e-9);
        }

        [Fact]
        public void StartupShowsThePageWithScoreMessageAndFourCities()
        {
            var app = Started();

            Assert.IsType<GameControl>(app.RootVisual);
            // StartsWith stops before the Rectangle count, so only the texts and the other four
            // counts are pinned.
            Assert.StartsWith("SCORE 0 | Click to Start | Canvas 5, Ellipse 0, Line 0, Polygon 1, Rectangle ", Page.Show(app.RootVisual));
        }

        [Fact]
        public void StartingClickDropsFiveBombsThatTheTimerMoves()
        {
            var app = Started();

            Page.Click(app.RootVisual, 250, 250);
            // The message text is gone, and five each of canvases, ellipses and lines have been
            // added, one set per bomb.
            Assert.StartsWith("SCORE 0 | Canvas 10, Ellipse 5, Line 5, Polygon 1, Rectangle ", Page.Show(app.RootVisual));

            DispatcherTimer.RunTicks(2);
            // Bombs start with Y2 at 0, so after two ticks every line's lower end has left the
            // top.
            Assert.All(Page.All(app.RootVisual).OfType<Line>(), l => Assert.True(l.Y2 > 0));
        }

        [Fact]
        public void ClicksFireFromTheLauncherAndExplodeAtThePointOnEitherSide()
        {
            var app = Started();
            Page.Click(app.RootVisual, 250, 250);

            Page.Click(app.RootVisual, 100, 300);
            Page.Click(app.RootVisual, 400, 320);
            // Both missiles start from (240, 470), whether the click is left or right of it. Exact
            // equality works because these values are set, not computed.
            Assert.Equal(2, Page.All(app.RootVisual).OfType<Line>().Count(l => l.X1 == 240 && l.Y1 == 470));
            // 125 ticks give both missiles time to reach their points before the blasts are looked
            // for.
            DispatcherTimer.RunTicks(125);

            Assert.True(BlastAt(app, 100, 300));
            Assert.True(BlastAt(app, 400, 320));
        }

        [Fact]
        public void BlastsStopBombsInTheirRadiusInChainsAndEachScoresTen()
        {
            var app = Started();
            var game = (GameControl)app.RootVisual;
            game.startExplosion(100, 300);
            // 25 from the first blast; the second bomb, 50 from it, is only in reach of the first bomb's.
            game.fireMissile(125, 300, 125, 480, 1, true);
            game.fireMissile(150, 300, 150, 480, 1, true);

            // The first update scores 10 and the second 20, since the bomb at 150 is only caught
            // once the bomb at 125 has blasted.
            game.update();
            Assert.StartsWith("SCORE 10 |", Page.Show(app.RootVisual));
            game.update();
            Assert.StartsWith("SCORE 20 |", Page.Show(app.RootVisual));
        }

        [Fact]
        public void ALandingBombDestroysOnlyTheCityUnderItAndScoresNothing()
        {
            var app = Started();
            var game = (GameControl)app.RootVisual;
            var cities = Cities(app);
            // The bomb drops straight down from one pixel inside city 1's left edge, from the top
            // to 480.
            game.fireMissile(Left(cities[1]) + 1, 0, Left(cities[1]) + 1, 480, 1, true);

            // 482 updates are run so the bomb covers the whole 480 drop and lands before the
            // checks.
            for (var i = 0; i < 482; i++)
            {
                game.update();
            }

            // The indexed Where keeps every city except index 1, in order. The comparison is by
            // reference against the canvases still found.
            Assert.Equal(cities.Where((c, i) => i != 1), Cities(app));
            Assert.True(BlastAt(app, Left(cities[1]) + 1, 480));
            // A landing bomb scores nothing; only bombs stopped by blasts add 10.
            Assert.StartsWith("SCORE 0 |", Page.Show(app.RootVisual));
        }

        [Fact]
        public void OnceTheSkyIsClearTheNextWaveDropsOneMoreBomb()
        {
            var app = Started();
            var game = (GameControl)app.RootVisual;
            Page.Click(app.RootVisual, 250, 250);
            Func<int> bombs = () => Page.All(app.RootVisual).OfType<Line>().Count();

            // The loop ends as soon as a sixth line shows, or after 1000 updates so the test
            // cannot hang.
            for (var i = 0; i < 1000 && bombs() <= 5; i++)
            {
                game.update();
            }

            Assert.Equal(6, bombs());
        }

        [Fact]
        public void WhenNoCityIsLeftTheTimerStopsAndGameOverShows()
        {
            var app = Started();
            var game = (GameControl)app.RootVisual;
            Page.Click(app.RootVisual, 250, 250);
            foreach (var city in Cities(app))
            {
                // One bomb is aimed at each city with only a 10 drop, from 470 to 480, so 11 ticks
                // land them all.
                game.fireMissile(Left(city) + 1, 470, Left(city) + 1, 480, 1, true);
            }

            DispatcherTimer.RunTicks(11);
            var shown = Page.Show(app.RootVisual);
            DispatcherTimer.RunTicks(10);

            Assert.Empty(Cities(app));
            Assert.Contains("| Game Over |", shown);
            // The page after ten more ticks equals the page captured at game over, which shows the
            // timer no longer changes anything.
            Assert.Equal(shown, Page.Show(app.RootVisual));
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
            // The bomb's Y2 is still 0, so no tick after Exit moved it, and the page shows the
            // click added nothing.
            Assert.Equal(0, bomb.Y2);
        }
    }
}
