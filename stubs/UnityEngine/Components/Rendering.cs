// Stand-in for Unity's Camera, Canvas, CanvasGroup, Renderer, Material, Sprite and GUIStyle (UnityEngine): their values only, nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public float planeDistance = 100f;
        public float scaleFactor = 1f;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    /// <summary>A box as big as the transform's scale stands for the mesh.</summary>
    public class Renderer : Component
    {
        [SerializeField] private Material[] m_Materials = new Material[1];

        public Bounds bounds => new Bounds(transform.position, transform.localScale);

        /// <summary>A copy, as in Unity: changes count only when the array is assigned back.</summary>
        public Material[] materials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = (Material[])value.Clone();
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public enum TextAnchor
    {
        UpperLeft,
        MiddleCenter
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public TextAnchor alignment;
        public int fontSize;
    }
}
