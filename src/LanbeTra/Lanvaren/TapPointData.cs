/*
 * Declares serializable path data: each point stores position and scale as separate floats plus a
 * point type, and each data entry stores three input flags and a two-axis acceleration.
 */
using System;

namespace LanbeTra.Lanvaren
{
    public enum PathPointType {Standard, InputLeft, InputRight, InputThird}

    [Serializable]
    public struct PathPoint
    {
        public float x_pos;
        public float y_pos;
        public float z_pos;
        public float x_scale;
        public float y_scale;
        public float z_scale;
        public PathPointType type;
    }

    [Serializable]
    public struct PathData
    {
        public bool inputLeft;
        public bool inputRight;
        public bool inputThird;
        public float x_accel;
        public float y_accel;
    }
}
