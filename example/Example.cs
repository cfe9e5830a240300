using System;
using PABCSystem;
using Impl = GraphABC_implementation______.GraphABC_implementation______;

/// <summary>
/// The README's example: the window console reads two numbers and writes their sum.
/// </summary>
public class Example
{
    [STAThread]
    public static void Main()
    {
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
}
