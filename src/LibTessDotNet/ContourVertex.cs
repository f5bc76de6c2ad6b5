namespace LibTessDotNet
{
    /// <summary>
    /// A public struct for the contour vertex.
    /// </summary>
    public struct ContourVertex
    {
        public Vec3 Position;
        /// <summary>
        /// Untyped payload; a value type stored here is boxed.
        /// </summary>
        public object Data;
    }
}
