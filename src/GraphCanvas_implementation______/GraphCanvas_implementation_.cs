/*
 * Declares an empty marker class with an empty static constructor and a marker attribute in the
 * same namespace.
 */
namespace GraphCanvas_implementation______;

using GraphABC;
using PABCSystem;
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

[ImplementationMarker]
public class GraphCanvas_implementation______
{
    static GraphCanvas_implementation______()
    {
    }
}

public class ImplementationMarkerAttribute : Attribute
{
}
