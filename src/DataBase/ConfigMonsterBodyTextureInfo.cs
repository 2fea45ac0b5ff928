using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using Keplerth;

namespace DataBase{
/// <summary>
/// 怪物身体贴图信息
/// </summary>
public class ConfigMonsterBodyTextureInfo : DBBase
 {
    public static Dictionary<int, ConfigMonsterBodyTextureInfo> Table = new Dictionary<int,ConfigMonsterBodyTextureInfo>();
    public new int BaseDataID = int.MaxValue;
    public static short DataCount = 0;
    public static string DefaultBodyTexturePath = "Monster/1";
    protected string bodyTexturePath;

    public static ConfigMonsterBodyTextureInfo get(int key){
        if (!Table.ContainsKey(key)) { // 不管做什么都要判空
            print("ConfigMonsterBodyTextureInfo not contains key:" + key);
            return Table.Values.First();
        }
        return Table[key];
    }

    public static string getBodyTexturePath(int key)
    {
        ConfigMonsterBodyTextureInfo conf = get(key);
        if( conf != null )
        {
            return conf.BodyTexturePath;
        }
        return DefaultBodyTexturePath;
    }

    public static void initData(){
        Table.Clear();
#if UNITY_WEBGL && !UNITY_EDITOR
        TextAsset text = Resources.Load("Config/ConfigMonsterBodyTextureInfo", typeof(TextAsset)) as TextAsset;
        Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigMonsterBodyTextureInfo>>(text.text);
#else
        WWW www = new WWW (Keplerth.Config.filepath + "Config/ConfigMonsterBodyTextureInfo.json");
        while (!www.isDone);
        Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigMonsterBodyTextureInfo>>(www.text);
        www.Dispose();
#endif
        Keplerth.Workshop.LoadModsConfig(Table, "ConfigMonsterBodyTextureInfo");
    }

    public ConfigMonsterBodyTextureInfo(){
    }

    public ConfigMonsterBodyTextureInfo(ConfigMonsterBodyTextureInfo data) {
        this.OverrideData(data);
    }

    public void OverrideData(ConfigMonsterBodyTextureInfo data) {
        if (data.bodyTexturePath != null) { bodyTexturePath = data.bodyTexturePath; }
    }

    public static int Count { get { return DataCount; } }

    /// <summary>
    /// 身体贴图路径
    /// </summary>
    public string BodyTexturePath{
        get { if (bodyTexturePath == null) { return DefaultBodyTexturePath; } return bodyTexturePath; }
        set { bodyTexturePath = value; }
    }

    public new string ToString(){
        return "{ bodyTexturePath = " + bodyTexturePath + " }";
    }
}

}
