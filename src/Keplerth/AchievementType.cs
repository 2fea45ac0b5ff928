using Quavora;
namespace Keplerth
{
    /// <summary>
    /// Members take implicit values from 0 in declaration order. Inserting or reordering members
    /// changes the number of every later member wherever those numbers are stored or sent.
    /// </summary>
    public enum AchievementType
    {
        /// <summary>
        /// As value 0, this is also what default(AchievementType) and an unset field hold.
        /// </summary>
        ExAchievement,          //外部成就
        CraftItem,              //工作台合成
        GatherItem,             //采集物品
        GetItemFromGround,      //拾取物品
        EatFood,                //吃食物
        CatchCreature,          //去了一次打捞点
        GetItemFromCampfire,    //从营火中拿出物品
        GetItemFromStove,       //从烤炉中拿出物品
        KillMoster,             //杀死怪物
        BreakPlacement,         //拆除放置物
        PlacePlacement,         //放置放置物
        GoingToFloor,           //去了一次新的楼层
        FindTerrian,            //发现了合成后的地形
        CreateNewAnimal,        //有一只新动物加入地图
        GetAllMushroomBuff,     //集齐全部的菇类buff
        EatAllMeal,             //吃到了全部的餐类buff
        GetMoneyBySell,         //拿到一次金额钱
        CostMoneyByBuy,         //花费一次金额钱
        BreakPlacementType,     //拆除一个特定类型物品
        Explosive,              //使用爆炸物品
        ExplosiveBarrelHitPlayer,//爆炸桶炸到玩家
        ExplosiveBarrelLastHit, //爆炸桶是击杀玩家的最后一击
        PunjiSticksHitCount,    //竹签击中次数
        GoblinBearTrapHitCount, //地精熊陷阱命中次数
        PoisonTrapLastHit,      //毒陷阱是击杀玩家的最后一击
        ActivePortal,           //激活传送阵
        SavePet,                //拯救宠物
        MissionFinish,          //提交任务
        LowHpLastHit,           //残血逃出成就
        Plating,                //喷漆成就
        HighLevelEquip,         //精良装备成就
        RepairSuccess,          //成功修复
        KeepRepairFail,         //连续失败修复
        DungeonPortal,          //激活地牢传送门
        ActiveDNAId,            //激活一个基因DNA
        ActiveDNASet,           //激活一个基因DNA套装
    }
}
