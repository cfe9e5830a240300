/*
 * Checks the static GraphCanvas canvas: colour clamping, alpha blending in pixelset, strokes and
 * fills of lines, circles and polygons, and the .bit file that savecanvas writes and readcanvas
 * reads. win and the sizes are shared, so each test prepares its own canvas, setting the sizes
 * before preparecanvas.
 */
using System;
using System.IO;
using System.Linq;
using GraphCanvas;
using Xunit;
using Canvas = GraphCanvas.GraphCanvas;

public class GraphCanvasTests
{
    static void Prepare(int width, int height)
    {
        Canvas.sizeX = width;
        Canvas.sizeY = height;
        Canvas.preparecanvas();
    }

    static string Argb(pixel p)
    {
        return $"{p.a} {p.r} {p.g} {p.b}";
    }

    static string At(int x, int y)
    {
        return Argb(Canvas.win[x, y]);
    }

    const string White = "255 255 255 255";

    [Fact]
    public void Argb_ClampsEachComponent()
    {
        // 300 and 256 clamp to 255, and -5 clamps to 0.
        Assert.Equal("255 0 128 255", Argb(Canvas.argb(300, -5, 128, 256)));
    }

    [Fact]
    public void Pixelset_BlendsTranslucentOverVisibleAndOverwritesOtherwise()
    {
        Prepare(10, 10);
        Canvas.pixelset(1, 1, Canvas.argb(128, 255, 0, 0));
        // Half-alpha red over opaque white keeps red at 255, takes green and blue to 255 - 128 =
        // 127, and leaves the result opaque.
        Assert.Equal("255 255 127 127", At(1, 1));
        Canvas.pixelset(2, 1, Canvas.argb(255, 0, 0, 255));
        Assert.Equal("255 0 0 255", At(2, 1));
        Canvas.win[3, 1] = Canvas.argb(0, 1, 2, 3);
        // Under alpha 0 the new colour replaces the old one whole, its alpha included.
        Canvas.pixelset(3, 1, Canvas.argb(100, 10, 20, 30));
        Assert.Equal("100 10 20 30", At(3, 1));
        // Stronger over weaker alpha leaves 0..255 and is clamped.
        Canvas.win[4, 1] = Canvas.argb(100, 255, 0, 0);
        Canvas.pixelset(4, 1, Canvas.argb(200, 0, 255, 0));
        Assert.Equal("200 0 255 0", At(4, 1));
        // The canvas is 10 wide, so x = 11 and x = -1 lie outside and must pass without throwing.
        Canvas.pixelset(11, 1, Canvas.argb(255, 0, 0, 0));
        Canvas.pixelset(-1, 1, Canvas.argb(255, 0, 0, 0));
    }

    [Fact]
    public void LineAndCircle_DrawOnTheStrokeOnly()
    {
        Prepare(100, 100);
        Canvas.lineout(10, 10, 50, 10);
        // Equal endpoints draw nothing, as the white (20, 30) shows.
        Canvas.lineout(20, 30, 20, 30);
        Canvas.circleout(50, 60, 20);
        Assert.Equal("255 0 0 0", At(30, 10));
        Assert.Equal(White, At(30, 14));
        Assert.Equal(White, At(20, 30));
        // (70, 60) lies on the radius-20 circle; the centre and (90, 60), 40 out, stay white.
        Assert.NotEqual(White, At(70, 60));
        Assert.Equal(White, At(50, 60));
        Assert.Equal(White, At(90, 60));
    }

    [Fact]
    public void Outcircle_FillsTheDiscOnlyWithBrushfill()
    {
        Prepare(100, 100);
        Canvas.brushcolorset(Canvas.argb(255, 255, 0, 0));
        Canvas.outcircle(30, 30, 20, 2, Canvas.argb(255, 0, 0, 0));
        // Without brushfill only the stroke is drawn.
        Assert.Equal(White, At(30, 30));
        Canvas.brushfillset(true);
        Canvas.outcircle(70, 70, 20, 2, Canvas.argb(255, 0, 0, 0));
        Assert.Equal("255 255 0 0", At(70, 70));
        Assert.Equal(White, At(95, 95));
        // A brush of alpha 0 under the stroke leaves the stroke as it is.
        Canvas.brushcolorset(Canvas.argb(0, 255, 0, 0));
        Canvas.outcircle(70, 30, 20, 2, Canvas.argb(255, 0, 0, 0));
        Assert.Equal(At(30, 10), At(70, 10));
        Assert.Equal(White, At(70, 30));
    }

    [Fact]
    public void Polyout_FillsInsideThePolygonPoints()
    {
        Prepare(100, 100);
        Canvas.brushcolorset(Canvas.argb(255, 0, 0, 255));
        Canvas.polyout(Canvas.polygon(50, 50, 30, 0, 5), 6);
        Assert.Equal("255 0 0 255", At(50, 50));
        Assert.Equal("255 0 0 255", At(50, 25));
        Assert.Equal(White, At(90, 90));
        Assert.Equal(White, At(50, 15));
    }

    [Fact]
    public void SaveAndRead_KeepTheLayoutAndPixelsEvenFromALargerFile()
    {
        // The bare name is resolved against the current directory, so "t" becomes t.bit in
        // User.Dir.
        Environment.CurrentDirectory = User.Dir;
        Prepare(300, 2);
        Canvas.win[1, 1] = Canvas.argb(255, 255, 0, 0);
        Canvas.win[2, 1] = Canvas.argb(255, 0, 128, 0);
        Canvas.win[1, 2] = Canvas.argb(255, 0, 0, 7);
        Canvas.savecanvas("t");
        byte[] bit = File.ReadAllBytes("t.bit");
        // Width 300 as four little-endian bytes (44 + 256), height 2, then three bytes per pixel
        // from (1, 1) in blue, green, red order: red as 0 0 255, green as 0 128 0, then untouched
        // white.
        Assert.Equal(new byte[] { 44, 1, 0, 0, 2, 0, 0, 0, 0, 0, 255, 0, 128, 0, 255, 255, 255 }, bit.Take(17));
        // Rows follow one another with no padding, 300 pixels of 3 bytes each.
        Assert.Equal(8 + 300 * 2 * 3, bit.Length);
        // Offset 8 + 900 is the first pixel of row 2, (1, 2), whose blue 7 comes first.
        Assert.Equal(new byte[] { 7, 0, 0 }, bit.Skip(8 + 900).Take(3));
        Prepare(2, 2);
        Canvas.readcanvas("t");
        // Reading the 300x2 file into a 2x2 canvas keeps the pixels the two share, with alpha read
        // back as 255.
        Assert.Equal(new[] { "255 255 0 0", "255 0 128 0", "255 0 0 7" }, new[] { At(1, 1), At(2, 1), At(1, 2) });
    }
}
