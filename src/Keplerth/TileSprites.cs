/*
 * Builds and positions the sprite objects that draw a tile map's terrain, placements, walls and
 * fog, each kind drawn from its own pool of reusable TiledObjects. Each Render method follows the
 * same path: it takes an object from create, copies the cell and tile into it with bindDisplay,
 * loads a sprite or material, then sets local position, depth and sorting order. Wall and fence
 * sprites come from two 256-entry lookup tables indexed by the cell's placement mask; both tables
 * are built once when the component is constructed. Terrain sprites are cached in a dictionary
 * keyed by a resource-path hash and tile index. Callers hand objects back through the matching
 * Remove method, which hides them for reuse.
 */
using System.Collections.Generic;
using UnityEngine;
using Quavora;

namespace Keplerth
{
	public class TileSprites : MonoBehaviour
	{
		[Header("Prefabs")]
		public GameObject TilePrefab;
		public GameObject TerrainTilePrefab;
		public GameObject PlacementTilePrefab;
		public GameObject WallTilePrefab;
		public GameObject WarFogPrefab;

		[Header("Objects")]
		public Transform WallObj;
		public Transform PalcementObj;
		public Transform TerrainObj;

		[Header("Materials")]
		public Material TileMaterial;
		public Material TerrainTileMaterial;

		[Header("Settings")]
		// 强制使用map/terrain1x/151.png的形式，通过独立图片提供uv坐标控制偏移和单独sorting使得大地貌和地块可以层叠排序，而不是通过atlas分割图片像素
		// 本应用于正三角单元地表主体需求
		// 当前实现的map/terrain3x/0.png的形式实际上并非效果最佳
		public bool ForceNormalTerrain = false;
		/// <summary>
		/// Sprite cache shared by loadTerrainSprite and loadTerrainEdgeSprite. Both keys start from
		/// the path hash; the first adds the tile index shifted 32 bits, and the second adds x
		/// shifted 32 bits and y shifted 48 bits.
		/// </summary>
		private Dictionary<ulong, Sprite> caches = new Dictionary<ulong, Sprite>();
		/// <summary>
		/// Lookup tables indexed by a placement mask from 0 to 255, filled per instance by the
		/// config builders below; after the fill step no entry is null.
		/// </summary>
		private _Wall[] wallTile = createWallConfig();
		private _Wall[] fenceTile = createFenceConfig();
		/// <summary>
		/// Pools of inactive objects, one per kind; create pops from the end and free pushes onto
		/// it.
		/// </summary>
		private List<TiledObject> terrains = new List<TiledObject>();
		private List<TiledObject> placements = new List<TiledObject>();
		private List<TiledObject> fogs = new List<TiledObject>();
		private List<TiledObject> walls = new List<TiledObject>();

		void Awake()
		{

		}

		void Start()
		{

		}
		private Sprite loadSprite(Tile tile)
		{
			return CustomResources.Load<Sprite>(tile.ResourcePath);
		}
		private Sprite loadPlacementSprite(TiledObject tileObj)
		{
			Tile tile = tileObj.Tile;
			if (tile.Type == TileType.Door)
			{
				return tileObj.transform.GetComponent<Door>().GetDoorTexture(tile);
			}
			else
			{
				return CustomResources.Load<Sprite>(tile.ResourcePath + "/" + tile.Direction);
			}
		}

