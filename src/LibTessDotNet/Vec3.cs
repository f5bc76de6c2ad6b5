namespace LibTessDotNet
{
    /// <summary>
    /// A position in space, as ContourVertex and CombineCallback carry it.
    /// </summary>
    public struct Vec3
    {
        public float X, Y, Z;
    }
}
