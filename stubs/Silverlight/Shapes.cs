// Stand-in for Silverlight's System.Windows.Shapes: shapes keep their geometry and brushes and
// draw nothing.
using System.Windows.Media;

namespace System.Windows.Shapes
{
    public class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
    }

    public class Line : Shape
    {
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }
    }

    public class Ellipse : Shape
    {
    }

    public class Rectangle : Shape
    {
    }

    public class Polygon : Shape
    {
        public PointCollection Points { get; set; }
    }
}
