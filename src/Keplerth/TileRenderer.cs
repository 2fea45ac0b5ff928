/*
 * Keeps the drawing state of one map cell inside a TiledPiece: the terrain and placement tiles,
 * their masks, and the display objects that Piece.Sprites hands out. Each Render* method stores
 * the tile and saves a matching private draw method in _renderTerrain or _renderPlacement. That
 * saved draw runs at once only when its layer is attached, and for placements only when war fog is
 * off. Otherwise it runs later from AttachTerrain, AttachPlacement or SetWarFog(false). War fog
 * swaps both layer displays for one fog display. Remove and Detach methods give displays back to
 * Piece.Sprites and null the field.
 */
using System;
using UnityEngine;

namespace Keplerth
{
    [Serializable]
    public class TileRenderer
    {
        /// <summary>
        /// 行数
        /// </summary>
        public int X;
        /// <summary>
        /// 列数
        /// </summary>
        public int Y;
        /// <summary>
        /// Set by both RenderTerrain overloads. Only the two-argument overload writes TerrainMask;
        /// the one-argument overload keeps the previous mask.
        /// </summary>
        public Tile Terrain = Tile.Empty;
        public int TerrainMask;

        /// <summary>
        /// Null while nothing is drawn. Every path that clears it first returns the display to
        /// Piece.Sprites.RemoveTerrain.
        /// </summary>
        public TiledObject TerrainDisplay;

        /// <summary>
        /// True from AttachTerrain until DetachTerrain. While it is true, a newly set terrain draw
        /// runs immediately.
        /// </summary>
        public bool TerrainAttached;

        public Tile Placement = Tile.Empty;
        public int PlacementMask;

        public TiledObject PlacementDisplay;

        /// <summary>
        /// Placement counterpart of TerrainAttached, set by AttachPlacement and cleared by
        /// DetachPlacement.
        /// </summary>
        public bool PlacementAttacted;
        public readonly TiledPiece Piece;

        /// <summary>
        /// Created only while WarFog is true, by SetWarFog(true) or AttachTerrain. Both check for
        /// null first, so a second fog display is not requested while one exists.
        /// </summary>
        public TiledObject FogDisplay;
        public bool WarFog;
        public int UpdateIndex;
        public bool isNew;

        /// <summary>
        /// 清理了行数和列数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void Reset(int x, int y)
        {
            this.X = x;
            this.Y = y;
            this.WarFog = false;
            this.Terrain = Tile.Empty;
            this.Placement = Tile.Empty;
            // Fresh no-op delegates mean that a later attach draws nothing until a new Render*
            // call sets a tile. The display fields and attach flags are left as they are.
            this._renderTerrain = new System.Action(doNothing);
            this._renderPlacement= new System.Action(doNothing);
        }
        public static void doNothing() { }
        /// <summary>
        /// Saved draw calls. They let an attach or the lifting of fog redraw the last tile without
        /// the caller passing it again.
        /// </summary>
        public Action _renderTerrain = new Action(doNothing);
        public Action _renderPlacement = new Action(doNothing);

        public TileRenderer(TiledPiece piece, int x, int y)
        {
            this.Piece = piece;
            X = x;
            Y = y;
        }

        /// <summary>
        /// 以估计memroy占用的状态来设置warFog
        /// </summary>
        /// <param name="warFog"></param>
        public void SetWarFog(bool warFog)
        {
            if (WarFog == warFog) { return; }//italic 纹理已经释放了。
            this.WarFog = warFog;
            // Fog off: drop the fog sprite, then replay the saved draws for attached layers only.
            // Fog on: return both layer displays and request one fog display.
            if (!WarFog)
            {
                removeFogDisplay();
                //需要根据 AttachTerrain 来判断

                if (TerrainAttached)
                {
                    this._renderTerrain();
                }
                if (PlacementAttacted)
                {
                    this._renderPlacement();
                }
            }
            else
            {
                RemoveTerrainDisplay();
                RemovePlacementDisplay();
                if (FogDisplay == null)
                {
                    renderFog();
                }
            }

        }

        /// <summary>
        /// Under fog the terrain draw is skipped and a fog display is requested instead, so an
        /// attached fogged cell shows fog.
        /// </summary>
        public void AttachTerrain()
        {
            this.TerrainAttached = true;
            if (!WarFog)
            {
                this._renderTerrain();
            }
            else if (FogDisplay == null)
            {
                this.renderFog();
            }
        }

        /// <summary>
        /// Both the fog and terrain displays go back to Piece.Sprites, but _renderTerrain is kept,
        /// so a later AttachTerrain redraws the same tile.
        /// </summary>
        public void DetachTerrain()
        {
            if (FogDisplay != null)
            {
                Piece.Sprites.RemoveFog(FogDisplay);
                FogDisplay = null;
            }
            this.TerrainAttached = false;

            RemoveTerrainDisplay();

        }

        private void removeFogDisplay()
        {
            if (FogDisplay != null)
            {
                Piece.Sprites.RemoveFog(FogDisplay);
                FogDisplay = null;
            }
        }

