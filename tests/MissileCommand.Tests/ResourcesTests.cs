/*
 * Checks Resources' helpers for F# callers. Pairs become Points and GradientStops in input order,
 * and empty input gives an empty result. Reading rand or skyBrush twice yields the same instance.
 */
using System;
using System.Linq;
using System.Windows.Media;
using Microsoft.FSharp.Collections;
using MissileCommand;
using Xunit;

namespace MissileCommand.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void PairsBecomePointsAndGradientStopsInOrderAndSharedValuesAreOneInstance()
        {
            var points = Resources.toPoints(new[] { Tuple.Create(0.0, 0.0), Tuple.Create(10.0, 5.0) });
            Assert.Equal(new[] { (0.0, 0.0), (10.0, 5.0) }, points.Select(p => (p.X, p.Y)));
            Assert.Empty(Resources.toPoints(new Tuple<double, double>[0]));

            // Offsets given as 0.7 then 0.2 come back in that order, so the conversion does not
            // sort by offset.
            var stops = Resources.toGradientStops(ListModule.OfSeq(new[] { Tuple.Create(Colors.White, 0.7), Tuple.Create(Colors.Blue, 0.2) }));
            Assert.Equal(new[] { (Colors.White, 0.7), (Colors.Blue, 0.2) }, stops.Select(s => (s.Color, s.Offset)));
            Assert.Empty(Resources.toGradientStops(FSharpList<Tuple<Color, double>>.Empty));

            // Same on two reads shows each value is stored once rather than built on every read.
            Assert.Same(Resources.rand, Resources.rand);
            Assert.Same(Resources.skyBrush, Resources.skyBrush);
        }
    }
}
