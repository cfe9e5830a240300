/*
 * Holds the shared static state of the drawing window and builds it. That state is the form, the
 * drawing control, the GDI+ graphics, the pens, the brushes and the text cursor. InitForm creates
 * a 640×480 form with a hidden input panel, and InitAndRunForm then runs its message loop. Line
 * input is a handshake. SetIOPanelVisible shows the panel. Enter or the button stores the typed
 * text plus a newline in readbuffer, hides the panel on the UI thread, and resumes MainThread.
 * __InitModule records MainThread before initialisation starts.
 */
using GraphABC;
using PABCSystem;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Threading;

namespace GraphABC_implementation______;

[ImplementationMarker]
public class GraphABC_implementation______
{
    /// <summary>
    /// Set by __InitModule to the thread that initialised the module; both Enter handlers call
    /// Resume on it after filling readbuffer.
    /// </summary>
    public static Thread MainThread;

    /// <summary>
    /// The last submitted line with Environment.NewLine appended; each Enter or button press
    /// overwrites it.
    /// </summary>
    public static string readbuffer = "";
    public static GraphABC.GraphABCWindow _Window = new GraphABC.GraphABCWindow();
    public static Form _MainForm;
    public static GraphABC.ABCControl _GraphABCControl;
    public static GraphABC.GraphABCPen _Pen = new GraphABC.GraphABCPen();
    public static GraphABC.GraphABCBrush _Brush = new GraphABC.GraphABCBrush();
    public static GraphABC.GraphABCFont _Font = new GraphABC.GraphABCFont();
    public static Bitmap __buffer;
    public static Bitmap OffscreenBitmap;
    public static Graphics MainGraphics;
    public static Graphics OffscreenGraphics;
    public static ABCControl GraphControl;
    public static TextBox InputBox;
    public static Panel IOPanel;
    public static Button EnterButton;
    public static SolidBrush CurrentSolidBrush;
    public static HatchBrush CurrentHatchBrush;
    public static LinearGradientBrush CurrentGradientBrush;
    public static SolidBrush PixelBrush;
    public static int x_coord;
    public static int y_coord;
    public static bool NotLockDrawing;
    public static bool StartIsComplete;
    public static Thread MainFormThread;
    /// <summary>
    /// Text output cursor starting at (1, 1); NextLine returns X to 1 and moves Y down one line.
    /// </summary>
    public static Point writecoords = new Point(1, 1);
    public static StringFormat TextFormat;

    public static void Swap(ref int x1, ref int x2)
    {
        int a = x1;
        x1 = x2;
        x2 = a;
    }

    /// <summary>
    /// After the client size changes, ResizeHelper rebuilds MainGraphics from the control's handle.
    /// </summary>
    public static void ChangeFormClientSize(int w, int h)
    {
        GraphABC.GraphABC.MainForm().ClientSize = new Size(w, h);
        ResizeHelper();
    }

    /// <summary>
    /// Precondition: MainGraphics and GraphControl already exist. The lock on GraphControl covers
    /// the swap, so code locking the same object never draws through the disposed Graphics. The
    /// smoothing mode and transform are read before Dispose and put on the new object. The
    /// Transform getter returns a copy, so that copy is disposed once assigned.
    /// </summary>
    public static void ResizeHelper()
    {
        Monitor.Enter(GraphControl);
        SmoothingMode mode = MainGraphics.SmoothingMode;
        Matrix transform = MainGraphics.Transform;
        MainGraphics.Dispose();
        MainGraphics = Graphics.FromHwnd(GraphControl.Handle);
        MainGraphics.Transform = transform;
        transform.Dispose();
        MainGraphics.SmoothingMode = mode;
        Monitor.Exit(GraphControl);
    }

    public static void ChangeFormTitle(string s)
    {
        GraphABC.GraphABC.MainForm().Text = s;
    }

    public static void SetMaximizeBoxInternal(bool b)
    {
        GraphABC.GraphABC.MainForm().MaximizeBox = b;
    }

    public static void SetBorderStyleInternal(FormBorderStyle st)
    {
        GraphABC.GraphABC.MainForm().FormBorderStyle = st;
    }

    /// <summary>
    /// StartIsComplete is set once InitForm has built every control, but before Application.Run,
    /// which blocks this thread until the main form closes.
    /// </summary>
    public static void InitAndRunForm()
    {
        InitForm();
        StartIsComplete = true;
        Application.Run(GraphABC.GraphABC.MainForm());
    }

