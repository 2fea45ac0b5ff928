/*
 * Drives one death-point row in the minimap list, paired with its map marker through mark and its
 * record through data. Hovering the button swaps the placeholder for a trash icon, and clicking
 * the trash hands this row to the minimap's delete mode. Remove drops the record from the player's
 * death list and destroys both the marker and the row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Keplerth;

namespace Quavora
{
    public class DeathPointItem : MonoBehaviour
    {
        public Text Name;
        public Text RemainTime;
        long time;

        public CustomButton button;
        public DeathPointMark mark;

        public DeadData data;

        public MiniMapUI miniMapUI;

        public GameObject Trash;
        public GameObject PlaceHolder;

        public void Awake()
        {
            button.OnEnter = OnPointerEnter;
            button.OnExit = OnPointerExit;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            Trash.SetActive(true);
            PlaceHolder.SetActive(false);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Trash.SetActive(false);
            PlaceHolder.SetActive(true);
        }

        private void OnEnable()
        {
            Name.text = Config.GetLangText("UIMiniMap6");
        }

        private void OnDisable()
        {
            // Resets the hover state, so a row hidden while hovered does not reappear showing the
            // trash icon.
            OnPointerExit(null);
        }

        public void SetTime(long deadWorldTick)
        {
            time = deadWorldTick;
            RemainTime.text = MiniMapUI.GetDayTime(time);
        }

        public void ClickRemove()
        {
            //点第一次垃圾桶出标记让其跳动,点第二次垃圾桶删除
            miniMapUI.miniMapBlack.SetDeadPointDeleteMode(this);
        }

        public void Remove()
        {
            Config.PlayerCharacter.DeadDatas.Remove(data);
            Destroy(mark.gameObject);
            Destroy(gameObject);
        }
    }
}
