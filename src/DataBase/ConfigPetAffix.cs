using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using Keplerth;

namespace DataBase{
/// <summary>
/// 宠物词缀表
/// </summary>
public class ConfigPetAffix : DBBase
 {
    public static Dictionary<int, ConfigPetAffix> Table = new Dictionary<int,ConfigPetAffix>();
    public new int BaseDataID = int.MaxValue;
    public static short DataCount = 0;
    public static string DefaultName = "PetAffix-100";
    public static float DefaultAttack = (float) 0;
    public static float DefaultDefence = (float) 0;
    public static float DefaultSpeed = (float) 0;
    protected string name;
    protected float attack = int.MaxValue;
    protected float defence = int.MaxValue;
    protected float speed = int.MaxValue;

    public static ConfigPetAffix get(int key){
        if (!Table.ContainsKey(key)) { // 不管做什么都要判空
            print("ConfigPetAffix not contains key:" + key);
            return Table.Values.First();
        }
        return Table[key];
    }

    public static string getName(int key)
    {
        ConfigPetAffix conf = get(key);
        if( conf != null )
        {
            return conf.Name;
        }
        return DefaultName;
    }

    public static float getAttack(int key)
    {
        ConfigPetAffix conf = get(key);
        if( conf != null )
        {
            return conf.Attack;
        }
        return DefaultAttack;
    }

    public static float getDefence(int key)
    {
        ConfigPetAffix conf = get(key);
        if( conf != null )
        {
            return conf.Defence;
        }
        return DefaultDefence;
    }

    public static float getSpeed(int key)
    {
        ConfigPetAffix conf = get(key);
        if( conf != null )
        {
            return conf.Speed;
        }
        return DefaultSpeed;
    }

    public static void initData(){
        Table.Clear();
#if UNITY_WEBGL && !UNITY_EDITOR
        TextAsset text = Resources.Load("Config/ConfigPetAffix", typeof(TextAsset)) as TextAsset;
        Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigPetAffix>>(text.text);
#else
        WWW www = new WWW (Keplerth.Config.filepath + "Config/ConfigPetAffix.json");
        while (!www.isDone);
        Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigPetAffix>>(www.text);
        www.Dispose();
#endif
        Keplerth.Workshop.LoadModsConfig(Table, "ConfigPetAffix");
    }

    public ConfigPetAffix(){
    }

    public ConfigPetAffix(ConfigPetAffix data) {
        this.OverrideData(data);
    }

    public void OverrideData(ConfigPetAffix data) {
        if (data.name != null) { name = data.name; }
        if (data.attack != int.MaxValue) { attack = data.attack; }
        if (data.defence != int.MaxValue) { defence = data.defence; }
        if (data.speed != int.MaxValue) { speed = data.speed; }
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
    /// 攻击词缀
    /// </summary>
    public float Attack{
        get { if (attack == int.MaxValue) { return DefaultAttack; } return attack; }
        set { attack = value; }
    }

    /// <summary>
    /// 防御词缀
    /// </summary>
    public float Defence{
        get { if (defence == int.MaxValue) { return DefaultDefence; } return defence; }
        set { defence = value; }
    }

    /// <summary>
    /// 速度词缀
    /// </summary>
    public float Speed{
        get { if (speed == int.MaxValue) { return DefaultSpeed; } return speed; }
        set { speed = value; }
    }

    public new string ToString(){
        return "{ name = " + name + " attack = " + attack + " defence = " + defence + " speed = " + speed + " }";
    }
}

}
