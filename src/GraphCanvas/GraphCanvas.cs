/*
 * Software rasterizer that draws antialiased shapes into the pixel grid win. Circles, thick lines
 * and polygons share one method. Each pixel in a clamped bounding box is tested at
 * Smoothing×Smoothing sub-points, and the share of hits scales the colour's alpha. pixelset then
 * writes or blends the result through PixelBlender.addpixel. The pen colour, brush colour, brush
 * fill flag, pensize and Smoothing are static state shared by every shape. preparecanvas must run
 * after sizeX and sizeY are set and before any drawing. savecanvas and readcanvas move the grid to
 * and from a ".bit" byte file.
 */
using GraphABC;
using PABCSystem;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using GraphABC_implementation______;

namespace GraphCanvas;

[GraphCanvasMarker]
public class GraphCanvas
{
    /// <summary>
    /// Indexed [x, y], with valid coordinates 0..sizeX and 0..sizeY inclusive, which is why
    /// preparecanvas allocates sizeX+2 by sizeY+2.
    /// </summary>
    public static pixel[,] win;
    public static pixel pencolor;
    public static pixel brushcolor;
    public static bool brushfill;
    /// <summary>
    /// Full stroke width; outcircle and LineRasterizer each use half of it on either side of the
    /// path.
    /// </summary>
    public static double pensize;
    /// <summary>
    /// Sub-samples per axis. Each pixel is tested at offsets k/(Smoothing+1). The default 4 gives
    /// 16 points at 0.2, 0.4, 0.6 and 0.8 of the pixel.
    /// </summary>
    public static byte Smoothing;
    public static int sizeX;
    public static int sizeY;

    /// <summary>
    /// Returns the larger value, truncated to int; on a tie it returns b. The bounding-box loops
    /// use it as a pixel bound.
    /// </summary>
    public static int max(double a, double b)
    {
        int Result;
        if (a > b)
        {
            Result = PABCSystem.PABCSystem.Trunc(a);
        }
        else
        {
            Result = PABCSystem.PABCSystem.Trunc(b);
        }

        return Result;
    }

    public static int min(double a, double b)
    {
        int Result;
        if (a < b)
        {
            Result = PABCSystem.PABCSystem.Trunc(a);
        }
        else
        {
            Result = PABCSystem.PABCSystem.Trunc(b);
        }

        return Result;
    }

    public static string tostr(int n)
    {
        string Result = "";
        PABCSystem.PABCSystem.Str(n, ref Result);
        return Result;
    }

    /// <summary>
    /// n goes through FormatValue with width 3 before Str turns it into text.
    /// </summary>
    public static string tostr1(int n)
    {
        string Result = "";
        PABCSystem.PABCSystem.Str(PABCSystem.PABCSystem.FormatValue(n, 3), ref Result);
        return Result;
    }

    /// <summary>
    /// Produces n+1 points on a circle of radius r around (cx, cy), at angles f + 2πi/n for i =
    /// 1..n+1. The last point repeats the first, closing the outline. With n = 4 and f = 0 the
    /// angles are π/2, π, 3π/2, 2π, 5π/2. PointArray holds 33 points, so n may be at most 32.
    /// </summary>
    public static PointArray polygon(double cx, double cy, double r, double f, int n)
    {
        int i;
        PointArray a = new PointArray();
        int b = n + 1;
        for (i = 1; i <= b; i++)
        {
            a.NullBasedArray[i - 1].x = cx + r * PABCSystem.PABCSystem.Cos(f + Math.PI * 2 * i / n);
            a.NullBasedArray[i - 1].y = cy + r * PABCSystem.PABCSystem.Sin(f + Math.PI * 2 * i / n);
        }
        return a;
    }

    public static void pensizeset(double a)
    {
        pensize = a;
    }

    public static void pencolorset(pixel a)
    {
        pencolor = a;
    }

    public static void brushcolorset(pixel a)
    {
        brushcolor = a;
    }

