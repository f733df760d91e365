using System;
using System.Windows.Media;
using Microsoft.FSharp.Collections;

namespace MissileCommand
{
    /// <summary>
    /// The one stored instance of each shared value that Resources hands out.
    /// </summary>
    internal static class ResourceStore
    {
        internal static readonly Random Random = new Random();

        // A dark night sky, from near black to deep blue.
        internal static readonly LinearGradientBrush SkyBrush = gradient(Color.FromArgb(255, 0, 0, 16), Color.FromArgb(255, 16, 32, 96));

        internal static readonly SolidColorBrush SandBrush = new SolidColorBrush(Color.FromArgb(255, 194, 178, 128));

        // Bomb trails, from clear to red.
        internal static readonly LinearGradientBrush DownBrush = gradient(Color.FromArgb(0, 255, 0, 0), Color.FromArgb(255, 255, 0, 0));

        // The player's missile trails, from clear to green.
        internal static readonly LinearGradientBrush UpBrush = gradient(Color.FromArgb(0, 0, 255, 0), Color.FromArgb(255, 0, 255, 0));

        internal static readonly Brush MissileBrush = new SolidColorBrush(Colors.White);

        // The blast, shown at half opacity by Explosion.
        internal static readonly Brush BombBrush = new SolidColorBrush(Color.FromArgb(255, 255, 160, 0));

        static LinearGradientBrush gradient(Color from, Color to)
        {
            return new LinearGradientBrush
            {
                GradientStops = Resources.toGradientStops(FSharpList<Tuple<Color, double>>.Cons(
                    Tuple.Create(from, 0.0), FSharpList<Tuple<Color, double>>.Cons(Tuple.Create(to, 1.0), FSharpList<Tuple<Color, double>>.Empty)))
            };
        }
    }
}
