/*
 * Drives a mini-map overlay that either edits a point marker's colour and name or asks to confirm
 * deleting a marker, pet entry or death point. Edit mode copies the marker's data into a working
 * copy, and the colour keys and the text field change only that copy. Save writes the copy to the
 * manager, the list item and the map mark, while cancelling just hides the panel. DeleteOk picks
 * its target by whichever of the pet or death-point references is set, and OnDisable restores the
 * names that edit mode blanked.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
	public class MiniMapBlack : MonoBehaviour
	{
		public MiniMapUI miniMapUI;
		public GameObject Point;
		public Image PointIcon;
		public Text PointName;
		public GameObject Item;
		public Image ItemIcon;
		public InputField ItemInputField;
		public Text ItemPlaceholder;
		public Text ItemName;
		public GameObject Trash;
		public Text TrashText;
		private PointItem pointItem;
		private PointMark pointMark;
		private PointMarkData pointMarkData;
		private MiniMapPetItem petItem;
		private DeathPointItem deathPointItem;
		/// <summary>
		/// Delete while the trash view shows, Edit for any other visible state, and Default once
		/// the panel is hidden.
		/// </summary>
		public KeyTipBarState GetState()
		{
			if (base.gameObject.activeSelf)
			{
				if (Trash.gameObject.activeSelf)
				{
					return KeyTipBarState.Delete;
				}
				return KeyTipBarState.Edit;
			}
			return KeyTipBarState.Default;
		}
		public void Hide()
		{
			base.gameObject.SetActive(false);
		}
		private void OnDisable()
		{
			miniMapUI.miniMapTipBar.SetKeyTipBarState();
			// Only the point-marker path blanks names, so only it restores them here, after Save
			// or after a cancel.
			if (!petItem && !deathPointItem)
			{
				pointItem.SetName(pointItem.PointMarkData.GetDisplayName());
				pointMark.SetName(pointMark.PointMarkData.GetDisplayName());
			}
		}
		public void SetEditMode(PointItem _pointItem)
		{
			base.gameObject.SetActive(true);
			petItem = null;
			deathPointItem = null;
			Point.SetActive(true);
			pointItem = _pointItem;
			pointMark = pointItem.pointMark;
			// Copying field by field keeps colour and name changes off the marker's own data until
			// Save.
			pointMarkData = default(PointMarkData);
			pointMarkData.Index = pointItem.PointMarkData.Index;
			pointMarkData.Color = pointItem.PointMarkData.Color;
			pointMarkData.Name = pointItem.PointMarkData.Name;
			pointMarkData.Floor = pointItem.PointMarkData.Floor;
			pointMarkData.X = pointItem.PointMarkData.X;
			pointMarkData.Y = pointItem.PointMarkData.Y;
			Item.SetActive(true);
			Trash.SetActive(false);
			Point.transform.position = pointMark.transform.position;
			// The map mark's sprite list is read at Color * 2, so colour 3 uses entry 6, while the
			// list item's sprites are indexed by the colour itself.
			PointIcon.sprite = pointMark.colors[pointMarkData.Color * 2];
			PointName.text = pointMarkData.GetDisplayName();
			Vector3 position = pointItem.transform.position;
			// An item below the page's y, or more than 8.5 units above it, puts the editor 0.22
			// below the page's y instead of beside the item.
			if (position.y < miniMapUI.Page.transform.position.y || position.y > miniMapUI.Page.transform.position.y + 8.5)
			{
				position.y = miniMapUI.Page.transform.position.y - 0.22f;
			}
			Item.transform.position = position;
			Trash.transform.position = position;
			ItemIcon.sprite = pointItem.colors[pointMarkData.Color];
			ItemInputField.text = pointMarkData.Name;
			ItemPlaceholder.text = Config.GetLangText("UIMiniMap9") + " " + pointMarkData.Index;
			miniMapUI.miniMapTipBar.SetKeyTipBarState();
			// Both names stay blank while editing; OnDisable puts back the stored display names.
			pointItem.SetName("");
			pointMark.SetName("");
		}
		public void SetDeleteMode()
		{
			Item.SetActive(false);
			Trash.SetActive(true);
			TrashText.text = Config.GetLangText("UIMiniMap15");
			miniMapUI.miniMapTipBar.SetKeyTipBarState();
		}
		public void SetPetDeleteMode(MiniMapPetItem item)
		{
			base.gameObject.SetActive(true);
			petItem = item;
			deathPointItem = null;
			// Pet and death-point deletions have no map mark to preview, so only the trash view is
			// shown.
			Point.SetActive(false);
			Vector3 position = petItem.transform.position;
			Trash.transform.position = position;
			SetDeleteMode();
		}
		public void SetDeadPointDeleteMode(DeathPointItem item)
		{
			base.gameObject.SetActive(true);
			petItem = null;
			deathPointItem = item;
			Point.SetActive(false);
			Vector3 position = deathPointItem.transform.position;
			Trash.transform.position = position;
			SetDeleteMode();
		}
		public void Save()
		{
			Config.MiniMapManagerScript.SavePointMarkData(pointMarkData);
			pointItem.SetData(pointMarkData);
			pointMark.SetData(pointMarkData);
			base.gameObject.SetActive(false);
		}
		public void SaveCancel()
		{
			base.gameObject.SetActive(false);
		}
		public void DeleteOk()
		{
			if (petItem)
			{
				petItem.Remove();
			}
			else if (deathPointItem)
			{
				deathPointItem.Remove();
			}
			else
			{
				// With neither pet nor death point set, the target is the point mark from the last
				// SetEditMode.
				pointMark.ClickRemove();
			}
			base.gameObject.SetActive(false);
		}
		public void DeleteCancel()
		{
			// Pets and death points have no edit view, so cancelling hides the panel; a point
			// marker returns to its edit view.
			if (petItem)
			{
				base.gameObject.SetActive(false);
				return;
			}
			if (deathPointItem)
			{
				base.gameObject.SetActive(false);
				return;
			}
			Item.SetActive(true);
			Trash.SetActive(false);
			miniMapUI.miniMapTipBar.SetKeyTipBarState();
		}
		public void LeftSelectColor()
		{
			// Adding Count - 1 before the modulo keeps the step left non-negative: with 5 colours,
			// colour 0 becomes (0 + 4) % 5 = 4.
			pointMarkData.Color = (pointMarkData.Color + pointItem.colors.Count - 1) % pointItem.colors.Count;
			PointIcon.sprite = pointMark.colors[pointMarkData.Color * 2];
			ItemIcon.sprite = pointItem.colors[pointMarkData.Color];
		}
		public void RightSelectColor()
		{
			pointMarkData.Color = (pointMarkData.Color + 1) % pointItem.colors.Count;
			PointIcon.sprite = pointMark.colors[pointMarkData.Color * 2];
			ItemIcon.sprite = pointItem.colors[pointMarkData.Color];
		}
		public void OnValueChanged()
		{
			pointMarkData.Name = ItemInputField.text;
			PointName.text = pointMarkData.GetDisplayName();
		}
		private void Update()
		{
			if (Item.gameObject.activeSelf)
			{
				// These keys are ignored while the name field has focus so typing does not trigger
				// them; confirm and Escape still work while typing.
				if (!ItemInputField.isFocused)
				{
					if (KeyBindings.GetKeyDown(KeyBindingType.MiniMapLeft))
					{
						LeftSelectColor();
						return;
					}
					if (KeyBindings.GetKeyDown(KeyBindingType.MiniMapRight))
					{
						RightSelectColor();
						return;
					}
					if (KeyBindings.GetKeyDown(KeyBindingType.MiniMapRename))
					{
						ItemInputField.Select();
						return;
					}
					if (KeyBindings.GetKeyDown(KeyBindingType.MiniMapDeleteMarker))
					{
						SetDeleteMode();
						return;
					}
				}
				if (KeyBindings.GetKeyDown(KeyBindingType.MiniMapConfirm))
				{
					Save();
					return;
				}
				if (Input.GetKeyDown(KeyCode.Escape))
				{
					SaveCancel();
					return;
				}
			}
			else
			{
				// A visible panel showing neither view ignores all keys.
				if (!Trash.gameObject.activeSelf)
				{
					return;
				}
				if (KeyBindings.GetKeyDown(KeyBindingType.MiniMapConfirm))
				{
					DeleteOk();
					return;
				}
				if (Input.GetKeyDown(KeyCode.Escape))
				{
					DeleteCancel();
				}
			}
		}
	}
}