    public static void brushfillset(bool a)
    {
        brushfill = a;
    }

    public static void smoothset(byte a)
    {
        Smoothing = a;
    }

    /// <summary>
    /// Each channel is clamped to 0..255 before the byte cast, so argb(300, -5, 128, 0) gives a =
    /// 255, r = 0, g = 128, b = 0.
    /// </summary>
    public static pixel argb(int a, int r, int g, int b)
    {
        pixel p = default;
        p.dd();
        if (a > 255)
        {
            a = 255;
        }

        if (a < 0)
        {
            a = 0;
        }

        if (r > 255)
        {
            r = 255;
        }

        if (r < 0)
        {
            r = 0;
        }

        if (g > 255)
        {
            g = 255;
        }

        if (g < 0)
        {
            g = 0;
        }

        if (b > 255)
        {
            b = 255;
        }

        if (b < 0)
        {
            b = 0;
        }

        p.a = (byte)a;
        p.r = (byte)r;
        p.g = (byte)g;
        p.b = (byte)b;
        return p;
    }

    /// <summary>
    /// Writes a header of width and height as low byte, high byte, 0, 0 each. A width of 640
    /// becomes 128, 2, 0, 0. Rows 1..sizeY follow, then columns 1..sizeX. Each pixel is composited
    /// over opaque white and written as blue, green, red. Row 0 and column 0 are not stored.
    /// </summary>
    public static void savecanvas(string s)
    {
        PABCSystem.TypedFile f = default;
        PABCSystem.PABCSystem.TypedFileInit(ref f, typeof(byte));
        int i, j;
        pixel c = default;
        c.dd();
        PABCSystem.PABCSystem.Assign(f, s + ".bit");
        PABCSystem.PABCSystem.Rewrite(f);
        PABCSystem.PABCSystem.Write(f, sizeX % 256, sizeX / 256, 0, 0);
        PABCSystem.PABCSystem.Write(f, sizeY % 256, sizeY / 256, 0, 0);
        for (j = 1; j <= sizeY; j++)
        {
            for (i = 1; i <= sizeX; i++)
            {
                c = PixelBlender.addpixel(win[i, j], argb(255, 255, 255, 255));
                PABCSystem.PABCSystem.Write(f, c.b, c.g, c.r);
            }
        }
        PABCSystem.PABCSystem.Close(f);
    }

    /// <summary>
    /// Reads the layout savecanvas writes. The header's third and fourth bytes are read only to
    /// skip them. Each pixel is stored opaque. Pixels beyond the current sizeX or sizeY are still
    /// read, so the file position stays aligned, but they are dropped. A smaller image leaves the
    /// rest of win as it was.
    /// </summary>
    public static void readcanvas(string s)
    {
        PABCSystem.TypedFile f = default;
        PABCSystem.PABCSystem.TypedFileInit(ref f, typeof(byte));
        int i;
        int j;
        int x;
        int y;
        pixel p = default;
        p.dd();
        PABCSystem.PABCSystem.Assign(f, s + ".bit");
        PABCSystem.PABCSystem.Reset(f);
        byte a = default;
        byte b = default;
        byte c = default;
        byte d = default;
        a = (byte)PABCSystem.PABCSystem.TypedFileRead(f);
        b = (byte)PABCSystem.PABCSystem.TypedFileRead(f);
        c = (byte)PABCSystem.PABCSystem.TypedFileRead(f);
        d = (byte)PABCSystem.PABCSystem.TypedFileRead(f);
        x = b * 256 + a;
        a = (byte)PABCSystem.PABCSystem.TypedFileRead(f);
        b = (byte)PABCSystem.PABCSystem.TypedFileRead(f);
        c = (byte)PABCSystem.PABCSystem.TypedFileRead(f);
        d = (byte)PABCSystem.PABCSystem.TypedFileRead(f);
        y = b * 256 + a;
        for (j = 1; j <= y; j++)
        {
            for (i = 1; i <= x; i++)
            {
                a = (byte)PABCSystem.PABCSystem.TypedFileRead(f);
                b = (byte)PABCSystem.PABCSystem.TypedFileRead(f);
                c = (byte)PABCSystem.PABCSystem.TypedFileRead(f);
                p = argb(255, c, b, a);
                if (j <= sizeY && i <= sizeX)
                {
                    win[i, j] = p;
                }
            }
        }
        PABCSystem.PABCSystem.Close(f);
    }

