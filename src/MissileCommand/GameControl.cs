/*
 * Builds and runs a Missile Command game on a canvas. The constructor draws the ground, the
 * launcher, the score and four cities, then waits for a first left click before calling startGame.
 * startGame drops the first wave of bombs, turns canvas clicks into player missiles fired from the
 * launcher, and starts a timer that calls update every tick. Missiles and explosions live in
 * immutable F# lists of tuples (target or centre, visual, enumerator over its path), which update
 * advances, resolves, scores and rebuilds. Every event subscription and the timer are recorded
 * through remember, so Dispose detaches them all through forget.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MissileEntry = System.Tuple<System.Tuple<double, double>, MissileCommand.Missile, System.Collections.Generic.IEnumerator<System.Tuple<double, double>>>;
using ExplosionEntry = System.Tuple<System.Tuple<double, double>, MissileCommand.Explosion, System.Collections.Generic.IEnumerator<double>>;

namespace MissileCommand
{
    public class GameControl : UserControl, IDisposable
    {
        /// <summary>
        /// Cleanup actions, newest first; forget runs every one and then empties the list.
        /// </summary>
        FSharpList<IDisposable> disposables = Microsoft.FSharp.Collections.FSharpList<IDisposable>.Empty;
        double width = 500, height = 500;

        public GameControl()
        {
            this.Width = width;
            this.Height = height;

            canvas = new Canvas
            {
                Background = MissileCommand.Resources.skyBrush,
                Cursor = Cursors.Stylus
            };

            // The ground strip is 20 pixels tall along the bottom edge, and bombs aim at height -
            // 20, which is the top of this strip.
            add(
                new Rectangle
                {
                    Width = width,
                    Height = 20,
                    Fill = MissileCommand.Resources.sandBrush,
                    RenderTransform = new TranslateTransform
                    {
                        X = 0,
                        Y = height - 20
                    }
                });

            var launcher = new Polygon
            {
                Fill = MissileCommand.Resources.sandBrush
            };
            // The launcher is a triangle whose apex sits 40 above the bottom centre; at 500 by 500
            // its points are (250,460), (210,500) and (290,500).
            double w2 = width / 2;
            launcher.Points = MissileCommand.Resources.toPoints(new[]
            {
                Tuple.Create(w2, height - 40),
                Tuple.Create(w2 - 40, height),
                Tuple.Create(w2 + 40, height)
            });
            add(launcher);

            score = 0;
            cities = Microsoft.FSharp.Collections.FSharpList<City>.Empty;
            missiles = Microsoft.FSharp.Collections.FSharpList<Tuple<Tuple<double, double>, Missile, IEnumerator<Tuple<double, double>>>>.Empty;
            explosions = Microsoft.FSharp.Collections.FSharpList<Tuple<Tuple<double, double>, Explosion, IEnumerator<double>>>.Empty;
            // startGame drops this many bombs. Each time the sky empties, update increments wave
            // before dropping, so the second wave has 6 bombs.
            wave = 5;

            scoreControl = new TextBlock
            {
                Foreground = new SolidColorBrush(Colors.White)
            };
            scoreControl.Text = Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(
                new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<int, string>, Microsoft.FSharp.Core.Unit, string, string, int>("SCORE %d")).Invoke(score);
            add(scoreControl);
        
            cities = ListModule.OfSeq(Enumerable.Range(1, 4).Select(n => new City(width, height, n)));
            foreach (var c in cities)
            {
                canvas.Children.Add(c.Control);
            }

            layout = new Grid();
            layout.Children.Add(canvas);

            Content = layout;

            // The start handler unsubscribes itself on the first click, so startGame runs only
            // once. The Disposer also detaches it if no click ever comes, and detaching an already
            // removed handler does nothing.
            var message = this.message("Click to Start");
            layout.Children.Add(message);
            MouseButtonEventHandler start = null;
            start = (sender, e) =>
            {
                MouseLeftButtonDown -= start;
                layout.Children.Remove(message);


                startGame();
            };
            MouseLeftButtonDown += start;
            remember(new Disposer(() => MouseLeftButtonDown -= start));
        }

        public void Dispose()
        {
            this.forget();
        }

        internal void remember(IDisposable disposable)
        {
            this.disposables = FSharpList<IDisposable>.Cons(disposable, this.disposables);
        }

        internal void dispose(IDisposable d)
        {
            d.Dispose();
        }

        internal void forget()
        {
            // Cons prepends, so cleanups run in reverse order of registration: after startGame
            // that order is timer stop, tick detach, fire detach, start detach.
            foreach (var d in this.disposables)
            {
                dispose(d);
            }
            this.disposables = FSharpList<IDisposable>.Empty;
        }

        // Yes, these two methods are annoying.
        // They exist to coerce the element type
        // to UIElement (required by CLR APIs).
        internal void add<T>(T x) where T : UIElement
        {
            canvas.Children.Add(x);
        } 

        internal void remove<T>(T x) where T : UIElement
        {
            canvas.Children.Remove(x);
        }
        #region Game code

        Canvas canvas;

        int score;

        FSharpList<City> cities;
        FSharpList<Tuple<Tuple<double, double>, Missile, IEnumerator<Tuple<double, double>>>> missiles;
        FSharpList<Tuple<Tuple<double, double>, Explosion, IEnumerator<double>>> explosions;

        int wave;

        TextBlock scoreControl;

        Grid layout;

        /// <summary>
        /// The entry keeps (x2, y2) as the target, and update counts the missile as arrived only
        /// when the enumerator yields a position equal to that point.
        /// </summary>
        internal void fireMissile(double x1, double y1, double x2, double y2, double velocity, bool isBomb)
        {
            var mc = new Missile(x1, y1, isBomb);
            var p = Missile.Path(x1, y1, x2, y2, velocity);
            missiles = FSharpList<Tuple<Tuple<double, double>, Missile, IEnumerator<Tuple<double, double>>>>.Cons(
                new Tuple<Tuple<double, double>, Missile, IEnumerator<Tuple<double, double>>>(
                    new Tuple<double, double>(x2, y2),
                    mc,
                    p.GetEnumerator()),
                missiles);
            add(mc.Control);
        }

        internal void startExplosion(double x, double y)
        {
            var e = new Explosion(x, y);
            // The enumerator yields doubles that update reads as the current blast radius; the
            // explosion is removed once the enumerator ends.
            var path = Explosion.Path(50);
            explosions = FSharpList<Tuple<Tuple<double, double>, Explosion, IEnumerator<double>>>.Cons(
                new Tuple<Tuple<double, double>, Explosion, IEnumerator<double>>(
                    new Tuple<double, double>(x, y), e, path.GetEnumerator()),
                explosions);

            add(e.Control);
        }

        internal void dropBombs(int count)
        {
            // Bombs use velocity 1, half the speed of player missiles fired with 2.
            for (int i = 1; i <= count; i++)
            {
                // The start x and the landing x are both drawn from 0 to width, so bombs fall at
                // random angles from the top edge.
                fireMissile(
                	MissileCommand.Resources.rand.NextDouble() * width,
                	0,
                	MissileCommand.Resources.rand.NextDouble() * width,
                	height - 20,
                	1,
                	true);
            }
        }

        internal bool update()
        {
            // Partition calls MoveNext exactly once per entry per tick inside the predicate.
            // Entries that advanced land in Item1 and stay live, while finished ones land in Item2
            // and lose their visuals. Afterwards Current is only read on Item1 entries.
            var explosionParts = ListModule.Partition(
                FSharpFunc<ExplosionEntry, bool>.FromConverter(e => e.Item3.MoveNext()), explosions);
            // Finished blasts are dropped before the missile checks, so only blasts still growing
            // or shrinking can intercept this tick.
            explosions = explosionParts.Item1;
            foreach (var e in explosionParts.Item2)
            {
                remove(e.Item2.Control);
            }
            foreach (var e in explosionParts.Item1)
            {
                e.Item2.Update(e.Item3.Current);
            }

            // Missiles whose path ended drop out because missiles is later rebuilt only from the
            // flying entries in Item1.
            var missileParts = ListModule.Partition(
                FSharpFunc<MissileEntry, bool>.FromConverter(m => m.Item3.MoveNext()), missiles);
            foreach (var m in missileParts.Item2)
            {
                remove(m.Item2.Control);
            }
            foreach (var m in missileParts.Item1)
            {
                m.Item2.Update(m.Item3.Current.Item1, m.Item3.Current.Item2);
            }

            var exploding = FSharpList<MissileEntry>.Empty;
            var flying = FSharpList<MissileEntry>.Empty;
            var hitCities = FSharpList<City>.Empty;
            foreach (var m in missileParts.Item1)
            {
                var position = m.Item3.Current;
                bool arrived = position.Equals(m.Item1);
                // Only bombs can be intercepted, and a player missile explodes only when it
                // reaches its click point. A bomb at (103,104) against a blast at (100,100) with
                // radius 5 is at distance 5 and is caught.
                bool intercepted = m.Item2.IsBomb && explosions.Any(x =>
                {
                    double dx = position.Item1 - x.Item1.Item1;
                    double dy = position.Item2 - x.Item1.Item2;
                    return Math.Sqrt(dx * dx + dy * dy) <= x.Item3.Current;
                });
                if (arrived || intercepted)
                {
                    exploding = FSharpList<MissileEntry>.Cons(m, exploding);
                    // Only a bomb that reaches the ground destroys cities, chosen by its x
                    // coordinate through City.Contains.
                    if (arrived && m.Item2.IsBomb)
                    {
                        foreach (var c in cities.Where(c => c.Contains(position.Item1)))
                        {
                            hitCities = FSharpList<City>.Cons(c, hitCities);
                        }
                    }
                }
                else
                {
                    flying = FSharpList<MissileEntry>.Cons(m, flying);
                }
            }

            foreach (var m in exploding)
            {
                remove(m.Item2.Control);
                // The new explosion starts where the missile stopped. Its enumerator has not
                // advanced yet, so it first moves during the next tick's partition.
                startExplosion(m.Item3.Current.Item1, m.Item3.Current.Item2);
            }
            missiles = flying;
            // Each bomb that exploded short of its target scores 10, so a landed bomb scores
            // nothing. For example, 3 interceptions and 1 landing add 30.
            score = score + 10 * exploding.Count(m => m.Item2.IsBomb && !m.Item3.Current.Equals(m.Item1));

            foreach (var c in hitCities)
            {
                remove(c.Control);
            }
            // Surviving cities are those not in hitCities, so a city struck by two bombs in one
            // tick still drops out only once.
            cities = ListModule.OfSeq(cities.Where(c => !hitCities.Contains(c)));

            scoreControl.Text = Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(
                new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<int, string>, Microsoft.FSharp.Core.Unit, string, string, int>("SCORE %d")).Invoke(score);

            // Player missiles still in flight also keep missiles non-empty, which delays the next
            // wave until they finish.
            if (missiles.Length == 0)
            {
                wave = wave + 1;
                dropBombs(wave);
            }

            // false ends the game, and the tick handler then stops the timer and shows Game Over.
            return cities.Length > 0;
        }

        internal TextBlock message(string s)
        {
            var tb = new TextBlock
            {
                Text = s,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Foreground = new SolidColorBrush(Colors.White)
            };
            return tb;
        }

        internal void startGame()
        {
            dropBombs(wave);

            MouseButtonEventHandler fire = (sender, a) =>
            {
                var p = a.GetPosition(canvas);
                // Player missiles start at (240, 470) on a 500 by 500 board, just under the
                // launcher's apex.
                fireMissile(width / 2 - 10, height - 30, p.X, p.Y, 2, false);
            };
            canvas.MouseLeftButtonDown += fire;
            remember(new Disposer(() => canvas.MouseLeftButtonDown -= fire));

            // A 20 ms interval gives about 50 updates per second.
            var t = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(20) };

            EventHandler tick = (sender, a) =>
            {
                if (!update())
                {
                    // Only the timer stops here. The click and tick handlers stay attached and
                    // stay recorded until Dispose runs forget.
                    t.Stop();
                    var gameOver = message("Game Over");
                    layout.Children.Add(gameOver);
                }
            };
            t.Tick += tick;
            remember(new Disposer(() => t.Tick -= tick));

            t.Start();
            remember(new Disposer(() => t.Stop()));
        }
        #endregion

        /// <summary>
        /// Wraps an unsubscribe or stop action so it fits the IDisposable cleanup list. Each call
        /// to Dispose runs the action again.
        /// </summary>
        sealed class Disposer : IDisposable
        {
            readonly Action action;

            public Disposer(Action action)
            {
                this.action = action;
            }

            public void Dispose()
            {
                action();
            }
        }
    }
}
