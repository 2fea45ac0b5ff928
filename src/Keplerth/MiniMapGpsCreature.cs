/*
 * Creature marker that keeps the creature's last reported position and ticks, which MiniMapGps
 * refreshes while it still sees the creature. Its Update destroys it when the floor changes, when
 * refreshes stop for over 50 ticks, or when the data is old and the player is very far away or
 * very close. OnDestroy removes its entry from MiniMapGps.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    public class MiniMapGpsCreature : MonoBehaviour
    {
        public Image Icon;
        public float X;
        public float Y;
        public int Floor;
        public int Id;
        public int CreatureId;
        public long WorldTicks;
        public MiniMapGps UI;
        public long UpdateTicks;

        internal void SetCreatureData(MiniMapCreatureData data)
        {
            X = data.X;
            Y = data.Y;
            WorldTicks = data.WorldTicks;
            Floor = data.Floor;
            Id = data.Id;
            CreatureId = data.CreatureId;
            UpdateTicks = Config.WorldTicks;
            // The sprite path is the creature's configured minimap icon name with "a" appended;
            // SetPlacementData builds its path the same way.
            Icon.sprite = CustomResources.Load<Sprite>(DataBase.ConfigCreature.getMiniMapIcon(CreatureId) + "a");
        }

        private void OnDestroy()
        {
            UI.RemoveCreature(Id);
        }
        private void Update()
        {
            if(Floor != UI.CurFloor)
            {
                Destroy(this.gameObject);
                return;
            }
            if (UpdateTicks < Config.WorldTicks - 50)
            {
                Destroy(this.gameObject);
                return;
            }
            // Applies only to data over 50 ticks old; speedX and speedY hold the absolute axis
            // offsets to the player.
            if (WorldTicks < Config.WorldTicks - 50)
            {
                float speedX = Mathf.Abs(X - Config.PlayerCharacter.CurPosX);
                float speedY = Mathf.Abs(Y - Config.PlayerCharacter.CurPosY);
                if (speedX > MiniMapManager.BigRadius * 3 || speedY > MiniMapManager.BigRadius * 3)
                {
                    Destroy(this.gameObject);
                    return;
                }
                // When the player stands within SmallRadius / 4 of an old report, the creature is
                // also removed from the manager's data, not just from the map.
                if (speedX < MiniMapManager.SmallRadius / 4 && speedY < MiniMapManager.SmallRadius / 4)
                {
                    Config.MiniMapManagerScript.CreatureRemove(Id);
                    Destroy(this.gameObject);
                    return;
                }
            }
        }
    }
}
