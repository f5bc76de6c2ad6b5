/*
 * Names five focus moves: none, left, right, zoom in, zoom out.
 */
namespace LanbeTra.Lanvaren.UI
{
    public enum FocusMode
    {
        None, Left, Right, ZoomIn, ZoomOut
    };
}
