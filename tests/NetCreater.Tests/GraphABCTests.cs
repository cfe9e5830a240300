/*
 * Drives the live GraphABC window that every test shares. Tests check drawing and redraws on the
 * screen or through User.Pixel, key codes reaching OnKeyDown, and the window console. Console
 * reads run on a separate thread standing in for MainThread and are answered with typed keys or by
 * filling the input line. The constructor calls User.Open before each test, and brush style,
 * window size, writecoords and readbuffer are static, so a test that changes one sets it back or
 * sets it first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using GraphABC;
using Xunit;
using ABC = GraphABC.GraphABC;
using IOSystem = PABCSystem.IOSystem;
using Impl = GraphABC_implementation______.GraphABC_implementation______;

public class GraphABCTests
{
    public GraphABCTests()
    {
        User.Open("3 -1 0");
    }

    static void OnWindowThread(MethodInvoker m)
    {
        ABC.MainForm().Invoke(m);
    }

    static Color Screen(int x, int y)
    {
        Point p = Point.Empty;
        // PointToScreen runs on the window thread, which owns the control, and turns control
        // coordinates into the screen coordinates CopyFromScreen needs.
        OnWindowThread(() => p = Impl.GraphControl.PointToScreen(new Point(x, y)));
        using (var b = new Bitmap(1, 1))
        {
            using (var g = Graphics.FromImage(b))
                g.CopyFromScreen(p, Point.Empty, new Size(1, 1));
            // Rebuilding from ToArgb gives an unnamed colour, so Assert.Equal against
            // Color.FromArgb compares the channels only.
            return Color.FromArgb(b.GetPixel(0, 0).ToArgb());
        }
    }

    [Fact]
    public void Window_ShowsTheBufferOnRedrawAndTakesItsSizeTitleAndState()
    {
        // 700x520 is past the 640x480 buffer, so SetWindowSize grows it; otherwise the rectangle
        // below, whose fill reaches 689x509, would be cut off at the old edges.
        ABC.SetWindowSize(700, 520);
        Assert.Equal(new Size(700, 520), new Size(ABC.WindowWidth(), ABC.WindowHeight()));
        ABC.SetWindowTitle("Window test");
        Assert.Equal("Window test", ABC.MainForm().Text);
        Thread.Sleep(300);
        ABC.ClearWindow();
        ABC.SetBrushColor(Color.Blue);
        ABC.Rectangle(600, 400, 690, 510);
        Thread.Sleep(300);
        // Still white because Draw calls Redraw only while NotLockDrawing is true, so this expects
        // drawing to be locked and the buffer unshown until Redraw.
        Assert.Equal(Color.FromArgb(255, 255, 255), Screen(650, 450));
        ABC.Redraw();
        Thread.Sleep(300);
        Assert.Equal(Color.FromArgb(0, 0, 255), Screen(650, 450));
        // FixedSingle is what SetWindowIsFixedSize(true) sets; nothing in this test sets it.
        Assert.Equal(FormBorderStyle.FixedSingle, ABC.MainForm().FormBorderStyle);
        OnWindowThread(() => Impl.ChangeFormPos(30, 40));
        Assert.Equal(new Point(30, 40), ABC.MainForm().Location);
    }

    [Fact]
    public void Drawing_FillsWithTheBrushUnlessClearAndOutlinesWithThePen()
    {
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
        // The style is static; restoring bsSolid keeps later tests filling.
        ABC.SetBrushStyle(BrushStyleType.bsSolid);
        Color blue = Color.FromArgb(0, 0, 255), red = Color.FromArgb(255, 0, 0), white = Color.FromArgb(255, 255, 255);
        // x = 10 and 40 lie on the red outlines and x = 20 and 50 inside the blue fills. "  "
        // draws no glyph, but because trailing spaces are measured it still gets a blue box
        // TextWidth by TextHeight from (70, 10).
        Assert.Equal(new[] { red, blue, red, blue, blue }, new[] { User.Pixel(10, 20), User.Pixel(20, 20), User.Pixel(40, 20), User.Pixel(50, 20), User.Pixel(72, 14) });
        // With bsClear the outlines stay red, and every inside, the text box's included, stays
        // white.
        Assert.Equal(new[] { red, white, red, white, white }, new[] { User.Pixel(10, 50), User.Pixel(20, 50), User.Pixel(40, 50), User.Pixel(50, 50), User.Pixel(72, 44) });
    }

    [Fact]
    public void Keys_ReachOnKeyDownAsVirtualKeyCodes()
    {
        var keys = new List<int>();
        // The handler runs on the window thread; the list is read only after the sleep below.
        ABC.OnKeyDown = k => keys.Add(k);
        ABC.SetWindowTitle("Keys test");
        User.Type("Keys test", "Up Left Home End BackSpace Return equal minus KP_Add KP_Subtract a");
        Thread.Sleep(500);
        // IsInputKey returning true lets arrows, Home and End through, and each key arrives as its
        // Keys value: "equal" and "minus" give 187 and 189, and keypad + and - give 107 and 109.
        Assert.Equal(new[] { 38, 37, 36, 35, 8, 13, 187, 189, 107, 109, 65 }, keys.ToArray());
    }

    /// <summary>
    /// Reads on another thread, as MainThread; each time it waits on the input line, the user
    /// answers it with the next line.
    /// </summary>
    static void Ask(Action<IOSystem> read, params Action[] answers)
    {
        // xUnit would not see an exception thrown on the reader thread, so it is kept here and
        // checked after Join.
        Exception error = null;
        var reader = new Thread(() =>
        {
            try { read(PABCSystem.PABCSystem.CurrentIOSystem); }
            catch (Exception e) { error = e; }
        });
        // WaitForLine waits only while readbuffer is empty, so text left by an earlier test would
        // answer the reads instead.
        Impl.readbuffer = "";
        // WaitForLine suspends Impl.MainThread, which must be the reader and not this thread,
        // which gives the answers.
        Impl.MainThread = reader;
        reader.Start();
        foreach (Action answer in answers)
        {
            // Answering only once the reader is suspended ties each answer to one wait; if the
            // reader has already ended, the answer is still given.
            while (reader.IsAlive && (reader.ThreadState & ThreadState.Suspended) == 0)
                Thread.Sleep(10);
            answer();
        }
        // A reader left suspended, as when fewer answers than waits are given, fails here after 5
        // s.
        Assert.True(reader.Join(5000));
        Assert.Null(error);
    }

    static Action Line(string text)
    {
        // Sets the input box and clicks Enter on the window thread that owns them, like typing a
        // whole line.
        return () => OnWindowThread(() =>
        {
            Impl.InputBox.Text = text;
            Impl.EnterButton.PerformClick();
        });
    }

    [Fact]
    public void ConsoleRead_ShowsTheInputLineAndParsesWhatIsTyped()
    {
        int a = 0, b = 0;
        ABC.SetWindowTitle("Console test");
        Ask(io => { io.read(ref a); io.read(ref b); io.readln(); },
            () => User.Type("Console test", "2 space 3 Return"));
        Assert.Equal((2, 3), (a, b));
        // readln stops right after '\n', so an empty readbuffer shows that the typed line ended in
        // '\n' with nothing after it.
        Assert.Equal("", Impl.readbuffer);
        Assert.False(Impl.IOPanel.Visible);
    }

    [Fact]
    public void Read_SkipsBlanksAndLineEndsReadsEachKindAndAsksAgainOnAnEmptyLine()
    {
        char c = ' ';
        int i = 0;
        double d = 0;
        bool b = false;
        string s = null;
        int peeked = 0;
        Ask(io =>
        {
            io.read(ref c);
            io.read(ref i);
            io.read(ref d);
            io.read(ref b);
            io.read(ref s);
            peeked = io.peek();
            io.readln();
        }, Line(""), Line("  x -7 2.5 true"), Line("   rest of  line"));
        // The inner double space survives because read(ref s) takes everything up to the line end;
        // peek then sees the '\n' that read(ref s) leaves.
        Assert.Equal(('x', -7, 2.5, true, "rest of  line", '\n'), (c, i, d, b, s, (char)peeked));
    }

    [Fact]
    public void Write_DrawsAtTheTextCursorAndWritelnMovesItToTheNextLine()
    {
        // Size and text cursor are shared, so known start values are set first.
        ABC.SetWindowSize(640, 480);
        ABC.ClearWindow();
        IOSystem io = PABCSystem.PABCSystem.CurrentIOSystem;
        Impl.writecoords = new Point(1, 1);
        io.write("ab");
        // write moves X by the TextWidth of what it drew and leaves Y.
        Assert.Equal(new Point(1 + ABC.TextWidth("ab"), 1), Impl.writecoords);
        PABCSystem.PABCSystem.writeln();
        Assert.Equal(new Point(1, ABC.TextHeight("a")), Impl.writecoords);
        bool drawn = false;
        // The diagonal from (1, 1) runs through the text line, and some stroke of "ab" is expected
        // to cross it.
        for (int x = 1; x < Impl.writecoords.Y; x++)
            drawn |= User.Pixel(x, x) != Color.FromArgb(255, 255, 255);
        Assert.True(drawn);
    }
}
