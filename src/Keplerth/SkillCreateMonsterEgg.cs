/*
 * Converts this object's world position to grid coordinates, places a fixed thing there through
 * PlacementSetup.SetThing, and destroys itself.
 */
using Mirror;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    public class SkillCreateMonsterEgg : MonoBehaviour
    {
        public void CreateMonsterEgg()
        {
            int x = Structure.WorldPosToAbsPos(transform.position.x);
            int y = Structure.WorldPosToAbsPos(transform.position.y);
            PlacementSetup.SetThing(x, y, 7304, int.MaxValue);
            Destroy(gameObject);
        }
    }
}
