/*
 * Obsolete trigger helper that stops the player's movement along one axis while it touches a wall.
 * The UpDown object blocks Y and any other blocks X.
 */
using UnityEngine;

namespace Keplerth
{
	[System.Obsolete("")]
	public class MoveRange : PhysicsManager
    {
        GameObject player;
        // Use this for initialization
        void Start()
        {
            // Start sets the inherited otherName to the wall prefab's clone name and finds an
            // object named Player.
            otherName = "WallPrefab(Clone)";
            player = GameObject.Find("Player");
        }

        public override void DoEnterAction()
        {

            if (this.name == "UpDown")
            {
                player.GetComponent<PlayerModel>().isStopYMove = true;
            }
            else
            {
                player.GetComponent<PlayerModel>().isStopXMove = true;
            }
        }
        public override void DoExitAction()
        {
            // The exit action clears the same flag that the enter action set on this object.
            if (this.name == "UpDown")
            {
                player.GetComponent<PlayerModel>().isStopYMove = false;
            }
            else
            {
                player.GetComponent<PlayerModel>().isStopXMove = false;
            }
        }
    }
}
