/*
 * A collectible item lying in the world. SetItemData registers the item under its floor in
 * DropItems with a fresh index. It records position, floor and age in the item's DropItemData and
 * schedules expiry from that age. Trigger contact with the local player's drone, or with the local
 * walking player, calls PickUpItem. PickUpItem routes money, world clues, matching armor and
 * ordinary items to their targets, and leaves any part that did not fit. DeleteItem ends the item:
 * in multiplayer outside a space floor it sends a collect command with the netId; otherwise it
 * removes the data and destroys the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Mirror;
using Quavora;
using Random = UnityEngine.Random;
namespace Keplerth
{
    public class DropItem : MonoBehaviour
    {
        public ItemData itemInfo;
        public GameObject NumberText;
        public float deleteItem = 5;
        public float CollectionSpeed = 5;
        private BagInfo bag;
        public int curIndex;
        public int curFloorIndex;
        public SpriteRenderer ItemImg;
        public GameObject WorldClueParticle;
        public GameObject HighLightEffect;
        public GameObject CollectionDrone;
        public bool isPicked = false;
        /// <summary>
        /// Called every second, so TimeSecs holds the item's age in seconds. Because the age is
        /// stored in the item data, a respawned item resumes its countdown.
        /// </summary>
        private void SetDuringSecs()
        {
            if (itemInfo != null)
            {
                if (itemInfo.dropItemData != null)
                {
                    itemInfo.dropItemData.TimeSecs++;
                }
            }
        }
        private void DeleteItem()
        {
            // In this case removal is requested through a network command rather than done
            // locally, so the object must carry a NetworkIdentity.
            if (KNetworkManager.IsMultiple() && !PlayerSpace.IsInSpaceFloor(Config.FloorIndex))
            {
                Config.Messages.CmdCollectDropItem(GetComponent<NetworkIdentity>().netId);
            }
            else
            {
                RemoveFromData();
                Destroy(gameObject);
            }

        }

        public void RemoveFromData()
        {
            // Setting isPicked first makes OnTriggerStay2D ignore any later contact with this
            // object.
            isPicked = true;
            if (DropItems.GetItemDatas(curFloorIndex).ContainsKey(curIndex))
            {
                DropItems.GetItemDatas(curFloorIndex).Remove(curIndex);
            }
            // Also drops the object from the drone's target list, so the drone no longer goes
            // after it.
            List<GameObject> CollectionInRangeObjs = Config.PlayerCharacter.CollectionDroneObj.GetComponent<CollectionDrone>().CollectionRange.TargetDropItems;
            if (CollectionInRangeObjs.Contains(this.gameObject))
            {
                CollectionInRangeObjs.Remove(this.gameObject);
            }
        }


        // Use this for initialization
        public void SetItemData(ItemData data, DropType dt = DropType.None)
        {
            itemInfo = data;
            // Position, floor and start age are filled in only for a new drop. Items restored with
            // existing data keep their saved values.
            if (itemInfo.dropItemData == null)
            {
                itemInfo.dropItemData = new DropItemData();
                itemInfo.dropItemData.PosX = transform.position.x;
                itemInfo.dropItemData.PosY = transform.position.y;
                itemInfo.dropItemData.FloorIndex = Config.FloorIndex;
                if (dt == DropType.PlayerDeadDrop)
                {
                    // int.MinValue marks player-death drops. The check below then skips both the
                    // expiry and the age counter, so these drops never expire on a timer.
                    itemInfo.dropItemData.TimeSecs = int.MinValue;
                }
                else
                {
                    itemInfo.dropItemData.TimeSecs = 0;
                }


            }
            if (itemInfo.dropItemData.TimeSecs != int.MinValue)
            {
                // The delay is the lifetime minus the age already spent. For example, deleteItem 5
                // and TimeSecs 3 give a delay of 2 seconds.
                Invoke("DeleteItem", deleteItem - itemInfo.dropItemData.TimeSecs);
                InvokeRepeating("SetDuringSecs", 1f, 1f);
            }
            // The shared counter is post-incremented, so every registration gets a new key.
            curIndex = DropItems.DropItemIndex++;
            // The floor is taken from the item data rather than the current floor, so restored
            // items register under their saved floor.
            curFloorIndex = itemInfo.dropItemData.FloorIndex;
            DropItems.GetItemDatas(curFloorIndex).Add(curIndex, itemInfo);
            bag = Config.BagInfoScript;
            SetWorldClue(data);

        }

        private void SetWorldClue(ItemData data)
        {
            // Type 998 is the same value PickUpItem treats as a world clue. Such items get a clue
            // particle and a highlight, and both the sprite and the highlight are scaled to 66.
            if (DataBase.ConfigItem.getItemType(data.id) == 998)
            {
                GameObject go = GameObject.Instantiate(WorldClueParticle);
                go.transform.SetParent(transform);
                go.transform.localScale = Vector3.one * 0.8f;
                go.transform.position = transform.position;
                HighLightEffect.SetActive(true);
                HighLightEffect.GetComponent<SpriteRenderer>().sprite = data.Icon();
                ItemImg.transform.localScale = new Vector3(66, 66, 66);
                HighLightEffect.transform.localScale = new Vector3(66, 66, 66);
            }
        }



        private void OnTriggerStay2D(Collider2D other)
        {
            if (!isPicked)
            {
                // The drone is recognised by collider name. It never collects subType 998. In
                // multiplayer only the drone whose rigidbody belongs to the local player counts.
                if (other.name == "Drone")
                {
                    if (itemInfo != null && itemInfo.subType != 998)
                    {
                        if (!KNetworkManager.IsMultiple() || KNetworkManager.IsLocalPlayer(other.attachedRigidbody.GetComponent<NetworkBehaviour>()))
                        {
                            PickUpItem();
                        }
                    }
                }
                else
                {
                    Character cha = other.GetComponent<Character>();
                    if (cha != null)
                    {
                        //如果是骑乘着的马
                        if (cha.HorseOnwer != null)
                        {
                            //拿取物品时判定为拿物品的人
                            if (cha.AnimalData?.OnwerType == (int)AnimalOnwerType.Animal)
                            {
                                cha = cha.HorseOnwer;
                            }
                        }
                        // Standing still does not pick items up: the character must be a player
                        // and walking, and in multiplayer it must be the local one.
                        if (cha.IsPlayer && cha.IsWalking)
                        {
                            if (!KNetworkManager.IsMultiple() || KNetworkManager.IsLocalPlayer(cha))
                            {
                                PickUpItem();
                            }
                        }
                    }
                }
            }
        }


        private bool PickUpItem()
        {
            if (itemInfo == null)
            {
                return false;
            }
            // itemNumber1 is the count before pickup and itemNumber2 is what is left afterwards.
            // PickEffects reports their difference as the amount gained.
            int itemNumber1 = itemInfo.count;
            int itemNumber2 = itemNumber1;//防止道具满后没掉落
            int itemId = itemInfo.id;
            // Money is never put in the bag. The whole count is added to Money and itemNumber2
            // becomes 0, so the full amount is reported.
            if (itemInfo.subType == 999)
            {
                //现金
                itemNumber2 = 0;
                PickEffects(itemNumber1, itemNumber2, itemId);
                gameObject.SetActive(false);
                PlayerStates.CurrentState().Money += itemNumber1;
                DeleteItem();
                return true;
            }
            // itemNumber2 stays equal to itemNumber1 here, so PickEffects plays no sound and shows
            // nothing for a world clue.
            if (itemInfo.subType == 998)
            {
                //世界线索
                Achievement.AddWorldClue(itemId);
                DeleteItem();
                PickEffects(itemNumber1, itemNumber2, itemId);
                return true;
            }

            //盔甲位尝试将护甲组装（先安装护甲）
            if (itemInfo.subType == 102 || itemInfo.subType == 103)
            {
                // For subType 102 or 103, when the equipped armor has the same id, the item is
                // first tried in equip bag index 3 before the normal bag.
                ItemData tmpItemData = EquipUI.This.GetItem((int)BodyType.armor);

                if (tmpItemData != null && tmpItemData.id == itemInfo.id)
                {
                    //放入装备栏
                    if (BaseBag.AddNewItemToIndex(EquipUI.This.Id, 3, ref itemInfo, EquipUI.This.MaxBagCount, EquipUI.This.buttonPath))
                    {
                        DeleteItem();
                        itemNumber2 = 0;
                        PickEffects(itemNumber1, itemNumber2, itemId);
                        return true;
                    }
                }
            }

            if (BaseBag.AddNewItem(Config.BagInfoScript.id, ref itemInfo, Config.BagInfoScript.MaxBagCount, Config.BagInfoScript.buttonPath))
            {
                DeleteItem();
                itemNumber2 = 0;
                PickEffects(itemNumber1, itemNumber2, itemId);
                return true;
            }
            else
            {
                // AddNewItem takes itemInfo by ref, so a failed add can leave a smaller count. For
                // example, 10 reduced to 3 reports 7 gained, and the label shows 3.
                itemNumber2 = itemInfo.count;
                Text textComponent = NumberText.GetComponentInChildren<Text>();
                if (itemInfo.count > 1)
                {
                    if (textComponent != null)
                    {
                        textComponent.text = itemInfo.count.ToString();
                    }
                }
                else
                {
                    NumberText.SetActive(false);
                }
                Config.PlayerCharacter.CharacterMind.StartMind(MindEnum.BagFull);
                PickEffects(itemNumber1, itemNumber2, itemId);
                return false;
            }
        }

        /// <summary>
        /// Effects run only when something was taken. A type-999 item plays the money sound;
        /// anything else plays a random pickup sound, since Random.Range with ints excludes the
        /// upper bound and so covers every index.
        /// </summary>
        private void PickEffects(int itemNumber1, int itemNumber2, int itemId)
        {
            if (itemNumber1 != itemNumber2)
            {
                if (DataBase.ConfigItem.getItemType(itemId) == 999)
                {

                    SoundsPublic.PlaySound(Config.SoundsPublicScript.PickMoney, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, false);
                }
                else
                {
                    AudioSource[] pickupSounds = Config.SoundsPublicScript.Pickup;
                    SoundsPublic.PlaySound(pickupSounds[Random.Range(0, pickupSounds.Length)], transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, false);
                }
                int count = itemNumber1 - itemNumber2;
                Config.ShowGetNewItemUI.NewItemNeedShow(itemId, count);
                Achievement.SetAchievement(itemId, AchievementType.GetItemFromGround, count);
            }
        }

        void OnMouseEnter()
        {
            // Hovering makes this object the EventSystem's selected object.
            EventSystem.current.SetSelectedGameObject(this.gameObject);
        }
        public void CloseNormalAni()
        {
            GetComponent<Animator>().enabled = false;
        }
        public void StartDropAni()
        {
            // The Animator is re-enabled first, because CloseNormalAni may have turned it off, and
            // a disabled Animator would not play the trigger.
            GetComponent<Animator>().enabled = true;
            GetComponent<Animator>().SetTrigger("DropAniTrigger");
        }

    }
}
