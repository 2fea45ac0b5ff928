/*
 * Fires the insect boss's Animator triggers, spawns wave prefabs under the boss, summons a poison
 * creature, hands death over to the owning Character and plays the boss sounds. The owner is
 * reached each time through this object's MonsterExModel and its Master. OnBossInsectShow turns
 * the Master's BoxCollider2D off and OpenBossBox turns it back on, so the collider stays off
 * between those two calls.
 */
using UnityEngine;
using Quavora;

namespace Keplerth
{
    public class InsectBossAni : MonoBehaviour
    {
        public Animator BarrageBall;
        public GameObject AwakeWave;
        public GameObject KillBugsWave;
        public Animator PoisonAni;

        public AudioSource MonsterBossInsectAppear;
        public AudioSource MonsterBossInsectBulletPrepare;
        public AudioSource MonsterBossInsectDie;
        public AudioSource MonsterBossInsectWave;
        public AudioSource MonsterBossInsectSuckBlood;
        public AudioSource MonsterBossInsectBulletZhuan;
        public AudioSource MonsterBossInsectBullet;

        public void WeaponPrepare()
        {
            BarrageBall.SetTrigger("WeaponPrepare");
        }

        public void WeaponAttack()
        {
            BarrageBall.SetTrigger("WeaponAttack");
        }

        public void OnBossInsectShow()
        {
            // The prefab needs a child named "wa" carrying InsectBossAwakeWave; otherwise Find
            // returns null and the Master assignment throws.
            GameObject wave=Instantiate(AwakeWave);
            wave.transform.SetParent(transform);
            wave.transform.localPosition=Vector3.zero;
            wave.transform.Find("wa").GetComponent<InsectBossAwakeWave>().Master=gameObject.GetComponent<MonsterExModel>().Master;
            gameObject.GetComponent<MonsterExModel>().Master.transform.GetComponent<BoxCollider2D>().enabled=false;
            PlaySoundAppear();
        }

        public void OnKillBugsWave()
        {
            // KillBugsWave must follow the same "wa" child layout, and its wave receives the same
            // Master.
            GameObject wave = Instantiate(KillBugsWave);
            wave.transform.SetParent(transform);
            wave.transform.localPosition = Vector3.zero;
            wave.transform.Find("wa").GetComponent<InsectBossAwakeWave>().Master = gameObject.GetComponent<MonsterExModel>()
                .Master;
            PlaySoundSuckBlood();
        }

        public void CreatePoisonBug()
        {
            // In a networked game only the instance with authority over the Master goes on to
            // spawn.
            if (KNetworkManager.IsMultiple())
            {
                if (!gameObject.GetComponent<MonsterExModel>().Master.hasAuthority)
                {
                    return;
                }
            }

            AnimalData animalData = gameObject.GetComponent<MonsterExModel>().Master?.AnimalData;
            // Nothing is spawned when the Master's AnimalData has SelfAnimalData set. A missing
            // Master or AnimalData lets the spawn go ahead.
            if (animalData?.SelfAnimalData != null)
            {
                return;
            }

            int monsterId = 5005;
            // Creature 5005 appears at a fixed offset up and to the left of the boss.
            Config.MonsterSpawn.CreateCreature(transform.position + new Vector3(-0.39f, 0.39f, 0), monsterId, false);
        }

        public void PoisonAppear()
        {
            PoisonAni.SetTrigger("CreatPoisonBug");
        }

        public void BossDieCreatPlacement()
        {
            // The placement is set before OnDie runs, and the ?. skips it when CreatePlacementInfo
            // is null.
            gameObject.GetComponent<MonsterExModel>().Master.CreatePlacementInfo?.SetDaedPlacement(8002);
            gameObject.GetComponent<MonsterExModel>().Master.OnDie();
        }

        public void PlaySoundAppear()
        {
            // Every sound method passes the same Config enable and volume settings and flags,
            // differing only in the AudioSource.
            SoundsPublic.PlaySound(MonsterBossInsectAppear, transform.position, Config.SoundEffectEnable,
                Config.SoundEffectVolume, true, false);
        }

        public void PlaySoundDie()
        {
            SoundsPublic.PlaySound(MonsterBossInsectDie, transform.position, Config.SoundEffectEnable,
                Config.SoundEffectVolume, true, false);
        }

        public void PlaySoundBulletPrepare()
        {
            SoundsPublic.PlaySound(MonsterBossInsectBulletPrepare, transform.position, Config.SoundEffectEnable,
                Config.SoundEffectVolume, true, false);
        }


        public void OpenBossBox()
        {
            // Re-enables the collider that OnBossInsectShow turned off.
            gameObject.GetComponent<MonsterExModel>().Master.transform.GetComponent<BoxCollider2D>().enabled=true;
        }

        public void PlaySoundWave()
        {
            SoundsPublic.PlaySound(MonsterBossInsectWave, transform.position, Config.SoundEffectEnable,
                Config.SoundEffectVolume, true, false);
        }

        public void PlaySoundSuckBlood()
        {
            SoundsPublic.PlaySound(MonsterBossInsectSuckBlood, transform.position, Config.SoundEffectEnable,
                Config.SoundEffectVolume, true, false);
        }

        public void PlaySoundBulletZhuan()
        {
            SoundsPublic.PlaySound(MonsterBossInsectBulletZhuan, transform.position, Config.SoundEffectEnable,
                Config.SoundEffectVolume, true, false);
        }
        
        public void PlaySoundBullet()
        {
            SoundsPublic.PlaySound(MonsterBossInsectBullet, transform.position, Config.SoundEffectEnable,
                Config.SoundEffectVolume, true, false);
        }
    }
}
