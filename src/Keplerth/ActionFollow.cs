/*
 * Drives a follower toward its pet owner. When there is no owner, it follows a player returned by
 * AiAnimal.GetAttractBuffPlayer, and with neither it goes to DoNothing. DoAction measures the gap
 * beyond FollowDistance and scales the follow speed by that gap and by the leader's fed horse.
 * ChooseAction then runs straight at the leader, waits for a pending path search, or starts an A*
 * search. Otherwise GetMovePos advances along the stored path and MoveToMaster steps toward
 * NextMovePos.
 */
using System;
using UnityEngine;

namespace Keplerth
{
    public class ActionFollow : ActionMoveTo
    {
        public override void Init(AiController ai)
        {
            base.Init(ai);
            // Drops any fight target left from a previous state, since this action follows a
            // leader rather than a target.
            ai.LastTarget = null;
        }

        public override void DoAction(AiController ai)
        {
            Character character = ai.onwer.PetOnwer;
            float num = ai.onwer.MoveSpeed;
            if (character == null)
            {
                character = AiAnimal.GetAttractBuffPlayer(ai.onwer);
                if (character == null)
                {
                    ai.CurState = ActionStateType.DoNothing;
                    return;
                }
            }
            else
            {
                // With a pet owner, the follower matches the owner's speed; otherwise it keeps its
                // own MoveSpeed.
                num = character.MoveSpeed;
            }

			Vector3 position = character.WalkBox.transform.position;
			Vector3 position2 = ai.onwer.WalkBox.transform.position;
			// num2 is the distance still to close after subtracting FollowDistance; it is negative
			// when already inside that distance.
			float num2 = Vector2.Distance(position, position2) - ai.FollowDistance;
			float num3 = 1f;
			Character Horse = character.Horse;
			// A horse boosts speed only while its hunger value is above zero.
			if (Horse != null && Horse.AnimalData.SelfAnimalData.CurHunger > 0)
			{
				float num4 = Horse.HorseMoveSpeedScale();
				num3 = Config.PlayerCharacter.MoveSpeed * num4 / 2f;
				num *= num4;
			}
			// The scale grows with the gap and is capped at a gap of 2. For example, a gap of 1
			// with num3 = 1 gives 1 * 0.5 * 1 = 0.5, and any gap of 2 or more gives 1.0.
			float num5 = Mathf.Min(num2, 2f) * 0.5f * num3;
			if (num5 < 0f)
			{
				num5 = 0f;
			}
			// Within 0.3 of the follow distance, the follower issues no move and is marked as in
			// range.
			if (num2 < 0.3f)
            {
                ai.isOutOfRange = false;
                return;
            }

            ai.CurTick++;
            // After a map change, QuickTick advances CurTick by a random amount, which can push it
            // past MaxTick and start a path search sooner.
            ActionMoveTo.QuickTick(ai);
            if (this.ChooseAction(ai, position, position2, num5, num))
            {
                return;
            }
            
            if (this.GetMovePos(ai, position, position2))
            {
                this.MoveToMaster(ai, num5);
            }
        }

		public bool ChooseAction(AiController ai, Vector3 targetPos, Vector3 selfPos, float followSpeedScale, float normalSpeed)
		{
			if (CheckState.GetColliderCanGo(targetPos, selfPos) == null)
			{
                ai.isAstarSuccess = true;
				ai.NextMovePos = targetPos;
				ai.astarPath.Clear();
                // With a clear line, velocity is set directly on the Rigidbody2D toward the leader
                // at normalSpeed times 1.414, instead of going through AiController.MoveTo.
                Vector2 vector = ((Vector2)(targetPos - ai.transform.position)).normalized * normalSpeed * 1.414f;
                ai.onwer.GetComponent<Rigidbody2D>().velocity = vector;
                ai.Face(ai.NextMovePos);
                return true;
            }
			if (ai.isStartFindPath)
			{
				// While a path search is pending, the tick just added in DoAction is undone so the
				// repath timer pauses.
				ai.CurTick--;
				return true;
			}
            // A search starts after MaxTick ticks, or after a tenth of that when the path has at
            // most one point left. For example, MaxTick 100 with a one-point path triggers at tick
            // 11.
            if (ai.CurTick > ai.MaxTick || (ai.astarPath.Count <= 1 && ai.CurTick > ai.MaxTick / 10))
            {
                AStar(ai, targetPos);
                return true;
            }
			return false;
		}

        public override bool GetMovePos(AiController ai, Vector3 targetPos, Vector3 selfPos)
        {
            // On reaching a waypoint (within 0.3) with path points left, the next point is merged
            // in and no move happens this tick. Otherwise movement proceeds, including when the
            // path is empty.
            if (Vector2.Distance(ai.NextMovePos, selfPos) <= 0.3f && ai.astarPath.Count != 0)
            {
                ai.MergePath();
                return false;
            }
            return true;
        }

        public void MoveToMaster(AiController ai, float followSpeedScale)
		{
			if (ai.isAstarSuccess)
			{
				AiController.MoveTo(ai, followSpeedScale);
				return;
			}
			AiController.MoveTo(ai, followSpeedScale);
		}
	}
}