		private Sprite loadWallSprite(Tile tile, int index)
		{
			return CustomResources.Load<Sprite>(tile.ResourcePath + "/" + index);
		}
		public int nameIndex;
		private Sprite loadTerrainSprite(Tile tile, int xIndex, int yIndex)
		{
			// Maps a sheet cell to an index in the path's sprite list, with rows counted from the
			// bottom of a 14-wide grid: xIndex 0, yIndex 0 gives 0 + 1 + 12 * 14 = 169.
			int index = xIndex + 1 + (14 - yIndex - 2) * 14;
			ulong key = (ulong)Utility.GetHashCodeMono300(tile.ResourcePath) + ((ulong)index << 32);

			Sprite cache;

			if (caches.TryGetValue(key, out cache))
			{
				return cache;
			}

			// On a miss, every sprite at the path is loaded and the whole 12 by 12 block the
			// formula can produce is cached, so later cells of the same sheet skip LoadAll. The
			// list must hold at least 181 sprites, since the highest index reached is 11 + 1 + 12
			// * 14 = 180.
			var ret = CustomResources.LoadAll<Sprite>(tile.ResourcePath);

			for (int i = 0; i < 12; i++)
			{
				for (int j = 0; j < 12; j++)
				{
					int indexc = j + 1 + (14 - i - 2) * 14;
					Sprite sprite = ret[indexc];
					key = (ulong)Utility.GetHashCodeMono300(tile.ResourcePath) + ((ulong)indexc << 32);

					caches[key] = sprite;
				}
			}

			return ret[index];
		}
		private Sprite loadTerrainEdgeSprite(Tile tile, int xIndex, int yIndex)
		{
			// Like the terrain key, but y also goes in at bit 48, so edge sprites get their own
			// key layout in the shared cache.
			ulong key = (ulong)Utility.GetHashCodeMono300(tile.ResourcePath) + ((ulong)xIndex << 32) + ((ulong)yIndex << 48);

			Sprite cache;

			if (caches.TryGetValue(key, out cache))
			{
				return cache;
			}

			Texture2D tex = CustomResources.Load<Texture2D>(tile.ResourcePath);

			// Each edge sprite is a 150 by 150 pixel window stepped in 50-pixel units: xIndex 2,
			// yIndex 1 starts the rect at (100, 50).
			Rect rect = new Rect(xIndex * 50, yIndex * 50, 150, 150);

			Sprite sprite = Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f));

			// The sprite name is set to its cache key string.
			sprite.name = key.ToString();

			caches[key] = sprite;

