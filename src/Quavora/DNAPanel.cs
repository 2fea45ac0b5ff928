/*
 * Manages one half of the DNA grid, chosen by SetIsRightPanel: its DNASlot children, the card
 * images drawn over them and the capacity label. UpdateSlotCardIds writes into each slot the card
 * covering it in the current formula. UpdateSlotStates picks each slot's look from those card ids
 * and from DNAEditUI's drag and effect state. UpdateImages keeps one image per placed card id.
 * Dark and normal modes recolor slots and images, and normal mode reapplies the hover and drag
 * highlights afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Keplerth;

namespace Quavora
{
    public class DNAPanel : MonoBehaviour
    {
        /// <summary>
        /// One image per card id placed on this panel in the current formula, kept in step by
        /// UpdateImages.
        /// </summary>
        public Dictionary<uint, GameObject> DNAImageDict = new Dictionary<uint, GameObject>();

        private static Color DefaultColor = new Color(1f, 1f, 1f, 0.8f);
        private static Color DarkColor = new Color(1f, 1f, 1f, 0.5f);
        private static Color DragColor = new Color(1f, 1f, 1f, 0.3f);

        public Text Capacity;
        public GameObject DNAImageContainer;
        public GameObject DNAImagePrefeb;

        private DNASlot[] Slots;
        /// <summary>
        /// Remembered so that images created by UpdateImages while the panel is dark get the dark
        /// tint.
        /// </summary>
        private bool dark = false;
        /// <summary>
        /// Decides which formula keys this panel owns in UpdateSlotCardIds and which label
        /// UpdateCapacity uses.
        /// </summary>
        bool isRightPanel = false;

        public void SetIsRightPanel(bool _isRightPanel)
        {
            this.isRightPanel = _isRightPanel;
        }

        public DNASlot[] GetSlots()
        {
            // Slots are looked up from the children once and cached; an empty result is retried on
            // the next call.
            if (this.Slots == null || this.Slots.Length == 0)
            {
                Slots = transform.GetComponentsInChildren<DNASlot>();
            }
            return this.Slots;
        }

        public int GetEmptySlotNum()
        {
            DNASlot[] slots = GetSlots();
            int num = slots.Length;
            foreach (DNASlot slot in slots)
            {
                // A slot counts as used when any card covers it, not only the card's anchor slot.
                if (slot.CardId != 0)
                {
                    num -= 1;
                }
            }
            return num;
        }

        public void SetPanelDark()
        {
            SetSlotsDark();
            SetImagesDark();
            dark = true;
        }

        private void SetSlotsDark()
        {
            DNASlot[] slots = GetSlots();
            foreach (DNASlot slot in slots)
            {
                slot.SetDark();
            }
        }

        private void SetImagesDark()
        {
            foreach (KeyValuePair<uint, GameObject> pair in DNAImageDict)
            {
                GameObject image = pair.Value;
                image.GetComponent<Image>().color = DarkColor;
            }
        }

        public void SetSlotsNormal()
        {
            DNASlot[] slots = GetSlots();
            foreach (DNASlot slot in slots)
            {
                slot.SetNormal();
            }
        }

        public void SetImagesNormal()
        {
            foreach (KeyValuePair<uint, GameObject> pair in DNAImageDict)
            {
                GameObject image = pair.Value;
                image.GetComponent<Image>().color = DefaultColor;
            }
        }

        public void SetPanelNormal()
        {
            SetSlotsNormal();
            SetImagesNormal();
            // The hover and drag highlights run after the reset so they override the normal tint.
            HighLightMouseInImage();
            HighLightDragImage();
            dark = false;
        }

        public void HighLightDragImage()
        {
            // The dragged card's own image is faded while it is being moved.
            if (DNAEditUI.This.IsDrag() && DNAImageDict.ContainsKey(DNAEditUI.This.DragCardId))
            {
                DNAImageDict[DNAEditUI.This.DragCardId].GetComponent<Image>().color = DragColor;
            }
        }

        public void HighLightMouseInImage()
        {
            // Only when no drag is active, the image of the card under the pointer is shown in
            // full white.
            if (!DNAEditUI.This.IsDrag() && DNAEditUI.This.IsMouseInSlot())
            {
                DNASlot slot = DNAEditUI.This.SlotDict[DNAEditUI.This.MouseInSlotIndex];
                if (DNAImageDict.ContainsKey(slot.CardId))
                {
                    DNAImageDict[slot.CardId].GetComponent<Image>().color = Color.white;
                }
            }
        }

        public void UpdateImages()
        {
            // Each slot whose index is a key in the current formula is an anchor slot. Its card
            // gets an image, created from the prefab on first sight, tinted for the current mode
            // and moved to the slot position plus the card's GetLastSlotPos offset. Images of card
            // ids not met in this pass are destroyed afterwards.
            Dictionary<ushort, uint> dnaDict = DNAManager.GetFormulaDict(DNAManager.This.CurFormulaIndex);
            GameObject image = this.DNAImagePrefeb;
            HashSet<uint> oldSet = new HashSet<uint>();
            HashSet<uint> removeSet = new HashSet<uint>();

            DNASlot[] slots = this.GetSlots();
            foreach (var item in slots)
            {
                if (dnaDict.ContainsKey(item.Index))
                {
                    uint id = dnaDict[item.Index];
                    oldSet.Add(id);
                    if (!this.DNAImageDict.ContainsKey(id))
                    {
                        image = Instantiate(DNAImagePrefeb);
                        image.GetComponent<Image>().sprite = CustomResources.Load<Sprite>(DataBase.ConfigCards.getTexture((int)id));
                        image.transform.SetParent(this.DNAImageContainer.transform);
                        image.transform.localScale = Vector3.one;
                        image.SetActive(true);
                        this.DNAImageDict.Add(id, image);
                    }
                    image = this.DNAImageDict[id];
                    image.GetComponent<Image>().color = dark ? DarkColor : DefaultColor;
                    image.transform.position = item.transform.position;
                    image.transform.localPosition += DNAItem.GetLastSlotPos(id);
                }
            }

            // Removals are collected first because the dictionary cannot change while it is
            // enumerated.
            foreach (KeyValuePair<uint, GameObject> pair in this.DNAImageDict)
            {
                if (!oldSet.Contains(pair.Key))
                {
                    removeSet.Add(pair.Key);
                }
            }

            foreach (var item in removeSet)
            {
                GameObject image2 = this.DNAImageDict[item];
                this.DNAImageDict.Remove(item);
                Destroy(image2);
            }
            // Highlights are reapplied last because the loop above reset every image tint.
            HighLightMouseInImage();
            HighLightDragImage();
        }

        public void UpdateCapacity()
        {
            string text = isRightPanel ? Config.GetLangText("UIDNA102") : Config.GetLangText("UIDNA101");
            // Example: with 20 slots of which 6 are covered, the label reads the localized prefix
            // followed by "6/20".
            Capacity.text = string.Format("{0}{1}/{2}", text, Slots.Length - GetEmptySlotNum(), Slots.Length);
        }

        public void UpdateSlotStates()
        {
            DNASlot[] slots = this.GetSlots();
            bool isDrag = DNAEditUI.This.IsDrag();
            // During a drag the effect card id comes from DNAEditUI; otherwise it is 0.
            uint cardId = isDrag ? DNAEditUI.This.GetEffectCardId() : 0;
            HashSet<ushort> list = DNAEditUI.This.EffectIndexs;
            foreach (DNASlot slot in slots)
            {
                // Each slot starts as Empty or Full from its card. Without a drag, slots in
                // DNAEditUI's effect set are highlighted. During a drag, an empty effect slot
                // becomes Enable. An occupied one is Enable when the effect card id is not
                // uint.MaxValue or the slot holds the dragged card, and Disable otherwise. Slots
                // outside the effect set keep Empty or Full.
                DNASlotState state = DNASlotState.Empty;
                if (slot.CardId != 0)
                {
                    state = DNASlotState.Full;
                }
                if (!isDrag)
                {
                    if (list.Contains(slot.Index))
                    {
                        state = DNASlotState.HighLight;
                    }
                }
                else
                {
                    if (list.Contains(slot.Index))
                    {
                        if (state == DNASlotState.Empty)
                        {
                            state = DNASlotState.Enable;
                        }
                        else
                        {
                            //回到原地
                            if (cardId != uint.MaxValue || slot.CardId == DNAEditUI.This.DragCardId) state = DNASlotState.Enable;
                            //不能叠加
                            else state = DNASlotState.Disable;
                        }
                    }
                }
                slot.Show(state);
            }
        }

        public void UpdateSlotCardIds()
        {
            // Every slot is cleared first so that slots no longer covered by a card end up empty.
            DNASlot[] slots = this.GetSlots();
            foreach (DNASlot slot in slots)
            {
                slot.CardId = 0;
            }
            foreach (KeyValuePair<ushort, uint> item in DNAManager.GetFormulaDict(DNAManager.This.CurFormulaIndex))
            {
                ushort index = item.Key;
                // Formula keys above DNAEditUI.Width * DNAEditUI.Heigth belong to the right panel,
                // and each panel skips the other's keys.
                bool _isRightPanel = index > DNAEditUI.Width * DNAEditUI.Heigth;
                if (isRightPanel != _isRightPanel)
                {
                    continue;
                }
                uint cardId = item.Value;
                if (cardId == 0)
                {
                    Debug.LogError("DNA存档里不应有id为0的dna");
                    continue;
                }
                // Each filled shape cell maps to a slot through its row and column distance from
                // the anchor cell, added to the formula key. Example: a card with cells 0, 1 and 2
                // (anchor 2) stored at key 12 covers slots 10, 11 and 12. Cells that land on
                // indexes missing from SlotDict are skipped.
                int lastIndex = DNAItem.GetLastIndex(cardId);
                bool[] cardPos = DNAItem.GetCardPos(cardId);
                for (int m = 0; m < cardPos.Length; m++)
                {
                    if (cardPos[m])
                    {
                        int h1 = m / DNAItem.Width;
                        int w1 = m % DNAItem.Width;
                        int h2 = lastIndex / DNAItem.Width;
                        int w2 = lastIndex % DNAItem.Width;
                        int slotIndex = index + (h1 - h2) * DNAEditUI.Width + w1 - w2;
                        if (DNAEditUI.This.SlotDict.ContainsKey((ushort)slotIndex))
                        {
                            DNAEditUI.This.SlotDict[(ushort)slotIndex].CardId = cardId;
                        }
                    }
                }
            }
        }
    }
}
