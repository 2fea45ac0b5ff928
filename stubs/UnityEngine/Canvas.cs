// Stand-in for the Unity engine's Canvas and RenderMode: where a UI tree is drawn (screen overlay or through a camera).
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public sealed class Canvas : Behaviour
    {
        /// <summary>Overlay canvases use screen pixels as world units; the others map through worldCamera.</summary>
        [field: SerializeField]
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        [field: SerializeField]
        public Camera worldCamera { get; set; }
    }
}
