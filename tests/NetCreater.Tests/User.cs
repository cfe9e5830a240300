using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;
using ABC = GraphABC.GraphABC;
using Impl = GraphABC_implementation______.GraphABC_implementation______;
using Program = NetCreater.Program;
using Sys = PABCSystem.PABCSystem;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts GraphABC once for the test run, as Main does, and plays the user: keys through the X
/// server (xdotool), the window manager's close request, and the program started as a process.
/// </summary>
static class User
{
    public static readonly string Dir = Path.Combine(Path.GetTempPath(), "netcreater-tests");

    static User()
    {
        Directory.CreateDirectory(Dir);
        Impl.InitializeModule();
        Sys.TextFileInit(ref Program.f);
        GraphCanvas.GraphCanvas.pensizeset(1.3);
        ABC.LockDrawing();
        ABC.SetFontName("Courier New");
        ABC.SetSmoothingOff();
        ABC.SetWindowIsFixedSize(true);
    }

    /// <summary>
    /// Opens a net as Main does with a file argument, then hands the keys to editText.
    /// </summary>
    public static void Open(string records)
    {
        Program.f_size = 8;
        Program.o_size = 60;
        Program.r_size = 300;
        Program.size = Program.o_size;
        string path = Path.Combine(Dir, "net.Net");
        File.WriteAllText(path, records);
        Program.loadfile(path);
        ABC.ClearWindow();
        ABC.SetFontSize(Program.f_size);
        Program.p = 1;
        Program.px = 1;
        Program.T1[51].n -= 1;
        Program.editText(187);
        ABC.OnKeyDown = Program.editText;
    }

    /// <summary>
    /// The colour at (x, y) of the window's off-screen buffer.
    /// </summary>
    public static Color Pixel(int x, int y)
    {
        lock (Impl.GraphControl)
            return Color.FromArgb(Impl.__buffer.GetPixel(x, y).ToArgb());
    }

    public static void Press(params int[] keys)
    {
        foreach (int k in keys)
            ABC.OnKeyDown(k);
    }

    public static string Run(string file, string args)
    {
        var p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Dir });
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output.Trim();
    }

    /// <summary>
    /// Focuses the visible window with this title and types keysyms.
    /// </summary>
    public static void Type(string title, string keys)
    {
        Run("xdotool", $"search --sync --onlyvisible --name \"{title}\" windowfocus --sync key --delay 50 {keys}");
    }

    /// <summary>
    /// Starts the built program; this run's own window is retitled so that only the program's
    /// window answers to "NetCreater".
    /// </summary>
    public static Process Start(string args)
    {
        ABC.SetWindowTitle("test run");
        string exe = typeof(Program).Assembly.Location;
        return Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {args}") { UseShellExecute = false, WorkingDirectory = Dir });
    }

    [DllImport("libX11.so.6")]
    static extern IntPtr XOpenDisplay(IntPtr name);

    [DllImport("libX11.so.6")]
    static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);

    [DllImport("libX11.so.6")]
    static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, long[] ev);

    [DllImport("libX11.so.6")]
    static extern int XCloseDisplay(IntPtr display);

    /// <summary>
    /// Sends the window the WM_DELETE_WINDOW request that a window manager's close button sends.
    /// </summary>
    public static void Close(string title)
    {
        IntPtr window = (IntPtr)long.Parse(Run("xdotool", $"search --sync --onlyvisible --name \"{title}\"").Split('\n')[0]);
        IntPtr display = XOpenDisplay(IntPtr.Zero);
        // An XClientMessageEvent as 64-bit longs: type, serial, send_event, display, window,
        // message_type, format, data.l[0..4], padded to the size of an XEvent.
        long[] ev = new long[24];
        ev[0] = 33;
        ev[2] = 1;
        ev[3] = (long)display;
        ev[4] = (long)window;
        ev[5] = (long)XInternAtom(display, "WM_PROTOCOLS", false);
        ev[6] = 32;
        ev[7] = (long)XInternAtom(display, "WM_DELETE_WINDOW", false);
        XSendEvent(display, window, false, IntPtr.Zero, ev);
        XCloseDisplay(display);
    }
}
