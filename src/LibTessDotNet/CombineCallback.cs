/*
 * Declares a callback that builds data for a new vertex from weighted source data.
 */
namespace LibTessDotNet
{
    public delegate object CombineCallback(Vec3 position, object[] data, float[] weights);
}
