/*
 * Loads the workbench foundry recipe table from Config/ConfigWorkbenchFoundry.json into a static
 * dictionary keyed by id, and serves per-field lookups with fallbacks. The pattern is the same as
 * ConfigWeapon: initData fills Table, get resolves an id, and each property returns its field or
 * the DefaultX value when the field still holds int.MaxValue or null. OverrideData merges only the
 * set fields of another entry.
 */
using Keplerth;
namespace DataBase{
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
//炼金台配置表
public class ConfigWorkbenchFoundry : DBBase {
	protected string name;        //名称    锻造图标的名称
	protected int[] materialMain;        //锻造主材料id
	protected int[] mainNum;        //合成主材料所需数量
	protected int craftItem = int.MaxValue;        //合成物品id
	protected int craftNum = int.MaxValue;        //合成数量
	protected int unlockItem = int.MaxValue;        //解锁物品id
	protected int unlockItemNumber = int.MaxValue;        //使用数量（解锁所需）
	protected int partIndex = int.MaxValue;        //分类
	protected string tips;        //tips文本    文本
	protected string introduce;        //简介介绍文本    文本

	
	/// <summary>
	/// initData replaces this reference with a new dictionary, so the Clear it performs first
	/// empties only the previous instance.
	/// </summary>
	public static Dictionary<int, ConfigWorkbenchFoundry> Table = new Dictionary<int, ConfigWorkbenchFoundry>();
	public static short DataCount=0;
	/// <summary>
	/// Fallbacks returned by properties whose fields are unset. The arrays are single shared
	/// instances, so callers that modify a returned default change it for every entry.
	/// </summary>
	public static string DefaultName = "WorkbenchFoundryName-100";
	public static int[] DefaultMaterialMain = new int[]{3220};
	public static int[] DefaultMainNum = new int[]{20};
	public static int DefaultCraftItem = 3565;
	public static int DefaultCraftNum = 1;
	public static int DefaultUnlockItem = 9029;
	public static int DefaultUnlockItemNumber = 1;
	public static int DefaultPartIndex = 1;
	public static string DefaultTips = "WorkbenchFoundryTips-100";
	public static string DefaultIntroduce = "WorkbenchFoundryIntroduce-100";
	/// <summary>
	/// An unknown id prints a message and returns the first enumerated entry, not defaults. With an
	/// empty Table, First throws InvalidOperationException.
	/// </summary>
	public static ConfigWorkbenchFoundry get(int key) {
		if (!Table.ContainsKey(key)) {
			MonoBehaviour.print("ConfigWorkbenchFoundry not contains key:"+key);
		    return Table.Values.First<ConfigWorkbenchFoundry>();
		}
	    return Table[key];
	}
	/// <summary>
	/// The DefaultName branch runs only when the stored entry is null. A missing "name" in the data
	/// is handled by the Name property instead.
	/// </summary>
	public static string getName(int key) {
	    ConfigWorkbenchFoundry item=get(key);
	    if (item != null) {
	        return item.Name;
	    } else {
	        return DefaultName;
		}
	}
	
	public static int[] getMaterialMain(int key) {
	    ConfigWorkbenchFoundry item=get(key);
	    if (item != null) {
	        return item.MaterialMain;
	    } else {
	        return DefaultMaterialMain;
		}
	}
	
	public static int[] getMainNum(int key) {
	    ConfigWorkbenchFoundry item=get(key);
	    if (item != null) {
	        return item.MainNum;
	    } else {
	        return DefaultMainNum;
		}
	}
	
	public static int getCraftItem(int key) {
	    ConfigWorkbenchFoundry item=get(key);
	    if (item != null) {
	        return item.CraftItem;
	    } else {
	        return DefaultCraftItem;
		}
	}
	
	public static int getCraftNum(int key) {
	    ConfigWorkbenchFoundry item=get(key);
	    if (item != null) {
	        return item.CraftNum;
	    } else {
	        return DefaultCraftNum;
		}
	}
	
	public static int getUnlockItem(int key) {
	    ConfigWorkbenchFoundry item=get(key);
	    if (item != null) {
	        return item.UnlockItem;
	    } else {
	        return DefaultUnlockItem;
		}
	}
	
	public static int getUnlockItemNumber(int key) {
	    ConfigWorkbenchFoundry item=get(key);
	    if (item != null) {
	        return item.UnlockItemNumber;
	    } else {
	        return DefaultUnlockItemNumber;
		}
	}
	
	public static int getPartIndex(int key) {
	    ConfigWorkbenchFoundry item=get(key);
	    if (item != null) {
	        return item.PartIndex;
	    } else {
	        return DefaultPartIndex;
		}
	}
	
	public static string getTips(int key) {
	    ConfigWorkbenchFoundry item=get(key);
	    if (item != null) {
	        return item.Tips;
	    } else {
	        return DefaultTips;
		}
	}
	
	public static string getIntroduce(int key) {
	    ConfigWorkbenchFoundry item=get(key);
	    if (item != null) {
	        return item.Introduce;
	    } else {
	        return DefaultIntroduce;
		}
	}
	
