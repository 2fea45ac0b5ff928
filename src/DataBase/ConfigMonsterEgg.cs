using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using Keplerth;

namespace DataBase{
/// <summary>
/// 怪物蛋
/// </summary>
public class ConfigMonsterEgg : DBBase
 {
    public static Dictionary<int, ConfigMonsterEgg> Table = new Dictionary<int,ConfigMonsterEgg>();
    public new int BaseDataID = int.MaxValue;
    public static short DataCount = 0;
    public static string DefaultName = "MonsterEgg-100";
    public static int[] DefaultMonsterId = new int[] {10003};
    public static int[] DefaultMonsterValue = new int[] {1};
    public static int[] DefaultSameCreatureId = new int[] {10003, 10004};
    public static int DefaultMaxValue = 1;
    public static int[] DefaultRefreshTime = new int[] {400, 600};
    public static int DefaultRefreshArea = 7;
    public static int DefaultNeedSave = 0;
    public static int DefaultDisposable = 0;
    protected string name;
    protected int[] monsterId;
    protected int[] monsterValue;
    protected int[] sameCreatureId;
    protected int maxValue = int.MaxValue;
    protected int[] refreshTime;
    protected int refreshArea = int.MaxValue;
    protected int needSave = int.MaxValue;
    protected int disposable = int.MaxValue;

    public static ConfigMonsterEgg get(int key){
        if (!Table.ContainsKey(key)) { // 不管做什么都要判空
            print("ConfigMonsterEgg not contains key:" + key);
            return Table.Values.First();
        }
        return Table[key];
    }

    public static string getName(int key)
    {
        ConfigMonsterEgg conf = get(key);
        if( conf != null )
        {
            return conf.Name;
        }
        return DefaultName;
    }

    public static int[] getMonsterId(int key)
    {
        ConfigMonsterEgg conf = get(key);
        if( conf != null )
        {
            return conf.MonsterId;
        }
        return DefaultMonsterId;
    }

    public static int[] getMonsterValue(int key)
    {
        ConfigMonsterEgg conf = get(key);
        if( conf != null )
        {
            return conf.MonsterValue;
        }
        return DefaultMonsterValue;
    }

    public static int[] getSameCreatureId(int key)
    {
        ConfigMonsterEgg conf = get(key);
        if( conf != null )
        {
            return conf.SameCreatureId;
        }
        return DefaultSameCreatureId;
    }

    public static int getMaxValue(int key)
    {
        ConfigMonsterEgg conf = get(key);
        if( conf != null )
        {
            return conf.MaxValue;
        }
        return DefaultMaxValue;
    }

    public static int[] getRefreshTime(int key)
    {
        ConfigMonsterEgg conf = get(key);
        if( conf != null )
        {
            return conf.RefreshTime;
        }
        return DefaultRefreshTime;
    }

    public static int getRefreshArea(int key)
    {
        ConfigMonsterEgg conf = get(key);
        if( conf != null )
        {
            return conf.RefreshArea;
        }
        return DefaultRefreshArea;
    }

    public static int getNeedSave(int key)
    {
        ConfigMonsterEgg conf = get(key);
        if( conf != null )
        {
            return conf.NeedSave;
        }
        return DefaultNeedSave;
    }

    public static int getDisposable(int key)
    {
        ConfigMonsterEgg conf = get(key);
        if( conf != null )
        {
            return conf.Disposable;
        }
        return DefaultDisposable;
    }

    public static void initData(){
        Table.Clear();
#if UNITY_WEBGL && !UNITY_EDITOR
        TextAsset text = Resources.Load("Config/ConfigMonsterEgg", typeof(TextAsset)) as TextAsset;
        Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigMonsterEgg>>(text.text);
#else
        WWW www = new WWW (Keplerth.Config.filepath + "Config/ConfigMonsterEgg.json");
        while (!www.isDone);
        Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigMonsterEgg>>(www.text);
        www.Dispose();
#endif
        Keplerth.Workshop.LoadModsConfig(Table, "ConfigMonsterEgg");
    }

    public ConfigMonsterEgg(){
    }

    public ConfigMonsterEgg(ConfigMonsterEgg data) {
        this.OverrideData(data);
    }

    public void OverrideData(ConfigMonsterEgg data) {
        if (data.name != null) { name = data.name; }
        if (data.monsterId != null) { monsterId = data.monsterId; }
        if (data.monsterValue != null) { monsterValue = data.monsterValue; }
        if (data.sameCreatureId != null) { sameCreatureId = data.sameCreatureId; }
        if (data.maxValue != int.MaxValue) { maxValue = data.maxValue; }
        if (data.refreshTime != null) { refreshTime = data.refreshTime; }
        if (data.refreshArea != int.MaxValue) { refreshArea = data.refreshArea; }
        if (data.needSave != int.MaxValue) { needSave = data.needSave; }
        if (data.disposable != int.MaxValue) { disposable = data.disposable; }
    }

    public static int Count { get { return DataCount; } }

    /// <summary>
    /// 名称
    /// </summary>
    public string Name{
        get { if (name == null) { return DefaultName; } return name; }
        set { name = value; }
    }

    /// <summary>
    /// 怪物ID
    /// </summary>
    public int[] MonsterId{
        get { if (monsterId == null) { return DefaultMonsterId; } return monsterId; }
        set { monsterId = value; }
    }

    /// <summary>
    /// 怪物值
    /// </summary>
    public int[] MonsterValue{
        get { if (monsterValue == null) { return DefaultMonsterValue; } return monsterValue; }
        set { monsterValue = value; }
    }

    /// <summary>
    /// 鉴定同种ID
    /// </summary>
    public int[] SameCreatureId{
        get { if (sameCreatureId == null) { return DefaultSameCreatureId; } return sameCreatureId; }
        set { sameCreatureId = value; }
    }

    /// <summary>
    /// 可同时出现最大数量
    /// </summary>
    public int MaxValue{
        get { if (maxValue == int.MaxValue) { return DefaultMaxValue; } return maxValue; }
        set { maxValue = value; }
    }

    /// <summary>
    /// 刷新时间（秒）
    /// </summary>
    public int[] RefreshTime{
        get { if (refreshTime == null) { return DefaultRefreshTime; } return refreshTime; }
        set { refreshTime = value; }
    }

    /// <summary>
    /// 刷新范围
    /// </summary>
    public int RefreshArea{
        get { if (refreshArea == int.MaxValue) { return DefaultRefreshArea; } return refreshArea; }
        set { refreshArea = value; }
    }

    /// <summary>
    /// 保存状态
    /// </summary>
    public int NeedSave{
        get { if (needSave == int.MaxValue) { return DefaultNeedSave; } return needSave; }
        set { needSave = value; }
    }

    /// <summary>
    /// 是否一次性蛋
    /// </summary>
    public int Disposable{
        get { if (disposable == int.MaxValue) { return DefaultDisposable; } return disposable; }
        set { disposable = value; }
    }

    public new string ToString(){
        return "{ name = " + name + " monsterId = " + listDesc(monsterId) + " monsterValue = " + listDesc(monsterValue) + " sameCreatureId = " + listDesc(sameCreatureId) + " maxValue = " + maxValue + " refreshTime = " + listDesc(refreshTime) + " refreshArea = " + refreshArea + " needSave = " + needSave + " disposable = " + disposable + " }";
    }
}

}