    /// <summary>
    /// Sets every cell from 0..sizeX by 0..sizeY to opaque white. An exception, such as win being
    /// smaller than those bounds, ends the loop and only an empty line is written.
    /// </summary>
    public static void clearcanvas()
    {
        try
        {
            int i, j;
            for (i = 0; i <= sizeX; i++)
            {
                for (j = 0; j <= sizeY; j++)
                {
                    win[i, j] = argb(255, 255, 255, 255);
                }
            }
        }
        catch (Exception)
        {
            PABCSystem.PABCSystem.writeln();
        }
    }

    /// <summary>
    /// win becomes CopyWithSize of the old grid and a zeroed (sizeX+2)×(sizeY+2) grid. Then the
    /// defaults are set: a black pen of width 1, a transparent white brush with fill off, and
    /// Smoothing 4. The grid is cleared to white last.
    /// </summary>
    public static void preparecanvas()
    {
        pixel[,] temp = win;
        pixel[,] zeroarr = new pixel[sizeX + 2, sizeY + 2];
        for (int i = 0; i <= sizeX + 1; i++)
        {
            for (int j = 0; j <= sizeY + 1; j++)
            {
                zeroarr[i, j].dd();
            }
        }

        win = PABCSystem.PABCSystem.CopyWithSize(temp, zeroarr);
        pencolorset(argb(255, 0, 0, 0));
        pensizeset(1d);
        brushcolorset(argb(0, 255, 255, 255));
        brushfillset(false);
        smoothset(4);
        clearcanvas();
    }

    /// <summary>
    /// Coordinates outside 0..sizeX by 0..sizeY are ignored. An opaque colour, or a cell still at
    /// alpha 0, is overwritten. Anything else is blended over the cell, and because that cell's
    /// alpha is non-zero, AddChannel never divides by zero here.
    /// </summary>
    public static void pixelset(int x, int y, pixel cl)
    {
        if (x >= 0 && y >= 0 && x <= sizeX && y <= sizeY)
        {
            if (cl.a != 255 && win[x, y].a != 0)
            {
                win[x, y] = PixelBlender.addpixel(cl, win[x, y]);
            }
            else
            {
                win[x, y] = cl;
            }
        }
    }

