/*
 * Pools and shows particle effects for hits, buffs, bullets, feeding and placements. Every effect
 * comes from GetParticle, which reuses an inactive object from the pool list for its resource path
 * or loads a new one under the global particle node. Effects go back through FreeParticle, which
 * deactivates them and files them under their object name. The show methods place and texture the
 * object and activate it, and several start a timed coroutine (Free or FreeCreature) that returns
 * it to the pool. Buff and bullet effects, and the per-character effects kept by
 * PlayEffectInCreature, are not freed here. Paths and textures come from config tables, where "0"
 * means no effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;

namespace Keplerth
{

    public class ParticleManager : MonoBehaviour
    {
        /// <summary>
        /// Pool of inactive effect objects, keyed by resource path. GetParticle takes from the end
        /// of a list and FreeParticle appends, so reuse is last-in first-out. The key relies on
        /// each pooled object's name being its path, which GetParticle sets on creation.
        /// </summary>
        public Dictionary<string, ArrayList> p = new Dictionary<string, ArrayList>();
        public Material OnHitMaterial; 
        public GameObject CreatureOnHitPre;
        /// <summary>
        /// Prefix joined to config effect names to form prefab paths, e.g. effect name X gives
        /// "Particle/Perferb/X".
        /// </summary>
        private string particleSysPath = "Particle/Perferb/"; 
        /// <summary>
        /// Prefix for the feeding textures chosen by LoadFeedParticleSys.
        /// </summary>
        private string particleTexturePath = "Particle/";

        /// <summary>
        /// Coroutine that waits about as long as the effect runs and then pools it. A
        /// ParticleSystem with duration 2 s waits 1.9 s (95%); an object without a ParticleSystem
        /// waits 1 s.
        /// </summary>
        public IEnumerator Free(GameObject obj)
        {
            float time;
            if (obj.GetComponent<ParticleSystem>() != null)
            {
                time = obj.GetComponent<ParticleSystem>().main.duration * 0.95f;
            }
            else
            {
                time = 1;
            }
            yield return new WaitForSeconds(time);
            FreeParticle(obj);
        }

        /// <summary>
        /// Fixed 0.4 s wait used for the short creature hit effects spawned by CreatureOnHit.
        /// </summary>
        public IEnumerator FreeCreature(GameObject obj)
        {
            float time = 0.4f;
            yield return new WaitForSeconds(time);
            FreeParticle(obj);
        }

        /// <summary>
        /// Returns an effect for the path. A pool hit pops the last stored object. A miss loads the
        /// prefab, names it after the path so FreeParticle can file it back under the same key, and
        /// parents it under the global particle node. Callers position it and call SetActive(true)
        /// themselves.
        /// </summary>
        public GameObject GetParticle(string sysPath)
        {
            GameObject sys = null;
            // Creating the list here means the count check below never meets a missing key.
            if (!p.ContainsKey(sysPath))
            {
                p.Add(sysPath, new ArrayList());
            }
            if (p[sysPath].Count > 0)
            {
                ArrayList temp = p[sysPath];
                sys = (GameObject)temp[temp.Count - 1];
                temp.RemoveAt(temp.Count - 1);
            }
            else
            {
                sys = (GameObject)Instantiate(CustomResources.Load(sysPath, typeof(GameObject))as GameObject);
                sys.name = sysPath;
                sys.transform.SetParent(Config.GlobalDataMgr.ParticleNode.transform);
            }
            return sys;
        }


        /// <summary>
        /// Returns an object to the pool: it is reparented to the particle node, reset to local
        /// origin and deactivated. The key is obj.name, so an object renamed after GetParticle
        /// lands in a different list. Each object should be freed once, since every call appends it
        /// again.
        /// </summary>
        public void FreeParticle(GameObject obj)
        {
            obj.transform.SetParent(Config.GlobalDataMgr.ParticleNode.transform);
            obj.transform.localPosition = Vector3.zero;
            obj.SetActive(false);
            string key = obj.name;
            if (!p.ContainsKey(key))
            {
                p.Add(key, new ArrayList());
            }
            p[key].Add(obj);
        }

        /// <summary>
        /// Plays a placement's hit effect at the placement's position, and skips it when either the
        /// effect or the texture entry is "0". When canHit is false the variant prefab with an "_1"
        /// suffix is used, e.g. effect name X gives "Particle/Perferb/X_1".
        /// </summary>
        public void LoadPlacementHitParticleSys(int id, GameObject father, bool canHit = true)
        {
            if (DataBase.ConfigPlacement.getParticleHit(id) == "0" || DataBase.ConfigPlacement.getParticleHitTexture(id) == "0")
            {
                return;
            }
            string particlePath;
            if (canHit)
            {
                particlePath = particleSysPath + DataBase.ConfigPlacement.getParticleHit(id);
            }
            else
            {
                particlePath = particleSysPath + DataBase.ConfigPlacement.getParticleHit(id) + "_1";
            }
            string texturePath = DataBase.ConfigPlacement.getParticleHitTexture(id);
            // The zero vector tells NormalShowParticle to use father's position.
            NormalShowParticle(father, particlePath, texturePath, new Vector3());
        }

        /// <summary>
        /// Attaches an effect to a character's particle node at the height of its attack-range
        /// circle, which is the attack-range local y plus the collider's y offset. No timer frees
        /// it; the caller gets the object and returns it with FreeParticle. Father needs a
        /// Character whose AttackRange holds a CircleCollider2D.
        /// </summary>
        public GameObject ShowBuffParticle(GameObject father, string sysPath, string texturePath)
        {
            GameObject sys = GetParticle(sysPath);
            sys.transform.SetParent(father.GetComponent<Character>().ParticleNode.transform);

            GameObject aoe = father.GetComponent<Character>().AttackRange;
            float offsetY = aoe.transform.localPosition.y + aoe.GetComponent<CircleCollider2D>().offset.y;
            Vector3 modifiedPos = Vector3.zero;
            modifiedPos.y += offsetY;
            sys.transform.localPosition = modifiedPos;
            // A path of "Particle/0" keeps the prefab's own texture.
            if (texturePath != "Particle/0")
            {
                Texture2D externalTexture = CustomResources.Load<Texture2D>(texturePath);
                sys.GetComponent<Renderer>().material.mainTexture = externalTexture;
            }
            sys.SetActive(true);
            return sys;
        }


        /// <summary>
        /// Shows a textured effect and schedules its return to the pool through Free. A zero pos
        /// means use father's position, so an effect requested exactly at the world origin is
        /// placed at father instead.
        /// </summary>
        public void NormalShowParticle(GameObject father, string sysPath, string texturePath, Vector3 pos = new Vector3())
        {
            GameObject sys = GetParticle(sysPath);
            if (pos == new Vector3())
            {
                sys.transform.position = father.transform.position;
            }
            else
            {
                sys.transform.position = pos;
            }
            Texture2D externalTexture = CustomResources.Load<Texture2D>(texturePath);
            sys.GetComponent<Renderer>().material.mainTexture = externalTexture;
            sys.SetActive(true);
            StartCoroutine(Free(sys));
        }

        /// <summary>
        /// Attaches a weapon's projectile effect to the projectile object father, at its local
        /// origin with no rotation. If father has a BulletHit, the effect is handed to it as
        /// BulletParticle. Nothing here frees it. A configured texture goes onto the child named
        /// BulletParticleImage, which the prefab must then contain.
        /// </summary>
        public void LoadBulletParticleSys(int id, GameObject father)
        {
            if (DataBase.ConfigWeapon.getFlyObjParticle(id) == "0")
            {
                return;
            }
            string particlePath = particleSysPath + DataBase.ConfigWeapon.getFlyObjParticle(id);
            GameObject sys = GetParticle(particlePath);
            if (DataBase.ConfigWeapon.getFlyObjParticleTexture(id) != "0")
            {
                Texture2D externalTexture = CustomResources.Load<Texture2D>(DataBase.ConfigWeapon.getFlyObjParticleTexture(id));
                sys.transform.Find("BulletParticleImage").GetComponent<Renderer>().material.mainTexture = externalTexture;
            }
            sys.transform.SetParent(father.transform);
            sys.transform.localPosition = Vector3.zero;
            sys.transform.localRotation = Quaternion.Euler(0,0,0);
            if (father.GetComponent<BulletHit>())
            {
                father.GetComponent<BulletHit>().BulletParticle = sys;
            }
            sys.SetActive(true);
        }


        /// <summary>
        /// Shows any pooled effect at a given world pose and returns it to the pool through Free.
        /// </summary>
        public void LoadParticleSysWithPath(string Path,Vector3 Position,Quaternion Rotation)
        {
            GameObject sys = GetParticle(Path);
            sys.transform.position = Position;
            sys.transform.rotation = Rotation;
            sys.SetActive(true);
            StartCoroutine(Free(sys));
        }

        /// <summary>
        /// Feeding effect scaled by width, with a floor of 0.5: width 0.3 gives scale 0.05 on each
        /// axis and width 2 gives 0.2. foodType 1 selects texture Feeding1; any other value selects
        /// Feeding2.
        /// </summary>
        public void LoadFeedParticleSys(int foodType,Vector3 Pos,float width)
        {
            string particlePath = particleSysPath + "Feeding";
            GameObject sys = GetParticle(particlePath);
            if(width < 0.5f){width = 0.5f;}
            Vector3 tempscale = new Vector3(0.1f*width,0.1f*width,0.1f*width);
            sys.transform.localScale = tempscale;
            string TexturePath;
            if(foodType == 1)
            {
                TexturePath = particleTexturePath + "Feeding1";
            }
            else
            {
                TexturePath = particleTexturePath + "Feeding2";
            }
            Texture2D externalTexture = CustomResources.Load<Texture2D>(TexturePath);
            sys.transform.position = Pos;
            sys.GetComponent<Renderer>().material.mainTexture = externalTexture;
            sys.SetActive(true);
            StartCoroutine(Free(sys));
        }

        /// <summary>
        /// Plays one of four named animated effects on target. It reuses the object cached in the
        /// matching Character field, so each target keeps at most one of each; any other path
        /// returns without doing anything. Each call restarts Animator state "Effect" on layer 0
        /// from normalised time 0. These objects stay parented to the target and are not returned
        /// to the pool here.
        /// </summary>
        public void PlayEffectInCreature(Character target,Character source,string sysPath)
        {
            GameObject sys = null;
            switch (sysPath)
            {
                case "Particle/Perferb/HitParticle/AsceticOnHit":
                    if (target.AsceticOnHit != null)
                    {
                        sys = target.AsceticOnHit;
                    }
                    else
                    {
                        // sys is still null here, so CreateNewEffect takes an object from the
                        // pool.
                        sys = CreateNewEffect(target,sysPath,sys);
                        target.AsceticOnHit = sys;

                    }
                    break;
                case "Particle/Perferb/HitParticle/Ascetic6Target":
                    if (target.Ascetic6Target != null)
                    {
                        sys = target.Ascetic6Target;
                    }
                    else
                    {
                        sys = CreateNewEffect(target, sysPath, sys);
                        target.Ascetic6Target = sys;
                    }
                    break;
                case "Particle/Perferb/HitParticle/AsceticPlayerHit":
                    if (target.AsceticPlayerHit != null)
                    {
                        sys = target.AsceticPlayerHit;
                    }
                    else
                    {
                        sys = CreateNewEffect(target, sysPath, sys);
                        target.AsceticPlayerHit = sys;
                    }
                    break;
                case "Particle/Perferb/HitParticle/ProtectorPlayerHit":
                    if (target.ProtectorPlayerHit != null)
                    {
                        sys = target.ProtectorPlayerHit;
                    }
                    else
                    {
                        sys = CreateNewEffect(target, sysPath, sys);
                        target.ProtectorPlayerHit = sys;
                        // Only on first creation is the protector effect aligned with the target
                        // and lifted 0.1 in local y above the attack-range centre.
                        sys.transform.rotation = target.transform.rotation;
                        sys.transform.localPosition = new Vector3(sys.transform.localPosition.x, sys.transform.localPosition.y + 0.1f, sys.transform.localPosition.z);
                    }
                    break;
                default:
                    return;
            }
            sys.GetComponent<Animator>().Play("Effect", 0, 0);
            sys.SetActive(true);
        }

        /// <summary>
        /// Fetches an effect only when particleSys is null and returns a non-null argument
        /// unchanged. The new effect is parented to target at the attack-range circle's centre (the
        /// attack-range local position plus the collider's y offset) with a random z rotation.
        /// </summary>
        private GameObject CreateNewEffect(Character target, string sysPath, GameObject particleSys)
        {
            if (particleSys == null)
            {
                particleSys = GetParticle(sysPath);
                GameObject range = target.AttackRange;
                Vector3 modifiedPos = range.transform.localPosition;
                modifiedPos.y += range.GetComponent<CircleCollider2D>().offset.y;
                particleSys.transform.SetParent(target.transform);
                particleSys.transform.localPosition = modifiedPos;
                particleSys.transform.rotation = new Quaternion(0, 0, Random.Range(-Mathf.PI, Mathf.PI), 1);
            }
            return particleSys;

        }



        /// <summary>
        /// Shows a creature hit effect near the target's hand, offset a random 0 to 0.25 units
        /// toward the source's hand; with no source the offset points toward the world origin.
        /// While the target has IonSkinPoints above 0, the protector hit effect replaces the
        /// requested one and the creature's configured hit effect is skipped. The hit effect
        /// returns to the pool after 0.4 s.
        /// </summary>
        public void CreatureOnHit(Character target,Character source,string particleHitTarget)
        {
            Vector3 sourcePos = new Vector3();
            if(source != null)
            {
                sourcePos = source.CharacterModel.hand.position;
            }
            // If both positions coincide, Normalize gives the zero vector and the effect sits
            // exactly at the hand.
            Vector3 normalized = Vector3.Normalize(sourcePos - target.CharacterModel.hand.position);
            Vector3 hitPos = target.CharacterModel.hand.position + normalized*Random.Range(0f,0.25f);
            string ParticleHitTarget = particleHitTarget;

            if (target.IonSkinPoints > 0)
            {
                ParticleHitTarget = "Particle/Perferb/HitParticle/ProtectorHit";
            }
            GameObject HitParticle = GetParticle(ParticleHitTarget);

            if (ParticleHitTarget == "Particle/Perferb/HitParticle/IronMan4")
            {
                // The IronMan4 effect is attached to the target at its attack-range centre instead
                // of at the hit point. hitPos then takes its world position, which is also passed on
                // below.
                GameObject range = target.GetComponent<Character>().AttackRange;
                hitPos = range.transform.localPosition;
                hitPos.y += range.GetComponent<CircleCollider2D>().offset.y;
                HitParticle.transform.SetParent(target.transform);
                HitParticle.transform.localPosition = hitPos;
                hitPos = HitParticle.transform.position;
            }
            else
            {
                HitParticle.transform.position = hitPos;
            }
            //怪物的特殊动画表现
            if (particleHitTarget == "Particle/Perferb/HitParticle/Tooth")
            {
                // The rotation choice tests the requested path, not the protector replacement, so
                // a shielded target still gets the Tooth or Claw angles. Tooth tilts within ±15
                // degrees.
                HitParticle.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-15f, 15f));
            }
            else if (particleHitTarget == "Particle/Perferb/HitParticle/Claw")
            {
                // Claw angles leave out the band around zero: on half the hits the angle is -90 to
                // -15 degrees, otherwise 15 to 90.
                float angle = 0;
                if (Random.Range(0f, 1f) < 0.5)
                {
                    angle = Random.Range(-90f, -15f);
                }
                else
                {
                    angle = Random.Range(15f, 90f);
                }
                HitParticle.transform.rotation = Quaternion.Euler(0, 0, angle);
            }
            else
            {
                HitParticle.transform.rotation = new Quaternion(0, 0, Random.Range(-Mathf.PI, Mathf.PI), 1);
            }
            HitParticle.SetActive(true);
            StartCoroutine(FreeCreature(HitParticle));

            //IonPoint Hit
            if (target.IonSkinPoints <= 0)
            {
                int creatureid = target.CreatureId;
                GameObject character = target.transform.GetComponent<Transform>().gameObject;
                //hit怪物的特效
                if(DataBase.ConfigCreature.getParticleHit(creatureid) == "0" || DataBase.ConfigCreature.getParticleHitTexture(creatureid) == "0")
                {
                    return;
                }
                // Second effect taken from the creature's own config. It is shown at the same
                // hitPos and freed by Free's duration-based wait rather than the 0.4 s one.
                ParticleHitTarget = particleSysPath + DataBase.ConfigCreature.getParticleHit(creatureid);
                string texturePath = DataBase.ConfigCreature.getParticleHitTexture(creatureid);
                NormalShowParticle(character, ParticleHitTarget, texturePath,hitPos);
                            
            }
        }

    }

}
