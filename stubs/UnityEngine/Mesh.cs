// Stand-in for UnityEngine.Mesh, MeshFilter and MeshCollider: nothing is drawn or collides. A
// mesh keeps the vertices, uv and triangles it is given (Clear empties them); a MeshFilter keeps
// its mesh; a MeshCollider is a component and no more (2D physics does not see it).
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
        }

        /// <summary>No lighting here: the normals are not kept.</summary>
        public void RecalculateNormals()
        {
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public sealed class MeshCollider : Component
    {
    }
}
