using System;
using System.Drawing;
using System.Globalization;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using Impl = GraphABC_implementation______.GraphABC_implementation______;

namespace GraphABC;

public delegate void SetPanelHiddenHandler();

public delegate void SetPanelHiddenKeyHandler();

public class GraphABCWindow
{
    public int Height
    {
        get { return GraphABC.WindowHeight(); }
    }
}

/// <summary>
/// The current pen: the helper's pen that lines and outlines are drawn with.
/// </summary>
public class GraphABCPen
{
    public Color Color
    {
        get { return GraphABCHelper.GraphABCHelper._ColorLinePen.Color; }
        set { GraphABCHelper.GraphABCHelper._ColorLinePen.Color = value; }
    }
}

/// <summary>
/// The current brush: fills use CurrentSolidBrush unless the style is bsClear.
/// </summary>
public class GraphABCBrush
{
    public BrushStyleType Style = BrushStyleType.bsSolid;

    public Color Color
    {
        get { return Impl.CurrentSolidBrush.Color; }
        set { Impl.CurrentSolidBrush.Color = value; }
    }
}

public class GraphABCFont
{
    public Font NETFont = new Font("Arial", 10);
}

/// <summary>
/// The drawing surface of the window. It shows the off-screen buffer and hands every key,
/// arrows included, to GraphABC.OnKeyDown as its virtual key code.
/// </summary>
public class ABCControl : Control
{
    public ABCControl(int w, int h)
    {
        Size = new Size(w, h);
        Dock = DockStyle.Fill;
    }

    protected override bool IsInputKey(Keys keyData)
    {
        return true;
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        GraphABC.OnKeyDown?.Invoke((int)e.KeyCode);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        lock (this)
            e.Graphics.DrawImage(Impl.__buffer, 0, 0, Impl.__buffer.Width, Impl.__buffer.Height);
    }

    /// <summary>
    /// Closing the window ends the program, whatever its other threads are doing.
    /// </summary>
    public void OnClosing(object sender, FormClosingEventArgs e)
    {
        Environment.Exit(0);
    }
}

/// <summary>
/// Drawing goes to the off-screen buffer under a lock on GraphControl, so the program's thread
/// and the window's thread may both draw; the window is shown on its own thread.
/// </summary>
public class GraphABC
{
    public static Action<int> OnKeyDown;

    public static Form MainForm()
    {
        return Impl._MainForm;
    }

    public static GraphABCWindow Window()
    {
        return Impl._Window;
    }

    /// <summary>
    /// Makes the 640x480 buffer, starts the window thread and waits until the window can take
    /// calls.
    /// </summary>
    public static void InitGraphABC()
    {
        Impl.__buffer = new Bitmap(640, 480);
        Impl.OffscreenGraphics = Graphics.FromImage(Impl.__buffer);
        Impl.OffscreenGraphics.Clear(Color.White);
        Impl.OffscreenGraphics.SmoothingMode = SmoothingMode.AntiAlias;
        Impl.CurrentSolidBrush = new SolidBrush(Color.White);
        Impl.TextFormat = new StringFormat(StringFormat.GenericTypographic);
        Impl.TextFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        Impl.NotLockDrawing = true;
        Impl.MainFormThread = new Thread(Impl.InitAndRunForm);
        Impl.MainFormThread.SetApartmentState(ApartmentState.STA);
        Impl.MainFormThread.Start();
        // The window takes calls once its handle belongs to the window's thread.
        while (!Impl.StartIsComplete || !Impl._MainForm.InvokeRequired)
            Thread.Sleep(10);
        Invoke(() => Impl.MainGraphics = Graphics.FromHwnd(Impl.GraphControl.Handle));
        Impl.MainGraphics.SmoothingMode = SmoothingMode.AntiAlias;
        PABCSystem.PABCSystem.CurrentIOSystem = new IOGraphABCSystem();
    }

    static void Invoke(MethodInvoker m)
    {
        if (Impl._MainForm.InvokeRequired)
            Impl._MainForm.Invoke(m);
        else
            m();
    }

