// Stand-in for Silverlight's System.Windows.Media: brushes, colours and transforms hold their
// values; nothing is painted.
using System.Collections.Generic;

namespace System.Windows.Media
{
    public abstract class Brush
    {
    }

    public class SolidColorBrush : Brush
    {
        /// <summary>
        /// Only the colour constructor exists here. Silverlight's SolidColorBrush also has a
        /// parameterless one.
        /// </summary>
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class LinearGradientBrush : Brush
    {
        public GradientStopCollection GradientStops { get; set; }
    }

    public class GradientStop
    {
        public Color Color { get; set; }
        public double Offset { get; set; }
    }

    public class GradientStopCollection : List<GradientStop>
    {
    }

    public class PointCollection : List<Point>
    {
    }

    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    /// <summary>
    /// Only three named colours exist here, unlike Silverlight's full Colors set.
    /// </summary>
    public static class Colors
    {
        public static Color Blue { get { return Color.FromArgb(255, 0, 0, 255); } }
        public static Color Cyan { get { return Color.FromArgb(255, 0, 255, 255); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
    }

    public class TranslateTransform
    {
        public double X { get; set; }
        public double Y { get; set; }
    }
}
