/*
 * Edits and renders a net of polygons glued edge to edge. Each T1 entry stores a side count, the
 * index of the parent face it hangs from, and which parent edge it sits on. sspap turns these
 * entries, in index order, into vertex coordinates in T, and preparing_image shifts them into a
 * 20-pixel margin and sizes the field. Main either prompts for a new file name or loads entries
 * from the first command-line argument, then sends every key press to editText, which changes the
 * entries, rebuilds the geometry and redraws the field, the entry list and the face numbers. The
 * net can be saved as text or drawn at a separate, larger edge length into an image file through
 * the canvas library.
 */
using System;
using System.Drawing;
using ABC = GraphABC.GraphABC;
using Sys = PABCSystem.PABCSystem;
using Canvas = GraphCanvas.GraphCanvas;

namespace NetCreater
{
    /// <summary>
    /// Geometry of one face. n is -1 for the special four-point shape, 0 for an unused slot, and
    /// otherwise the side count. m and k copy the parent index and parent edge. a holds the
    /// vertices with the first one repeated at the end, so a regular n-gon uses n+1 points and the
    /// special shape uses 5.
    /// </summary>
    public class Face
    {
        public int n;
        public int m;
        public int k;
        public GraphCanvas.PointArray a = new GraphCanvas.PointArray();
    }

    /// <summary>
    /// One saved record, written and read as the triple "n m k". The root uses m = -1 and k = 0.
    /// </summary>
    public struct FaceEntry
    {
        public int n;
        public int m;
        public int k;
    }

    public class Program
    {
        const int mas_num = 500;
        /// <summary>
        /// Offset added to every T1 index so that indices down to -max_str stay in range.
        /// right_interface may start its row loop below 1, and editText reads T1[m + max_str] for
        /// the root, whose m is -1. Slots at or below the offset are never written, so their n
        /// stays 0.
        /// </summary>
        const int max_str = 50;

        public static Face[] T = CreateFaces();
        public static FaceEntry[] T1 = new FaceEntry[max_str + mas_num + 1];
        /// <summary>
        /// Bounds of the net. After preparing_image, xmax and ymax hold the shifted width and
        /// height including the margin instead.
        /// </summary>
        public static int xmin;
        public static int xmax;
        public static int ymin;
        public static int ymax;
        /// <summary>
        /// n is the number of T1 entries, which start at index 1. p is the selected entry. px is
        /// the selected column in the list: 1 for the side count, 2 for the parent edge.
        /// </summary>
        public static int n;
        public static int p;
        public static int px;
        /// <summary>
        /// Edge length in pixels of the root's base edge. It is switched between o_size for the
        /// screen and r_size for rendering.
        /// </summary>
        public static double size;
        public static int r_size;
        public static int o_size;
        public static int f_size;
        /// <summary>
        /// s holds the file name, and it is also the key input buffer during enterfile. flag is set
        /// when Enter ends that input.
        /// </summary>
        public static PABCSystem.Text f;
        public static string s = "";
        public static bool flag;

        /// <summary>
        /// Fills every slot from 0 to mas_num with a Face, so the code can reach any T[i] without a
        /// null check.
        /// </summary>
        static Face[] CreateFaces()
        {
            Face[] faces = new Face[mas_num + 1];
            for (int i = 0; i <= mas_num; i++)
                faces[i] = new Face();
            return faces;
        }