    static void Draw(Action<Graphics> d)
    {
        lock (Impl.GraphControl)
            d(Impl.OffscreenGraphics);
        if (Impl.NotLockDrawing)
            Redraw();
    }

    public static void LockDrawing()
    {
        Impl.NotLockDrawing = false;
    }

    public static void Redraw()
    {
        Invoke(() => Impl.GraphControl.Invalidate());
    }

    public static int WindowWidth()
    {
        return Impl.GraphControl.Width;
    }

    public static int WindowHeight()
    {
        return Impl.GraphControl.Height;
    }

    /// <summary>
    /// Sets the drawing area's size; the buffer grows with it and keeps what it holds.
    /// </summary>
    public static void SetWindowSize(int w, int h)
    {
        lock (Impl.GraphControl)
            if (w > Impl.__buffer.Width || h > Impl.__buffer.Height)
            {
                Bitmap b = new Bitmap(Math.Max(w, Impl.__buffer.Width), Math.Max(h, Impl.__buffer.Height));
                Graphics g = Graphics.FromImage(b);
                g.Clear(Color.White);
                g.DrawImage(Impl.__buffer, 0, 0, Impl.__buffer.Width, Impl.__buffer.Height);
                g.SmoothingMode = Impl.OffscreenGraphics.SmoothingMode;
                Impl.OffscreenGraphics.Dispose();
                Impl.__buffer.Dispose();
                Impl.__buffer = b;
                Impl.OffscreenGraphics = g;
            }
        Invoke(() => Impl.ChangeFormClientSize(w, h));
    }

    public static void SetWindowTitle(string s)
    {
        Invoke(() => Impl.ChangeFormTitle(s));
    }

    public static void SetWindowIsFixedSize(bool b)
    {
        Invoke(() =>
        {
            Impl.SetBorderStyleInternal(b ? FormBorderStyle.FixedSingle : FormBorderStyle.Sizable);
            Impl.SetMaximizeBoxInternal(!b);
        });
    }

    public static void SetSmoothingOff()
    {
        lock (Impl.GraphControl)
        {
            Impl.OffscreenGraphics.SmoothingMode = SmoothingMode.None;
            Impl.MainGraphics.SmoothingMode = SmoothingMode.None;
        }
    }

    public static void ClearWindow()
    {
        Draw(g => g.Clear(Color.White));
    }

    public static Color RGB(int r, int g, int b)
    {
        return Color.FromArgb(r, g, b);
    }

    public static void SetPenColor(Color c)
    {
        Impl._Pen.Color = c;
    }

    public static void SetBrushColor(Color c)
    {
        Impl._Brush.Color = c;
    }

    public static Color BrushColor()
    {
        return Impl._Brush.Color;
    }

    public static void SetBrushStyle(BrushStyleType st)
    {
        Impl._Brush.Style = st;
    }

    /// <summary>
    /// Fills from (x1, y1) up to (x2, y2), both corners' far sides excluded, and outlines it.
    /// </summary>
    public static void Rectangle(int x1, int y1, int x2, int y2)
    {
        Draw(g =>
        {
            if (Impl._Brush.Style != BrushStyleType.bsClear)
                g.FillRectangle(Impl.CurrentSolidBrush, x1, y1, x2 - x1, y2 - y1);
            g.DrawRectangle(GraphABCHelper.GraphABCHelper._ColorLinePen, x1, y1, x2 - x1 - 1, y2 - y1 - 1);
        });
    }

    public static void Polygon(Point[] points)
    {
        Draw(g =>
        {
            if (Impl._Brush.Style != BrushStyleType.bsClear)
                g.FillPolygon(Impl.CurrentSolidBrush, points);
            g.DrawPolygon(GraphABCHelper.GraphABCHelper._ColorLinePen, points);
        });
    }

    /// <summary>
    /// Draws s in the font colour, on the brush colour unless the brush style is bsClear.
    /// </summary>
    public static void TextOut(int x, int y, string s)
    {
        Draw(g =>
        {
            if (Impl._Brush.Style != BrushStyleType.bsClear)
                g.FillRectangle(Impl.CurrentSolidBrush, x, y, TextWidth(s), TextHeight(s));
            g.DrawString(s, Impl._Font.NETFont, GraphABCHelper.GraphABCHelper._CurrentTextBrush, x, y, Impl.TextFormat);
        });
    }

