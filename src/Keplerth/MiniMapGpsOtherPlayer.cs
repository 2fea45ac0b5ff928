/*
 * Marker for another networked player. Each frame it draws the player's transform position
 * relative to the local player, clamped inside the rim. It destroys itself when the player is
 * gone, is on another floor, or MiniMapGps has not called UpdatePos within 150 world ticks. On
 * destroy it removes its netId entry.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    public class MiniMapGpsOtherPlayer : MonoBehaviour
    {
        public Character Player;
        public MiniMapGps UI;
        public Image Icon;
        long UpdateTicks;

        public RectTransform rect;

        private float radius;
        private float scale;

        uint netId;
        private void Awake()
        {
            radius = rect.sizeDelta.x / 2;
            scale = 2 * (radius / MiniMapManager.MaskRadius);
        }
        public void Init(Character player,MiniMapGps ui)
        {
            Player = player;
            UI = ui;
            UpdateTicks = Config.WorldTicks;
            // netId is copied so OnDestroy can still remove the entry when Player has already been
            // destroyed.
            netId = Player.netId;
        }

        private void OnDestroy()
        {
            UI.RemoveOtherPlayerGps(netId);
        }

        private void Update()
        {
            // 50 * 3 ticks without an UpdatePos call from MiniMapGps.UpdateOtherPlayerGps ends the
            // marker.
            if (Config.WorldTicks > UpdateTicks + 50 * 3)
            {
                Destroy(this.gameObject);
                return;
            }
            if(Player == null || Player.gameObject == null || Player.CurFloor != Config.FloorIndex)
            {
                Destroy(this.gameObject);
                return;
            }
            // Uses transform positions rather than CurPosX and CurPosY, so this marker follows the
            // rendered players.
            Vector2 CurPos = new Vector2(Config.PlayerCharacter.transform.position.x, Config.PlayerCharacter.transform.position.y);
            Vector2 OtherPos = new Vector2(Player.transform.position.x, Player.transform.position.y);
            float distanceGPS = Vector2.Distance(CurPos, OtherPos) * scale;
            Vector2 dirGPS = (OtherPos - CurPos) * scale;
            // Beyond twice the radius the icon becomes fully transparent but is still clamped to
            // the rim below.
            Icon.color = (distanceGPS > radius * 2) ? Color.clear : Color.white;
            if (distanceGPS > radius - 4)//出去了
            {
                dirGPS = Vector3.Lerp(Vector2.zero, dirGPS, (radius - 4) / distanceGPS);
            }
            transform.localPosition = dirGPS;
        }

        public void UpdatePos()
        {
            UpdateTicks = Config.WorldTicks;
        }
    }
}