    /// <summary>
    /// Strokes a ring of width t around a circle of radius r and, when brushfill is on, fills the
    /// disc of radius r − t/2 + 0.7. r and t are replaced by their squares. radius and t1 keep the
    /// originals for the bounding box of ±(radius + t1 + 2), clamped to the canvas.
    /// </summary>
    public static void outcircle(double x, double y, double r, double t, pixel cl)
    {
        int k;
        int a, b, c, i, j;
        double dx, dy;
        pixel cl1 = default;
        cl1.dd();
        pixel cl2 = default;
        cl2.dd();
        double mm, nn;
        double radius = r;
        double t1 = t;
        double r1 = PABCSystem.PABCSystem.Sqr(r - t / 2 + 0.7);
        r = PABCSystem.PABCSystem.Sqr(r);
        t = PABCSystem.PABCSystem.Sqr(t / 2);
        int maxX = min(x + radius + t1 + 2, sizeX);
        for (c = max(x - radius - t1 - 2, 0); c <= maxX; c++)
        {
            int maxY = min(y + radius + t1 + 2, sizeY);
            for (i = max(y - radius - t1 - 2, 0); i <= maxY; i++)
            {
                a = 0;
                b = 0;
                // a counts sub-points on the ring and b counts those in the fill disc. With
                // squared distance D, the test (D + r² − (t/2)²)² ≤ 4r²D equals |√D − r| ≤ t/2
                // without a square root, whenever √D + r ≥ t/2.
                for (j = 1; j <= Smoothing; j++)
                {
                    for (k = 1; k <= Smoothing; k++)
                    {
                        dx = c + (double)j / (Smoothing + 1);
                        dy = i + (double)k / (Smoothing + 1);
                        mm = PABCSystem.PABCSystem.Sqr(x - dx);
                        nn = PABCSystem.PABCSystem.Sqr(y - dy);
                        if (mm + nn <= r1)
                        {
                            b = b + 1;
                        }

                        if (PABCSystem.PABCSystem.Sqr(mm + nn + r - t) <= 4 * r * (mm + nn))
                        {
                            a = a + 1;
                        }
                    }
                }

                if (a != 0 || (b != 0 && brushfill))
                {
                    // Alpha scales with the hit share. With Smoothing 4, 8 hits out of 16 turn a
                    // pen alpha of 255 into 127.
                    cl1 = argb((int)(cl.a * a / PABCSystem.PABCSystem.Sqr(Smoothing)), cl.r, cl.g, cl.b);
                    cl2 = argb((int)(brushcolor.a * b / PABCSystem.PABCSystem.Sqr(Smoothing)), brushcolor.r, brushcolor.g, brushcolor.b);
                    // With no stroke hits only the fill colour is drawn, which needs brushfill. A fill
                    // whose alpha is 0 here adds nothing, and addpixel cannot divide by it.
                    if (a == 0)
                    {
                        cl1 = cl2;
                    }
                    else if (b != 0 && brushfill && cl2.a != 0)
                    {
                        // Where both ring and fill are hit, the stroke colour is blended over the
                        // fill before pixelset blends the result into the canvas.
                        cl1 = PixelBlender.addpixel(cl1, cl2);
                    }

                    pixelset(c, i, cl1);
                }
            }
        }
    }

    public static void circleout(double x, double y, double r)
    {
        outcircle(x, y, r, pensize, pencolor);
    }

    public static void lineout(double x, double y, double x1, double y1)
    {
        LineRasterizer.outline(x, y, x1, y1, pensize, pencolor);
    }

    /// <summary>
    /// Carries one line's endpoints, half-thickness, direction and length so in_line can test
    /// sub-points without recomputing them.
    /// </summary>
    public class LineRasterizer
    {
        public GraphCanvas Canvas;
        public double x1;
        public double y1;
        public double x2;
        public double y2;
        public double Thickness;
        public pixel Color;
        public double DeltaX;
        public double DeltaY;
        public double Length;
        private void __ObjectInit()
        {
        }

        public LineRasterizer()
        {
            __ObjectInit();
        }

