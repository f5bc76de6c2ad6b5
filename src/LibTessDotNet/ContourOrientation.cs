/*
 * Names whether contours keep their winding or are forced clockwise or counterclockwise.
 */
namespace LibTessDotNet
{
    public enum ContourOrientation
    {
        Original,
        Clockwise,
        CounterClockwise
    }
}