	public static int Count {
		get{ return DataCount; }
	}
	
	/// <summary>
	/// Returns DefaultName while name is null. Assigning null through the setter restores that
	/// fallback.
	/// </summary>
	public string Name {
	    get { 
			if (name==null) {
				return DefaultName;
			}
			return name; 
		}
	    set { name = value; }
	}
	
	public int[] MaterialMain {
	    get { 
			if (materialMain==null) {
				return DefaultMaterialMain;
			}
			return materialMain; 
		}
	    set { materialMain = value; }
	}
	
	public int[] MainNum {
	    get { 
			if (mainNum==null) {
				return DefaultMainNum;
			}
			return mainNum; 
		}
	    set { mainNum = value; }
	}
	
	public int CraftItem {
	    get { 
			if (craftItem==int.MaxValue) {
				return DefaultCraftItem;
			}
			return craftItem; 
		}
	    set { craftItem = value; }
	}
	
	public int CraftNum {
	    get { 
			if (craftNum==int.MaxValue) {
				return DefaultCraftNum;
			}
			return craftNum; 
		}
	    set { craftNum = value; }
	}
	
	public int UnlockItem {
	    get { 
			if (unlockItem==int.MaxValue) {
				return DefaultUnlockItem;
			}
			return unlockItem; 
		}
	    set { unlockItem = value; }
	}
	
	public int UnlockItemNumber {
	    get { 
			if (unlockItemNumber==int.MaxValue) {
				return DefaultUnlockItemNumber;
			}
			return unlockItemNumber; 
		}
	    set { unlockItemNumber = value; }
	}
	
	public int PartIndex {
	    get { 
			if (partIndex==int.MaxValue) {
				return DefaultPartIndex;
			}
			return partIndex; 
		}
	    set { partIndex = value; }
	}
	
	public string Tips {
	    get { 
			if (tips==null) {
				return DefaultTips;
			}
			return tips; 
		}
	    set { tips = value; }
	}
	
	public string Introduce {
	    get { 
			if (introduce==null) {
				return DefaultIntroduce;
			}
			return introduce; 
		}
	    set { introduce = value; }
	}
	
	/// <summary>
	/// Starts at int.MaxValue and is not copied by OverrideData.
	/// </summary>
	public int BaseDataID=int.MaxValue;
	public ConfigWorkbenchFoundry() {}

	/// <summary>
	/// The copy's set fields equal those of data, and its array and string references are shared
	/// with data.
	/// </summary>
	public ConfigWorkbenchFoundry(ConfigWorkbenchFoundry data) {
		OverrideData(data);
	}

	/// <summary>
	/// Overwrites a field only when data's field is set. For example, data.craftNum int.MaxValue
	/// leaves craftNum unchanged, while data.craftNum 3 replaces it.
	/// </summary>
	public void OverrideData(ConfigWorkbenchFoundry data) {
		if (data.name != null) {
			name = data.name;
		}
		if (data.materialMain != null) {
			materialMain = data.materialMain;
		}
		if (data.mainNum != null) {
			mainNum = data.mainNum;
		}
		if (data.craftItem != int.MaxValue) {
			craftItem = data.craftItem;
		}
		if (data.craftNum != int.MaxValue) {
			craftNum = data.craftNum;
		}
		if (data.unlockItem != int.MaxValue) {
			unlockItem = data.unlockItem;
		}
		if (data.unlockItemNumber != int.MaxValue) {
			unlockItemNumber = data.unlockItemNumber;
		}
		if (data.partIndex != int.MaxValue) {
			partIndex = data.partIndex;
		}
		if (data.tips != null) {
			tips = data.tips;
		}
		if (data.introduce != null) {
			introduce = data.introduce;
		}
	}
	
	/// <summary>
	/// Shows raw fields with their unset markers, not the defaults. It hides object.ToString rather
	/// than overriding it.
	/// </summary>
	public string ToString() {
		return "{ name = " + name + " materialMain = " + listDesc(materialMain) + " mainNum = " + listDesc(mainNum) + " craftItem = " + craftItem + " craftNum = " + craftNum + " unlockItem = " + unlockItem + " unlockItemNumber = " + unlockItemNumber + " partIndex = " + partIndex + " tips = " + tips + " introduce = " + introduce + " }";
	}
	
	/// <summary>
	/// Blocks the calling thread until the file is read, then deserializes it into a new Table. It
	/// hands that table to Workshop.LoadModsConfig under "ConfigWorkbenchFoundry".
	/// </summary>
	public static void initData() {
		Table.Clear();
		UnityEngine.WWW www = new UnityEngine.WWW(Keplerth.Config.filepath+"Config/ConfigWorkbenchFoundry.json");
		while (!(www.isDone)) {} //do nothing
		Table = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, ConfigWorkbenchFoundry>>(www.text);
		www.Dispose();
		Keplerth.Workshop.LoadModsConfig(Table,"ConfigWorkbenchFoundry");
    }
}
}
