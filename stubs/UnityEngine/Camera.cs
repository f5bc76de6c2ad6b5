// Stand-in for UnityEngine.Camera and the renderers: nothing is drawn. A camera keeps its
// projection (isOrthoGraphic, Unity 4's name, with orthographicSize; else a perspective of 60
// degrees) and maps screen points into the world from where it stands, looking along its
// forward axis; Camera.main is the first enabled camera tagged "MainCamera". A Renderer
// (SpriteRenderer, MeshRenderer) keeps whether it shows, its material and its sorting layer; a
// Material keeps its texture offset and scale. Also PrimitiveType, for GameObject.CreatePrimitive.
using System;
using UnityStandIn;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private const float FieldOfView = 60f;

        public bool isOrthoGraphic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects)
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled && go.activeInHierarchy && go.tag == "MainCamera") { return cam; }
                }
                return null;
            }
        }

        /// <summary>A screen point (pixels) at the given distance in front of the camera, in the world.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = isOrthoGraphic ? orthographicSize : position.z * (float)Math.Tan(FieldOfView * Mathf.Deg2Rad / 2);
            float x = (position.x / Screen.width * 2 - 1) * halfHeight * Screen.width / Screen.height;
            float y = (position.y / Screen.height * 2 - 1) * halfHeight;
            return transform.position + transform.rotation * new Vector3(x, y, position.z);
        }
    }

    public class Renderer : Component
    {
        private Material _material;
        private bool _ownMaterial;

        public bool enabled = true;
        public string sortingLayerName = "Default";

        public Material sharedMaterial
        {
            get { return _material; }
            set { _material = value; _ownMaterial = false; }
        }

        /// <summary>This renderer's own copy of the shared material, made at the first use.</summary>
        public Material material
        {
            get
            {
                if (!_ownMaterial && _material != null) { _material = new Material(_material); }
                _ownMaterial = true;
                return _material;
            }
            set { sharedMaterial = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer { }

    public sealed class MeshRenderer : Renderer { }

    public sealed class Material : Object
    {
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = new Vector2(1, 1);

        public Material(Material source)
        {
            name = source.name;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
        }
    }

    public enum PrimitiveType { Cube }
}
