/*
 * Keeps the z depth of placed objects and walls in step with a coarse band index derived from the
 * player's y position. Update recomputes SortCoefficient every frame and re-sorts all placement
 * and wall children only when the band changes. SetPlacementZ and SetCreatureZ are static, so
 * other code can place objects with the same band offset. InitData runs on player creation and
 * sets the first band.
 */
using System;
using UnityEngine;

namespace Keplerth
{
	public class ZSortManager : MonoBehaviour
	{
		/// <summary>
		/// Lazily finds the "Placement" child of Config.TiledMap and caches it.
		/// </summary>
		public GameObject TilePlacementNode
		{
			get
            {
				if (this.tilePlacementNode == null)
                {
					this.tilePlacementNode = Config.TiledMap.transform.Find("Placement").gameObject;
				}
				return this.tilePlacementNode;
			}
			set
			{
				this.tilePlacementNode = value;
			}
		}

		public GameObject TileWallNode
		{
			get
			{
				if (this.tileWallNode == null)
				{
					this.tileWallNode = Config.TiledMap.transform.Find("Wall").gameObject;
				}
				return this.tileWallNode;
			}
			set
			{
				this.tileWallNode = value;
			}
		}

		private void Awake()
		{
			Init.OnPlayerCreate += this.InitData;
		}

		public void InitData()
		{
			this.SetSortCoefficient(Config.PlayerCharacter.CurPosY);
		}

		private void Update()
		{
			if (Config.PlayerCharacter)
			{
				this.SetSortCoefficient(Config.PlayerCharacter.transform.position.y);
			}
		}

		/// <summary>
		/// Positive y gives ceil(y / SortCell) − 1; any other y gives ceil(y / SortCell). With
		/// SortCell 200: y = 150 and y = −50 both map to band 0, y = 250 maps to 1, and y = −250
		/// maps to −1.
		/// </summary>
		private void SetSortCoefficient(float y)
		{
			if (y > 0f)
			{
				ZSortManager.SortCoefficient = Convert.ToInt32(Math.Ceiling(y / (float)this.SortCell)) - 1;
			}
			else
			{
				ZSortManager.SortCoefficient = Convert.ToInt32(Math.Ceiling(y / (float)this.SortCell));
			}
			if (this.lastSort != ZSortManager.SortCoefficient)
			{
				this.SortAllPlacement();
				this.lastSort = ZSortManager.SortCoefficient;
			}
		}

		/// <summary>
		/// Only active "PlacementPrefab(Clone)" children and "WallPrefab(Clone)" children with a
		/// Bind get new z values. Harvesters get an extra −1e-5 so they sort apart from other
		/// placements on the same row.
		/// </summary>
		public void SortAllPlacement()
		{
			if (this.TilePlacementNode == null || this.TileWallNode == null)
			{
				Debug.Log("放置物节点未找到");
				return;
			}
			for (int i = this.TilePlacementNode.transform.childCount - 1; i >= 0; i--)
			{
				float offset = 0f;
				GameObject go = this.TilePlacementNode.transform.GetChild(i).gameObject;
				if (((UnityEngine.Object)go).name == "PlacementPrefab(Clone)" && go.activeSelf)
				{
					TiledObject to = go.GetComponent<TiledObject>();
					if (to.Bind != null)
					{
						if (to.Tile.Type == TileType.Harvester)
						{
							offset = -1E-05f;
						}
						Vector3 pos = go.transform.localPosition;
						int y = to.Y;
						int x = to.X;
						pos.z = ZSortManager.SetPlacementZ((float)x, (float)y, offset);
						go.transform.localPosition = pos;
					}
				}
			}
			for (int j = this.TileWallNode.transform.childCount - 1; j >= 0; j--)
			{
				GameObject go = this.TileWallNode.transform.GetChild(j).gameObject;
				if (((UnityEngine.Object)go).name == "WallPrefab(Clone)")
				{
					TiledObject to = go.GetComponent<TiledObject>();
					if (to.Bind != null)
					{
						Vector3 pos = go.transform.localPosition;
						int y = to.Y;
						int x = to.X;
						pos.z = ZSortManager.SetPlacementZ((float)x, (float)y, 0f);
						go.transform.localPosition = pos;
					}
				}
			}
		}

		/// <summary>
		/// z = −3.1 + band × Step + y × 0.001 + offset; x is not used. Example: band 1, y = 10
		/// gives −3.1 − 1 + 0.01 = −4.09.
		/// </summary>
		public static float SetPlacementZ(float x, float y, float offset = 0f)
		{
			return -3.1f + (float)ZSortManager.SortCoefficient * ZSortManager.Step + y * 0.001f + offset;
		}

		/// <summary>
		/// Uses the same band shift as placements, but from a base of −1.1 and only 0.0005 per unit
		/// of y.
		/// </summary>
		public static float SetCreatureZ(float x, float y)
		{
			return -1.1f + (float)ZSortManager.SortCoefficient * ZSortManager.Step + y * 0.0005f;
		}

		public int SortCell = 200;	
		private int lastSort;
		private GameObject tilePlacementNode;
		private GameObject tileWallNode;
		public static int SortCoefficient = 0;
		public static float Step = -1f;
	}
}