    public static void InitForm()
    {
        GraphABCHelper.GraphABCHelper._CurrentTextBrush = new SolidBrush(Color.Black);
        GraphABCHelper.GraphABCHelper._ColorLinePen = new Pen(Color.Black);
        GraphControl = new ABCControl(640, 480);
        _MainForm = new Form();
        _MainForm.Text = "GraphABC.NET";
        _MainForm.ClientSize = new Size(640, 480);
        _MainForm.Controls.Add(GraphControl);
        _MainForm.TopMost = true;
        _MainForm.StartPosition = FormStartPosition.CenterScreen;
        // Closing the form is routed to the drawing control's OnClosing.
        _MainForm.FormClosing += new FormClosingEventHandler(GraphControl.OnClosing);
        IOPanel = new Panel();
        IOPanel.Dock = DockStyle.Bottom;
        InputBox = new TextBox();
        InputBox.Dock = DockStyle.Fill;
        InputBox.Top = 480;
        EnterButton = new Button();
        EnterButton.Text = "Ввести";
        EnterButton.Dock = DockStyle.Right;
        EnterButton.Click += new EventHandler(EnterButtonClick);
        IOPanel.Visible = false;
        // The panel is exactly one textbox high, matching the amount SetIOPanelVisible and
        // SetIOPanelInVisible add to and take from the form height.
        IOPanel.Size = new Size(640, InputBox.Height);
        IOPanel.Controls.Add(InputBox);
        IOPanel.Controls.Add(EnterButton);
        // KeyPreview lets the form's KeyDown see Return even while InputBox has focus.
        _MainForm.KeyPreview = true;
        _MainForm.KeyDown += new KeyEventHandler(ReadlnTextBoxKeyDown);
        _MainForm.Controls.Add(IOPanel);
    }

    /// <summary>
    /// Clicks while the panel is hidden are ignored, so they neither overwrite readbuffer nor
    /// resume MainThread.
    /// </summary>
    public static void EnterButtonClick(object Sender, EventArgs e)
    {
        if (!IOPanel.Visible)
        {
            return;
        }

        readbuffer = InputBox.Text + Environment.NewLine;
        // Invoke runs the hiding step on the panel's UI thread and waits for it before MainThread
        // is resumed.
        IOPanel.Invoke(new SetPanelHiddenHandler(SetIOPanelInVisible));
        MainThread.Resume();
    }

    public static void SetIOPanelInVisible()
    {
        IOPanel.Visible = false;
        GraphABC.GraphABC.MainForm().ActiveControl = GraphControl;
        GraphABC.GraphABC.MainForm().Height = GraphABC.GraphABC.MainForm().Height - InputBox.Height;
    }

    /// <summary>
    /// Same handshake as EnterButtonClick, but fired only by Return; other keys pass through
    /// untouched.
    /// </summary>
    public static void ReadlnTextBoxKeyDown(object Sender, KeyEventArgs e)
    {
        if (!IOPanel.Visible)
        {
            return;
        }

        if (e.KeyCode == Keys.Return)
        {
            readbuffer = InputBox.Text + Environment.NewLine;
            IOPanel.Invoke(new SetPanelHiddenKeyHandler(SetIOPanelInVisible));
            MainThread.Resume();
        }
    }

    public static void NoOperation()
    {
    }

    /// <summary>
    /// Y advances by the height of "a" minus 1 and wraps to 1 once it passes the window height.
    /// With a text height of 16, Y goes 1, 16, 31, and so on.
    /// </summary>
    public static void NextLine()
    {
        writecoords.X = 1;
        writecoords.Y = writecoords.Y + (GraphABC.GraphABC.TextHeight("a") - 1);
        if (writecoords.Y > GraphABC.GraphABC.Window().Height)
        {
            writecoords.Y = 1;
        }
    }

    /// <summary>
    /// Clears the previous entry. It grows the form by InputBox.Height, which SetIOPanelInVisible
    /// later subtracts, so the two calls must alternate to keep the form size stable. Focus moves
    /// to InputBox.
    /// </summary>
    public static void SetIOPanelVisible()
    {
        InputBox.Text = "";
        IOPanel.Visible = true;
        GraphABC.GraphABC.MainForm().Height = GraphABC.GraphABC.MainForm().Height + InputBox.Height;
        GraphABC.GraphABC.MainForm().ActiveControl = InputBox;
    }

    public static void ChangeFormPos(int l, int t)
    {
        GraphABC.GraphABC.MainForm().Left = l;
        GraphABC.GraphABC.MainForm().Top = t;
    }

    public static void _MinimizeWindow()
    {
        _MainForm.WindowState = FormWindowState.Minimized;
    }

    public static void _MaximizeWindow()
    {
        _MainForm.WindowState = FormWindowState.Maximized;
    }

    public static void _NormalizeWindow()
    {
        _MainForm.WindowState = FormWindowState.Normal;
    }

    public static bool firstcall = true;

    public static void InitializeModule()
    {
        __InitModule();
    }

    /// <summary>
    /// The calling thread becomes MainThread before InitGraphABC runs; this is the thread the Enter
    /// handlers resume.
    /// </summary>
    public static void __InitModule()
    {
        MainThread = Thread.CurrentThread;
        GraphABC.GraphABC.InitGraphABC();
    }
}

public class ImplementationMarkerAttribute : Attribute
{
}
