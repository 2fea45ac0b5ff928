/*
 * Boss skill effects driven from the Character on this object. Each method instantiates one
 * SkillObj entry by fixed index, positions it, links the Character where the prefab needs one, and
 * schedules its destruction. Goblin summons run in stages: CreateBossGoblinSuite delays
 * CreatBossGoblinSuiteAni, which shows the effect, syncs it in a networked game and starts the
 * coroutine that spawns the creature. Update reads the ChargeHit field and keeps that object's
 * "wa" child centred for as long as it exists.
 */
using System.Collections;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    public class SkillAction : MonoBehaviour
    {
        /// <summary>
        /// Indices used: 0 by CreatBossGoblinSkill1, 1 by CreatBossGoblinSkill2, 2 by the goblin
        /// summon, 3 and 4 by the two charge hits, 5 by CreatSixHitSkillEffect. The array must hold
        /// at least six entries.
        /// </summary>
        [SerializeField] public GameObject[] SkillObj;

        public GameObject ChargeHit;

        public void CreatBossGoblinSkill1()
        {
            GameObject wave =Instantiate(SkillObj[0]);
            Vector3 pos = this.transform.position;
            // z is forced to 0 whatever the boss's own z.
            pos.z = 0;
            wave.transform.position = pos;
            wave.transform.Find("wa").GetComponent<Skill1Hit>().Master = this.transform.GetComponent<Character>();
            Destroy(wave, 1f);
            SoundsPublic.PlaySound(Config.SoundsPublicScript.Wave, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, false, false);
        }

        public void CreatBossGoblinSkill2()
        {
            Character character = transform.GetComponent<Character>();
            character.Face(0);
            character.Weapon.IsAttack = true;
            character.CharacterModel.HideWeaponHold();
            GameObject wingskill = Instantiate(SkillObj[1]);
            wingskill.transform.SetParent(transform);
            wingskill.transform.localPosition = new Vector3(-0.4f, 0.7f, -0.00026f);
            Destroy(wingskill, 2f);
            // Invoke finds ShowWeapon by name, so renaming it breaks the call. The 2 second delay
            // matches the wing effect's lifetime.
            Invoke("ShowWeapon", 2f);
            SoundsPublic.PlaySound(Config.SoundsPublicScript.Horn, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, false, false);
        }

        void ShowWeapon()
        {
            Character character = transform.GetComponent<Character>();
            character.CharacterModel.ShowWeaponHold();
        }

        public void CreateBossGoblinSuite(float time)
        {
            // Invoke calls by method name after time seconds, so the string must match
            // CreatBossGoblinSuiteAni exactly.
            Invoke("CreatBossGoblinSuiteAni", time);
        }

        public void CreatBossGoblinSuiteAni()
        {
            Character character = transform.GetComponent<Character>();
            AnimalData animalData = character.AnimalData;
            // 307 is used unless AnimalData has SelfAnimalData, which gives 20307.
            // DoCreateBossGoblinSuite repeats this choice, so both places must change together.
            int suiteMonsterId = 307;         
            if (animalData!=null&& animalData.SelfAnimalData!=null) {
                suiteMonsterId=20307;
            }
            // At most 4 of that creature may be within 15 units; once 4 are present, the call
            // returns before any effect is shown.
            if(GetMosterCount(suiteMonsterId)>=4){
                return;
            }
            // Float Random.Range includes both ends, so the point lies up to 1 unit off on each
            // axis.
            Vector3 pos = transform.position + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0);
            var colliderObj=CheckState.GetColliderCanGo(pos,transform.position);
            if (colliderObj != null)
            {
                // When something blocks the chosen point, it is moved to 0.8 units from the
                // blocking object toward the boss. Example: boss at (0,0) and collider at (1,0)
                // give dir (-1,0), so pos becomes (0.2,0).
                var dir=Vector3.Normalize(transform.position-colliderObj.transform.position);
                pos=colliderObj.transform.position+dir*.8f;
            }

            GameObject suite = Instantiate(SkillObj[2]);
            pos.z = 0;
            suite.transform.position = pos;
            Destroy(suite, 2.5f);

            if (KNetworkManager.IsMultiple())
            {
                if (character.hasAuthority)
                {
                    // Only the instance with authority sends action 23 with the serialized
                    // position. The local effect and the spawn coroutine run on every instance
                    // either way.
                    transform.GetComponent<CreatureSync>().CmdSkillAction(23, -1, -1, null, ActionStateSyncVector3.Serialize(pos));
                }
            }
            StartCoroutine(DoCreateBossGoblinSuite(pos));
        }

        public int GetMosterCount(int mosterId)
        {
            int count = 0;
            Config.MonsterActives.Monsters(false);
            foreach (var item in Config.MonsterActives.Monsters(false))
            {
                // Counts by CreatureId, and only monsters within 15 units of this object.
                if(item.Value.CreatureId == mosterId && Vector3.Distance(item.Value.transform.position, transform.position)<15f) {
                    count++;
                }
            }
            return count;
        }

        public Character CreateBlackManPhantom(Vector3 Pos,bool isTrueBoss)
        {
            int monsterId = 5011;
            Character character = transform.GetComponent<Character>();
            AnimalData animalData = character.AnimalData;
            if (animalData!=null&& animalData.SelfAnimalData!=null) {
                monsterId=25011;
            }
            // Spawns 5011, or 25011 when SelfAnimalData is set. The caller's current Hp is copied
            // onto the new creature and also stored, with isTrueBoss, in its AI's SkillParams.
            // TrueBossObj links the phantom's BossBlackManAniScript back to this object.
            Character newCret=Config.MonsterSpawn.CreateCreature(Pos,monsterId,false);
            var bossAni=newCret.ExBodyModels.GetComponent<BossBlackManAniScript>();
            var hp=character.Hp;
            newCret.Hp=hp;
            bossAni.TrueBossObj = transform.gameObject;
            newCret.aiCon.SkillParams.BlackManPhantomOldHp=hp;
            newCret.aiCon.SkillParams.TrueBlackManPhantom=isTrueBoss;
            return newCret;
        }

        public IEnumerator DoCreateBossGoblinSuite(Vector3 pos)
        {
            int mosterId = 307;
            AnimalData animalData = transform.GetComponent<Character>().AnimalData;
            if (animalData!=null&& animalData.SelfAnimalData!=null) {
                mosterId=20307;
            }
            float time = 0.708F;
            // The creature appears 0.708 seconds after the summon effect, which itself lives 2.5
            // seconds.
            yield return new WaitForSeconds(time);
            Config.MonsterSpawn.CreateCreature(pos, mosterId, false);
        }
        
        public void CreateBossBoarChargeHit()
        {
            ChargeHit = Instantiate(SkillObj[3]);
            ChargeHit.transform.SetParent(transform);
            ChargeHit.transform.localPosition = Vector3.zero;
            ChargeHit chargeHit= ChargeHit.transform.Find("wa").GetComponent<ChargeHit>();
            chargeHit.master = transform.GetComponent<Character>();
            // speed is null when the Character, AnimalData or SelfAnimalData is missing, and the
            // fallback then uses the Character's own Attack. Either way damage is 1.5 times the
            // attack, truncated by the int cast: an attack of 25 gives 37.
            var speed=transform.GetComponent<Character>()?.AnimalData?.SelfAnimalData?.Attack;
            if (speed == null)
            {
                chargeHit.wa.ToCreatual = (int)(1.5f * transform.GetComponent<Character>().Attack.ToCreatual);
            }
            else
            {
                chargeHit.wa.ToCreatual= (int)(1.5f * (float)(int)speed);
            }
            
            // Until this timed destroy runs, Update keeps the object's "wa" child at local zero.
            Destroy(ChargeHit, 0.75f);

        }

        public void CreateBossBlacnManChargeHit()
        {
            ChargeHit = Instantiate(SkillObj[4]);
            ChargeHit.transform.SetParent(transform);
            ChargeHit.transform.localPosition = Vector3.zero;
            ChargeHit.transform.Find("wa").GetComponent<ChargeHit>().master = transform.GetComponent<Character>();
            // Assigning ChargeHit replaces any earlier charge object, so Update no longer
            // re-centres that earlier one.
            Destroy(ChargeHit, 0.5f);
        }
        public void CreatSixHitSkillEffect(Character target)
        {
            GameObject effectObj = Instantiate(SkillObj[5]);
            effectObj.transform.position = target.transform.position;
            Animator anim = effectObj.GetComponent<Animator>();
            Destroy(effectObj, 0.50f);
            // Integer Random.Range excludes the upper bound, so the value is 0 to 3 and each of
            // the four triggers has an equal chance.
            int randValue = Random.Range(0, 4);
            switch (randValue)
            {
                case 0:
                    {
                        anim.SetTrigger("Down");
                        break;
                    }
                case 1:
                    {
                        anim.SetTrigger("Left");
                        break;
                    }
                case 2:
                    {
                        anim.SetTrigger("Up");
                        break;
                    }
                case 3:
                    {
                        anim.SetTrigger("Right");
                        break;
                    }
            }
        }


        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            // Unity's == treats a destroyed object as null, so re-centring stops once the charge
            // object's timed Destroy has run.
            if (ChargeHit != null)
            {
                ChargeHit.transform.Find("wa").transform.localPosition = Vector3.zero;
            }

        }
    }
}
