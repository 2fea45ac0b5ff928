/*
 * Holds one StructureArea-sized block of minimap pixels for a floor, anchored at world cell (Left,
 * Botton). Edits go into the colors array, which is filled lazily from the texture; SetColorData
 * paints cells, and UpdateAlpha raises alpha around a point while copying nearby pixels to the
 * mask minimap. Each edit sets NeedApply, Apply uploads the colors and sets NeedWrite, and Save
 * applies and then writes the PNG named by Key.
 */
using UnityEngine;
using System.IO;
using Keplerth;

namespace Quavora
{
    public class MiniMapData
    {
        private int floorIndex;
        private Texture2D texture;
        /// <summary>
        /// Row-major, with index = x + y * StructureArea.width in cells relative to (Left, Botton);
        /// null until the first edit or after UnloadColorData.
        /// </summary>
        public Color[] colors;
        private bool needWrite;
        private bool needApply;

        #region Property
        public Texture2D Texture
        {
            get
            {
                return texture;
            }
            set
            {
                texture = value;
            }
        }
        public int Left { get; set; }
        public int Botton { get; set; }
        public string Key { get; set; }
        public int FloorIndex
        {
            get
            {
                return floorIndex;
            }
            set
            {
                floorIndex = value;
            }
        }

        public bool NeedApply
        {
            get
            {
                return needApply;
            }
            set
            {
                needApply = value;
            }
        }

        public bool NeedWrite
        {
            get
            {
                return needWrite;
            }
            set
            {
                needWrite = value;
            }
        }
        #endregion

        #region Constructor

        public MiniMapData(int _floor, int _left, int _botton, string _key)
        {
            floorIndex = _floor;
            Left = _left;
            Botton = _botton;
            Key = _key;
        }
        #endregion

        /// <summary>
        /// Applying first makes the PNG include edits not yet uploaded; the file is written only
        /// when an Apply has run since the last save.
        /// </summary>
        public void Save()
        {
            Apply();
            if (NeedWrite)
            {
                string filePath = Config.MiniMapManagerScript.MiniMapFilePath + Key + ".png";
                if (!File.Exists(filePath))
                {
                    File.Create(filePath).Dispose();
                }
                File.WriteAllBytes(filePath, texture.EncodeToPNG());
                NeedWrite = false;
            }
        }

        /// <summary>
        /// Only swaps the texture; an already loaded colors array is kept and overwrites it on the
        /// next Apply.
        /// </summary>
        public void Load(Texture2D _texture)
        {
            texture = _texture;
        }

        //不包括周围四个角
        public void UpdateAlpha(int x, int y)
        {
            // Here x and y are world cells. Only pixels with alpha strictly between 0 and 1
            // change: within SmallRadius they become opaque, and elsewhere within BigRadius alpha
            // is raised to at least 0.35, never lowered. Without colors or a texture nothing
            // happens.
            if (colors == null)
            {
                if (texture != null)
                {
                    colors = texture.GetPixels();
                }
                else
                {
                    return;
                }
            }

            int left = Left;
            int botton = Botton;
            int right = Left + StructureArea.width;
            int top = Botton + StructureArea.height;
            Vector2 pos = new Vector2(x, y);
            int index ;
            // The loops cover this block's cells, skipping those outside the square of half-side
            // BigRadius around (x, y); the distance test below trims that square to a circle.
            for (int i = left; i < right; i++)
            {
                if (i < (x - MiniMapManager.BigRadius)) continue;
                if (i > (x + MiniMapManager.BigRadius)) continue;
                for (int j = botton; j < top; j++)
                {
                    //排除周围四个角的格子
                    if (j < (y - MiniMapManager.BigRadius)) continue;
                    if (j > (y + MiniMapManager.BigRadius)) continue;

                    float dist = Vector2.Distance(new Vector2(i, j), pos);
                    if (dist > MiniMapManager.BigRadius) continue;

                    // For example, Left 100, Botton 200 and cell (103, 205) give index 3 + 5 *
                    // StructureArea.width.
                    index = (i-Left) + (j - Botton) * StructureArea.width;
                    Color c = colors[index];
                    if (c.a != 1 && c.a != 0)
                    {
                        if (dist <= MiniMapManager.SmallRadius)
                        {
                            colors[index] = new Color(c.r, c.g, c.b, 1f);
                            NeedApply = true;
                        }
                        else if (c.a < 0.35f)
                        {
                            colors[index] = new Color(c.r, c.g, c.b, 0.35f);
                            NeedApply = true;
                        }

                        // Mask coordinates are centred on (x, y): with MaskRadius 4, x 50 and i
                        // 52, the mask column is 6. Partly transparent pixels are copied at alpha
                        // 0.5, and alpha-0 pixels are never copied.
                        if(dist < MiniMapManager.MaskRadius)
                        {
                            Color cc = colors[index];
                            if (cc.a < 1f)
                            {
                                Config.MiniMapManagerScript.SetMaskMiniMapColor(i - x + MiniMapManager.MaskRadius, j - y + MiniMapManager.MaskRadius, new Color(cc.r, cc.g, cc.b, 0.5f));
                            }
                            else
                            {
                                Config.MiniMapManagerScript.SetMaskMiniMapColor(i - x + MiniMapManager.MaskRadius, j - y + MiniMapManager.MaskRadius, cc);
                            }
                        }
                    }
                    else if(c.a == 1 && dist < MiniMapManager.MaskRadius)
                    {
                        Config.MiniMapManagerScript.SetMaskMiniMapColor(i - x + MiniMapManager.MaskRadius, j - y + MiniMapManager.MaskRadius, c);
                    }
                }
            }
        }

        public void UnloadColorData()
        {
            colors = null;
        }

        /// <summary>
        /// Here _x and _y are local cells. A freshly created array is written without checks.
        /// Otherwise a non-transparent color with the same RGB and no higher alpha is ignored, and
        /// a lower alpha is raised to the stored one, so new alpha 0.2 over stored 0.35 keeps 0.35
        /// with the new RGB. Alpha 0 always overwrites.
        /// </summary>
        public void SetColorData(int _x, int _y, Color _c)
        {
            if (colors == null)
            {
                if (texture != null)
                {
                    colors = texture.GetPixels();
                }
                else
                {
                    // Without a texture the block starts with every pixel at the default Color,
                    // with all channels 0.
                    colors = new Color[StructureArea.width * StructureArea.height];
                }
            }
            else 
            {
                if (_c.a != 0)
                {
                    Color c = colors[_x + _y * StructureArea.width];
                    if ((_c.r == c.r) && (_c.g == c.g) && (_c.b == c.b) && (_c.a <= c.a)) return;
                    if (_c.a < c.a)
                    {
                        _c = new Color(_c.r, _c.g, _c.b, c.a);
                    }
                }
            }
            colors[_x + _y * StructureArea.width] = _c;
            NeedApply = true;
        }

        public void Apply()
        {
            if (NeedApply)
            {
                if(texture == null)
                {
                    // Created lazily as RGBAHalf with point filtering and clamping, then filled
                    // from emptyTextureBytes, which must hold width * height pixels of 8 bytes
                    // each, before SetPixels overwrites it.
                    texture = new Texture2D(StructureArea.width, StructureArea.height, TextureFormat.RGBAHalf, false);
                    texture.filterMode = FilterMode.Point;
                    texture.wrapMode = TextureWrapMode.Clamp;
                    texture.LoadRawTextureData(MiniMapManager.emptyTextureBytes);
                }
                texture.SetPixels(colors);
                NeedWrite = true;

                texture.Apply(false);
                NeedApply = false;

            }
        }
    }
}
