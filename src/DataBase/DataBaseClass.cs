/*
 * Holds six config tables, one per class, each a static dictionary from an integer key to a row
 * object. initData fills a table from a JSON file under Config.filepath and then passes it to
 * Workshop.LoadModsConfig along with the class name. Reads go through get, which falls back to a
 * row instead of returning null for a missing key, or through the static getX helpers, which call
 * get and read one property. Each row marks an unset field with a sentinel: null for strings and
 * arrays, and int.MaxValue for ints. The row's properties swap that sentinel for the class's
 * static Default value, and OverrideData copies only non-sentinel fields, so a partial row can be
 * laid over a full one. initData must run before any get, because get on an empty table throws.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Keplerth;
namespace DataBase {
    /// <summary>
    /// Row of characteristic config; the pattern here (table, get, getX, initData, OverrideData,
    /// sentinel properties) repeats in every class below with different fields.
    /// </summary>
    public class ConfigCharacterisic:DBBase{
        ///<summary> 名称 </summary>
        protected string name;
        ///<summary> 图标信息 </summary>
        protected int creatureId=int.MaxValue;
        ///<summary> BUFF_ID </summary>
        protected int buffId=int.MaxValue;
        ///<summary> 描述 </summary>
        protected string description;
        ///<summary> 游戏中描述 </summary>
        protected string descriptionInGame;
        /// <summary>
        /// Shared by every caller; initData replaces this reference instead of refilling the
        /// dictionary, so code that kept the old reference sees a cleared, empty dictionary.
        /// </summary>
        public static Dictionary<int, ConfigCharacterisic> Table= new Dictionary<int, ConfigCharacterisic>();
        public static short DataCount=0;
        /// <summary>
        /// Missing-key example: with keys 5 and 7 loaded, get(9) logs the key and returns whichever
        /// row Table.Values enumerates first, not null. With an empty Table, First throws
        /// InvalidOperationException, so a null result only comes from a key whose stored value is
        /// itself null.
        /// </summary>
        public static ConfigCharacterisic get(int key) {
            if(!Table.ContainsKey(key)) {
                // Logs through Unity's print on every miss, so repeated lookups of the same bad
                // key log each time.
                MonoBehaviour.print("ConfigCharacterisic not contains key:"+ key);
                return Table.Values.First();
            }
            return Table[key];
        }
        public static string DefaultName="Characterisic-100";
        public static string getName(int key) {
            // Because get returns a row even for an unknown key, DefaultName is only reached here
            // when the stored row is null; an unknown key yields the first row's Name.
            var item=get(key);
            return item!=null ? item.Name : DefaultName;
        }
        public static int DefaultCreatureId=1;
        public static int getCreatureId(int key) {
            var item=get(key);
            return item!=null ? item.CreatureId : DefaultCreatureId;
        }
        public static int DefaultBuffId=10001;
        public static int getBuffId(int key) {
            var item=get(key);
            return item!=null ? item.BuffId : DefaultBuffId;
        }
        public static string DefaultDescription="CharacterisicDes-100";
        public static string getDescription(int key) {
            var item=get(key);
            return item!=null ? item.Description : DefaultDescription;
        }
        public static string DefaultDescriptionInGame="CharacterisicDesInGame-100";
        public static string getDescriptionInGame(int key) {
            var item=get(key);
            return item!=null ? item.DescriptionInGame : DefaultDescriptionInGame;
        }
        /// <summary>
        /// Clear empties the old dictionary object before the reference is replaced. The loop spins
        /// on the calling thread until WWW finishes, so this call blocks until the file is read.
        /// LoadModsConfig is handed the freshly deserialized table, so it must come after the
        /// assignment. Malformed JSON throws from DeserializeObject and leaves Table as the
        /// already-cleared dictionary.
        /// </summary>
        public static void initData() {
            Table.Clear();
            var www=new WWW(Config.filepath+"Config/ConfigCharacterisic.json");
            while(!www.isDone);
            Table=Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, ConfigCharacterisic>>(www.text);
            www.Dispose();
            Workshop.LoadModsConfig(Table, "ConfigCharacterisic");
        }
        public ConfigCharacterisic(){
        }
        /// <summary>
        /// Starts at int.MaxValue, the same unset sentinel the int fields use.
        /// </summary>
        public int BaseDataID=int.MaxValue;
        /// <summary>
        /// Starts with every field at its sentinel and then takes the set fields of data, so the
        /// copy reads the same as data through its properties. Arrays and strings are copied by
        /// reference.
        /// </summary>
        public ConfigCharacterisic(ConfigCharacterisic data):this() {
            OverrideData(data);
        }
        /// <summary>
        /// Reads data's raw fields, not its properties, so data's defaults never count as set and
        /// never overwrite this row. Example: if data has only buffId=20, BuffId becomes 20 and
        /// Name and the others stay as they were. An empty string counts as set because only null
        /// is tested.
        /// </summary>
        public void OverrideData(ConfigCharacterisic data){
            if(data.name!=null) { Name=data.name; }
            if(data.creatureId!=int.MaxValue) { CreatureId=data.creatureId; }
            if(data.buffId!=int.MaxValue) { BuffId=data.buffId; }
            if(data.description!=null) { Description=data.description; }
            if(data.descriptionInGame!=null) { DescriptionInGame=data.descriptionInGame; }
        }
        /// <summary>
        /// Returns DataCount, which initData does not set; it is not derived from Table.
        /// </summary>
        public static int Count { get { return DataCount; } }
        /// <summary>
        /// Example: with name still null, Name reads "Characterisic-100". An int set to exactly
        /// int.MaxValue cannot be told apart from unset, so assigning int.MaxValue to CreatureId
        /// reads back as DefaultCreatureId, 1.
        /// </summary>
        public string Name { get{ return name==null ? DefaultName : name; } set{ name=value; } }
        public int CreatureId { get{ return creatureId==int.MaxValue ? DefaultCreatureId : creatureId; } set{ creatureId=value; } }
        public int BuffId { get{ return buffId==int.MaxValue ? DefaultBuffId : buffId; } set{ buffId=value; } }
        public string Description { get{ return description==null ? DefaultDescription : description; } set{ description=value; } }
        public string DescriptionInGame { get{ return descriptionInGame==null ? DefaultDescriptionInGame : descriptionInGame; } set{ descriptionInGame=value; } }
        /// <summary>
        /// Prints raw fields rather than properties, so an unset int shows 2147483647 and a null
        /// string shows as nothing, which tells a set value apart from a default.
        /// </summary>
        public string ToString() { return "{ name = "+name+" creatureId = "+creatureId+" buffId = "+buffId+" description = "+description+" descriptionInGame = "+descriptionInGame+" }"; }
    };
    /// <summary>
    /// Row holding one int array; its summary describes the entries as item ID, count and
    /// probability.
    /// </summary>
    public class ConfigChestItemList:DBBase{
        ///<summary> 物品ID,数量,概率 </summary>
        protected int[] itemList=null;
        public static Dictionary<int, ConfigChestItemList> Table= new Dictionary<int, ConfigChestItemList>();
        public static short DataCount=0;
        public static ConfigChestItemList get(int key) {
            if(!Table.ContainsKey(key)) {
                MonoBehaviour.print("ConfigChestItemList not contains key:"+ key);
                return Table.Values.First();
            }
            return Table[key];
        }
        /// <summary>
        /// Used whenever itemList is unset. The property hands out this one shared array, so
        /// writing into a returned array changes the default seen by every row without its own
        /// list.
        /// </summary>
        public static int[] DefaultItemList=new int[] { 1, 2, 100, 1, 2, 300, 1, 1, 200, 1, 1, 200, 3, 2, 600, 3, 2, 300, 3, 1, 800, 3, 1, 100, 9002, 10, 200, 9002, 8, 300, 9002, 6, 1000, 9002, 3, 1000, 9002, 3, 200, 3501, 3, 200, 3501, 3, 200, 3501, 3, 100, 3501, 2, 400, 601, 1, 200, 601, 2, 200, 626, 2, 200, 627, 2, 100, 631, 2, 200, 632, 2, 100, 9007, 3, 300, 9007, 2, 200, 9007, 1, 100, 9027, 3, 200, 9027, 5, 200, 9027, 8, 100, 9027, 14, 100 };
        public static int[] getItemList(int key) {
            var item=get(key);
            return item!=null ? item.ItemList : DefaultItemList;
        }
        public static void initData() {
            Table.Clear();
            var www=new WWW(Config.filepath+"Config/ConfigChestItemList.json");
            while(!www.isDone);
            Table=Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, ConfigChestItemList>>(www.text);
            www.Dispose();
            Workshop.LoadModsConfig(Table, "ConfigChestItemList");
        }
        public ConfigChestItemList(){
        }
        public int BaseDataID=int.MaxValue;
        public ConfigChestItemList(ConfigChestItemList data):this() {
            OverrideData(data);
        }
        public void OverrideData(ConfigChestItemList data){
            // Replaces the whole array by reference instead of merging entries, so an override
            // list fully supersedes the base list, and an empty but non-null array also counts as
            // set.
            if(data.itemList!=null) { ItemList=data.itemList; }
        }
        public static int Count { get { return DataCount; } }
        public int[] ItemList { get{ return itemList==null ? DefaultItemList : itemList; } set{ itemList=value; } }
        /// <summary>
        /// Passes the raw itemList to listDesc, so an unset list goes in as null rather than as
        /// DefaultItemList.
        /// </summary>
        public string ToString() { return "{ itemList = "+listDesc(itemList)+" }"; }
    };
    /// <summary>
    /// Row with a name, an int array and two text fields. craftCellList has no initializer, but as
    /// a reference-type field it starts null, which is its unset sentinel.
    /// </summary>
    public class ConfigCraftBase:DBBase{
        ///<summary> craftName </summary>
        protected string name;
        ///<summary> craftCellList </summary>
        protected int[] craftCellList;
        ///<summary>制作表提示</summary>
        protected string tips;
        ///<summary>制作表介绍</summary>
        protected string introduce;
        public static Dictionary<int, ConfigCraftBase> Table= new Dictionary<int, ConfigCraftBase>();
        public static short DataCount=0;
        public static ConfigCraftBase get(int key) {
            if(!Table.ContainsKey(key)) {
                MonoBehaviour.print("ConfigCraftBase not contains key:"+ key);
                return Table.Values.First();
            }
            return Table[key];
        }
        public static string DefaultName="CraftBaseName-100";
        public static string getName(int key) {
            var item=get(key);
            return item!=null ? item.Name : DefaultName;
        }
        /// <summary>
        /// A shared array handed out by CraftCellList whenever craftCellList is null; changes made
        /// through a returned reference reach every row that falls back to it.
        /// </summary>
        public static int[] DefaultCraftCellList=new int[] { 3501, 35010 };
        public static int[] getCraftCellList(int key) {
            var item=get(key);
            return item!=null ? item.CraftCellList : DefaultCraftCellList;
        }
        public static string DefaultTips="CraftBaseTips-100";
        public static string getTips(int key) {
            var item=get(key);
            return item!=null ? item.Tips : DefaultTips;
        }
        public static string DefaultIntroduce="CraftBaseIntroduce-100";
        public static string getIntroduce(int key) {
            var item=get(key);
            return item!=null ? item.Introduce : DefaultIntroduce;
        }
        /// <summary>
        /// Follows the same blocking load, replace and LoadModsConfig order as
        /// ConfigCharacterisic.initData, using ConfigCraftBase.json and the name ConfigCraftBase.
        /// </summary>
        public static void initData() {
            Table.Clear();
            var www=new WWW(Config.filepath+"Config/ConfigCraftBase.json");
            while(!www.isDone);
            Table=Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, ConfigCraftBase>>(www.text);
            www.Dispose();
            Workshop.LoadModsConfig(Table, "ConfigCraftBase");
        }
        public ConfigCraftBase(){
        }
        public int BaseDataID=int.MaxValue;
        public ConfigCraftBase(ConfigCraftBase data):this() {
            OverrideData(data);
        }
        /// <summary>
        /// Each of the four fields is checked on its own, so an override that sets only tips keeps
        /// this row's name, list and introduce.
        /// </summary>
        public void OverrideData(ConfigCraftBase data){
            if(data.name!=null) { Name=data.name; }
            if(data.craftCellList!=null) { CraftCellList=data.craftCellList; }
            if(data.tips!=null) { Tips=data.tips; }
            if(data.introduce!=null) { Introduce=data.introduce; }
        }
        public static int Count { get { return DataCount; } }
        public string Name { get{ return name==null ? DefaultName : name; } set{ name=value; } }
        public int[] CraftCellList { get{ return craftCellList==null ? DefaultCraftCellList : craftCellList; } set{ craftCellList=value; } }
        public string Tips { get{ return tips==null ? DefaultTips : tips; } set{ tips=value; } }
        public string Introduce { get{ return introduce==null ? DefaultIntroduce : introduce; } set{ introduce=value; } }
        public string ToString() { return "{ name = "+name+" craftCellList = "+listDesc(craftCellList)+" tips = "+tips+" introduce = "+introduce+" }"; }
    };
    /// <summary>
    /// Row with two int arrays and two ints. OverrideData checks every field separately, so an
    /// override may replace materialMain and leave mainNum as it was.
    /// </summary>
    public class ConfigCraftCell:DBBase{
        ///<summary> main material </summary>
        protected int[] materialMain=null;
        ///<summary> main material num </summary>
        protected int[] mainNum=null;
        ///<summary> craft item </summary>
        protected int craftItem=int.MaxValue;
        ///<summary> craft num </summary>
        protected int craftNum=int.MaxValue;
        public static Dictionary<int, ConfigCraftCell> Table= new Dictionary<int, ConfigCraftCell>();
        public static short DataCount=0;
        public static ConfigCraftCell get(int key) {
            if(!Table.ContainsKey(key)) {
                MonoBehaviour.print("ConfigCraftCell not contains key:"+ key);
                return Table.Values.First();
            }
            return Table[key];
        }
        /// <summary>
        /// Single-entry shared default array, returned by MaterialMain while materialMain is null.
        /// </summary>
        public static int[] DefaultMaterialMain=new int[] { 9001 };
        public static int[] getMaterialMain(int key) {
            var item=get(key);
            return item!=null ? item.MaterialMain : DefaultMaterialMain;
        }
        public static int[] DefaultMainNum=new int[] { 1 };
        public static int[] getMainNum(int key) {
            var item=get(key);
            return item!=null ? item.MainNum : DefaultMainNum;
        }
        public static int DefaultCraftItem=9001;
        public static int getCraftItem(int key) {
            var item=get(key);
            return item!=null ? item.CraftItem : DefaultCraftItem;
        }
        public static int DefaultCraftNum=1;
        public static int getCraftNum(int key) {
            var item=get(key);
            return item!=null ? item.CraftNum : DefaultCraftNum;
        }
        /// <summary>
        /// Same blocking load order as the other initData methods, against ConfigCraftCell.json.
        /// </summary>
        public static void initData() {
            Table.Clear();
            var www=new WWW(Config.filepath+"Config/ConfigCraftCell.json");
            while(!www.isDone);
            Table=Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, ConfigCraftCell>>(www.text);
            www.Dispose();
            Workshop.LoadModsConfig(Table, "ConfigCraftCell");
        }
        public ConfigCraftCell(){
        }
        public int BaseDataID=int.MaxValue;
        public ConfigCraftCell(ConfigCraftCell data):this() {
            OverrideData(data);
        }
        /// <summary>
        /// Only int.MaxValue marks an int as unset, so an override with craftNum 0 replaces this
        /// row's count with 0.
        /// </summary>
        public void OverrideData(ConfigCraftCell data){
            if(data.materialMain!=null) { MaterialMain=data.materialMain; }
            if(data.mainNum!=null) { MainNum=data.mainNum; }
            if(data.craftItem!=int.MaxValue) { CraftItem=data.craftItem; }
            if(data.craftNum!=int.MaxValue) { CraftNum=data.craftNum; }
        }
        public static int Count { get { return DataCount; } }
        public int[] MaterialMain { get{ return materialMain==null ? DefaultMaterialMain : materialMain; } set{ materialMain=value; } }
        public int[] MainNum { get{ return mainNum==null ? DefaultMainNum : mainNum; } set{ mainNum=value; } }
        public int CraftItem { get{ return craftItem==int.MaxValue ? DefaultCraftItem : craftItem; } set{ craftItem=value; } }
        /// <summary>
        /// Example: with craftNum unset, CraftNum reads DefaultCraftNum, 1, while ToString shows
        /// the raw 2147483647.
        /// </summary>
        public int CraftNum { get{ return craftNum==int.MaxValue ? DefaultCraftNum : craftNum; } set{ craftNum=value; } }
        /// <summary>
        /// Both arrays are passed raw to listDesc, so unset ones go in as null.
        /// </summary>
        public string ToString() { return "{ materialMain = "+listDesc(materialMain)+" mainNum = "+listDesc(mainNum)+" craftItem = "+craftItem+" craftNum = "+craftNum+" }"; }
    };
    /// <summary>
    /// Row with a name, an int array and an int, following the same sentinel rules.
    /// </summary>
    public class ConfigCraftFood:DBBase{
        ///<summary> name </summary>
        protected string name;
        ///<summary> main material </summary>
        protected int[] materialMain=null;
        ///<summary> craft item </summary>
        protected int craftItem=int.MaxValue;
        public static Dictionary<int, ConfigCraftFood> Table= new Dictionary<int, ConfigCraftFood>();
        public static short DataCount=0;
        public static ConfigCraftFood get(int key) {
            if(!Table.ContainsKey(key)) {
                MonoBehaviour.print("ConfigCraftFood not contains key:"+ key);
                return Table.Values.First();
            }
            return Table[key];
        }
        public static string DefaultName="CraftFood-100";
        public static string getName(int key) {
            var item=get(key);
            return item!=null ? item.Name : DefaultName;
        }
        /// <summary>
        /// Shared default array returned by MaterialMain while materialMain is null; mutating a
        /// returned reference alters it for all fallback rows.
        /// </summary>
        public static int[] DefaultMaterialMain=new int[] { 0, 4, 4 };
        public static int[] getMaterialMain(int key) {
            var item=get(key);
            return item!=null ? item.MaterialMain : DefaultMaterialMain;
        }
        public static int DefaultCraftItem=11011;
        public static int getCraftItem(int key) {
            var item=get(key);
            return item!=null ? item.CraftItem : DefaultCraftItem;
        }
        /// <summary>
        /// Same blocking load order as the other initData methods, against ConfigCraftFood.json.
        /// </summary>
        public static void initData() {
            Table.Clear();
            var www=new WWW(Config.filepath+"Config/ConfigCraftFood.json");
            while(!www.isDone);
            Table=Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, ConfigCraftFood>>(www.text);
            www.Dispose();
            Workshop.LoadModsConfig(Table, "ConfigCraftFood");
        }
        public ConfigCraftFood(){
        }
        public int BaseDataID=int.MaxValue;
        public ConfigCraftFood(ConfigCraftFood data):this() {
            OverrideData(data);
        }
        /// <summary>
        /// Copies name and materialMain if they are non-null and craftItem if it is not
        /// int.MaxValue; the array is taken by reference.
        /// </summary>
        public void OverrideData(ConfigCraftFood data){
            if(data.name!=null) { Name=data.name; }
            if(data.materialMain!=null) { MaterialMain=data.materialMain; }
            if(data.craftItem!=int.MaxValue) { CraftItem=data.craftItem; }
        }
        public static int Count { get { return DataCount; } }
        public string Name { get{ return name==null ? DefaultName : name; } set{ name=value; } }
        public int[] MaterialMain { get{ return materialMain==null ? DefaultMaterialMain : materialMain; } set{ materialMain=value; } }
        /// <summary>
        /// An unset craftItem reads as 11011 here, while ToString prints the raw sentinel.
        /// </summary>
        public int CraftItem { get{ return craftItem==int.MaxValue ? DefaultCraftItem : craftItem; } set{ craftItem=value; } }
        public string ToString() { return "{ name = "+name+" materialMain = "+listDesc(materialMain)+" craftItem = "+craftItem+" }"; }
    };
    /// <summary>
    /// Row with a name and an int array. craftBaseList starts null without an explicit initializer,
    /// like craftCellList above.
    /// </summary>
    public class ConfigCraftTable:DBBase{
        ///<summary> craft table name </summary>
        protected string name;
        ///<summary> craft base list </summary>
        protected int[] craftBaseList;
        public static Dictionary<int, ConfigCraftTable> Table= new Dictionary<int, ConfigCraftTable>();
        public static short DataCount=0;
        public static ConfigCraftTable get(int key) {
            if(!Table.ContainsKey(key)) {
                MonoBehaviour.print("ConfigCraftTable not contains key:"+ key);
                return Table.Values.First();
            }
            return Table[key];
        }
        public static string DefaultName="CraftTable-100";
        public static string getName(int key) {
            var item=get(key);
            return item!=null ? item.Name : DefaultName;
        }
        /// <summary>
        /// Single-entry shared default, returned whenever craftBaseList is null.
        /// </summary>
        public static int[] DefaultCraftBaseList=new int[] { 0 };
        public static int[] getCraftBaseList(int key) {
            var item=get(key);
            return item!=null ? item.CraftBaseList : DefaultCraftBaseList;
        }
        /// <summary>
        /// Same blocking load order as the other initData methods, against ConfigCraftTable.json
        /// and the name ConfigCraftTable.
        /// </summary>
        public static void initData() {
            Table.Clear();
            var www=new WWW(Config.filepath+"Config/ConfigCraftTable.json");
            while(!www.isDone);
            Table=Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, ConfigCraftTable>>(www.text);
            www.Dispose();
            Workshop.LoadModsConfig(Table, "ConfigCraftTable");
        }
        public ConfigCraftTable(){
        }
        public int BaseDataID=int.MaxValue;
        public ConfigCraftTable(ConfigCraftTable data):this() {
            OverrideData(data);
        }
        /// <summary>
        /// An empty but non-null craftBaseList counts as set and replaces this row's list.
        /// </summary>
        public void OverrideData(ConfigCraftTable data){
            if(data.name!=null) { Name=data.name; }
            if(data.craftBaseList!=null) { CraftBaseList=data.craftBaseList; }
        }
        public static int Count { get { return DataCount; } }
        public string Name { get{ return name==null ? DefaultName : name; } set{ name=value; } }
        /// <summary>
        /// Example: with craftBaseList still null, CraftBaseList returns the shared array { 0 },
        /// not null, so callers never see null from this property.
        /// </summary>
        public int[] CraftBaseList { get{ return craftBaseList==null ? DefaultCraftBaseList : craftBaseList; } set{ craftBaseList=value; } }
        /// <summary>
        /// Shows raw fields, so a null name prints as nothing and a null list goes to listDesc as
        /// null.
        /// </summary>
        public string ToString() { return "{ name = "+name+" craftBaseList = "+listDesc(craftBaseList)+" }"; }
    };
}