        /// <summary>
        /// Thickness is halved first, so Thickness holds the distance allowed on each side of the
        /// line. The box spans the endpoints' truncated extremes ±2, clamped to the canvas. Only
        /// cl1's alpha changes per pixel. A pixel with no hits gets alpha 0, and blending that over
        /// a non-empty cell returns the cell unchanged.
        /// </summary>
        public static void outline(double x1, double y1, double x2, double y2, double t, pixel cl)
        {
            LineRasterizer l = new LineRasterizer();
            l.x1 = x1;
            l.y1 = y1;
            l.x2 = x2;
            l.y2 = y2;
            l.Thickness = t;
            l.Color = cl;
            pixel cl1 = default;
            cl1.dd();
            cl1 = l.Color;
            l.DeltaX = l.x2 - l.x1;
            l.DeltaY = l.y2 - l.y1;
            l.Length = PABCSystem.PABCSystem.Sqrt(PABCSystem.PABCSystem.Sqr(l.DeltaX) + PABCSystem.PABCSystem.Sqr(l.DeltaY));
            l.Thickness = l.Thickness / 2;
            int e, f, g, i, j;
            double m, n;
            int maxX = PABCSystem.PABCSystem.Min(GraphCanvas.max(l.x1, l.x2) + 2, GraphCanvas.sizeX);
            for (e = PABCSystem.PABCSystem.Max(GraphCanvas.min(l.x1, l.x2) - 2, 0); e <= maxX; e++)
            {
                int maxY = PABCSystem.PABCSystem.Min(GraphCanvas.max(l.y1, l.y2) + 2, GraphCanvas.sizeY);
                for (f = PABCSystem.PABCSystem.Max(GraphCanvas.min(l.y1, l.y2) - 2, 0); f <= maxY; f++)
                {
                    i = 0;
                    for (g = 1; g <= GraphCanvas.Smoothing; g++)
                    {
                        for (j = 1; j <= GraphCanvas.Smoothing; j++)
                        {
                            m = e + (double)g / (GraphCanvas.Smoothing + 1);
                            n = f + (double)j / (GraphCanvas.Smoothing + 1);
                            i = i + LineCoverageCalculator.in_line(l, m, n);
                        }
                    }
                    cl1.a = (byte)(l.Color.a * i / PABCSystem.PABCSystem.Sqr(GraphCanvas.Smoothing));
                    GraphCanvas.pixelset(e, f, cl1);
                }
            }
        }

        public class LineCoverageCalculator
        {
            public LineRasterizer LineOwner;
            private void __ObjectInit()
            {
            }

            public LineCoverageCalculator(LineRasterizer owner)
            {
                LineOwner = owner;
                __ObjectInit();
            }

            /// <summary>
            /// Moves the sample into a frame centred on the midpoint plus half a pixel. d1 is the
            /// perpendicular distance times Length; d2 is the distance along the line times Length.
            /// For (0,0)–(10,0) with half-thickness 1, a hit needs |y − 0.5| ≤ 1 and |x − 5.5| ≤ 5,
            /// which gives flat ends. A zero-length line never hits.
            /// </summary>
            public static byte in_line(LineRasterizer l, double x, double y)
            {
                x = x - (l.x1 + l.x2 + 1d) / 2;
                y = y - (l.y1 + l.y2 + 1d) / 2;
                byte Result;
                double d1;
                double d2;
                d1 = PABCSystem.PABCSystem.Abs(l.DeltaY * x - l.DeltaX * y);
                d2 = PABCSystem.PABCSystem.Abs(l.DeltaX * x + l.DeltaY * y);
                if (d1 <= l.Length * l.Thickness && d2 <= (PABCSystem.PABCSystem.Sqr(l.DeltaX) + PABCSystem.PABCSystem.Sqr(l.DeltaY)) / 2 && l.Length != 0)
                {
                    Result = 1;
                }
                else
                {
                    Result = 0;
                }

                return Result;
            }
        }
    }

    public class PixelBlender
    {
        public GraphCanvas OwnerCanvas;
        public pixel Foreground;
        public pixel Background;
        private void __ObjectInit()
        {
        }

        public PixelBlender()
        {
            __ObjectInit();
        }

        /// <summary>
        /// The result's alpha is the larger of the two. Each colour channel mixes background and
        /// foreground by the foreground's alpha relative to the background's. The background alpha
        /// must be non-zero, because AddChannel divides by it.
        /// </summary>
        public static pixel addpixel(pixel cl1, pixel cl2)
        {
            PixelBlender Self = new PixelBlender();
            Self.Foreground = cl1;
            Self.Background = cl2;
            pixel result = default;
            result.dd();
            result.a = PABCSystem.PABCSystem.Max(Self.Foreground.a, Self.Background.a);
            result.r = ChannelBlender.AddChannel(Self, Self.Foreground.r, Self.Background.r, Self.Foreground.a, Self.Background.a);
            result.g = ChannelBlender.AddChannel(Self, Self.Foreground.g, Self.Background.g, Self.Foreground.a, Self.Background.a);
            result.b = ChannelBlender.AddChannel(Self, Self.Foreground.b, Self.Background.b, Self.Foreground.a, Self.Background.a);
            return result;
        }

