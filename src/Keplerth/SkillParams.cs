/*
 * Holds per-character skill state for the AI actions, as timers, counters and objects, plus
 * constants for cooldowns and durations. ActionMoveToPos reads MoveToTargetPosOffset and
 * ActionOpenDoor updates the TreasureGoblin fields. The other fields are plain stored values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Keplerth
{
    [Serializable]
	public class SkillParams
	{
		public GameObject NetSkill = null;
		public float UseNetTime = 5f;
		public const float UseNetCD = 10f;
		public GameObject DillingSkill = null;
		public Vector3 ChargeTargetPos = Vector3.zero;
		public Vector3 MoveToTargetPosOffset = Vector3.zero;
		public Vector3 LastTargetPos = Vector3.zero;
		public const float BlackManAttackTime = 8f;
		public float BlackManAttackSec = 0f;
		public bool TrueBlackManPhantom = false;
		public int BlackManPhantomOldHp = 0;
		public GameObject BloodPrefab = null;
		/// <summary>
		/// The dictionary is created on first read, so the getter never returns null, even after
		/// ResetData or after assigning null.
		/// </summary>
		public Dictionary<string, Character> BloodBugs {
			get
			{
				if (bloodBugs == null)
				{
					bloodBugs = new Dictionary<string, Character>();
				}
				return bloodBugs;
			}
			set => bloodBugs = value;
		}
		private Dictionary<string, Character> bloodBugs = null;
		public Vector3 MoveCenterPos = Vector3.zero;
		public const float CreateBloodBugCD = 2f;
		public float CreateBloodBugTime = 0f;
		public GameObject MonsterEgg = null;
		public float BossInsectTrackBullet = 0f;
		public const float MinGatlinContinuousTime = 5f;
		public const float MaxGatlinContinuousTime = 10f;
		public float GatlinContinuousSec = 0f;
		public int TreasureGoblinOpenDoorCount = 0;
		public float TreasureGoblinEscapeTime = 0f;
		public float TreasureGoblinInWallTime = 0f;
		public float TreasureGoblinDropMoneyTime = 0f;
		
		/// <summary>
		/// Sets the backing dictionary to null rather than clearing it. The next read creates a
		/// fresh empty dictionary, and any other holder of the old one keeps its entries.
		/// </summary>
		public void ResetData()
		{
			BloodBugs = null;
		}
	}
}
