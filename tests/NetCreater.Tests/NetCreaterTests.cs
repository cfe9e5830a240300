/*
 * Exercises NetCreater.Program in this process against the shared window, feeding virtual key
 * codes through User.Press. Most tests start from User.Open with a net's text, then check entries
 * through Records and screen colours through Face. Several tests set Program's static fields
 * directly. Two tests start the program as its own process to check opening a missing file and
 * closing the window.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using Xunit;
using ABC = GraphABC.GraphABC;
using Program = NetCreater.Program;
using Sys = PABCSystem.PABCSystem;

public class NetCreaterTests
{
    /// <summary>
    /// Keys values as OnKeyDown passes them: Plus and Minus are the main keyboard's = and - keys,
    /// and NumPlus and NumMinus the keypad ones.
    /// </summary>
    const int Up = 38, Down = 40, Left = 37, Right = 39, Home = 36, End = 35, Back = 8;
    const int Plus = 187, Minus = 189, NumPlus = 107, NumMinus = 109;
    static readonly Color Red = Color.FromArgb(255, 128, 128), Green = Color.FromArgb(128, 255, 128);
    static readonly Color Yellow = Color.FromArgb(255, 255, 190), Grey = Color.FromArgb(200, 200, 200);

    /// <summary>
    /// The colour halfway from entry i's centre to its first corner, clear of its number.
    /// </summary>
    static Color Face(int i)
    {
        // Averaging the corners gives the centre: corners (0, 0), (0, -60), (60, -60) and (60, 0)
        // give (30, -30), and the sampled point is (15, -15).
        var pt = Program.T[i].a.NullBasedArray;
        // An entry with n = -1 has four corners, like the tab in the PolygonT test.
        int corners = Program.T[i].n == -1 ? 4 : Program.T[i].n;
        double x = 0, y = 0;
        for (int j = 0; j < corners; j++)
        {
            x += pt[j].x / corners;
            y += pt[j].y / corners;
        }
        return User.Pixel((int)((x + pt[0].x) / 2), (int)((y + pt[0].y) / 2));
    }

    static string Record(int i)
    {
        // Entry i sits at T1[i + 50], so entry 1 is T1[51].
        var e = Program.T1[i + 50];
        return $"{e.n} {e.m} {e.k}";
    }

    static string Records()
    {
        // Entries 1 to n are joined by "|", for example "3 -1 0|3 1 1".
        string s = Record(1);
        for (int i = 2; i <= Program.n; i++)
            s += "|" + Record(i);
        return s;
    }

    [Fact]
    public void NewNet_TypedNameIsCreatedHoldingTheRootTriangle()
    {
        Environment.CurrentDirectory = User.Dir;
        // Deleted so that the typed name is new.
        File.Delete("cube.Net");
        // enterfile waits for keys, so it runs on its own thread.
        var main = new Thread(Program.enterfile);
        main.Start();
        // Keys pressed before enterfile installs addsymbol as OnKeyDown would be lost.
        while (ABC.OnKeyDown == null || ABC.OnKeyDown.Method.Name != "addsymbol")
            Thread.Sleep(10);
        // Types C U B X, erases the X with Backspace, types E, and ends with Return (13); the name
        // is expected in lower case with ".Net" added.
        User.Press('C', 'U', 'B', 'X', Back, 'E', 13);
        Assert.True(main.Join(5000));
        Assert.Equal("cube.Net", Program.s);
        Assert.Equal("3 -1 0", File.ReadAllText("cube.Net"));
    }

    [Fact]
    public void OpenNet_LoadsTheRecordsAndDrawsThem()
    {
        // Both \r\n and \n end a record.
        User.Open("3 -1 0\r\n4 1 1\n-1 2 2");
        Assert.Equal("3 -1 0|4 1 1|-1 2 2", Records());
        Assert.Equal(Red, Face(1));
        Assert.Equal(Green, Face(2));
        // Entry 3 has n = -1 and shows grey.
        Assert.Equal(Grey, Face(3));
    }

    [Fact]
    public void Select_MovesTheEntryAndFieldAndTheColoursAndListFollow()
    {
        User.Open("3 -1 0\n3 1 1\n3 2 1\n-1 1 2");
        User.Press(Up, Down);
        Assert.Equal(2, Program.p);
        Assert.Equal(new[] { Yellow, Red, Green, Grey }, new[] { Face(1), Face(2), Face(3), Face(4) });
        // The row of p sits mid-window; its field px is framed in black.
        int x = Program.xmax + 22 + ABC.TextHeight(" ");
        int y = ABC.WindowHeight() / 2 - ABC.TextHeight(" ");
        int field = ABC.TextWidth("   ");
        // Past the text "  3  1", the row's background is red.
        Assert.Equal(Red, User.Pixel(x + 4 + ABC.TextWidth("  3  1"), y + 3));
        Assert.Equal(Red, User.Pixel(x + 1 + field, y + 3));
        User.Press(Right, Right);
        Assert.Equal(2, Program.px);
        // The point that was red while px was 1 turns black at px 2, so it lies on the frame of
        // the second field.
        Assert.Equal(Color.FromArgb(0, 0, 0), User.Pixel(x + 1 + field, y + 3));
        User.Press(Left, Left);
        Assert.Equal(1, Program.px);
        // End goes to entry 4, and Down past the last entry leaves p at 4.
        User.Press(End, Down);
        Assert.Equal(4, Program.p);
        User.Press(Home);
        Assert.Equal(1, Program.p);
    }

    [Fact]
    public void Change_ShrinkingDeletesChildrenOnMissingEdges()
    {
        User.Open("4 -1 0\n3 1 4\n3 2 1\n3 1 2");
        // The root goes from 4 to 3. Entry 2 (k 4) and entry 3 (m 2) are dropped, and entry 4 (k
        // 2) becomes entry 2.
        User.Press(Minus);
        Assert.Equal("3 -1 0|3 1 2", Records());
        // Growing back to 4 does not bring the dropped entries back.
        User.Press(NumPlus);
        Assert.Equal("4 -1 0|3 1 2", Records());
    }

    [Fact]
    public void Change_SideCountAndEdgeStayInTheirBounds()
    {
        User.Open("31 -1 0\n3 1 1");
        // Two presses from 31 stop at 32.
        User.Press(Plus, Plus);
        Assert.Equal(32, Program.T1[51].n);
        // The root's k stays 0 under Plus.
        User.Press(Right, Plus);
        Assert.Equal(0, Program.T1[51].k);
        // NumMinus does not take entry 2's k below 1; the 33 Plus presses then stop at 32, the
        // root's n.
        User.Press(Down, NumMinus);
        Assert.Equal(1, Program.T1[52].k);
        for (int i = 0; i < 33; i++)
            User.Press(Plus);
        Assert.Equal(32, Program.T1[52].k);
        // Minus from 3 gives -1, NumMinus keeps it there, and Plus from -1 gives 3 again.
        User.Press(Left, Minus, NumMinus);
        Assert.Equal(-1, Program.T1[52].n);
        User.Press(Plus);
        Assert.Equal(3, Program.T1[52].n);
    }

    [Fact]
    public void AddAndDelete_ChildOnEdgeOneAndSubtreeButNeverTheRoot()
    {
        User.Open("3 -1 0");
        // The second A adds under the entry the first one added, and p follows it to entry 3.
        User.Press('A', 'A');
        Assert.Equal("3 -1 0|3 1 1|3 2 1", Records());
        Assert.Equal(3, Program.p);
        // Backspace on entry 1 deletes nothing.
        User.Press(Home, Back);
        Assert.Equal(3, Program.n);
        // Deleting entry 2 takes entry 3 (m 2) with it and moves p to 1.
        User.Press(Down, Back);
        Assert.Equal("3 -1 0", Records());
        Assert.Equal(1, Program.p);
        // With the root's n at -1, A adds nothing.
        User.Press(Minus, 'A');
        Assert.Equal("-1 -1 0", Records());
    }

    [Fact]
    public void Save_WritesTheRecordsThatOpenReadsBack()
    {
        User.Open("3 -1 0\n5 1 2\n-1 2 4");
        // A on entry 1 inserts 3 1 1 as entry 2. The later entries shift up, and "-1 2 4" becomes
        // "-1 3 4" because its m follows the shift.
        User.Press('A', 'S');
        string nl = Environment.NewLine;
        // Records are separated by Environment.NewLine, with none after the last.
        Assert.Equal("3 -1 0" + nl + "3 1 1" + nl + "5 1 2" + nl + "-1 3 4", File.ReadAllText(Program.s));
        User.Open(File.ReadAllText(Program.s));
        Assert.Equal("3 -1 0|3 1 1|5 1 2|-1 3 4", Records());
    }

    [Fact]
    public void Render_WritesTheBitImageAtTheRenderSizeAndKeepsTheView()
    {
        User.Open("3 -1 0\n4 1 1\n-1 2 2");
        // Kept to show that rendering leaves the shown polygons as they were.
        double corner = Program.T[2].a.NullBasedArray[2].x;
        int view = Program.xmax - 20;
        User.Press('R');
        byte[] bit = File.ReadAllBytes(Program.s + ".bit");
        // Width and height come from the low two bytes of the 32-bit little-endian fields the .bit
        // layout starts with.
        int w = bit[0] + 256 * bit[1], h = bit[4] + 256 * bit[5];
        Assert.Equal(8 + 3 * w * h, bit.Length);
        Assert.InRange(w, view * 5 + 35, view * 5 + 45);
        // A zero byte means some channel is not white, so something was drawn.
        Assert.Contains((byte)0, bit);
        Assert.Equal(corner, Program.T[2].a.NullBasedArray[2].x);
        // A render size below the view size still fits its canvas.
        Program.r_size = 25;
        User.Press('R');
        bit = File.ReadAllBytes(Program.s + ".bit");
        Assert.InRange(bit[0] + 256 * bit[1], view * 25 / 60 + 35, view * 25 / 60 + 45);
    }

    [Fact]
    public void Sizes_StayInTheirBoundsAndShowInTheTitle()
    {
        User.Open("3 -1 0");
        Program.o_size = 195;
        Program.r_size = 395;
        // Two steps up from 195 and from 395 end on 200 and 400, so those are the tops; G takes
        // f_size to 9.
        User.Press('P', 'P', 'T', 'T', 'G');
        Assert.Equal("NetCreater v1.07  o_size:200  r_size:400  f_size:9", ABC.MainForm().Text);
        Program.o_size = 30;
        Program.r_size = 30;
        Program.f_size = 6;
        // Two steps down from 30, 30 and 6 stop at 25, 25 and 5.
        User.Press('I', 'I', 'E', 'E', 'D', 'D');
        Assert.Equal("NetCreater v1.07  o_size:25  r_size:25  f_size:5", ABC.MainForm().Text);
        // size ends at 25, the value o_size took.
        Assert.Equal(25, Program.size);
    }

    [Fact]
    public void AddTAndDeleteT_RenumberTheParents()
    {
        User.Open("3 -1 0\n3 1 1\n3 2 1\n3 1 2");
        // addT inserts "4 2 2" as entry 3 and shifts the later entries up.
        Program.addT(3, 4, 2, 2);
        Assert.Equal("3 -1 0|3 1 1|4 2 2|3 2 1|3 1 2", Records());
        // Deleting entry 2 also removes both entries whose m is 2; the last entry, with m 1,
        // becomes entry 2.
        Program.deleteT(2);
        Assert.Equal("3 -1 0|3 1 2", Records());
    }

    [Fact]
    public void PolygonT_GluesFacesAndTabsToTheParentEdge()
    {
        Program.size = 60;
        // With size 60 the square starts at (0, 0) and goes up into negative y, closing on its
        // first corner.
        Program.polygonT(4, -1, 0, 1);
        var square = Program.T[1].a.NullBasedArray;
        Assert.Equal("0 0|0 -60|60 -60|60 0|0 0", Corners(square, 5));
        // The triangle sits on the square's second edge, (0, -60) to (60, -60); its apex is
        // 60·√3/2 ≈ 52 above, at y ≈ -112.
        Program.polygonT(3, 1, 2, 2);
        Assert.Equal("0 -60|30 -112|60 -60|0 -60", Corners(Program.T[2].a.NullBasedArray, 4));
        // n = -1 gives a tab on the third edge, 9 out from x = 60 and 15 in from each end.
        Program.polygonT(-1, 1, 3, 3);
        Assert.Equal(-1, Program.T[3].n);
        Assert.Equal("69 -15|60 0|60 -60|69 -45|69 -15", Corners(Program.T[3].a.NullBasedArray, 5));
    }

    static string Corners(GraphCanvas.point[] pt, int count)
    {
        string s = "";
        // Rounded to whole units so that the expected strings match exactly.
        for (int i = 0; i < count; i++)
            s += (i > 0 ? "|" : "") + Math.Round(pt[i].x) + " " + Math.Round(pt[i].y);
        return s;
    }

    [Fact]
    public void Backspace_ErasesTheLastLetterAndNothingOutsideTheName()
    {
        Program.s = "ab";
        Program.addsymbol(Back);
        Program.addsymbol(Back);
        // A third Backspace on the empty name must not throw.
        Program.addsymbol(Back);
        Assert.Equal("", Program.s);
        string s = "abc";
        Sys.Delete(ref s, 4, 1);
        // Index 4 is past "abc" and index 0 is before it, so neither call deletes anything.
        Sys.Delete(ref s, 0, 1);
        Assert.Equal("abc", s);
    }

    [Fact]
    public void MissingFile_ShowsTheMessageAndEndsTheProgram()
    {
        var program = User.Start("missing.Net");
        // --sync waits until a visible NetCreater window exists. Its bare title, with no sizes, is
        // expected, and the program must then end on its own.
        Assert.Equal("NetCreater v1.07", User.Run("xdotool", "search --sync --onlyvisible --name NetCreater getwindowname"));
        Assert.True(program.WaitForExit(20000));
    }

    [Theory]
    [InlineData("")]
    [InlineData("cube.Net")]
    public void ClosingTheWindow_EndsTheProgramWhateverMainIsDoing(string file)
    {
        File.WriteAllText(Path.Combine(User.Dir, "cube.Net"), "3 -1 0");
        var program = User.Start(file);
        User.Run("xdotool", "search --sync --onlyvisible --name NetCreater");
        // After 1.5 s the program must still be running, waiting either for a name or with
        // cube.Net open.
        Thread.Sleep(1500);
        Assert.False(program.HasExited);
        User.Close("NetCreater");
        // ABCControl.OnClosing ends the process with Environment.Exit, so it exits whatever its
        // main thread is doing.
        Assert.True(program.WaitForExit(10000));
    }
}