			return sprite;
		}
		private const int loopc = -178956970;
		/// <summary>
		/// Returns 0 unless the direction is positive and the texture size is not 1 by 1. In that
		/// case it returns the second size value for direction 2 and up, and the first for
		/// direction 1. For a 3 by 2 texture, direction 1 gives 3 and direction 2 gives 2.
		/// </summary>
		static private int GetPlacementSizeCount(Tile tile)
		{
			int spriteSizeIndex = 0;
			int[] size = DataBase.ConfigPlacement.getTextureSize(tile.PlacementId);
			if (tile.Direction > 0)
			{
				if (size[0] != 1 || size[1] != 1)
				{
					if (tile.Direction / 2 != 0)
					{
						spriteSizeIndex = size[1];
					}
					else
					{
						spriteSizeIndex = size[0];
					}
				}
			}
			if (spriteSizeIndex != 0)
			{
				Debug.Log("count:" + spriteSizeIndex);
			}
			return spriteSizeIndex;
		}
		private void setLocation(TiledObject ret)
		{
			Vector3 localPos = ret.transform.localPosition;

			// Centers the object in its half-unit cell: X 3, Y 4 gives (1.75, 2.25).
			localPos.x = ret.X * 0.5f + 0.25f;
			localPos.y = ret.Y * 0.5f + 0.25f;
			ret.transform.localPosition = localPos;
			// Tiles with no placement, and grass, keep their current z and sorting order.
			if (ret.Tile.PlacementId != 0 && DataBase.ConfigPlacement.getType(ret.Tile.PlacementId) != 6) //type=6草地
			{
				// Reads the sprite already on the renderer, so callers must set the sprite first.
				// A sprite named 18 gets sorting order -Y + 2 and a z computed for row Y - 2.
				if (ret.transform.GetComponent<TiledObject>().Renderer.sprite.name == "18")
				{
					ret.transform.GetComponent<TiledObject>().Renderer.sortingOrder = -ret.Y + 2;
					localPos.z = ZSortManager.SetPlacementZ(ret.X, ret.Y - 2, 0);
				}
				else
				{
					ret.transform.GetComponent<TiledObject>().Renderer.sortingOrder = -ret.Y;
					localPos.z = ZSortManager.SetPlacementZ(ret.X, ret.Y, 0);
				}
				// An ornament child, when present, copies the main renderer's sorting order.
				ChangeImage bg = ret.transform.GetComponent<ChangeImage>();
				if (bg != null)
				{
					bg.Ornaments.GetComponent<SpriteRenderer>().sortingOrder = ret.transform.GetComponent<TiledObject>().Renderer.sortingOrder;
				}
				ret.transform.localPosition = localPos;
			}
		}
		/// <summary>
		/// Sets only x and y, leaving z and sorting order as they were.
		/// </summary>
		private void setLocation(TiledObject ret, float xf, float yf)
		{
			Vector3 localPos = ret.transform.localPosition;
			localPos.x = xf;
			localPos.y = yf;
			ret.transform.localPosition = localPos;
		}
		/// <summary>
		/// Flips come from the tile, and the sprite is loaded before setLocation because that
		/// method reads the sprite name.
		/// </summary>
		public TiledObject RenderPlacement(TileRenderer target)
		{
			TiledObject ret = AddPlacement();
			bindDisplay(ret, target, target.Placement);
			SpriteRenderer renderer = ret.Renderer;
			renderer.flipX = ret.Tile.FlipX;
			renderer.flipY = ret.Tile.FlipY;
			renderer.sprite = loadSprite(ret.Tile);
			setLocation(ret);
			return ret;
		}
		//门的锚点是中心，草不需要调整
		private void setLocation2(TiledObject ret)
		{
			Vector3 localPos = ret.transform.localPosition;

			int width = ret.Tile.Width;
			int height = ret.Tile.Height;
			// Even, non-zero directions swap the footprint: a 2 by 1 tile at direction 2 is laid
			// out 1 wide and 2 high, so it lands at X * 0.5 + 0.25, Y * 0.5 + 0.5.
			if ((ret.Tile.Direction & 1) != 1 && ret.Tile.Direction != 0)
			{
				height = ret.Tile.Width;
				width = ret.Tile.Height;
			}
			// 门的支点是门的中间，楼梯的中心是上面的格子中心，都补偿1/4的偏移
			localPos.x = ret.X * 0.5f + width * 0.25f;
			localPos.y = ret.Y * 0.5f + height * 0.25f;

			float z_offset = 0;
			//spr_iso_shuijingshi_fen：补偿水晶石实际高度，不然会被门挡住一部分
			if (DataBase.ConfigPlacement.getType(ret.Tile.PlacementId) == 47)
			{
				z_offset = -0.00001f;
			}

			localPos.z = ZSortManager.SetPlacementZ(ret.X, ret.Y, z_offset);
			ret.transform.localPosition = localPos;
		}
		public TiledObject RenderPlacementAt(TileRenderer target)
		{
			TiledObject ret = AddPlacement();
			bindDisplay(ret, target, target.Placement);
			SpriteRenderer renderer = ret.Renderer;
			renderer.flipX = ret.Tile.FlipX;
			renderer.flipY = ret.Tile.FlipY;
			// Multi-direction placements load a per-direction sprite, or a door texture from the
			// Door component, while the rest use the tile's own path. setLocation2 does not read
			// the sprite, so the call order here does not change the result.
			if (ret.Tile.isMutipleDirector)
			{
				setLocation2(ret);
				renderer.sprite = loadPlacementSprite(ret);
			}
			else
			{
				renderer.sprite = loadSprite(ret.Tile);
				setLocation2(ret);
			}

			// Expects the placement prefab to carry a ChangeImage. Its two ornament objects are
			// optional and take the same sorting order as the main sprite.
			GameObject pl = ret.GetComponent<ChangeImage>().Ornaments;
			GameObject pl2 = ret.GetComponent<ChangeImage>().Ornaments2;

			// The listed ground-level types, and every type from MolescoDangHuangBingSha up to but
			// not including XiangJianShuDiChu, sort at 0. All other placements sort at 1, so they
			// draw above.
			if (ret.Tile.Type == TileType.GroundItem ||
				ret.Tile.Type == TileType.Stairs ||
				ret.Tile.Type == TileType.DugeonDown ||
				ret.Tile.Type == TileType.DugeonUp ||
				ret.Tile.Type == TileType.Feedingtrough ||
				(ret.Tile.Type >= TileType.MolescoDangHuangBingSha && ret.Tile.Type < TileType.XiangJianShuDiChu)
				)
			{
				renderer.sortingOrder = 0;
				if (pl)
				{
					pl.GetComponent<SpriteRenderer>().sortingOrder = 0;
				}
				if (pl2)
				{

					pl2.GetComponent<SpriteRenderer>().sortingOrder = 0;
				}

				// TrapSporeParasitism is raised to 1 only when it falls in the list or range
				// above, and its ornaments stay at 0.
				if (ret.Tile.Type == TileType.TrapSporeParasitism)
				{
					renderer.sortingOrder = 1;
				}
			}
			else
			{
				renderer.sortingOrder = 1;
				if (pl)
				{
					pl.GetComponent<SpriteRenderer>().sortingOrder = 1;
				}
				if (pl2)
				{
					pl2.GetComponent<SpriteRenderer>().sortingOrder = 1;
				}
			}


			return ret;
		}
		public TiledObject RenderTerrainAlone(TileRenderer target)
		{
			TiledObject ret = AddTerrain();
			bindDisplay(ret, target, target.Terrain);
			setLocation(ret);
			SpriteRenderer renderer = ret.Renderer;
			renderer.flipX = false;
			renderer.flipY = false;
			// Material and flips are reset each time, since a pooled object may keep state from
			// either terrain path.
			renderer.sharedMaterial = TileMaterial;
			renderer.sprite = loadSprite(ret.Tile);
			renderer.sortingOrder = ret.Tile.SortIndex * 2;
			// Only Floor tiles are shown by this renderer. Other terrain is hidden and stores in
			// Mat the material at the path with Terrain replaced by Terrain/Terrain1X.
			if (ret.Tile.Type != TileType.Floor)
			{
				ret.Renderer.enabled = false;
				ret.Mat = CustomResources.Load<Material>(ret.Tile.ResourcePath.Replace("Terrain", "Terrain/Terrain1X").Trim());
			}
			else
			{
				ret.Renderer.enabled = true;
			}

			return ret;
		}
		public TiledObject RenderTerrain(TileRenderer target)
		{
			TiledObject ret = AddTerrain(target.TerrainMask);
			bindDisplay(ret, target, target.Terrain);
			setLocation(ret);
			// The renderer stays off; this path only sets position, sorting order, the 12-cell
			// offsets and Mat.
			ret.Renderer.enabled = false;

			int xi = target.X;
			int yi = target.Y;
			//4*3格
			int xsi = xi - 4 * 3 * ((int)(unchecked((uint)(xi - (int.MinValue + 8))) / ((uint)(4 * 3))) + loopc);
			int ysi = yi - 4 * 3 * ((int)(unchecked((uint)(yi - (int.MinValue + 8))) / ((uint)(4 * 3))) + loopc);
			ret.GetComponent<TiledObject>().xsi = xsi;
			ret.GetComponent<TiledObject>().ysi = ysi;
			if (ret.Tile.TerrainId == 2)
			{
				// Packs the sort index above the last digits of the coordinates: SortIndex 3 at
				// (27, 14) gives 300 + 70 + 4 = 374.
				ret.sortingOrder = ret.Tile.SortIndex * 100 + ((xi % 10) * 10) + (yi % 10);
				ret.Mat = CustomResources.Load<Material>(ret.Tile.ResourcePath.Replace("Terrain", "Terrain/Terrain3X").Trim());
			}
			else
			{
				// Forced normal terrain, or mask 495, uses the Terrain1X material and the coarser
				// SortIndex * 2 order.
				if (ForceNormalTerrain || target.TerrainMask == 495)//495楼梯
				{
					ret.sortingOrder = ret.Tile.SortIndex * 2;
					ret.Mat = CustomResources.Load<Material>(ret.Tile.ResourcePath.Replace("Terrain", "Terrain/Terrain1X").Trim());
				}
				else
				{
					ret.sortingOrder = ret.Tile.SortIndex * 100 + ((xi % 10) * 10) + (yi % 10);
					ret.Mat = CustomResources.Load<Material>(ret.Tile.ResourcePath.Replace("Terrain", "Terrain/Terrain3X").Trim());
				}
			}
			return ret;
		}
		/// <summary>
		/// Packs cell digits into an 8-bit mask, skipping 5: digits 1 to 4 become bits 0 to 3, and
		/// 6 to 9 become bits 4 to 7. For example, _b(8, 2) = 64 + 2 = 66.
		/// </summary>
		static int _b(params int[] b)
		{
			int ret = 0;

			foreach (var one in b)
				ret |= 1 << (one >= 5 ? one - 2 : one - 1);

			return ret;
		}

		/// <summary>
		/// One table entry: the sprite index appended to the tile path, plus a flip flag. After the
		/// fill step many mask slots share one instance, so Set on it changes all of them.
		/// </summary>
		class _Wall
		{
			public int SpriteIndex;
			public bool FlipX;

			public _Wall(int sprite, bool flipX = false)
			{
				SpriteIndex = sprite;
				FlipX = flipX;
			}

			public void Set(int sprite, bool flipX)
			{
				SpriteIndex = sprite;
				FlipX = flipX;
			}
		};
		/// <summary>
		/// Fence table: the listed masks map to fence sprites 1 to 16, and many masks reuse the
		/// same sprite.
		/// </summary>
		static _Wall[] createFenceConfig()
		{
			_Wall[] _fenceTile = new _Wall[256];

			_fenceTile[_b(6)] = new _Wall(7);
			_fenceTile[_b(8)] = new _Wall(4);
			_fenceTile[_b(2)] = new _Wall(2);
			_fenceTile[0] = new _Wall(1);

			_fenceTile[_b(8, 2)] = new _Wall(3);
			_fenceTile[_b(6, 4)] = new _Wall(5);
			_fenceTile[_b(6, 2)] = new _Wall(10);
			_fenceTile[_b(6, 2, 4)] = new _Wall(8);

			_fenceTile[_b(8, 6, 2, 4)] = new _Wall(14);

			_fenceTile[_b(8, 6)] = new _Wall(13);
			_fenceTile[_b(8, 6, 2)] = new _Wall(16);
			_fenceTile[_b(8, 6, 4)] = new _Wall(11);

			_fenceTile[_b(8, 9, 6)] = new _Wall(13);

			_fenceTile[_b(6, 3, 2)] = new _Wall(10);

			_fenceTile[_b(8, 9, 6, 3, 2)] = new _Wall(16);
			_fenceTile[_b(8, 9, 6, 4, 7)] = new _Wall(11);

			_fenceTile[_b(6, 3, 2, 1, 4)] = new _Wall(8);

			_fenceTile[_b(8, 9, 6, 3, 2, 1, 4, 7)] = new _Wall(14);

			_fenceTile[_b(8, 9, 6, 2)] = new _Wall(16);
			_fenceTile[_b(8, 6, 3, 2)] = new _Wall(16);

			_fenceTile[_b(8, 9, 6, 2, 4, 7)] = new _Wall(14);
			_fenceTile[_b(8, 9, 6, 3, 2, 4, 7)] = new _Wall(14);

			_fenceTile[_b(8, 9, 6, 2, 4)] = new _Wall(14);
			_fenceTile[_b(8, 9, 6, 3, 2, 4)] = new _Wall(14);

			_fenceTile[_b(8, 9, 6, 2, 1, 4)] = new _Wall(14);
			_fenceTile[_b(8, 9, 6, 3, 2, 1, 4)] = new _Wall(14);

			_fenceTile[_b(8, 9, 6, 4)] = new _Wall(11);

			_fenceTile[_b(8, 6, 3, 2, 1, 4)] = new _Wall(14);

			_fenceTile[_b(8, 6, 2, 1, 4)] = new _Wall(14);

			_fenceTile[_b(4, 2, 3, 6)] = new _Wall(8);

			_fenceTile[_b(4)] = new _Wall(6);

			_fenceTile[_b(2, 4)] = new _Wall(9);

			_fenceTile[_b(8, 4)] = new _Wall(12);

			_fenceTile[_b(8, 2, 4)] = new _Wall(15);

			_fenceTile[_b(8, 4, 7)] = new _Wall(12);

			_fenceTile[_b(2, 1, 4)] = new _Wall(9);

			_fenceTile[_b(8, 2, 1, 4, 7)] = new _Wall(15);

			_fenceTile[_b(8, 2, 4, 7)] = new _Wall(15);

			_fenceTile[_b(8, 2, 1, 4)] = new _Wall(15);

			_fenceTile[_b(8, 9, 6, 2, 1, 4, 7)] = new _Wall(14);

			_fenceTile[_b(8, 6, 2, 4, 7)] = new _Wall(14);

			_fenceTile[_b(8, 6, 2, 1, 4, 7)] = new _Wall(14);

			_fenceTile[_b(8, 6, 3, 2, 4, 7)] = new _Wall(14);

			_fenceTile[_b(8, 6, 3, 2, 1, 4, 7)] = new _Wall(14);

			_fenceTile[_b(8, 6, 4, 7)] = new _Wall(11);

			_fenceTile[_b(8, 6, 3, 2, 4)] = new _Wall(14);

			_fenceTile[_b(6, 2, 1, 4)] = new _Wall(8);

			// Fills each unlisted mask, from 255 down, with its highest-numbered listed subset.
			// Lower slots are filled later in the loop, so only listed entries are copied, and the
			// listed slot 0 guarantees a match. For example, 65 = _b(8, 1) has no entry, so it
			// takes _b(8) = 64, sprite 4.
			for (int i = 0xff; i >= 0; i--)
			{
				if (_fenceTile[i] == null)
				{
					for (var j = i - 1; j >= 0; j--)
					{
						if ((i & j) == j && _fenceTile[j] != null)
						{
							_fenceTile[i] = _fenceTile[j];
							break;
						}
					}
				}
			}
			return _fenceTile;
		}

		/// <summary>
		/// Wall table: the same listed masks as the fence table, given wall sprites 1 to 47 in
		/// listing order. Unlisted masks are filled in the same way.
		/// </summary>
		static _Wall[] createWallConfig()
		{
			_Wall[] _wallTile = new _Wall[256];

			_wallTile[_b(6)] = new _Wall(1);
			_wallTile[_b(8)] = new _Wall(2);
			_wallTile[_b(2)] = new _Wall(3);
			_wallTile[0] = new _Wall(4);

			_wallTile[_b(8, 2)] = new _Wall(5);
			_wallTile[_b(6, 4)] = new _Wall(6);
			_wallTile[_b(6, 2)] = new _Wall(7);
			_wallTile[_b(6, 2, 4)] = new _Wall(8);

			_wallTile[_b(8, 6, 2, 4)] = new _Wall(9);

			_wallTile[_b(8, 6)] = new _Wall(10);
			_wallTile[_b(8, 6, 2)] = new _Wall(11);
			_wallTile[_b(8, 6, 4)] = new _Wall(12);

			_wallTile[_b(8, 9, 6)] = new _Wall(13);

			_wallTile[_b(6, 3, 2)] = new _Wall(14);

			_wallTile[_b(8, 9, 6, 3, 2)] = new _Wall(15);
			_wallTile[_b(8, 9, 6, 4, 7)] = new _Wall(16);

			_wallTile[_b(6, 3, 2, 1, 4)] = new _Wall(17);

			_wallTile[_b(8, 9, 6, 3, 2, 1, 4, 7)] = new _Wall(18);

			_wallTile[_b(8, 9, 6, 2)] = new _Wall(19);
			_wallTile[_b(8, 6, 3, 2)] = new _Wall(20);

			_wallTile[_b(8, 9, 6, 2, 4, 7)] = new _Wall(21);
			_wallTile[_b(8, 9, 6, 3, 2, 4, 7)] = new _Wall(22);

			_wallTile[_b(8, 9, 6, 2, 4)] = new _Wall(23);
			_wallTile[_b(8, 9, 6, 3, 2, 4)] = new _Wall(24);

			_wallTile[_b(8, 9, 6, 2, 1, 4)] = new _Wall(25);
			_wallTile[_b(8, 9, 6, 3, 2, 1, 4)] = new _Wall(26);

			_wallTile[_b(8, 9, 6, 4)] = new _Wall(27);

			_wallTile[_b(8, 6, 3, 2, 1, 4)] = new _Wall(28);

			_wallTile[_b(8, 6, 2, 1, 4)] = new _Wall(29);

			_wallTile[_b(4, 2, 3, 6)] = new _Wall(30);


			_wallTile[_b(4)] = new _Wall(31);

			_wallTile[_b(2, 4)] = new _Wall(32);

			_wallTile[_b(8, 4)] = new _Wall(33);

			_wallTile[_b(8, 2, 4)] = new _Wall(34);

			_wallTile[_b(8, 4, 7)] = new _Wall(35);

			_wallTile[_b(2, 1, 4)] = new _Wall(36);

			_wallTile[_b(8, 2, 1, 4, 7)] = new _Wall(37);

			_wallTile[_b(8, 2, 4, 7)] = new _Wall(38);

			_wallTile[_b(8, 2, 1, 4)] = new _Wall(39);

			_wallTile[_b(8, 9, 6, 2, 1, 4, 7)] = new _Wall(40);

			_wallTile[_b(8, 6, 2, 4, 7)] = new _Wall(41);

			_wallTile[_b(8, 6, 2, 1, 4, 7)] = new _Wall(42);

			_wallTile[_b(8, 6, 3, 2, 4, 7)] = new _Wall(43);

			_wallTile[_b(8, 6, 3, 2, 1, 4, 7)] = new _Wall(44);

			_wallTile[_b(8, 6, 4, 7)] = new _Wall(45);

			_wallTile[_b(8, 6, 3, 2, 4)] = new _Wall(46);

			_wallTile[_b(6, 2, 1, 4)] = new _Wall(47);

			for (int i = 0xff; i >= 0; i--)
			{
				if (_wallTile[i] == null)
				{
					for (var j = i - 1; j >= 0; j--)
					{
						if ((i & j) == j && _wallTile[j] != null)
						{
							_wallTile[i] = _wallTile[j];
							break;
						}
					}
				}
			}
			return _wallTile;
		}

		public TiledObject RenderWall(TileRenderer target)
		{
			// Uses the fence table when the placement type renders as a fence, and the wall table
			// otherwise. PlacementMask must be 0 to 255 to index the table.
			TiledObject ret = AddWall();
			bindDisplay(ret, target, target.Placement);
			_Wall r;
			if (Tiles.RenderAsFence((TileType)DataBase.ConfigPlacement.getType(ret.Tile.PlacementId)))
			{
				r = fenceTile[target.PlacementMask];
			}
			else
			{
				r = wallTile[target.PlacementMask];
			}

			// flipY is cleared because pooled objects keep earlier renderer state. The sprite is
			// set before setLocation, which reads its name.
			ret.Renderer.sprite = loadWallSprite(ret.Tile, r.SpriteIndex);
			ret.Renderer.flipY = false;
			setLocation(ret);
			return ret;
		}
		public TiledObject RenderFog(TileRenderer target)
		{
			TiledObject ret = AddFog();
			// Fog binds Tile.Empty rather than one of the cell's tiles.
			bindDisplay(ret, target, Tile.Empty);
			setLocation(ret);
			return ret;
		}

		/// <summary>
		/// Copies the cell coordinates and gives the tile a back-reference to this display object,
		/// replacing any earlier one.
		/// </summary>
		private void bindDisplay(TiledObject display, TileRenderer target, Tile tile)
		{
			display.X = target.X;
			display.Y = target.Y;
			display.Tile = tile;
			display.Tile.TiledObject = display;
		}

		public List<TiledObject> Walls { get {return walls; } set { walls = value; } }
		/// <summary>
		/// Reuses the most recently freed object when the pool is not empty. That object keeps its
		/// old position and sprite until the caller overwrites them. Otherwise it instantiates the
		/// prefab under parent, with X at int.MaxValue and Y at int.MinValue until bindDisplay sets
		/// real coordinates.
		/// </summary>
		private TiledObject create(List<TiledObject> caches, GameObject prefab, Transform parent, bool receiveShadows = false)
		{
			if (caches.Count > 0)
			{
				TiledObject ret = caches[caches.Count - 1];
				caches.RemoveAt(caches.Count - 1);
				ret.gameObject.SetActive(true);
				return ret;
			}
			else
			{
				GameObject game = GameObject.Instantiate(prefab);
				game.transform.SetParent(parent);
				game.transform.localScale = Vector3.one;
				TiledObject display = game.GetComponent<TiledObject>();
				display.X = int.MaxValue;
				display.Y = int.MinValue;
				return display;
			}
		}
		/// <summary>
		/// Hides the object and returns it to a pool. Each object must be freed once, into the pool
		/// of its own kind, or create would hand it out twice.
		/// </summary>
		public void free(List<TiledObject> caches, TiledObject obj)
		{
			caches.Add(obj);
			obj.gameObject.SetActive(false);
		}

		public TiledObject AddTerrain()
		{
			return create(terrains, TilePrefab, TerrainObj, true);
		}
		public TiledObject AddTerrain(int mask)
		{
			return create(terrains, TilePrefab, TerrainObj, true);
		}
		public void RemoveTerrain(TiledObject obj)
		{
			free(terrains, obj);
		}
		public TiledObject AddWall()
		{
			return create(walls, WallTilePrefab, WallObj, false);
		}
		public TiledObject AddPlacement()
		{
			return create(placements, PlacementTilePrefab, PalcementObj, false);
		}
		/// <summary>
		/// Placements that are not alone placements go back to the wall pool, which is the pool
		/// RenderWall draws from.
		/// </summary>
		public void RemovePlacement(TiledObject obj)
		{
			if (!Tiles.IsAlonePlacement(obj.Tile.Type))
			{
				free(walls, obj);
				return;
			}
			free(placements, obj);
		}
		public TiledObject AddFog()
		{
			// Fog objects are parented under the wall transform.
			return create(fogs, WarFogPrefab, WallObj, false);
		}
		public void RemoveFog(TiledObject obj)
		{
			free(fogs, obj);
		}
	}
}