        /// <summary>
        /// Builds face i as a regular n-gon on edge k of face m, the edge from vertex k-1 to vertex
        /// k; with m = -1 the edge is (0,0)-(size,0). The centre lies on the edge's perpendicular
        /// bisector at the apothem, cot(pi/n) times half the edge. The vertices lie on the
        /// circumradius pp = edge/(2 sin(pi/n)). For a square with edge 60, the centre is 30 from
        /// the edge midpoint and pp = 60/(2·0.7071) ≈ 42.43.
        /// </summary>
        public static void polygonT(int n, int m, int k, int i)
        {
            int a;
            double x1, x2, y1, y2, px, py, xx, yy, pp, angle, a1;
            bool flag = false;
            // n = -1 selects the special shape, which is laid out on a triangle's circle, so n is
            // 3 for all the formulas below.
            if (n == -1)
            {
                flag = true;
                n = 3;
            }
            // Reads the parent's vertices from T, so the parent must have been built already.
            // sspap builds in index order, so a parent needs a lower index than its child.
            if (m != -1)
            {
                x1 = T[m].a.NullBasedArray[k - 1].x;
                y1 = T[m].a.NullBasedArray[k - 1].y;
                x2 = T[m].a.NullBasedArray[k].x;
                y2 = T[m].a.NullBasedArray[k].y;
            }
            else
            {
                x1 = 0;
                y1 = 0;
                x2 = size;
                y2 = 0;
            }

            if (flag) T[i].n = 4;
            else T[i].n = n;
            T[i].m = m;
            T[i].k = k;

            xx = (x2 + x1) / 2 + Math.Cos(Math.PI / n) / Math.Sin(Math.PI / n) * (y2 - y1) / 2;
            yy = (y2 + y1) / 2 - Math.Cos(Math.PI / n) / Math.Sin(Math.PI / n) * (x2 - x1) / 2;

            // Angle of vertex 0. A horizontal edge, where the atan argument would divide by zero,
            // and a vertical edge both start from pi/n. The pi and pi/2 additions cover directions
            // atan alone cannot tell apart. Root square (n = 4): angle = pi/4 + pi/2 = 3pi/4,
            // centre (size/2, -size/2), pp = size/√2. Vertex 0 then lands at (0,0) and vertex 3 at
            // (size,0), so the face grows toward negative y.
            if ((y2 == y1) || (x2 == x1)) angle = Math.PI / n;
            else angle = -Math.Atan((x2 - x1) / (y2 - y1)) + Math.PI / n;
            if (y2 > y1) angle += Math.PI;
            if (y2 == y1)
            {
                if (x2 > x1) angle += Math.PI / 2;
                else angle += 3 * Math.PI / 2;
            }
            pp = Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1)) / (2 * Math.Sin(Math.PI / n));
            // Special shape: the angle is turned by a third of a turn. Points 1 and 2 are two
            // triangle vertices on the full radius. Points 0 and 3 sit at half the radius, a1
            // degrees either side of the turned angle. Point 4 repeats point 0 to close the
            // outline. n is stored as -1, so drawing code uses 5 points.
            if (flag)
            {
                angle += 2 * Math.PI / 3;
                py = pp * 0.5;
                a1 = 117;
                T[i].a.NullBasedArray[0].x = xx + py * Math.Cos(angle + a1 / 180 * Math.PI);
                T[i].a.NullBasedArray[0].y = yy + py * Math.Sin(angle + a1 / 180 * Math.PI);
                T[i].a.NullBasedArray[1].x = xx + pp * Math.Cos(angle + 2 * Math.PI / 3);
                T[i].a.NullBasedArray[1].y = yy + pp * Math.Sin(angle + 2 * Math.PI / 3);
                T[i].a.NullBasedArray[2].x = xx + pp * Math.Cos(angle + 4 * Math.PI / 3);
                T[i].a.NullBasedArray[2].y = yy + pp * Math.Sin(angle + 4 * Math.PI / 3);
                T[i].a.NullBasedArray[3].x = xx + py * Math.Cos(angle + (360 - a1) / 180 * Math.PI);
                T[i].a.NullBasedArray[3].y = yy + py * Math.Sin(angle + (360 - a1) / 180 * Math.PI);
                T[i].a.NullBasedArray[4].x = xx + py * Math.Cos(angle + a1 / 180 * Math.PI);
                T[i].a.NullBasedArray[4].y = yy + py * Math.Sin(angle + a1 / 180 * Math.PI);
                T[i].n = -1;
            }
            else
            {
                // Running a up to n writes a closing vertex equal to vertex 0. The edge loops in
                // render_image read it as a[j] for j = n.
                for (a = 0; a <= n; a++)
                {
                    px = xx + pp * Math.Cos(angle + 2 * a * Math.PI / n);
                    py = yy + pp * Math.Sin(angle + 2 * a * Math.PI / n);
                    T[i].a.NullBasedArray[a].x = px;
                    T[i].a.NullBasedArray[a].y = py;
                }
            }
        }

        /// <summary>
        /// Truncates the first n vertices to pixel points and fills them in cl. It then restores
        /// the brush colour so later drawing is unaffected. Callers pass the closed count, n+1 or
        /// 5.
        /// </summary>
        public static void poly(GraphCanvas.PointArray a, int n, Color cl)
        {
            Point[] points;
            int i;
            Color bc;
            points = new Point[n];
            for (i = 0; i <= n - 1; i++)
            {
                points[i].X = Sys.Trunc(a.NullBasedArray[i].x);
                points[i].Y = Sys.Trunc(a.NullBasedArray[i].y);
            }
            bc = ABC.BrushColor();
            ABC.SetBrushColor(cl);
            ABC.Polygon(points);
            ABC.SetBrushColor(bc);
        }

        /// <summary>
        /// Blanks the field and paints every face. Special shapes are painted first so regular
        /// faces cover them. Colours: the selected face red, its children green, its parent yellow,
        /// others grey (special) or white (regular). Slots with n = 0 are skipped.
        /// </summary>
        public static void drawfield()
        {
            int i;
            ABC.SetPenColor(Color.White);
            ABC.Rectangle(0, 0, xmax + 20, ymax + 20);
            ABC.SetPenColor(Color.Black);
            for (i = 1; i <= n; i++)
                if (T[i].n == -1)
                {
                    if (i == p)
                        poly(T[i].a.Clone(), 5, ABC.RGB(255, 128, 128));
                    else if (p == T[i].m)
                        poly(T[i].a.Clone(), 5, ABC.RGB(128, 255, 128));
                    else if (T[p].m == i)
                        poly(T[i].a.Clone(), 5, ABC.RGB(255, 255, 190));
                    else
                        poly(T[i].a.Clone(), 5, ABC.RGB(200, 200, 200));
                }
            for (i = 1; i <= n; i++)
                if ((T[i].n != 0) && (T[i].n != -1))
                {
                    if (i == p)
                        poly(T[i].a.Clone(), T[i].n + 1, ABC.RGB(255, 128, 128));
                    else if (p == T[i].m)
                        poly(T[i].a.Clone(), T[i].n + 1, ABC.RGB(128, 255, 128));
                    else if (T[p].m == i)
                        poly(T[i].a.Clone(), T[i].n + 1, ABC.RGB(255, 255, 190));
                    else
                        poly(T[i].a.Clone(), T[i].n + 1, ABC.RGB(255, 255, 255));
                }
        }

        /// <summary>
        /// Inserts entry (x, x1, x2) at index a. It moves old entries a..n-1 up one slot, then
        /// raises every parent reference at or above a so children follow their moved parents. With
        /// 4 entries, addT(3, 3, 2, 1) moves entries 3 and 4 to 4 and 5, and a child whose m was 3
        /// gets 4. The new entry is written after this renumbering, so its own parent is not
        /// shifted.
        /// </summary>
        public static void addT(int a, int x, int x1, int x2)
        {
            n++;
            for (int i = n - 1; i >= a; i--) T1[i + 1 + max_str] = T1[i + max_str];
            for (int i = 1; i <= n; i++)
                if (T1[i + max_str].m >= a) T1[i + max_str].m += 1;
            T1[a + max_str].n = x;
            T1[a + max_str].m = x1;
            T1[a + max_str].k = x2;
        }

        /// <summary>
        /// Removes entry a, deleting every entry whose parent is a first (recursively), so no face
        /// is left pointing at a missing parent. Each recursive delete shifts indices, so the scan
        /// restarts from 1 (i = 0 before the increment). The shift loop then moves later entries
        /// down one and lowers parent references above a by one.
        /// </summary>
        public static void deleteT(int a)
        {
            for (int i = 1; i <= n; i++)
                if (T1[i + max_str].m == a)
                {
                    deleteT(i);
                    i = 0;
                }
            for (int i = a; i <= n - 1; i++)
            {
                T1[i + max_str].n = T1[i + 1 + max_str].n;
                if (T1[i + 1 + max_str].m > a)
                    T1[i + max_str].m = T1[i + 1 + max_str].m - 1;
                else
                    T1[i + max_str].m = T1[i + 1 + max_str].m;
                T1[i + max_str].k = T1[i + 1 + max_str].k;
            }
            n--;
        }

        /// <summary>
        /// Zeroes every face's n, so slots beyond the entry count are skipped by drawing and
        /// bounds. It then rebuilds faces 1..n in index order, because polygonT reads parent
        /// vertices from T. editText's A key inserts a child right after its parent, which keeps
        /// parents before children.
        /// </summary>
        public static void sspap()
        {
            for (int i = 1; i <= mas_num; i++)
                T[i].n = 0;
            for (int i = 1; i <= n; i++)
                polygonT(T1[i + max_str].n, T1[i + max_str].m, T1[i + max_str].k, i);
        }

        /// <summary>
        /// Starts from the root edge's box (0..size by 0) and widens it over the real vertices: n
        /// per regular face, 4 for a special shape. xmax and ymax then become width/height plus 20,
        /// and every point, the closing one included, is shifted so the minimum sits at 20. For
        /// example, xmin = -35 and xmax = 100 give xmax = 155 and a shift of +55 (-35 maps to 20,
        /// 100 to 155), and sizeX = 175 leaves 20 on each side.
        /// </summary>
        public static void preparing_image()
        {
            xmin = 0;
            ymin = 0;
            xmax = Sys.Trunc(size);
            ymax = 0;
            for (int i = 1; i <= n; i++)
            {
                if ((T[i].n != 0) && (T[i].n != -1))
                {
                    for (int ii = 1; ii <= T[i].n; ii++)
                    {
                        var pt = T[i].a.NullBasedArray;
                        if (pt[ii - 1].x < xmin) xmin = Sys.Trunc(pt[ii - 1].x);
                        if (pt[ii - 1].y < ymin) ymin = Sys.Trunc(pt[ii - 1].y);
                        if (pt[ii - 1].x > xmax) xmax = Sys.Trunc(pt[ii - 1].x);
                        if (pt[ii - 1].y > ymax) ymax = Sys.Trunc(pt[ii - 1].y);
                    }
                }
                else if (T[i].n == -1)
                {
                    for (int ii = 1; ii <= 4; ii++)
                    {
                        var pt = T[i].a.NullBasedArray;
                        if (pt[ii - 1].x < xmin) xmin = Sys.Trunc(pt[ii - 1].x);
                        if (pt[ii - 1].y < ymin) ymin = Sys.Trunc(pt[ii - 1].y);
                        if (pt[ii - 1].x > xmax) xmax = Sys.Trunc(pt[ii - 1].x);
                        if (pt[ii - 1].y > ymax) ymax = Sys.Trunc(pt[ii - 1].y);
                    }
                }
            }
            xmax = xmax - xmin + 20;
            ymax = ymax - ymin + 20;
            for (int i = 1; i <= n; i++)
            {
                if (T[i].n != -1)
                {
                    for (int ii = 1; ii <= T[i].n + 1; ii++)
                    {
                        var pt = T[i].a.NullBasedArray;
                        pt[ii - 1].x = pt[ii - 1].x - xmin + 20;
                        pt[ii - 1].y = pt[ii - 1].y - ymin + 20;
                    }
                }
                else
                {
                    for (int ii = 1; ii <= 5; ii++)
                    {
                        var pt = T[i].a.NullBasedArray;
                        pt[ii - 1].x = pt[ii - 1].x - xmin + 20;
                        pt[ii - 1].y = pt[ii - 1].y - ymin + 20;
                    }
                }
            }
            Canvas.sizeX = xmax + 20;
            Canvas.sizeY = ymax + 20;
        }

        /// <summary>
        /// Centres s by subtracting half its measured width and height from the window centre.
        /// </summary>
        public static void textcenter(string s)
        {
            int x, y;
            x = ABC.WindowWidth() / 2;
            y = ABC.WindowHeight() / 2;
            x -= ABC.TextWidth(s) / 2;
            y -= ABC.TextHeight(s) / 2;
            ABC.TextOut(x, y, s);
        }

        /// <summary>
        /// Empty handler installed after Enter, so keys do nothing until Main installs editText.
        /// </summary>
        public static void vacuum(int key)
        {
        }

        /// <summary>
        /// File-name key handler. Codes 65–90 are lowercased letters; 32 and 48–57 are appended as
        /// typed. Code 8 removes the last character. Code 13 sets flag, which ends enterfile's wait
        /// loop.
        /// </summary>
        public static void addsymbol(int key)
        {
            if (((key > 64) && (key < 91)) || (key == 32) || ((key > 47) && (key < 58))) s += char.ToLower((char)key);
            else if (key == 8) Sys.Delete(ref s, s.Length, 1);
            else if (key == 13)
            {
                flag = true;
                ABC.OnKeyDown = vacuum;
            }
            // Redraws the prompt without the text; enterfile's blink loop shows the typed name
            // again within half a second.
            ABC.ClearWindow();
            textcenter("Please enter a filename for creating:" + (char)10 + " ");
            ABC.Redraw();
        }

        /// <summary>
        /// Overwrites f with one "n m k" line per entry, with the last one written without a line
        /// break. f must already be assigned by enterfile or loadfile.
        /// </summary>
        public static void write_mas()
        {
            Sys.Rewrite(f);
            for (int i = 1; i <= n - 1; i++)
                Sys.writeln(f, T1[i + max_str].n, ' ', T1[i + max_str].m, ' ', T1[i + max_str].k);
            Sys.write(f, T1[n + max_str].n, ' ', T1[n + max_str].m, ' ', T1[n + max_str].k);
            Sys.Close(f);
        }

        /// <summary>
        /// Reads "n m k" triples until end of file, with n counting them. The do-while reads at
        /// least one entry even from an empty file. s keeps the path for render_image. A missing
        /// file shows a message for 10 seconds and halts.
        /// </summary>
        public static void loadfile(string loaded_file)
        {
            ABC.SetWindowSize(500, 200);
            ABC.ClearWindow();
            ABC.SetWindowTitle("NetCreater v1.07");
            ABC.SetFontSize(16);
            ABC.SetFontName("Courier New");
            s = loaded_file;
            if (Sys.FileExists(loaded_file))
            {
                Sys.Assign(f, loaded_file);
                Sys.Reset(f);
                n = 0;
                do
                {
                    n += 1;
                    Sys.read(f, ref T1[n + max_str].n);
                    Sys.read(f, ref T1[n + max_str].m);
                    Sys.read(f, ref T1[n + max_str].k);
                    Sys.readln(f);
                } while (!Sys.Eof(f));
                Sys.Close(f);
            }
            else
            {
                ABC.ClearWindow();
                textcenter("File is not exists.");
                ABC.Redraw();
                Sys.Sleep(10000);
                Sys.Halt();
            }
        }

        /// <summary>
        /// Shows the prompt, routes keys to addsymbol, and blinks an underscore cursor every half
        /// second until Enter sets flag. It then appends ".Net", assigns f, starts a new net
        /// holding only a root triangle (3, -1, 0), and writes it out.
        /// </summary>
        public static void enterfile()
        {
            s = "";
            ABC.SetWindowSize(500, 200);
            ABC.ClearWindow();
            ABC.SetWindowTitle("NetCreater v1.07");
            ABC.SetFontSize(16);
            ABC.SetFontName("Courier New");
            flag = false;
            textcenter("Please enter a filename for creating:" + (char)10 + " ");
            ABC.OnKeyDown = addsymbol;
            do
            {
                Sys.Sleep(500);
                ABC.ClearWindow();
                textcenter("Please enter a filename for creating:" + (char)10 + s + "_");
                ABC.Redraw();
                Sys.Sleep(500);
                ABC.ClearWindow();
                textcenter("Please enter a filename for creating:" + (char)10 + s + " ");
                ABC.Redraw();
            } while (!flag);
            s += ".Net";
            Sys.Assign(f, s);
            n = 1;
            T1[1 + max_str].n = 3;
            T1[1 + max_str].m = -1;
            T1[1 + max_str].k = 0;
            write_mas();
        }

        /// <summary>
        /// Draws the entry list to the right of the field, centred on p. Rows are TextHeight + 7
        /// pixels tall, and a is p minus half the rows fitting in the field height. With height 300
        /// and text height 13, half is 300/20/2 = 7, so p = 3 gives a = -4. Rows below 1 read
        /// zeroed T1 slots and are skipped. Each row shows side count and parent edge, shaded by
        /// state, then the entry index.
        /// </summary>
        public static void right_interface()
        {
            int a, x, y;
            string s = "";
            ABC.SetPenColor(Color.White);
            ABC.Rectangle(xmax + 20, 0, ABC.WindowWidth(), ABC.WindowHeight());
            ABC.SetPenColor(Color.Black);
            a = p - (ymax + 20) / (ABC.TextHeight(" ") + 7) / 2;
            // The list stops at the last entry or three rows past the half-window below p.
            for (int i = a; i <= Math.Min(n, p + (ymax + 20) / (ABC.TextHeight(" ") + 7) / 2 + 3); i++)
                if (T1[i + max_str].n != 0)
                {
                    x = xmax + 20 + 2 + ABC.TextHeight(" ");
                    y = ABC.WindowHeight() / 2 - ABC.TextHeight(" ") + (i - p) * (ABC.TextHeight(" ") + 7);
                    s = Canvas.tostr1(T1[i + max_str].n) + Canvas.tostr1(T1[i + max_str].k);
                    if (i == p) ABC.SetBrushColor(ABC.RGB(255, 128, 128));
                    else if (T[i].n == -1) ABC.SetBrushColor(ABC.RGB(200, 200, 200));
                    else ABC.SetBrushColor(Color.White);
                    ABC.Rectangle(x - 1, y - 3, x + 6 + ABC.TextWidth(s), y + 3 + ABC.TextHeight(s));
                    ABC.SetPenColor(Color.Black);
                    // Frames column px on the selected row. Each column is TextWidth("   ") wide.
                    if (i == p)
                        ABC.Rectangle(x + 1 + ABC.TextWidth("   ") * (px - 1), y - 1, x + 3 + ABC.TextWidth("   ") * (px), y + 1 + ABC.TextHeight("   "));
                    ABC.SetBrushStyle(GraphABC.BrushStyleType.bsClear);
                    ABC.TextOut(x, y, s);
                    ABC.TextOut(x + 6 + ABC.TextWidth(s), y, Canvas.tostr1(i));
                    ABC.SetBrushStyle(GraphABC.BrushStyleType.bsSolid);
                }
            ABC.SetBrushColor(Color.White);
        }

        /// <summary>
        /// Labels each regular face with its index at the integer average of its n vertices. It
        /// divides by the T1 side count, which matches T[i].n for regular faces. Special shapes get
        /// no label.
        /// </summary>
        public static void polygon_nums()
        {
            int i, x, y;
            ABC.SetBrushStyle(GraphABC.BrushStyleType.bsClear);
            for (i = 1; i <= n; i++)
                if (T[i].n != -1)
                {
                    x = 0;
                    y = 0;
                    for (int ii = 1; ii <= T[i].n; ii++)
                    {
                        x += Sys.Trunc(T[i].a.NullBasedArray[ii - 1].x);
                        y += Sys.Trunc(T[i].a.NullBasedArray[ii - 1].y);
                    }
                    x /= T1[i + max_str].n;
                    y /= T1[i + max_str].n;
                    x -= ABC.TextWidth(Canvas.tostr(i)) / 2;
                    y -= ABC.TextHeight(Canvas.tostr(i)) / 2;
                    ABC.TextOut(x, y, Canvas.tostr(i));
                }
            ABC.SetBrushStyle(GraphABC.BrushStyleType.bsSolid);
        }

        /// <summary>
        /// Rebuilds the geometry at r_size and draws it on the off-screen canvas: special shapes
        /// with a grey fill and four outline edges, regular faces with a white fill and n edges.
        /// Outlines follow each fill so lines stay on top. It saves the canvas under s, then
        /// rebuilds at o_size to restore the screen geometry.
        /// </summary>
        public static void render_image()
        {
            int i, j;
            size = r_size;
            sspap();
            preparing_image();
            Canvas.sizeX = xmax + 20;
            Canvas.sizeY = ymax + 20;
            Canvas.preparecanvas();
            Canvas.clearcanvas();
            for (i = 1; i <= n; i++)
                if (T[i].n == -1)
                {
                    Canvas.PolygonRasterizer.outpoly(T[i].a.Clone(), 5, Canvas.argb(255, 200, 200, 200));
                    for (j = 1; j <= 4; j++)
                    {
                        var a = T[i].a.NullBasedArray;
                        Canvas.lineout(a[j - 1].x, a[j - 1].y, a[j].x, a[j].y);
                    }
                }
            for (i = 1; i <= n; i++)
                if ((T[i].n != 0) && (T[i].n != -1))
                {
                    Canvas.PolygonRasterizer.outpoly(T[i].a.Clone(), T[i].n + 1, Canvas.argb(255, 255, 255, 255));
                    for (j = 1; j <= T[i].n; j++)
                    {
                        var a = T[i].a.NullBasedArray;
                        Canvas.lineout(a[j - 1].x, a[j - 1].y, a[j].x, a[j].y);
                    }
                }
            Canvas.savecanvas(s);
            size = o_size;
            sspap();
            preparing_image();
        }

        /// <summary>
        /// Key handler using virtual-key codes. Arrows move p and px (columns 1–2), and End/Home
        /// jump to the ends. Backspace deletes the selection with its descendants, never the root.
        /// Plus/minus, on the main row or the keypad, change the selected column. A adds a triangle
        /// on edge 1 of the selection, S saves, R renders. P/I and T/E step screen and render edge
        /// lengths by 5. G/D change font size. Every key ends with a resize and full redraw.
        /// </summary>
        public static void editText(int key)
        {
            int i;
            ABC.SetWindowTitle("Loading...");
            switch (key)
            {
                case 38: if (p != 1) p -= 1; break;
                case 40: if (p != n) p += 1; break;
                case 37: if (px != 1) px -= 1; break;
                case 39: if (px != 2) px += 1; break;
                case 35: p = n; break;
                case 36: p = 1; break;
                case 8:
                    if (p != 1)
                    {
                        deleteT(p);
                        p -= 1;
                    }
                    if (p > n) p = n;
                    sspap();
                    preparing_image();
                    break;
                case 107:
                case 187:
                    switch (px)
                    {
                        case 1:
                            // The side count rises from -1 to 3 and then by one up to 32. Column 2
                            // raises k until it equals the parent's side count. For the root, k =
                            // 0 fails the test, and reading its parent slot at m = -1 relies on
                            // the max_str offset.
                            if (T1[p + max_str].n == -1)
                            {
                                T1[p + max_str].n = 3;
                            }
                            else if (T1[p + max_str].n != 32)
                                T1[p + max_str].n += 1;
                            break;
                        case 2:
                            if ((T1[p + max_str].k != T1[T1[p + max_str].m + max_str].n) && (T1[p + max_str].k != 0)) T1[p + max_str].k += 1;
                            break;
                    }
                    sspap();
                    preparing_image();
                    break;
                case 109:
                case 189:
                    switch (px)
                    {
                        case 1:
                            // Lowering the side count steps down to 3, then turns the face into
                            // the special shape (-1). Column 2 lowers k down to 1 and leaves the
                            // root's 0 alone.
                            if (T1[p + max_str].n == 3)
                            {
                                T1[p + max_str].n = -1;
                            }
                            else if (T1[p + max_str].n != -1)
                                T1[p + max_str].n -= 1;
                            break;
                        case 2:
                            if ((T1[p + max_str].k != 1) && (T1[p + max_str].k != 0)) T1[p + max_str].k -= 1;
                            break;
                    }
                    // Prunes each face whose edge number now exceeds its parent's side count, with
                    // its descendants. For example, a parent cut from 5 to 4 sides loses its child
                    // on edge 5, and a parent turned special (-1) loses all its children. i = 1
                    // restarts the scan at 2 after each delete because indices shift. The root at
                    // 1 has no parent, so it is not checked.
                    for (i = 2; i <= n; i++)
                        if (T1[T1[i + max_str].m + max_str].n < T1[i + max_str].k)
                        {
                            deleteT(i);
                            i = 1;
                        }
                    sspap();
                    preparing_image();
                    break;
                // Special shapes take no children, matching the pruning rule above.
                case 65:
                    if (T1[p + max_str].n != -1)
                    {
                        addT(p + 1, 3, p, 1);
                        p += 1;
                        sspap();
                        preparing_image();
                    }
                    break;
                case 83: write_mas(); break;
                case 82:
                    Canvas.sizeX = xmax * r_size / o_size + 20;
                    Canvas.sizeY = ymax * r_size / o_size + 20;
                    render_image();
                    break;
                // From the initial 60 and 300, steps of 5 reach 25 exactly, so the lower limits
                // can use !=.
                case 80:
                    if (o_size < 200)
                    {
                        o_size += 5;
                        size = o_size;
                        sspap();
                        preparing_image();
                    }
                    break;
                case 73:
                    if (o_size != 25)
                    {
                        o_size -= 5;
                        size = o_size;
                        sspap();
                        preparing_image();
                    }
                    break;
                case 84:
                    if (r_size < 400) r_size += 5;
                    break;
                case 69:
                    if (r_size != 25) r_size -= 5;
                    break;
                case 71:
                    f_size += 1;
                    ABC.SetFontSize(f_size);
                    sspap();
                    preparing_image();
                    break;
                case 68:
                    if (f_size != 5)
                    {
                        f_size -= 1;
                        ABC.SetFontSize(f_size);
                        sspap();
                        preparing_image();
                    }
                    break;
            }
            // Makes the window the field plus a list panel twelve spaces and one text height wide;
            // the height matches the field.
            ABC.SetWindowSize(xmax + 20 + ABC.TextWidth("            ") + ABC.TextHeight(" "), ymax + 20);
            drawfield();
            right_interface();
            polygon_nums();
            ABC.Redraw();
            ABC.SetWindowTitle("NetCreater v1.07  o_size:" + Canvas.tostr(o_size) + "  r_size:" + Canvas.tostr(r_size) + "  f_size:" + Canvas.tostr(f_size));
        }

        /// <summary>
        /// Sets defaults (font 8, screen edge 60, render edge 300) and locks drawing, so only
        /// explicit Redraw calls reach the screen. It then creates or loads a net. The root's side
        /// count is lowered by one and editText(187), the plus key with px = 1, raises it back: 3
        /// becomes 2 then 3, and -1 becomes -2 then -1. This runs the first layout and draw before
        /// editText takes over.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            GraphABC_implementation______.GraphABC_implementation______.InitializeModule();
            Sys.TextFileInit(ref f);
            Canvas.pensizeset(1.3);
            f_size = 8;
            o_size = 60;
            r_size = 300;
            size = o_size;
            ABC.LockDrawing();
            ABC.SetFontName("Courier New");
            ABC.SetSmoothingOff();
            ABC.SetWindowIsFixedSize(true);
            if (Sys.ParamCount() == 0) enterfile(); else loadfile(Sys.ParamStr(1));
            ABC.ClearWindow();
            ABC.SetFontSize(f_size);
            p = 1;
            px = 1;
            T1[1 + max_str].n -= 1;
            editText(187);
            ABC.OnKeyDown = editText;
        }
    }
}
