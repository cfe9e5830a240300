namespace PABCSystem;

using System;
using System.IO;
using System.Threading;

/// <summary>
/// A text file: Assign names it, Reset opens it for reading, Rewrite creates it for writing.
/// </summary>
public class Text
{
    public string Name;
    public StreamReader Reader;
    public StreamWriter Writer;
}

/// <summary>
/// A file of values of ElementType, written and read one value at a time.
/// </summary>
public class TypedFile
{
    public Type ElementType;
    public string Name;
    public FileStream Stream;
}

/// <summary>
/// Runtime helpers. Console-style reads and writes go through CurrentIOSystem, which the
/// graphics unit installs.
/// </summary>
public class PABCSystem
{
    public static IOSystem CurrentIOSystem;

    public static int Trunc(double x)
    {
        return (int)x;
    }

    public static void Str(object x, ref string s)
    {
        s = x.ToString();
    }

    /// <summary>
    /// The value's text right-aligned in width characters; longer text is kept whole.
    /// </summary>
    public static string FormatValue(object x, int width)
    {
        return x.ToString().PadLeft(width);
    }

    public static double Cos(double x)
    {
        return Math.Cos(x);
    }

    public static double Sin(double x)
    {
        return Math.Sin(x);
    }

    public static double Sqrt(double x)
    {
        return Math.Sqrt(x);
    }

    public static double Abs(double x)
    {
        return Math.Abs(x);
    }

    public static double Sqr(double x)
    {
        return x * x;
    }

    public static T Min<T>(T a, T b) where T : IComparable<T>
    {
        return a.CompareTo(b) <= 0 ? a : b;
    }

    public static T Max<T>(T a, T b) where T : IComparable<T>
    {
        return a.CompareTo(b) >= 0 ? a : b;
    }

    /// <summary>
    /// Copies the part of from that fits into to and returns to; from may be null.
    /// </summary>
    public static T[,] CopyWithSize<T>(T[,] from, T[,] to)
    {
        if (from != null)
        {
            int w = Math.Min(from.GetLength(0), to.GetLength(0));
            int h = Math.Min(from.GetLength(1), to.GetLength(1));
            for (int i = 0; i < w; i++)
                for (int j = 0; j < h; j++)
                    to[i, j] = from[i, j];
        }
        return to;
    }

    public static void TypedFileInit(ref TypedFile f, Type elementType)
    {
        f = new TypedFile();
        f.ElementType = elementType;
    }

    public static void Assign(TypedFile f, string name)
    {
        f.Name = name;
    }

    public static void Rewrite(TypedFile f)
    {
        f.Stream = new FileStream(f.Name, FileMode.Create);
    }

    public static void Reset(TypedFile f)
    {
        f.Stream = new FileStream(f.Name, FileMode.Open, FileAccess.Read);
    }

    /// <summary>
    /// Writes each value as one byte, the size of a file of byte's element.
    /// </summary>
    public static void Write(TypedFile f, params object[] values)
    {
        foreach (object v in values)
            f.Stream.WriteByte(Convert.ToByte(v));
    }

    public static object TypedFileRead(TypedFile f)
    {
        return Convert.ChangeType(f.Stream.ReadByte(), f.ElementType);
    }

    public static void Close(TypedFile f)
    {
        f.Stream.Close();
    }

    public static void TextFileInit(ref Text f)
    {
        f = new Text();
    }

    public static void Assign(Text f, string name)
    {
        f.Name = name;
    }

    public static void Reset(Text f)
    {
        f.Reader = new StreamReader(f.Name);
    }

    public static void Rewrite(Text f)
    {
        f.Writer = new StreamWriter(f.Name);
    }

    /// <summary>
    /// Skips blanks and line ends, then reads an optionally signed integer; nothing left reads 0.
    /// </summary>
    public static void read(Text f, ref int x)
    {
        while (f.Reader.Peek() >= 0 && char.IsWhiteSpace((char)f.Reader.Peek()))
            f.Reader.Read();
        string s = "";
        while (f.Reader.Peek() >= 0 && (char.IsDigit((char)f.Reader.Peek()) || (s == "" && f.Reader.Peek() == '-')))
            s += (char)f.Reader.Read();
        x = s == "" ? 0 : int.Parse(s);
    }

    public static void readln(Text f)
    {
        f.Reader.ReadLine();
    }

    public static bool Eof(Text f)
    {
        return f.Reader.Peek() < 0;
    }

    public static void write(Text f, params object[] args)
    {
        foreach (object a in args)
            f.Writer.Write(a);
    }

    public static void writeln(Text f, params object[] args)
    {
        write(f, args);
        f.Writer.WriteLine();
    }

    public static void Close(Text f)
    {
        if (f.Reader != null) f.Reader.Close();
        if (f.Writer != null) f.Writer.Close();
        f.Reader = null;
        f.Writer = null;
    }

    public static void writeln()
    {
        CurrentIOSystem.writeln();
    }

    public static bool FileExists(string name)
    {
        return File.Exists(name);
    }

    public static void Sleep(int ms)
    {
        Thread.Sleep(ms);
    }

    public static void Halt()
    {
        Environment.Exit(0);
    }

    /// <summary>
    /// Deletes count characters from the 1-based position index; an index outside s deletes nothing.
    /// </summary>
    public static void Delete(ref string s, int index, int count)
    {
        if (index >= 1 && index <= s.Length)
            s = s.Remove(index - 1, Math.Min(count, s.Length - index + 1));
    }

    public static int ParamCount()
    {
        return Environment.GetCommandLineArgs().Length - 1;
    }

    public static string ParamStr(int i)
    {
        return Environment.GetCommandLineArgs()[i];
    }
}