        public class ChannelBlender
        {
            public PixelBlender Owner;
            private void __ObjectInit()
            {
            }

            public ChannelBlender(PixelBlender owner)
            {
                Owner = owner;
                __ObjectInit();
            }

            public static byte AddChannel(PixelBlender cl, byte r, byte r1, byte a, byte a1)
            {
                // (bg·(abg − afg) + fg·afg) / abg. Red 255 at alpha 128 over red 0 at alpha 255
                // gives (0·127 + 255·128)/255 = 128. The clamps keep results outside 0..255 in
                // byte range.
                int temp = (r1 * (a1 - a) + r * a) / a1;
                if (temp > 255)
                {
                    temp = 255;
                }

                if (temp < 0)
                {
                    temp = 0;
                }

                return (byte)temp;
            }
        }
    }

    /// <summary>
    /// Fills with the brush colour from a copy of the points. n counts the points given, including
    /// any closing copy.
    /// </summary>
    public static void polyout(PointArray a, int n)
    {
        PolygonRasterizer.outpoly(a.Clone(), n, brushcolor);
    }

    public class PolygonRasterizer
    {
        public GraphCanvas Canvas;
        public PointArray Points;
        public int VertexCount;
        public pixel Color;
        private void __ObjectInit()
        {
        }

        public PolygonRasterizer()
        {
            __ObjectInit();
        }

        /// <summary>
        /// S sums the edges 0→1 through (n−2)→(n−1) in shoelace form. It is the shape's area when
        /// point n−1 repeats point 0, as polygon() output does. A sub-point counts as inside when
        /// the triangles from it to every edge add up to S within 0.001. That equality holds inside
        /// a convex outline; outside, the triangles overlap and their sum exceeds S.
        /// </summary>
        public static void outpoly(PointArray a, int n, pixel cl)
        {
            PolygonRasterizer d = new PolygonRasterizer();
            d.Points = a;
            d.VertexCount = n;
            d.Color = cl;
            double S, S1;
            int i1, i2, i, j, a2, y, count, num, b1, b2, numm;
            double px, py;
            pixel cl1 = default;
            cl1.dd();
            S = 0;
            for (i1 = 1; i1 <= d.VertexCount - 1; i1++)
            {
                S = S + (d.Points.NullBasedArray[i1].x - d.Points.NullBasedArray[i1 - 1].x) * (d.Points.NullBasedArray[i1].y + d.Points.NullBasedArray[i1 - 1].y);
            }
            S = Math.Abs(S) / 2;
            cl1 = d.Color;
            b1 = (int)Math.Truncate(d.Points.NullBasedArray[0].x);
            for (i2 = 1; i2 <= d.VertexCount; i2++)
            {
                b1 = GraphCanvas.min(d.Points.NullBasedArray[i2 - 1].x, b1);
            }
            b1 = PABCSystem.PABCSystem.Max(b1 - 2, 0);
            b2 = (int)Math.Truncate(d.Points.NullBasedArray[0].y);
            for (i2 = 1; i2 <= d.VertexCount; i2++)
            {
                b2 = GraphCanvas.min(d.Points.NullBasedArray[i2 - 1].y, b2);
            }
            b2 = PABCSystem.PABCSystem.Max(b2 - 2, 0);
            num = (int)Math.Truncate(d.Points.NullBasedArray[0].x);
            for (i2 = 1; i2 <= d.VertexCount; i2++)
            {
                num = GraphCanvas.max(d.Points.NullBasedArray[i2 - 1].x, num);
            }
            num = PABCSystem.PABCSystem.Min(num + 2, GraphCanvas.sizeX);
            numm = (int)Math.Truncate(d.Points.NullBasedArray[0].y);
            for (i2 = 1; i2 <= d.VertexCount; i2++)
            {
                numm = GraphCanvas.max(d.Points.NullBasedArray[i2 - 1].y, numm);
            }
            numm = PABCSystem.PABCSystem.Min(numm + 2, GraphCanvas.sizeY);
            for (a2 = b1; a2 <= num; a2++)
            {
                for (y = b2; y <= numm; y++)
                {
                    count = 0;
                    for (i = 1; i <= GraphCanvas.Smoothing; i++)
                    {
                        for (j = 1; j <= GraphCanvas.Smoothing; j++)
                        {
                            px = a2 + (double)i / (GraphCanvas.Smoothing + 1);
                            py = y + (double)j / (GraphCanvas.Smoothing + 1);
                            S1 = PolygonAreaCalculator.polyS(d, px, py, d.Points.Clone(), d.VertexCount);
                            if (Math.Abs(S - S1) < 0.001)
                            {
                                count = count + 1;
                            }
                        }
                    }
                    cl1.a = (byte)(d.Color.a * count / PABCSystem.PABCSystem.Sqr(GraphCanvas.Smoothing));
                    GraphCanvas.pixelset(a2, y, cl1);
                }
            }
        }

