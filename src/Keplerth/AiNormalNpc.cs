/*
 * Peaceful NPC: a hit makes it escape, a mission NPC shows its wanted item and enters ItemMission
 * while a player is within 1 unit, and an idle NPC moves on to NpcRandomAction. Stop and Escape
 * end all further decisions in Execute.
 */
namespace Keplerth
{
    using UnityEngine;

    public class AiNormalNpc : AiDoNothing
    {
        public override void OnHit(AiController ai, Character target)
        {
            // An NPC that cannot move ignores hits and keeps its state.
            if (!ai.IsCanMove())
            {
                return;
            }

            if (ai.CurState == ActionStateType.Stop || ai.CurState == ActionStateType.Escape)
            {
                return;
            }

            ai.CurState = ActionStateType.Escape;
        }

        public override void Execute(AiController ai)
        {
            if (ai.CurState == ActionStateType.Stop || ai.CurState == ActionStateType.Escape)
            {
                return;
            }

            if (ai.onwer.AnimalData != null && ai.onwer.AnimalData.MissionId != 0)
            {
                ai.onwer.CharacterMind.ShowMissionItem(ai.onwer.AnimalData.MissionId);
                bool isFound = false;
                if (KNetworkManager.IsMultiple())
                {
                    // Results go into the shared Config.hitsList buffer, so hitsCount is capped at
                    // its size; the loop stops at the first player found.
                    int hitsCount = Physics2D.OverlapCircleNonAlloc(ai.transform.position, 1f, Config.hitsList, Config.PlayerMask);
                    for (int i = 0; i < hitsCount; ++i)
                    {
                        isFound = Config.hitsList[i].gameObject.GetComponent<Character>().IsPlayer;
                        if (isFound)
                            break;
                    }
                }
                else
                {
                    // In single player only the local player's distance is checked.
                    isFound = ai.IsLocalPlayerInRange(1.0f);
                }

                // A player nearby sees the request with its give button; from afar the bubble
                // shows the wanted item.
                ai.onwer.CharacterMind.ShowMissionOrMind(isFound);
                if (isFound)
                {
                    ai.CurState = ActionStateType.ItemMission;
                }
                else
                {
                    // Walking away ends ItemMission only; other states are left alone.
                    if (ai.CurState == ActionStateType.ItemMission)
                    {
                        ai.CurState = ActionStateType.DoNothing;
                    }
                }
            }

            // ItemMission is not DoNothing, so while a player is near the NPC makes no random
            // action.
            if (ai.CurState != ActionStateType.DoNothing)
            {
                return;
            }

            RandomAction(ai);
        }

        public virtual void RandomAction(AiController ai)
        {
            if (ai.CurState != ActionStateType.NpcRandomAction)
            {
                ai.CurState = ActionStateType.NpcRandomAction;
            }
        }
    }
}
