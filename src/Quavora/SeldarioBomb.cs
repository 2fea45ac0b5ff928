/*
 * The trigger zone of a SeldarioBall: it detonates the ball on contact with a valid character and
 * later creates the explosion. For a player-owned bomb, characters of the player's force or
 * friendly forces are skipped. Otherwise only creature 5014 sets it off.
 */
using UnityEngine;
using System.Linq;
using Keplerth;

namespace Quavora
{
    public class SeldarioBomb : MonoBehaviour
    {
        public GameObject BombObj;
        public WeaponAttack wa;
        public SeldarioBall ball;
        public bool isPlayer;
        void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.GetComponent<Character>() != null)
            {
                Character c = collision.GetComponent<Character>();
                if (isPlayer)
                {
                    if (Config.PlayerCharacter != null && (c.Force == Config.PlayerCharacter.Force || Config.PlayerCharacter.FriendlyForce.Contains(c.Force)))
                    {
                        return;
                    }
                }
                else
                {
                    if (c.CreatureId != 5014)
                    {
                        return;
                    }
                }                
                ball.Boom();
            }
        }
        public void CreatExploed()
        {
            // Player bombs credit the explosion to the local player, or in multiplayer to the
            // player character nearest the bomb; other bombs pass no source character.
            Character c = isPlayer ? Config.PlayerCharacter : null;
            if (isPlayer && KNetworkManager.IsMultiple())
            {
                c = PlayerSync.GetNearestCharacter(transform.position);
            }
            // Tagged IsSeldarioBall so a blast on the boss reaches OnSeldarioBallHit.
            Explosive.CreatExploed(transform.position, wa, wa.ExploedType, c, HitTypeExtEnum.IsSeldarioBall, null);            
            ball.DestroySeldarioBall();
        }
    }
}