        public class TriangleAreaCalculator
        {
            public PolygonRasterizer Owner;
            private void __ObjectInit()
            {
            }

            public TriangleAreaCalculator(PolygonRasterizer owner)
            {
                Owner = owner;
                __ObjectInit();
            }

            /// <summary>
            /// Half the absolute cross product. The points (0,0), (4,0) and (0,3) give |0·(−3) −
            /// 4·(−3)|/2 = 6.
            /// </summary>
            public static double triangleS(PolygonRasterizer d, double x1, double y1, double x2, double y2, double x3, double y3)
            {
                return Math.Abs(((x1 - x3) * (y2 - y3) - (x2 - x3) * (y1 - y3)) / 2);
            }
        }

        public class PolygonAreaCalculator
        {
            public PolygonRasterizer Owner;
            private void __ObjectInit()
            {
            }

            public PolygonAreaCalculator(PolygonRasterizer owner)
            {
                Owner = owner;
                __ObjectInit();
            }

            /// <summary>
            /// Sums the triangles from (x, y) to each edge i−1→i for i = 1..n−1, the same edges
            /// used for S in outpoly.
            /// </summary>
            public static double polyS(PolygonRasterizer d, double x, double y, PointArray a, int n)
            {
                double S = 0;
                int i;
                for (i = 1; i <= n - 1; i++)
                {
                    S = S + TriangleAreaCalculator.triangleS(d, x, y, a.NullBasedArray[i - 1].x, a.NullBasedArray[i - 1].y, a.NullBasedArray[i].x, a.NullBasedArray[i].y);
                }
                return S;
            }
        }
    }

    /// <summary>
    /// Starts the pen and brush colours as transparent black; preparecanvas later sets the usable
    /// defaults.
    /// </summary>
    static GraphCanvas()
    {
        pencolor.dd();
        brushcolor.dd();
    }
}

public class GraphCanvasMarkerAttribute : Attribute
{
}

/// <summary>
/// One RGBA cell. Alpha 0 marks an empty cell, which pixelset overwrites instead of blending.
/// </summary>
public struct pixel
{
    public byte a;
    public byte r;
    public byte g;
    public byte b;

    /// <summary>
    /// Resets all four channels to zero, giving transparent black.
    /// </summary>
    public void dd()
    {
        a = 0;
        r = 0;
        g = 0;
        b = 0;
    }
}

public struct point
{
    public double x;
    public double y;
}

/// <summary>
/// Points indexed from 0; 33 places hold a 32-sided face with its closing copy of the first point.
/// </summary>
public class PointArray
{
    public point[] NullBasedArray = new point[33];

    /// <summary>
    /// point is a struct, so the cloned array holds its own copies; changing one PointArray leaves
    /// the other as it was.
    /// </summary>
    public PointArray Clone()
    {
        PointArray Result = new PointArray();
        Result.NullBasedArray = (point[])NullBasedArray.Clone();
        return Result;
    }
}
