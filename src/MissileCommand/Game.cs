using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace MissileCommand
{
  [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
  public class Missile
  {
    bool isBomb;
    Canvas canvas;
    Line line;
    TranslateTransform endPoint;
    public Missile(double x, double y, bool isBomb)
    {
      this.isBomb = isBomb;
      canvas = new Canvas();
      LinearGradientBrush brush = this.isBomb ? Resources.downBrush : Resources.upBrush;
      line = new Line { X1 = x, Y1 = y, X2 = x, Y2 = y, Stroke = brush };
      endPoint = new TranslateTransform();
      var end = new Ellipse { Width = 3, Height = 3, Fill = Resources.missileBrush, RenderTransform = endPoint };
      canvas.Children.Add(line);
      canvas.Children.Add(end);
    }

    public bool IsBomb
    {
      get { return isBomb; }
    }

    public Canvas Control
    {
      get { return canvas; }
    }

    public void Update(double x, double y)
    {
      line.X2 = x;
      line.Y2 = y;
      // The tip ellipse is 3 wide, so shifting by half centres it on the line's end.
      endPoint.X = x - 1.5;
      endPoint.Y = y - 1.5;
    }

    /// <summary>
    /// Yields one point per step, each velocity*time from (x1, y1) towards (x2, y2); velocity 0.5
    /// puts step 100 at 50 units out. The steps stop once the distance is covered, and the last
    /// point is (x2, y2) itself.
    /// </summary>
    static public IEnumerable<Tuple<double, double>> Path(double x1, double y1, double x2, double y2, double velocity)
    {
      var dx = x2 - x1;
      var dy = y2 - y1;
      var maxTime = Math.Sqrt(dx * dx + dy * dy) / velocity;
      var time = 0.0;
      // Atan2 keeps the side of (x2, y2), dx zero included, and gives 0 when both are zero.
      double alpha = Math.Atan2(dy, dx);
      while (time < maxTime) 
      {
        yield return new Tuple<double, double>(x1 + velocity * time * Math.Cos(alpha), y1 + velocity * time * Math.Sin(alpha));
        time += 1;
      }
      yield return new Tuple<double, double>(x2, y2);
    }
  }

  [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
  public class Explosion
  {
    double y;
    double x;
    Ellipse explosion;

    public Explosion(double x, double y)
    {
      this.x = x;
      this.y = y;
      this.explosion = new Ellipse { Opacity = 0.5, Fill = Resources.bombBrush };
    }

    public Ellipse Control
    {
      get { return explosion; }
    }

    public void Update(double r)
    {
      // Offsetting by r centres the circle on (x, y) as it grows or shrinks.
      explosion.RenderTransform = new TranslateTransform { X = x - r, Y = y - r };
      explosion.Width = r * 2;
      explosion.Height = r * 2;
    }

    static public IEnumerable<double> Path(double radius)
    {
      var minR = 10;
      var maxR = 30;
      var dr = 0.1;
      var time = 0.0;
      // (30 - 10) * 2 / 0.1 gives 400 steps.
      var maxTime = ((maxR - minR) * 2) / dr;
      while (time < maxTime)
      {
        // The radius falls from 30 at step 0 to 10 at step 200, then rises back to 29.9 at step
        // 399.
        yield return minR + Math.Abs(time * dr - (maxR - minR));
        time += 1.0;
      }
    }
  }


  [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
  public class City
  {
    double y;
    double x;
    int width; 
    int height; 
    Canvas canvas;

    public City(double x, double y, int width, int height)
    {
      this.x = x;
      this.y = y;
      this.width = width;
      this.height = height;
      this.canvas = new Canvas();

      var brush1 = new SolidColorBrush(Colors.Blue);
      // Back layer: blocks 2 to 4 wide, between half and full city height, using integer division.
      this.fill(
              SeqModule.ToList(Operators.CreateSequence(Operators.OperatorIntrinsics.RangeInt32(2, 1, 4))),
              SeqModule.ToList(Operators.CreateSequence(Operators.OperatorIntrinsics.RangeInt32(this.height / 2, 1, this.height))),
              brush1);

      var brush2 = new SolidColorBrush(Colors.Cyan);
      // Front layer: blocks 1 to 3 wide, between a quarter and two thirds of the height.
      this.fill(
              SeqModule.ToList(Operators.CreateSequence(Operators.OperatorIntrinsics.RangeInt32(1, 1, 3))),
              SeqModule.ToList(Operators.CreateSequence(Operators.OperatorIntrinsics.RangeInt32(this.height / 4, 1, this.height*2/3))),
              brush2);
    }

    /// <summary>
    /// City n of four on the ground strip of a canvas of the given size, 40 wide and 30 high with
    /// its bottom at height - 20: cities 1 and 2 in two equal slots left of the launcher mound
    /// (width / 2 +- 40), cities 3 and 4 in two right of it, each centred in its slot.
    /// </summary>
    public City(double width, double height, int n)
      : this((n <= 2 ? 0 : width / 2 + 40) + (width / 2 - 40) / 2 * ((n - 1) % 2) + ((width / 2 - 40) / 2 - 40) / 2,
             height - 20 - 30, 40, 30)
    {
    }

    public Canvas Control
    {
      get { return canvas; }
    }

    /// <summary>
    /// True where x lies in the city's width, the same half-open range IsHit uses.
    /// </summary>
    public bool Contains(double x)
    {
      return IsHit(x, y);
    }

    public bool IsHit(double px, double py)
    {
      // Half-open box, so points on the right or bottom edge do not count.
      return px >= x && px < x+width && py >= y && py < y + height;
    }

    void fill(IEnumerable<int> ws, IEnumerable<int> hs, Brush brush)
    {
      // Stops once w reaches width, so the last block can run past the right edge.
      for (var w = 0; w < width; )
      {
        var blockWidth = SeqModule.Get(Resources.rand.Next(SeqModule.Length(ws)), ws);
        var blockHeight = SeqModule.Get(Resources.rand.Next(SeqModule.Length(hs)), hs);
        var r = new Rectangle {Width = blockWidth, Height = blockHeight, Fill = brush};
        // Each block is bottom-aligned to y + height.
        r.RenderTransform = new TranslateTransform {X = x + w, Y = y + (height - blockHeight)};
        canvas.Children.Add(r);
        w += blockWidth;
      }
    }
  }
}
