using System;
using PABCSystem;
using Canvas = GraphCanvas.GraphCanvas;
using Impl = GraphABC_implementation______.GraphABC_implementation______;

/// <summary>
/// The README's examples: with no argument the window console reads two numbers and writes
/// their sum; with "canvas" GraphCanvas draws a picture, saves it and reads it back.
/// </summary>
public class Example
{
    [STAThread]
    public static void Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "canvas")
        {
            Picture();
            return;
        }
        Impl.InitializeModule();
        IOSystem io = PABCSystem.PABCSystem.CurrentIOSystem;
        int a = 0, b = 0;
        io.write("Two numbers:");
        io.read(ref a);
        io.read(ref b);
        io.readln();
        io.writeln();
        io.write(a + b);
    }

    static void Picture()
    {
        Canvas.sizeX = 200;
        Canvas.sizeY = 100;
        Canvas.preparecanvas();
        Canvas.lineout(10, 90, 190, 10);
        Canvas.brushfillset(true);
        Canvas.brushcolorset(Canvas.argb(255, 255, 0, 0));
        Canvas.circleout(50, 50, 30);
        Canvas.brushcolorset(Canvas.argb(255, 0, 0, 255));
        Canvas.polyout(Canvas.polygon(150, 50, 30, 0, 5), 6);
        Canvas.savecanvas("picture");
        Canvas.clearcanvas();
        Canvas.readcanvas("picture");
        var p = Canvas.win[50, 50];
        Console.WriteLine($"{Canvas.sizeX}x{Canvas.sizeY}, pixel (50, 50): {p.r} {p.g} {p.b}");
    }
}
