/*
 * Loads and plays the sounds of a placement or a creature. LoadSounds picks its config by
 * component: an object with a TiledObject reads the placement config for its tile, and any other
 * object reads the creature config through its Character's creature id. Each configured path loads
 * a clip into the matching AudioSource, and a "0" entry sets that clip to null so a previous clip
 * is not kept. PlayDieSound plays the die clip from a short-lived separate object so it can
 * outlast this one.
 */
using UnityEngine;

namespace Keplerth
{
    public class SoundsController:MonoBehaviour
    {
        public AudioSource SpecialSound;
        public AudioSource HitSound;
        public AudioSource CreatureHitSound;
        public AudioSource DieSound;
        public AudioSource AttackSound;
        public AudioSource TriggerSoundOn;
        public AudioSource TriggerSoundOff;
        public GameObject SoundList;
        public AudioListener Al;
        string SoundPathHit;
        string SoundPathDie;
        string SoundPathSpecial;
        string SoundPathTriggerOn;
        string SoundPathTriggerOff;

        void Start()
        {
        }


        /// <summary>
        /// Clips are only assigned here, so this must run before the sounds play. The placement
        /// branch sets the hit, die and trigger clips and returns early, leaving SpecialSound and
        /// CreatureHitSound as they were. The creature branch sets the hit, creature-hit, die and
        /// special clips and leaves the trigger sources untouched. An object without a TiledObject
        /// must have a Character.
        /// </summary>
        public void LoadSounds()
        {
            if(transform.GetComponent<TiledObject>() != null)
            {
                DataBase.ConfigPlacement thisPlacement = DataBase.ConfigPlacement.get(transform.GetComponent<TiledObject>().Tile.PlacementId);

                if (thisPlacement.SoundHit != "0")
                {
                    SoundPathHit = thisPlacement.SoundHit;
                    HitSound.clip = (CustomResources.Load(SoundPathHit, typeof(AudioClip)) as AudioClip);
                }
                else
                {
                    HitSound.clip = null;
                }

                if (thisPlacement.SoundDie != "0")
                {
                    SoundPathDie = thisPlacement.SoundDie;
                    DieSound.clip = (CustomResources.Load(SoundPathDie, typeof(AudioClip)) as AudioClip);
                }
                else
                {
                    DieSound.clip = null;
                }

                if (thisPlacement.SoundTriggerOn != "0")
                {
                    SoundPathTriggerOn = thisPlacement.SoundTriggerOn;
                    TriggerSoundOn.clip = (CustomResources.Load(SoundPathTriggerOn, typeof(AudioClip)) as AudioClip);

                }
                else
                {
                    TriggerSoundOn.clip = null;
                }

                if (thisPlacement.SoundTriggerOff != "0")
                {
                    SoundPathTriggerOff = thisPlacement.SoundTriggerOff;
                    TriggerSoundOff.clip = (CustomResources.Load(SoundPathTriggerOff, typeof(AudioClip)) as AudioClip);

                }
                else
                {
                    TriggerSoundOff.clip = null;
                }
                return;
            }
            int creatureid = transform.GetComponent<Character>().CreatureId;
            if (DataBase.ConfigCreature.getSoundHit(creatureid) != "0")
            {
                SoundPathHit = DataBase.ConfigCreature.getSoundHit(creatureid);
                HitSound.clip = (CustomResources.Load(SoundPathHit, typeof(AudioClip)) as AudioClip);
            }
            else
            {
                HitSound.clip = null;
            }

            if (DataBase.ConfigCreature.getSoundCreatureHit(creatureid) != "0")
            {
                SoundPathHit = DataBase.ConfigCreature.getSoundCreatureHit(creatureid);
                CreatureHitSound.clip = (CustomResources.Load(SoundPathHit, typeof(AudioClip)) as AudioClip);
            }
            else
            {
                CreatureHitSound.clip = null;
            }

            if (DataBase.ConfigCreature.getSoundDie(creatureid) != "0")
            {
                SoundPathDie = DataBase.ConfigCreature.getSoundDie(creatureid);
                DieSound.clip = (CustomResources.Load(SoundPathDie, typeof(AudioClip)) as AudioClip);
            }
            else
            {
                DieSound.clip = null;
            }

            if(DataBase.ConfigCreature.getSoundSpecial(creatureid) != "0")
            {
                SoundPathSpecial = DataBase.ConfigCreature.getSoundSpecial(creatureid);
                SpecialSound.clip = (CustomResources.Load(SoundPathSpecial, typeof(AudioClip)) as AudioClip);
            }
            else
            {
                SpecialSound.clip = null;
            }
            
        }

        public void LoadWeaponSound(int id)
        {

        }

        /// <summary>
        /// Spawns a temporary object at this position with its own AudioSource, using distances 2
        /// to 13, so the die sound keeps playing after this object is destroyed. DieSound.clip must
        /// be set.
        /// </summary>
        public void PlayDieSound()
        {
            GameObject dieSound = new GameObject("Die audio")
            {
                transform = {
                    position = transform.position
                }
            };
            AudioSource dieSound1 = (AudioSource)dieSound.AddComponent(typeof(AudioSource));
            dieSound1.clip = DieSound.clip;
            dieSound1.minDistance = 2f;
            dieSound1.maxDistance = 13f;
            dieSound1.Play();
            // Lifetime is the clip length times the time scale, with the scale floored at 0.01: a
            // 3 s clip lasts 3 s at scale 1, 1.5 s at scale 0.5 and 0.03 s at scale 0.
            Destroy(dieSound, DieSound.clip.length * (Time.timeScale >= 0.01f ? Time.timeScale : 0.01f));
        }

    }
}
