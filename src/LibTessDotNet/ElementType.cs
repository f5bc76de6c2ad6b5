/*
 * Names tessellation output: separate polygons, connected polygons or boundary contours.
 */
namespace LibTessDotNet
{
    public enum ElementType
    {
        Polygons,
        ConnectedPolygons,
        BoundaryContours
    }
}
