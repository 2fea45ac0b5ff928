/*
 * Unity component linking a sprite to the Tile it shows; on disable it clears the tile's
 * back-reference only if that still points here, then resets Tile to Tile.Empty.
 */
using UnityEngine;

namespace Keplerth
{
    public class TiledObject : MonoBehaviour
    {
        public Tile Tile;

        public SpriteRenderer Renderer;
        public TileRenderer Bind;
        public Material Mat;
        public int X;
        public int Y;
        public int xsi;
        public int ysi;
        public float sortingOrder;

        public OnRenderUpdatedType OnRenderUpdated;
        void OnDisable()
        {
            if (Tile.TiledObject == this)
                Tile.TiledObject = null;
            Tile = Tile.Empty;
        }
        public delegate void OnRenderUpdatedType();
    }

}
