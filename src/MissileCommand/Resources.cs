/*
 * Exposes a shared Random and the game's brushes, each read from ResourceStore on every property
 * access. It also offers two helpers that build Silverlight collections from F# data. toPoints
 * walks a sequence of (x, y) tuples and adds a Point for each. toGradientStops first maps a list
 * of (color, offset) pairs to GradientStops and then adds each one to a new collection, keeping
 * list order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
namespace MissileCommand
{
    [CompilationMapping(SourceConstructFlags.Module)]
    [AutoOpen]
    public static class Resources
    {
        /// <summary>
        /// Like the brush properties below, this getter forwards to ResourceStore and keeps no
        /// value of its own.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static Random rand
        {
            get
            {
                return ResourceStore.Random;
            }
        }


        /// <summary>
        /// Builds a new collection and fills it in sequence order, so an empty input gives an empty
        /// collection. For example, (0.0, 1.0) then (2.0, 3.0) yields Points (0,1) and (2,3).
        /// </summary>
        public static PointCollection toPoints(IEnumerable<Tuple<double, double>> xys)
        {
            PointCollection points = new PointCollection();
            // Iterate forces the whole sequence here, so a lazy sequence is evaluated once, when
            // this call runs.
            SeqModule.Iterate<Tuple<double, double>>(new Resources.PointAdder(points), xys);
            return points;
        }


        /// <summary>
        /// The offsets are copied unchanged and not sorted. For example, (Blue, 0.0) then (White,
        /// 1.0) yields two stops at offsets 0 and 1, in that order.
        /// </summary>
        public static GradientStopCollection toGradientStops(FSharpList<Tuple<Color, double>> stops)
        {
            GradientStopCollection gradientStopCollection = new GradientStopCollection();
            // Map builds the complete list of GradientStops before any is added, then Iterate
            // appends them in list order.
            ListModule.Iterate<GradientStop>(new Resources.GradientStopAdder(gradientStopCollection), ListModule.Map<Tuple<Color, double>, GradientStop>(new Resources.GradientStopFactory(), stops));
            return gradientStopCollection;
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static LinearGradientBrush skyBrush
        {
            get
            {
                return ResourceStore.SkyBrush;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static SolidColorBrush sandBrush
        {
            get
            {
                return ResourceStore.SandBrush;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static LinearGradientBrush downBrush
        {
            get
            {
                return ResourceStore.DownBrush;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static LinearGradientBrush upBrush
        {
            get
            {
                return ResourceStore.UpBrush;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static Brush missileBrush
        {
            get
            {
                return ResourceStore.MissileBrush;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static Brush bombBrush
        {
            get
            {
                return ResourceStore.BombBrush;
            }
        }

        /// <summary>
        /// Captures the target collection so the sequence iteration can append one Point per tuple.
        /// </summary>
        internal class PointAdder : FSharpFunc<Tuple<double, double>, Unit>
        {
            public PointCollection coll;

            internal PointAdder(PointCollection coll)
            {
                this.coll = coll;
            }

            public override Unit Invoke(Tuple<double, double> xy)
            {
                this.coll.Add(new Point(xy.Item1, xy.Item2));
                return null;
            }
        }

        internal class GradientStopAdder : FSharpFunc<GradientStop, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public GradientStopCollection collection;

            internal GradientStopAdder(GradientStopCollection collection)
            {
                this.collection = collection;
            }

            public override Unit Invoke(GradientStop stop)
            {
                this.collection.Add(stop);
                return null;
            }
        }

        [Serializable]
        internal class GradientStopFactory : FSharpFunc<Tuple<Color, double>, GradientStop>
        {
            internal GradientStopFactory()
            {
            }

            /// <summary>
            /// Each call creates a separate GradientStop, so the resulting collection never shares
            /// a stop object with another collection.
            /// </summary>
            public override GradientStop Invoke(Tuple<Color, double> colorAndOffset)
            {
                GradientStop gradientStop = new GradientStop();
                gradientStop.Color = colorAndOffset.Item1;
                gradientStop.Offset = colorAndOffset.Item2;
                return gradientStop;
            }
        }
    }
}
