using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using GraphABC;
using Xunit;
using ABC = GraphABC.GraphABC;
using Impl = GraphABC_implementation______.GraphABC_implementation______;

public class GraphABCTests
{
    static void OnWindowThread(MethodInvoker m)
    {
        ABC.MainForm().Invoke(m);
    }

    static Color Buffer(int x, int y)
    {
        lock (Impl.GraphControl)
            return Color.FromArgb(Impl.__buffer.GetPixel(x, y).ToArgb());
    }

    static Color Screen(int x, int y)
    {
        Point p = Point.Empty;
        OnWindowThread(() => p = Impl.GraphControl.PointToScreen(new Point(x, y)));
        using (var b = new Bitmap(1, 1))
        {
            using (var g = Graphics.FromImage(b))
                g.CopyFromScreen(p, Point.Empty, new Size(1, 1));
            return Color.FromArgb(b.GetPixel(0, 0).ToArgb());
        }
    }

    [Fact]
    public void Window_ShowsTheBufferOnRedrawAndTakesItsSizeTitleAndState()
    {
        User.Open("3 -1 0");
        ABC.SetWindowSize(700, 520);
        Assert.Equal(new Size(700, 520), new Size(ABC.WindowWidth(), ABC.WindowHeight()));
        ABC.SetWindowTitle("Window test");
        Assert.Equal("Window test", ABC.MainForm().Text);
        ABC.ClearWindow();
        ABC.SetBrushColor(Color.Blue);
        ABC.Rectangle(600, 400, 690, 510);
        Thread.Sleep(300);
        Assert.Equal(Color.FromArgb(255, 255, 255), Screen(650, 450));
        ABC.Redraw();
        Thread.Sleep(300);
        Assert.Equal(Color.FromArgb(0, 0, 255), Screen(650, 450));
        Assert.Equal(FormBorderStyle.FixedSingle, ABC.MainForm().FormBorderStyle);
        OnWindowThread(() => Impl.ChangeFormPos(30, 40));
        Assert.Equal(new Point(30, 40), ABC.MainForm().Location);
    }

    [Fact]
    public void Drawing_FillsWithTheBrushUnlessClearAndOutlinesWithThePen()
    {
        User.Open("3 -1 0");
        ABC.ClearWindow();
        ABC.SetPenColor(Color.Red);
        ABC.SetBrushColor(Color.Blue);
        ABC.Rectangle(10, 10, 30, 30);
        ABC.Polygon(new[] { new Point(40, 10), new Point(60, 10), new Point(60, 30), new Point(40, 30) });
        ABC.TextOut(70, 10, "  ");
        ABC.SetBrushStyle(BrushStyleType.bsClear);
        ABC.Rectangle(10, 40, 30, 60);
        ABC.Polygon(new[] { new Point(40, 40), new Point(60, 40), new Point(60, 60), new Point(40, 60) });
        ABC.TextOut(70, 40, "  ");
        ABC.SetBrushStyle(BrushStyleType.bsSolid);
        Color blue = Color.FromArgb(0, 0, 255), red = Color.FromArgb(255, 0, 0), white = Color.FromArgb(255, 255, 255);
        Assert.Equal(new[] { red, blue, red, blue, blue }, new[] { Buffer(10, 20), Buffer(20, 20), Buffer(40, 20), Buffer(50, 20), Buffer(72, 14) });
        Assert.Equal(new[] { red, white, red, white, white }, new[] { Buffer(10, 50), Buffer(20, 50), Buffer(40, 50), Buffer(50, 50), Buffer(72, 44) });
    }

    [Fact]
    public void Keys_ReachOnKeyDownAsVirtualKeyCodes()
    {
        User.Open("3 -1 0");
        var keys = new List<int>();
        ABC.OnKeyDown = k => keys.Add(k);
        ABC.SetWindowTitle("Keys test");
        User.Type("Keys test", "Up Left Home End BackSpace Return equal minus KP_Add KP_Subtract a");
        Thread.Sleep(500);
        Assert.Equal(new[] { 38, 37, 36, 35, 8, 13, 187, 189, 107, 109, 65 }, keys.ToArray());
    }
}
