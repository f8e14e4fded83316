/*
 * Two callback shapes: one taking an int, one taking nothing.
 */
namespace CalviNor
{
    public delegate void MethodInt(int value);
    public delegate void MethodVoid();
}
