/*
 * Declares a marker attribute and two enums: brush fill kinds, and font styles whose values add up
 * bold 1, italic 2 and underline 4, so 7 is all three.
 */
using System;

namespace GraphABC;

public class GraphABCMarkerAttribute : Attribute
{
}

public enum BrushStyleType
{
    bsSolid = 0,
    bsClear = 1,
    bsHatch = 2,
    bsGradient = 3,
    bsNone = 4,
}

public enum FontStyleType
{
    fsNormal = 0,
    fsBold = 1,
    fsItalic = 2,
    fsBoldItalic = 3,
    fsUnderline = 4,
    fsBoldUnderline = 5,
    fsItalicUnderline = 6,
    fsBoldItalicUnderline = 7,
}
