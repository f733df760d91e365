// Stand-in for the Silverlight plug-in that hosts the game: it creates the App and raises Startup,
// turns typed lines into clicks and timer ticks, prints what the page shows after each, and
// raises Exit at the end of input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

var app = new MissileCommand.App();
app.RaiseStartup();
Console.WriteLine(Page.Show(app.RootVisual));
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 3 && words[0] == "click"
        && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
        && double.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
    {
        Page.Click(app.RootVisual, x, y);
    }
    else if (words.Length == 2 && words[0] == "tick" && int.TryParse(words[1], out var n) && n >= 0)
    {
        DispatcherTimer.RunTicks(n);
    }
    else
    {
        Console.WriteLine("can't read \"" + line + "\": type click X Y or tick N");
        continue;
    }
    Console.WriteLine(Page.Show(app.RootVisual));
}
app.RaiseExit();
Console.WriteLine(Page.Show(app.RootVisual));

/// <summary>What the plug-in knows of the page: its elements, what they show, where a click lands.</summary>
public static class Page
{
    static readonly string[] kinds = { "Canvas", "Ellipse", "Line", "Polygon", "Rectangle" };

    /// <summary>The element and everything it holds, in document order.</summary>
    public static IEnumerable<UIElement> All(UIElement element)
    {
        var held = element is UserControl control && control.Content != null ? new[] { control.Content }
            : element is Panel panel ? panel.Children : Enumerable.Empty<UIElement>();
        return new[] { element }.Concat(held.SelectMany(All));
    }

    /// <summary>One line: the text of every TextBlock, then how many of each kind of element.</summary>
    public static string Show(UIElement root)
    {
        var all = All(root).ToList();
        var counts = kinds.Select(kind => kind + " " + all.Count(e => e.GetType().Name == kind));
        return string.Join(" | ", all.OfType<TextBlock>().Select(t => t.Text).Append(string.Join(", ", counts)));
    }

    /// <summary>A left click at page point (x, y) on the game's canvas, the panel that fills the page.</summary>
    public static void Click(UIElement root, double x, double y)
    {
        All(root).OfType<Canvas>().First().RaiseMouseLeftButtonDown(new Point(x, y));
    }
}
