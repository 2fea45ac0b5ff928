/*
 * Handles explosive placements and the spawning of explosions. StartExploedCountdown starts a
 * timed countdown, which StopExploedCountdown can cancel. When time runs out,
 * CreatCurPlacementExploed builds a WeaponAttack from ConfigExplosive and spawns the blast. It
 * then clears the placement over the network and on the local map, and records an achievement.
 * Both static CreatExploed overloads get an explosion object from ExploedManager, copy attack
 * values onto its Damage child's ExploedHit and play its sound. One takes a ready WeaponAttack,
 * and the other reads everything from a ConfigExplosive id.
 */
using System.Collections.Generic;
using UnityEngine;
using DataBase;
using Keplerth;

namespace Quavora
{
    public class Explosive : MonoBehaviour
    {


        public TilePlacement curPlacement;   //当前结构体的脚本
        public bool isTriggered;

        //自动引爆
        public void StartExploedCountdown()
        {
            // The delay in seconds comes from ConfigExplosive for this placement id. Invoke calls
            // the method by its string name, so renaming CreatCurPlacementExploed breaks the
            // countdown.
            float delayTime = ConfigExplosive.getDelayTime(curPlacement.TiledObject.Tile.PlacementId);//已加载的表格
            Invoke("CreatCurPlacementExploed", delayTime);
            TilePlacement curTiled = this.curPlacement.GetComponent<TilePlacement>();
            // The animator is enabled before the trigger is set, so the fuse animation plays even
            // if the animator was off.
            curTiled.ani.enabled = true;
            curTiled.ani.SetTrigger("Explored");
            isTriggered = true;
        }
        //停止引爆 方法不能带参
        public void StopExploedCountdown()
        {
            // CancelInvoke with no arguments stops every pending Invoke on this component, not
            // only the countdown.
            CancelInvoke();
            curPlacement.GetComponent<TilePlacement>().ani.SetTrigger("StopExplored");
            isTriggered = false;
        }

        //爆炸方法
        public void CreatCurPlacementExploed()
        {
            ConfigExplosive conExplosive = ConfigExplosive.get(curPlacement.TiledObject.Tile.PlacementId);
            WeaponAttack wa = new WeaponAttack();
            wa.ToCreatual = conExplosive.Attack;
            wa.ToBuild = conExplosive.AttBuild;
            wa.ToTree = conExplosive.AttTree;
            wa.ToWall = conExplosive.AttWall;
            wa.KnockBack = conExplosive.KnockBack;
            wa.DestroyLevel = conExplosive.DestroyLevel;
            wa.ExploedDamage = 0;
            wa.ExploedType = conExplosive.ExploedType;
            // The blast carries the explosive-barrel hit flag and has no owner. The explosion
            // object is picked by the config's ExploedType.
            CreatExploed(transform.position, wa, wa.ExploedType, null, HitTypeExtEnum.IsExplosiveBarrel, null);

            //销毁原本的结构体
            Structure.SetPlacementData(this.curPlacement.TiledObject.X, this.curPlacement.TiledObject.Y, 0, int.MaxValue);//告知网络
            Config.TiledMap.SetPlacement(this.curPlacement.TiledObject.X, this.curPlacement.TiledObject.Y, Tile.Empty);

            Achievement.SetAchievement(AchievementType.Explosive, 1);
        }

        /// <summary>
        /// 爆炸方法
        /// </summary>
        public static void CreatExploed(Vector3 pos, WeaponAttack wa, int exploedType, Character master, HitTypeExtEnum exHitType = HitTypeExtEnum.None, List<int> buffList = null)
        {
            //创建手雷爆炸
            GameObject ExploedObj = Config.GlobalDataMgr.GetComponent<ExploedManager>().GetExploed(exploedType);
            ExploedObj.transform.position = pos;
            // Values are copied field by field onto the hit's own WeaponAttack instead of
            // assigning wa, so the caller's object is never shared with the hit.
            ExploedHit explodeDamage = ExploedObj.transform.Find("Damage").GetComponent<ExploedHit>();
            explodeDamage.wa.ToCreatual = wa.ToCreatual;
            explodeDamage.wa.ToBuild = wa.ToBuild;
            explodeDamage.wa.ToTree = wa.ToTree;
            explodeDamage.wa.ToWall = wa.ToWall;
            explodeDamage.wa.KnockBack = wa.KnockBack;
            explodeDamage.wa.DestroyLevel = wa.DestroyLevel;
            // ExploedDamage and ExploedType on the hit are set to 0 whatever the caller passed.
            // The exploedType argument only selects which explosion object to use.
            explodeDamage.wa.ExploedDamage = 0;
            explodeDamage.wa.ExploedType = 0;
            explodeDamage.master = master;
            // A null buff list is replaced with an empty one, so the hit always receives a list.
            if(buffList == null) {
                buffList = new List<int>();
            }
            explodeDamage.BuffList = buffList;
            if (exHitType != HitTypeExtEnum.None) {
                // The extra hit type is merged into the hit's current hitTypeExt through
                // AddHitTypeExt rather than replacing it.
                explodeDamage.hitTypeExt = HitTypeExt.AddHitTypeExt(explodeDamage.hitTypeExt, exHitType);
            }

            // Plays the explosion object's ExploedSound source at the blast position, using the
            // global sound-effect settings.
            SoundsPublic.PlaySound(ExploedObj.transform.Find("ExploedSound").GetComponent<AudioSource>(), pos, Config.SoundEffectEnable, Config.SoundEffectVolume, true);
        }
        /// <summary>
        /// 触发爆炸之物品
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="explosiveId"></param>
        /// <param name="master"></param>
        /// <param name="exHitType"></param>
        public static void CreatExploed(Vector3 pos, int explosiveId, Character master, HitTypeExtEnum exHitType = HitTypeExtEnum.None)
        {
            // Unlike the other overload, this one does not reset ExploedDamage or
            // ExploedType on the pooled hit.
            ConfigExplosive conExplosive = ConfigExplosive.get(explosiveId);
            // Both the explosion object and every attack value come from the config row for
            // explosiveId. The buff list is always a fresh empty one.
            GameObject ExploedObj = Config.GlobalDataMgr.GetComponent<ExploedManager>().GetExploed(conExplosive.ExploedType);
            ExploedObj.transform.position = pos;
            ExploedHit explodeDamage = ExploedObj.transform.Find("Damage").GetComponent<ExploedHit>();
            explodeDamage.wa.ToCreatual = conExplosive.Attack;
            explodeDamage.wa.ToBuild = conExplosive.AttBuild;
            explodeDamage.wa.ToTree = conExplosive.AttTree;
            explodeDamage.wa.ToWall = conExplosive.AttWall;
            explodeDamage.wa.KnockBack = conExplosive.KnockBack;
            explodeDamage.wa.DestroyLevel = conExplosive.DestroyLevel;
            explodeDamage.master = master;
            explodeDamage.BuffList = new List<int>();
            if (exHitType != HitTypeExtEnum.None) {
                explodeDamage.hitTypeExt = HitTypeExt.AddHitTypeExt(explodeDamage.hitTypeExt, exHitType);
            }
            SoundsPublic.PlaySound(ExploedObj.transform.Find("ExploedSound").GetComponent<AudioSource>(), pos, Config.SoundEffectEnable, Config.SoundEffectVolume, true);
        }
    }
}