    static SizeF TextSize(string s)
    {
        lock (Impl.GraphControl)
            return Impl.OffscreenGraphics.MeasureString(s, Impl._Font.NETFont, PointF.Empty, Impl.TextFormat);
    }

    public static int TextWidth(string s)
    {
        return (int)TextSize(s).Width;
    }

    public static int TextHeight(string s)
    {
        return (int)TextSize(s).Height;
    }

    public static void SetFontName(string name)
    {
        Impl._Font.NETFont = new Font(name, Impl._Font.NETFont.Size);
    }

    public static void SetFontSize(int size)
    {
        Impl._Font.NETFont = new Font(Impl._Font.NETFont.FontFamily, size);
    }
}

/// <summary>
/// The window console: writes draw text at the text cursor; reads take what was typed into the
/// input line, which is shown, while MainThread waits suspended, whenever nothing is left.
/// </summary>
public class IOGraphABCSystem : PABCSystem.IOSystem
{
    static void WaitForLine()
    {
        while (Impl.readbuffer == "")
        {
            GraphABC.MainForm().Invoke(new MethodInvoker(Impl.SetIOPanelVisible));
            Impl.MainThread.Suspend();
        }
    }

    public int peek()
    {
        WaitForLine();
        return Impl.readbuffer[0];
    }

    public char read_symbol()
    {
        WaitForLine();
        char c = Impl.readbuffer[0];
        Impl.readbuffer = Impl.readbuffer.Substring(1);
        return c;
    }

    void SkipBlanks()
    {
        while (char.IsWhiteSpace((char)peek()))
            read_symbol();
    }

    /// <summary>
    /// After blanks and line ends, the characters up to the next blank or line end.
    /// </summary>
    string Word()
    {
        SkipBlanks();
        string s = "";
        while (Impl.readbuffer != "" && !char.IsWhiteSpace(Impl.readbuffer[0]))
            s += read_symbol();
        return s;
    }

    public void read(ref int x) { x = int.Parse(Word()); }

    public void read(ref double x) { x = double.Parse(Word(), CultureInfo.InvariantCulture); }

    public void read(ref char x)
    {
        SkipBlanks();
        x = read_symbol();
    }

    /// <summary>
    /// After blanks and line ends, the rest of the line; the line end stays for readln.
    /// </summary>
    public void read(ref string x)
    {
        SkipBlanks();
        int end = Impl.readbuffer.IndexOfAny(new[] { '\r', '\n' });
        x = Impl.readbuffer.Substring(0, end);
        Impl.readbuffer = Impl.readbuffer.Substring(end);
    }

    public void read(ref byte x) { x = byte.Parse(Word()); }

    public void read(ref sbyte x) { x = sbyte.Parse(Word()); }

    public void read(ref short x) { x = short.Parse(Word()); }

    public void read(ref ushort x) { x = ushort.Parse(Word()); }

    public void read(ref uint x) { x = uint.Parse(Word()); }

    public void read(ref long x) { x = long.Parse(Word()); }

    public void read(ref ulong x) { x = ulong.Parse(Word()); }

    public void read(ref float x) { x = float.Parse(Word(), CultureInfo.InvariantCulture); }

    public void read(ref bool x) { x = bool.Parse(Word()); }

    /// <summary>
    /// Drops what is left of the typed line, its line end included.
    /// </summary>
    public void readln()
    {
        while (read_symbol() != '\n')
        {
        }
    }

    public void write(object obj)
    {
        string s = obj.ToString();
        GraphABC.TextOut(Impl.writecoords.X, Impl.writecoords.Y, s);
        Impl.writecoords.X += GraphABC.TextWidth(s);
    }

    public unsafe void write(void* p)
    {
        write((IntPtr)p);
    }

    public void writeln()
    {
        Impl.NextLine();
    }
}
