/*
 * Toggles a door tile between open and closed and shows the matching sprite. ClickDoor flips the
 * state through OpenDoor or CloseDoor, which play the on or off sound and store the new state with
 * SetStateSwtich. SetDoorSprite then loads the image and switches the walk blocker. Which open
 * sprite is used depends on which side of the door the player stood.
 */
using UnityEngine;
using Keplerth;
using static Keplerth.Config;

namespace Quavora {
    /// <summary>
    /// 只用于木门和铁门
    /// </summary>
    public class Door : MonoBehaviour {

        /// <summary>
        /// 门上的图片
        /// </summary>
        public GameObject DoorImage;

        public void ClickDoor() {
            // StateSwtich true means the door is currently open, so a click closes it.
            if (GetComponent<TiledObject>().Tile.StateSwtich == true) {
                // 关门状态
                CloseDoor();
            }
            else {
                // 开门状态
                OpenDoor();
            }

            SetDoorSprite();
        }

        public void SetDoorSprite() {
            DoorImage.GetComponent<SpriteRenderer>().sprite = GetDoorTexture(GetComponent<TiledObject>().Tile);
        }

        private void OpenDoor() {
            var playerPos = PlayerObj.transform.position;
            var doorPos = transform.position;

            SoundsPublic.PlaySound(transform.GetComponent<SoundsController>().TriggerSoundOn, transform.position, SoundEffectEnable, SoundEffectVolume, false);

            // For Direction 1 the swing is chosen by the player's y relative to the door, and for
            // other directions by x. A player left of a door with another direction gives
            // DoorOpenDirection 2.
            if (GetComponent<TiledObject>().Tile.Direction == 1) {
                GetComponent<TiledObject>().Tile.DoorOpenDirection = playerPos.y < doorPos.y ? 1 : 2;
            }
            else {
                GetComponent<TiledObject>().Tile.DoorOpenDirection = playerPos.x < doorPos.x ? 2 : 1;
            }

            // The chosen open direction is passed along with the state. Closing passes a fixed 1
            // instead.
            GetComponent<TiledObject>().Tile.SetStateSwtich(transform.GetComponent<TiledObject>().X, transform.GetComponent<TiledObject>().Y, true, GetComponent<TiledObject>().Tile.DoorOpenDirection, int.MaxValue);
        }

        private void CloseDoor() {
            SoundsPublic.PlaySound(transform.GetComponent<SoundsController>().TriggerSoundOff, transform.position, SoundEffectEnable, SoundEffectVolume, false);
            GetComponent<TiledObject>().Tile.SetStateSwtich(transform.GetComponent<TiledObject>().X, transform.GetComponent<TiledObject>().Y, false, 1, int.MaxValue);
        }

        public Sprite GetDoorTexture(Tile tile) {
            // Open sprites load from ResourcePath/Direction-OpenDirection, and closed ones from
            // ResourcePath/Direction.
            var spr = tile.StateSwtich
                ? CustomResources.Load<Sprite>($"{tile.ResourcePath}/{tile.Direction}-{GetComponent<TiledObject>().Tile.DoorOpenDirection}")
                : CustomResources.Load<Sprite>($"{tile.ResourcePath}/{tile.Direction}");

            // WalkBox is active only while the door is closed. This side effect happens on every
            // sprite lookup.
            GetComponent<TilePlacement>().WalkBox.SetActive(!tile.StateSwtich);
            return spr;
        }

    }
}