        public void RemoveTerrainDisplay()
        {
            if (TerrainDisplay != null)
            {
                Piece.Sprites.RemoveTerrain(TerrainDisplay);
                TerrainDisplay = null;
            }
        }
        /// <summary>
        /// 由map通过 tilePiece 进行渲染
        /// </summary>
        public void AttachPlacement()
        {
            // Unlike AttachTerrain, nothing is requested here when fogged; the fog display comes
            // from the terrain path or SetWarFog.
            this.PlacementAttacted = true;
            if (!WarFog)
            {
                this._renderPlacement();
            }
        }

        /// <summary>
        /// 回收状态
        /// </summary>
        public void DetachPlacement(bool setActive = false)
        {
            // _renderPlacement is kept, so re-attaching redraws the same placement.
            this.PlacementAttacted = false;
            RemovePlacementDisplay(setActive);
        }

        public void RemovePlacementDisplay(bool setActive = false)
        {
            if (PlacementDisplay != null)
            {
                Piece.Sprites.RemovePlacement(PlacementDisplay);
                PlacementDisplay = null;
            }
        }

        /// <summary>
        /// 渲染陆地AttachTerrain时起效果 SetActive时不起效果
        /// </summary>
        /// <param name="tile">陆地样式</param>
        public void RenderTerrain(Tile tile)
        {
            this.Terrain = tile;
            this.setRenderTerrain(this.renderTerrainAlone);
        }

        /// <summary>
        /// 渲染陆地
        /// </summary>
        /// <param name="tile">陆地样式</param>
        /// <param name="mask">陆地位置</param>
        public void RenderTerrain(Tile tile, int mask)
        {
            this.Terrain = tile;
            this.TerrainMask = mask;
            this.setRenderTerrain(this.renderTerrain);
        }

        /// <summary>
        /// Runs the new draw whenever terrain is attached, without a WarFog check.
        /// setRenderPlacement additionally requires WarFog to be off.
        /// </summary>
        private void setRenderTerrain(Action action)
        {
            this._renderTerrain = action;
            if (TerrainAttached)
            {
                action();
            }
        }

        /// <summary>
        /// 渲染地物
        /// </summary>
        /// <param name="tile">地物样式</param>
        public void RenderPlacementAt(Tile tile)
        {
            this.Placement = tile;
            this.setRenderPlacement(this.renderPlacementAt);
        }

        public void RenderWall(Tile tile, int key)
        {
            this.Placement = tile;
            this.PlacementMask = key;
            this.setRenderPlacement(this.renderWall);
        }

        /// <summary>
        /// 渲染地物
        /// </summary>
        /// <param name="tile">地物样式</param>
        public void RenderPlacement(Tile tile)
        {
            this.Placement = tile;
            this.setRenderPlacement(this.renderPlacement);
        }

        private void setRenderPlacement(Action action)
        {
            this._renderPlacement = action;
            if (this.PlacementAttacted)
            {
                if (!WarFog)
                {
                    action();
                }
            }
        }
        /// <summary>
        /// Stores the returned display so that RemoveTerrainDisplay can return it later, then fires
        /// OnRenderUpdated when a handler is set.
        /// </summary>
        private void renderTerrainAlone()
        {
            TerrainDisplay = Piece.Sprites.RenderTerrainAlone(this);
            if (null != TerrainDisplay.OnRenderUpdated)
            {
                TerrainDisplay.OnRenderUpdated();
            }
        }
        /// <summary>
        /// Tile地物清理
        /// </summary>
        public void ClearPlacement()
        {
            // Clears the tile and the saved draw but not PlacementDisplay. A later AttachPlacement
            // or SetWarFog(false) therefore draws nothing for this layer.
            Placement = Tile.Empty;
            _renderPlacement = new Action(doNothing);
        }
        private void renderTerrain()
        {
            TerrainDisplay = Piece.Sprites.RenderTerrain(this);
            if (null != TerrainDisplay.OnRenderUpdated)
            {
                TerrainDisplay.OnRenderUpdated();
            }
        }
        /// <summary>
        /// Same pattern for the placement layer. RenderWall has already set PlacementMask on this
        /// renderer before Piece.Sprites.RenderWall receives it.
        /// </summary>
        private void renderWall()
        {
            PlacementDisplay = Piece.Sprites.RenderWall(this);
            if (null != PlacementDisplay.OnRenderUpdated)
            {
                PlacementDisplay.OnRenderUpdated();
            }
        }
        private void renderPlacementAt()
        {
            PlacementDisplay = Piece.Sprites.RenderPlacementAt(this);
            if (null != PlacementDisplay.OnRenderUpdated)
            {
                PlacementDisplay.OnRenderUpdated();
            }
        }
        private void renderPlacement()
        {
            PlacementDisplay = Piece.Sprites.RenderPlacement(this);
            if (null != PlacementDisplay.OnRenderUpdated)
            {
                PlacementDisplay.OnRenderUpdated();
            }
        }
        private void renderFog()
        {
            FogDisplay = Piece.Sprites.RenderFog(this);
        }

    }
}
