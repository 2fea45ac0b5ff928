using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using Keplerth;

namespace DataBase{
/// <summary>
/// 宠物基础表
/// </summary>
public class ConfigPetBase : DBBase
 {
    public static Dictionary<string, ConfigPetBase> s_unionTable;
    public static Dictionary<int, ConfigPetBase> Table = new Dictionary<int,ConfigPetBase>();
    public new int BaseDataID = int.MaxValue;
    public static short DataCount = 0;
    public static int DefaultLevel = 1;
    public static int DefaultNextLevel = 11;
    public static float DefaultFistCD = (float) 0.72;
    public static int DefaultAttackCreature = 5;
    public static int DefaultDefence = 20;
    public static int DefaultHp = 10000;
    public static int DefaultHorseSpeed = 25;
    public static int[] DefaultLevelUpMaterial = new int[] {9601};
    public static int[] DefaultMaterialNum = new int[] {1};
    protected int level = int.MaxValue;
    protected int nextLevel = int.MaxValue;
    protected float fistCD = int.MaxValue;
    protected int attackCreature = int.MaxValue;
    protected int defence = int.MaxValue;
    protected int hp = int.MaxValue;
    protected int horseSpeed = int.MaxValue;
    protected int[] levelUpMaterial;
    protected int[] materialNum;

    public static ConfigPetBase get(int key){
        if (!Table.ContainsKey(key)) { // 不管做什么都要判空
            print("ConfigPetBase not contains key:" + key);
            return Table.Values.First();
        }
        return Table[key];
    }

    public static ConfigPetBase unionGet(float fistCD,int attackCreature,int defence,int hp){
        return s_unionTable[fistCD + "_" + attackCreature + "_" + defence + "_" + hp];
    }

    public static int getLevel(int key)
    {
        ConfigPetBase conf = get(key);
        if( conf != null )
        {
            return conf.Level;
        }
        return DefaultLevel;
    }

    public static int getNextLevel(int key)
    {
        ConfigPetBase conf = get(key);
        if( conf != null )
        {
            return conf.NextLevel;
        }
        return DefaultNextLevel;
    }

    public static float getFistCD(int key)
    {
        ConfigPetBase conf = get(key);
        if( conf != null )
        {
            return conf.FistCD;
        }
        return DefaultFistCD;
    }

    public static int getAttackCreature(int key)
    {
        ConfigPetBase conf = get(key);
        if( conf != null )
        {
            return conf.AttackCreature;
        }
        return DefaultAttackCreature;
    }

    public static int getDefence(int key)
    {
        ConfigPetBase conf = get(key);
        if( conf != null )
        {
            return conf.Defence;
        }
        return DefaultDefence;
    }

    public static int getHp(int key)
    {
        ConfigPetBase conf = get(key);
        if( conf != null )
        {
            return conf.Hp;
        }
        return DefaultHp;
    }

    public static int getHorseSpeed(int key)
    {
        ConfigPetBase conf = get(key);
        if( conf != null )
        {
            return conf.HorseSpeed;
        }
        return DefaultHorseSpeed;
    }

    public static int[] getLevelUpMaterial(int key)
    {
        ConfigPetBase conf = get(key);
        if( conf != null )
        {
            return conf.LevelUpMaterial;
        }
        return DefaultLevelUpMaterial;
    }

    public static int[] getMaterialNum(int key)
    {
        ConfigPetBase conf = get(key);
        if( conf != null )
        {
            return conf.MaterialNum;
        }
        return DefaultMaterialNum;
    }

    public static void initData(){
        Table.Clear();
#if UNITY_WEBGL && !UNITY_EDITOR
        TextAsset text = Resources.Load("Config/ConfigPetBase", typeof(TextAsset)) as TextAsset;
        Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigPetBase>>(text.text);
#else
        WWW www = new WWW (Keplerth.Config.filepath + "Config/ConfigPetBase.json");
        while (!www.isDone);
        Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigPetBase>>(www.text);
        www.Dispose();
#endif
        Keplerth.Workshop.LoadModsConfig(Table, "ConfigPetBase");
    }

    public ConfigPetBase(){
    }

    public ConfigPetBase(ConfigPetBase data) {
        this.OverrideData(data);
    }

    public void OverrideData(ConfigPetBase data) {
        if (data.level != int.MaxValue) { level = data.level; }
        if (data.nextLevel != int.MaxValue) { nextLevel = data.nextLevel; }
        if (data.fistCD != int.MaxValue) { fistCD = data.fistCD; }
        if (data.attackCreature != int.MaxValue) { attackCreature = data.attackCreature; }
        if (data.defence != int.MaxValue) { defence = data.defence; }
        if (data.hp != int.MaxValue) { hp = data.hp; }
        if (data.horseSpeed != int.MaxValue) { horseSpeed = data.horseSpeed; }
        if (data.levelUpMaterial != null) { levelUpMaterial = data.levelUpMaterial; }
        if (data.materialNum != null) { materialNum = data.materialNum; }
    }

    public static int Count { get { return DataCount; } }

    /// <summary>
    /// 等级
    /// </summary>
    public int Level{
        get { if (level == int.MaxValue) { return DefaultLevel; } return level; }
        set { level = value; }
    }

    /// <summary>
    /// 下一个等级
    /// </summary>
    public int NextLevel{
        get { if (nextLevel == int.MaxValue) { return DefaultNextLevel; } return nextLevel; }
        set { nextLevel = value; }
    }

    /// <summary>
    /// 初始攻速
    /// </summary>
    public float FistCD{
        get { if (fistCD == int.MaxValue) { return DefaultFistCD; } return fistCD; }
        set { fistCD = value; }
    }

    /// <summary>
    /// 单次攻击数量
    /// </summary>
    public int AttackCreature{
        get { if (attackCreature == int.MaxValue) { return DefaultAttackCreature; } return attackCreature; }
        set { attackCreature = value; }
    }

    /// <summary>
    /// 防御
    /// </summary>
    public int Defence{
        get { if (defence == int.MaxValue) { return DefaultDefence; } return defence; }
        set { defence = value; }
    }

    /// <summary>
    /// 宠物生命
    /// </summary>
    public int Hp{
        get { if (hp == int.MaxValue) { return DefaultHp; } return hp; }
        set { hp = value; }
    }

    /// <summary>
    /// 坐骑速度
    /// </summary>
    public int HorseSpeed{
        get { if (horseSpeed == int.MaxValue) { return DefaultHorseSpeed; } return horseSpeed; }
        set { horseSpeed = value; }
    }

    /// <summary>
    /// 升级材料
    /// </summary>
    public int[] LevelUpMaterial{
        get { if (levelUpMaterial == null) { return DefaultLevelUpMaterial; } return levelUpMaterial; }
        set { levelUpMaterial = value; }
    }

    /// <summary>
    /// 升级材料数量
    /// </summary>
    public int[] MaterialNum{
        get { if (materialNum == null) { return DefaultMaterialNum; } return materialNum; }
        set { materialNum = value; }
    }

    public new string ToString(){
        return "{ level = " + level + " nextLevel = " + nextLevel + " fistCD = " + fistCD + " attackCreature = " + attackCreature + " defence = " + defence + " hp = " + hp + " horseSpeed = " + horseSpeed + " levelUpMaterial = " + listDesc(levelUpMaterial) + " materialNum = " + listDesc(materialNum) + " }";
    }
}

}
