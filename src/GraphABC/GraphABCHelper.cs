using System.Drawing;

namespace GraphABCHelper;

/// <summary>
/// The brush that text is drawn with and the pen that lines and outlines are drawn with.
/// </summary>
public class GraphABCHelper
{
    public static SolidBrush _CurrentTextBrush;
    public static Pen _ColorLinePen;
}
