/*
 * Holds placement configuration records loaded from a JSON file into a static table keyed by
 * integer id, and serves each record's values with fall-backs. initData must run before any
 * lookup. It blocks until the file is read, deserializes it into Table, then hands the new table
 * to Keplerth.Workshop.LoadModsConfig. Each record keeps raw fields in which int.MaxValue (for
 * numbers) or null (for strings and arrays) means unset, and its public properties return the
 * matching static Default value for an unset field. The static get helpers resolve a record
 * through get, which falls back to the table's first record for an unknown id, and then read one
 * property. OverrideData merges only the set fields of another record onto an existing one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Keplerth;

namespace DataBase
{
    /// <summary>
    /// Each instance is one placement record, while the static members hold the whole table and the
    /// fallback values. Every caller shares those static members, so reloading through initData
    /// changes what every later lookup returns.
    /// </summary>
    public class ConfigPlacement : DBBase
    {
        /// <summary>
        /// Maps a record id to its record. initData clears this dictionary and then assigns a
        /// freshly deserialized one, so code that cached the old reference keeps an emptied
        /// dictionary rather than the new data.
        /// </summary>
        public static Dictionary<int, ConfigPlacement> Table = new Dictionary<int, ConfigPlacement>();
        /// <summary>
        /// Read by the static Count property instead of counting Table, so the two numbers are
        /// separate values. Being a short, it can hold at most 32767.
        /// </summary>
        public static short DataCount = 0;
        /// <summary>
        /// Keyed by the string unionGet builds, the two ids joined by an underscore, for example
        /// "12_3". It is declared without an initializer, so it is null until assigned.
        /// </summary>
        public static Dictionary<string, ConfigPlacement> s_unionTable;  //连结表.
        /// <summary>
        /// These Default values are returned by the instance properties when a field is unset, and
        /// by the static get helpers when a stored record is null. They are public and mutable
        /// static fields, so assigning one changes the result for every record that lacks that
        /// field.
        /// </summary>
        public static string DefaultName = "Placement-100";
        public static int DefaultType = 1;
        public static int DefaultSubType = 3;
        public static int DefaultAiActionType = 0;
        public static int DefaultIsReplace = 0;
        public static int DefaultIsAttack = 0;
        public static int DefaultIsBulletAttack = 0;
        public static int DefaultIsShadow = 0;
        public static int DefaultSwichState = 0;
        /// <summary>
        /// Example: a record whose JSON has no hp reads Hp as 99000, not 0.
        /// </summary>
        public static int DefaultHp = 99000;
        public static int DefaultFire = 0;
        /// <summary>
        /// Each one-element array default holds a single zero, so callers that read element 0 of an
        /// unset list get 0 instead of an IndexOutOfRangeException. These arrays are handed out by
        /// reference to every record that falls back to them, so writing into one changes what all
        /// of those records return.
        /// </summary>
        public static int[] DefaultDropItem = new int[1] { new int() };
        public static int[] DefaultDropChance = new int[1] { new int() };
        public static int[] DefaultDropNumber = new int[1] { new int() };
        public static int[] DefaultSDropItem = new int[1] { new int() };
        public static int[] DefaultSDropNumber = new int[1] { new int() };
        public static int DefaultDropMoney = 0;
        public static int[] DefaultGatherItem = new int[1] { new int() };
        public static int[] DefaultGatherChance = new int[1] { new int() };
        public static int[] DefaultGatherNumber = new int[1] { new int() };
        public static int[] DefaultGatherCreature = new int[1] { new int() };
        public static int[] DefaultGatherCreatureChance = new int[1] { new int() };
        public static int[] DefaultGatherCreatureNumber = new int[1] { new int() };
        public static int[] DefaultGrowTime = new int[1] { new int() };
        public static int[] DefaultGrowId = new int[1] { new int() };
        public static int DefaultCluePlacementId = 0;
        public static int[] DefaultClueStructureId = new int[1] { new int() };
        public static int[] DefaultClueDrop = new int[1] { new int() };
        /// <summary>
        /// A plain 0f. The float fields mark "unset" with int.MaxValue converted to float, not with
        /// NaN or zero, so 0 here is an ordinary value.
        /// </summary>
        public static float DefaultSpeedEffect = 0f;
        public static int DefaultDestroyLevel = 0;
        public static int DefaultDestroyInDungeons = 0;
        /// <summary>
        /// Of the string defaults, only Name, Texture, SoundHit, SoundDie, ParticleHit and
        /// ParticleHitTexture hold values other than the text "0".
        /// </summary>
        public static string DefaultTexture = "Plant/Tree/1/1";
        public static string DefaultHoldTexture = "0";
        public static string DefaultAnimation = "0";
        public static int DefaultTextureNumber = 1;
        /// <summary>
        /// Unlike the other array defaults this one has two elements, both 1, so an unset size
        /// reads as {1, 1} and index 1 is present.
        /// </summary>
        public static int[] DefaultTextureSize = new int[] { 1, 1 };
        public static string DefaultMiniMapColor = "0";
        public static string DefaultMiniMapIcon = "0";
        public static float[] DefaultOnHitBox = new float[1] { new float() };
        public static float[] DefaultWalkBox = new float[1] { new float() };
        public static float DefaultActSpeed = 0f;
        public static string DefaultLightColor = "0";
        public static int DefaultLightMaterial = 0;
        public static float DefaultLightRange = 0f;
        /// <summary>
        /// Two zeros, so both element 0 and element 1 exist when a record has no offset of its own.
        /// </summary>
        public static float[] DefaultLightOffset = new float[2] { new float(), new float() };
        public static float DefaultLightMonsterSpawnRate = 0f;
        public static int[] DefaultExMods = new int[1] { new int() };
        public static int DefaultSurveyType = 0;
        public static string DefaultSurveyMarkPath = "0";
        public static float DefaultShowSurveyDistance = 0f;
        public static string DefaultSoundHit = "Sounds/OnHitGrass";
        public static string DefaultSoundDie = "Sounds/OnDieGrass";
        public static string DefaultSoundTriggerOn = "0";
        public static string DefaultSoundTriggerOff = "0";
        public static string DefaultParticleHit = "OnHit";
        public static string DefaultParticleHitTexture = "Particle/grass-icon";

        /// <summary>
        /// Returns the record for key. For an unknown key it prints a message through
        /// MonoBehaviour.print and returns the first value the dictionary enumerates, never null or
        /// a fresh default record. With an empty Table, First throws InvalidOperationException. The
        /// new modifier hides a DBBase member of the same name, so callers must name
        /// ConfigPlacement to reach this one.
        /// </summary>
        public new static ConfigPlacement get(int key)
        {
            // A key that is present but mapped to a null record passes this test and is returned
            // as null. That is the only way a null reaches the static helpers below.
            if (!Table.ContainsKey(key))
            {
                MonoBehaviour.print("ConfigPlacement not contains key:" + key);
                // Dictionary enumeration order is not a documented guarantee, so which record
                // stands in for a missing key depends on the dictionary's internal order and is
                // not necessarily the lowest id. Example: with records 1 and 2 loaded, get(7)
                // prints the message and returns whichever of them Values yields first.
                return Table.Values.First();
            }
            return Table[key];
        }
        /// <summary>
        /// Builds the key by joining the two ids with an underscore, for example 12 and 3 give
        /// "12_3", and -1 and 3 give "-1_3". It indexes s_unionTable directly, so an absent pair
        /// throws KeyNotFoundException instead of falling back the way get does.
        /// </summary>
        public static ConfigPlacement unionGet(int cluePlacementId, int clueStructureId)
        {
            return s_unionTable[cluePlacementId + "_" + clueStructureId.ToString()];
        }
        /// <summary>
        /// Every static helper below has this shape: get(key) resolves the record and then the
        /// matching property is read. Because get substitutes the first record for an unknown key,
        /// the Default branch runs only when key maps to a null record. An unknown key yields the
        /// first record's name instead.
        /// </summary>
        public static string getName(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.Name;
            }
            else
            {
                return ConfigPlacement.DefaultName;
            }
        }
        /// <summary>
        /// A record with no type in its JSON returns DefaultType 1 through the Type property, so
        /// callers cannot tell an explicit 1 from an absent value.
        /// </summary>
        public static int getType(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.Type;
            }
            else
            {
                return ConfigPlacement.DefaultType;
            }
        }
        /// <summary>
        /// An unset subType falls back to DefaultSubType 3, not 0.
        /// </summary>
        public static int getSubType(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.SubType;
            }
            else
            {
                return ConfigPlacement.DefaultSubType;
            }
        }
        public static int getAiActionType(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.AiActionType;
            }
            else
            {
                return ConfigPlacement.DefaultAiActionType;
            }
        }
        public static int getIsReplace(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.IsReplace;
            }
            else
            {
                return ConfigPlacement.DefaultIsReplace;
            }
        }
        /// <summary>
        /// The Is values are ints, not bools. Whatever number the record holds is passed through
        /// unchanged, and 0 is returned when it is unset.
        /// </summary>
        public static int getIsAttack(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.IsAttack;
            }
            else
            {
                return ConfigPlacement.DefaultIsAttack;
            }
        }
        public static int getIsBulletAttack(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.IsBulletAttack;
            }
            else
            {
                return ConfigPlacement.DefaultIsBulletAttack;
            }
        }
        public static int getIsShadow(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.IsShadow;
            }
            else
            {
                return ConfigPlacement.DefaultIsShadow;
            }
        }
        public static int getSwichState(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.SwichState;
            }
            else
            {
                return ConfigPlacement.DefaultSwichState;
            }
        }
        /// <summary>
        /// Trace: getHp(5) with record 5 holding hp 300 returns 300. With record 5 lacking hp, the
        /// Hp property returns DefaultHp 99000. With no record 5, get prints a message and this
        /// returns the first record's Hp.
        /// </summary>
        public static int getHp(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.Hp;
            }
            else
            {
                return ConfigPlacement.DefaultHp;
            }
        }
        /// <summary>
        /// An unset fire reads 0 through DefaultFire.
        /// </summary>
        public static int getFire(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.Fire;
            }
            else
            {
                return ConfigPlacement.DefaultFire;
            }
        }
        /// <summary>
        /// Returns the record's array itself, not a copy. Changing its elements edits the loaded
        /// configuration, or the shared DefaultDropItem when the record has no list.
        /// </summary>
        public static int[] getDropItem(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.DropItem;
            }
            else
            {
                return ConfigPlacement.DefaultDropItem;
            }
        }
        /// <summary>
        /// DropItem, DropChance and DropNumber are separate arrays, each read on its own. Their
        /// lengths are not compared anywhere here, so callers that pair them by index must handle
        /// lists of different lengths.
        /// </summary>
        public static int[] getDropChance(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.DropChance;
            }
            else
            {
                return ConfigPlacement.DefaultDropChance;
            }
        }
        public static int[] getDropNumber(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.DropNumber;
            }
            else
            {
                return ConfigPlacement.DefaultDropNumber;
            }
        }
        /// <summary>
        /// Like the other list helpers, an unset list gives the shared one-element {0} default
        /// rather than an empty array.
        /// </summary>
        public static int[] getSDropItem(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.SDropItem;
            }
            else
            {
                return ConfigPlacement.DefaultSDropItem;
            }
        }
        public static int[] getSDropNumber(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.SDropNumber;
            }
            else
            {
                return ConfigPlacement.DefaultSDropNumber;
            }
        }
        /// <summary>
        /// Unset money reads 0. Other values, negative ones included, are returned as stored, since
        /// no range is enforced.
        /// </summary>
        public static int getDropMoney(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.DropMoney;
            }
            else
            {
                return ConfigPlacement.DefaultDropMoney;
            }
        }
        /// <summary>
        /// The gather group comes as three parallel arrays (item, chance, number), read one at a
        /// time just like the drop group.
        /// </summary>
        public static int[] getGatherItem(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.GatherItem;
            }
            else
            {
                return ConfigPlacement.DefaultGatherItem;
            }
        }
        public static int[] getGatherChance(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.GatherChance;
            }
            else
            {
                return ConfigPlacement.DefaultGatherChance;
            }
        }
        public static int[] getGatherNumber(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.GatherNumber;
            }
            else
            {
                return ConfigPlacement.DefaultGatherNumber;
            }
        }
        /// <summary>
        /// The creature lists form a second parallel group beside GatherItem, GatherChance and
        /// GatherNumber, each with its own shared {0} default.
        /// </summary>
        public static int[] getGatherCreature(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.GatherCreature;
            }
            else
            {
                return ConfigPlacement.DefaultGatherCreature;
            }
        }
        public static int[] getGatherCreatureChance(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.GatherCreatureChance;
            }
            else
            {
                return ConfigPlacement.DefaultGatherCreatureChance;
            }
        }
        public static int[] getGatherCreatureNumber(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.GatherCreatureNumber;
            }
            else
            {
                return ConfigPlacement.DefaultGatherCreatureNumber;
            }
        }
        /// <summary>
        /// GrowTime and GrowId fall back independently. A record that sets only one of them gets
        /// {0} for the other.
        /// </summary>
        public static int[] getGrowTime(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.GrowTime;
            }
            else
            {
                return ConfigPlacement.DefaultGrowTime;
            }
        }
        public static int[] getGrowId(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.GrowId;
            }
            else
            {
                return ConfigPlacement.DefaultGrowId;
            }
        }
        /// <summary>
        /// A single int, unlike ClueStructureId, which is an array. Unset reads 0 through
        /// DefaultCluePlacementId.
        /// </summary>
        public static int getCluePlacementId(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.CluePlacementId;
            }
            else
            {
                return ConfigPlacement.DefaultCluePlacementId;
            }
        }
        public static int[] getClueStructureId(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.ClueStructureId;
            }
            else
            {
                return ConfigPlacement.DefaultClueStructureId;
            }
        }
        public static int[] getClueDrop(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.ClueDrop;
            }
            else
            {
                return ConfigPlacement.DefaultClueDrop;
            }
        }
        /// <summary>
        /// The float field starts at int.MaxValue, which as a float is 2147483648. The property
        /// treats exactly that value as unset and returns 0.
        /// </summary>
        public static float getSpeedEffect(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.SpeedEffect;
            }
            else
            {
                return ConfigPlacement.DefaultSpeedEffect;
            }
        }
        /// <summary>
        /// An unset level reads 0 through DefaultDestroyLevel.
        /// </summary>
        public static int getDestroyLevel(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.DestroyLevel;
            }
            else
            {
                return ConfigPlacement.DefaultDestroyLevel;
            }
        }
        public static int getDestroyInDungeons(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.DestroyInDungeons;
            }
            else
            {
                return ConfigPlacement.DefaultDestroyInDungeons;
            }
        }
        /// <summary>
        /// An unset texture yields "Plant/Tree/1/1" rather than "0".
        /// </summary>
        public static string getTexture(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.Texture;
            }
            else
            {
                return ConfigPlacement.DefaultTexture;
            }
        }
        public static string getHoldTexture(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.HoldTexture;
            }
            else
            {
                return ConfigPlacement.DefaultHoldTexture;
            }
        }
        public static string getAnimation(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.Animation;
            }
            else
            {
                return ConfigPlacement.DefaultAnimation;
            }
        }
        /// <summary>
        /// Defaults to 1, not 0, when the record has no textureNumber.
        /// </summary>
        public static int getTextureNumber(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.TextureNumber;
            }
            else
            {
                return ConfigPlacement.DefaultTextureNumber;
            }
        }
        /// <summary>
        /// An unset size returns the shared {1, 1} array by reference.
        /// </summary>
        public static int[] getTextureSize(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.TextureSize;
            }
            else
            {
                return ConfigPlacement.DefaultTextureSize;
            }
        }
        /// <summary>
        /// The color is returned as the raw stored string, and no parsing happens here, so an unset
        /// value comes back as the text "0".
        /// </summary>
        public static string getMiniMapColor(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.MiniMapColor;
            }
            else
            {
                return ConfigPlacement.DefaultMiniMapColor;
            }
        }
        public static string getMiniMapIcon(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.MiniMapIcon;
            }
            else
            {
                return ConfigPlacement.DefaultMiniMapIcon;
            }
        }
        /// <summary>
        /// Float arrays follow the same rule as int arrays: an unset box returns the shared
        /// one-element {0f} default.
        /// </summary>
        public static float[] getOnHitBox(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.OnHitBox;
            }
            else
            {
                return ConfigPlacement.DefaultOnHitBox;
            }
        }
        public static float[] getWalkBox(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.WalkBox;
            }
            else
            {
                return ConfigPlacement.DefaultWalkBox;
            }
        }
        /// <summary>
        /// An unset actSpeed reads 0f.
        /// </summary>
        public static float getActSpeed(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.ActSpeed;
            }
            else
            {
                return ConfigPlacement.DefaultActSpeed;
            }
        }
        public static string getLightColor(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.LightColor;
            }
            else
            {
                return ConfigPlacement.DefaultLightColor;
            }
        }
        public static int getLightMaterial(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.LightMaterial;
            }
            else
            {
                return ConfigPlacement.DefaultLightMaterial;
            }
        }
        /// <summary>
        /// An unset lightRange reads 0f, like every float default in this class.
        /// </summary>
        public static float getLightRange(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.LightRange;
            }
            else
            {
                return ConfigPlacement.DefaultLightRange;
            }
        }
        /// <summary>
        /// Unset offsets give the shared two-element {0, 0} array.
        /// </summary>
        public static float[] getLightOffset(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.LightOffset;
            }
            else
            {
                return ConfigPlacement.DefaultLightOffset;
            }
        }
        public static float getLightMonsterSpawnRate(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.LightMonsterSpawnRate;
            }
            else
            {
                return ConfigPlacement.DefaultLightMonsterSpawnRate;
            }
        }
        /// <summary>
        /// An unset exMods list returns the shared one-element {0} default.
        /// </summary>
        public static int[] getExMods(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.ExMods;
            }
            else
            {
                return ConfigPlacement.DefaultExMods;
            }
        }
        public static int getSurveyType(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.SurveyType;
            }
            else
            {
                return ConfigPlacement.DefaultSurveyType;
            }
        }
        public static string getSurveyMarkPath(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.SurveyMarkPath;
            }
            else
            {
                return ConfigPlacement.DefaultSurveyMarkPath;
            }
        }
        public static float getShowSurveyDistance(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.ShowSurveyDistance;
            }
            else
            {
                return ConfigPlacement.DefaultShowSurveyDistance;
            }
        }
        /// <summary>
        /// An unset hit sound yields "Sounds/OnHitGrass" rather than "0".
        /// </summary>
        public static string getSoundHit(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.SoundHit;
            }
            else
            {
                return ConfigPlacement.DefaultSoundHit;
            }
        }
        public static string getSoundDie(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.SoundDie;
            }
            else
            {
                return ConfigPlacement.DefaultSoundDie;
            }
        }
        /// <summary>
        /// Both trigger sounds default to the text "0" when unset.
        /// </summary>
        public static string getSoundTriggerOn(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.SoundTriggerOn;
            }
            else
            {
                return ConfigPlacement.DefaultSoundTriggerOn;
            }
        }
        public static string getSoundTriggerOff(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.SoundTriggerOff;
            }
            else
            {
                return ConfigPlacement.DefaultSoundTriggerOff;
            }
        }
        public static string getParticleHit(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.ParticleHit;
            }
            else
            {
                return ConfigPlacement.DefaultParticleHit;
            }
        }
        /// <summary>
        /// Falls back to "Particle/grass-icon" when the record lacks the field.
        /// </summary>
        public static string getParticleHitTexture(int key)
        {
            ConfigPlacement data = ConfigPlacement.get(key);
            if (data != null)
            {
                return data.ParticleHitTexture;
            }
            else
            {
                return ConfigPlacement.DefaultParticleHitTexture;
            }
        }
        /// <summary>
        /// Loads the table synchronously and replaces it. Clear runs first and empties the old
        /// dictionary object before a new one is assigned. If the text is not a JSON object whose
        /// keys parse as ints, JsonConvert throws and Table stays the cleared old dictionary. The
        /// new modifier hides the DBBase member of the same name.
        /// </summary>
        public new static void initData()
        {
            Table.Clear();
            
                // The path is Keplerth.Config.filepath with "Config/ConfigPlacement.json" appended
                // directly, so filepath must already end with a separator.
                WWW www = new WWW(Keplerth.Config.filepath + "Config/ConfigPlacement.json");
                // Polls isDone in a tight loop instead of yielding, so the calling thread stalls
                // until the request completes.
                while (!www.isDone) { }
                // Under Newtonsoft's default rules, public settable members such as the properties
                // below and BaseDataID are filled, and the protected fields get their values only
                // through those property setters. A property missing from a record's JSON leaves
                // its field at the unset marker. A text of just null would make Table null.
                Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigPlacement>>(www.text);
                www.Dispose();
                // Runs last, so it receives the already parsed dictionary together with the config
                // name "ConfigPlacement".
                Keplerth.Workshop.LoadModsConfig(Table, "ConfigPlacement");
        }
        /// <summary>
        /// A public field that starts at int.MaxValue. OverrideData and ToString both leave it out,
        /// so a merge keeps this record's own BaseDataID.
        /// </summary>
        public int BaseDataID = int.MaxValue;
        /// <summary>
        /// The protected int fields use int.MaxValue as their unset marker, and the properties
        /// return the Default value whenever a field still equals it. A real value of 2147483647
        /// therefore cannot be stored, because it reads back as the default.
        /// </summary>
        protected int type = int.MaxValue;
        protected int subType = int.MaxValue;
        protected int aiActionType = int.MaxValue;
        protected int isReplace = int.MaxValue;
        protected int isAttack = int.MaxValue;
        protected int isBulletAttack = int.MaxValue;
        protected int isShadow = int.MaxValue;
        protected int swichState = int.MaxValue;
        protected int hp = int.MaxValue;
        protected int fire = int.MaxValue;
        protected int dropMoney = int.MaxValue;
        protected int cluePlacementId = int.MaxValue;
        /// <summary>
        /// The float fields are initialized from int.MaxValue, which converts to 2147483648f.
        /// Comparisons against int.MaxValue in OverrideData and in the properties convert it the
        /// same way, so they match. Any JSON number that parses to 2147483648f is therefore taken
        /// as unset.
        /// </summary>
        protected float speedEffect = int.MaxValue;
        protected int destroyLevel = int.MaxValue;
        protected int destroyInDungeons = int.MaxValue;
        protected int textureNumber = int.MaxValue;
        protected float actSpeed = int.MaxValue;
        protected int lightMaterial = int.MaxValue;
        protected float lightRange = int.MaxValue;
        protected float lightMonsterSpawnRate = int.MaxValue;
        protected int surveyType = int.MaxValue;
        protected float showSurveyDistance = int.MaxValue;
        /// <summary>
        /// The reference fields use null as their unset marker. Setting a property to null restores
        /// the default on the next read instead of storing an empty value.
        /// </summary>
        protected string name;
        protected int[] dropItem;
        protected int[] dropChance;
        protected int[] dropNumber;
        protected int[] sDropItem;
        protected int[] sDropNumber;
        protected int[] gatherItem;
        protected int[] gatherChance;
        protected int[] gatherNumber;
        protected int[] gatherCreature;
        protected int[] gatherCreatureChance;
        protected int[] gatherCreatureNumber;
        protected int[] growTime;
        protected int[] growId;
        protected int[] clueStructureId;
        protected int[] clueDrop;
        protected string texture;
        protected string holdTexture;
        protected string animation;
        protected int[] textureSize;
        protected string miniMapColor;
        protected string miniMapIcon;
        protected float[] onHitBox;
        protected float[] walkBox;
        protected string lightColor;
        protected float[] lightOffset;
        protected int[] exMods;
        protected string surveyMarkPath;
        protected string soundHit;
        protected string soundDie;
        protected string soundTriggerOn;
        protected string soundTriggerOff;
        protected string particleHit;
        protected string particleHitTexture;
        /// <summary>
        /// Leaves every field at its unset marker, so every property reads its Default.
        /// Newtonsoft's default contract uses this public parameterless constructor to create each
        /// record before filling it.
        /// </summary>
        public ConfigPlacement()
        {

        }
        /// <summary>
        /// Starts from an all-unset record and merges data into it. The copy ends up with exactly
        /// data's set fields and shares data's arrays. A null data throws NullReferenceException
        /// inside OverrideData.
        /// </summary>
        public ConfigPlacement(ConfigPlacement data)
        {
            OverrideData(data);
        }
        /// <summary>
        /// Merges another record onto this one field by field. A set field in data (not
        /// int.MaxValue, not null) replaces this record's value, and an unset one leaves it
        /// unchanged. Example: with this.hp = 500, an unset data.hp keeps 500, while data.hp = 200
        /// makes it 200. BaseDataID is never touched.
        /// </summary>
        public void OverrideData(ConfigPlacement data)
        {
            // An empty string in data is non-null, so it still overwrites this record's name.
            if (data.name != null)
            {
                name = data.name;
            }
            if (data.type != int.MaxValue)
            {
                type = data.type;
            }
            if (data.subType != int.MaxValue)
            {
                subType = data.subType;
            }
            if (data.aiActionType != int.MaxValue)
            {
                aiActionType = data.aiActionType;
            }
            if (data.isReplace != int.MaxValue)
            {
                isReplace = data.isReplace;
            }
            if (data.isAttack != int.MaxValue)
            {
                isAttack = data.isAttack;
            }
            if (data.isBulletAttack != int.MaxValue)
            {
                isBulletAttack = data.isBulletAttack;
            }
            if (data.isShadow != int.MaxValue)
            {
                isShadow = data.isShadow;
            }
            if (data.swichState != int.MaxValue)
            {
                swichState = data.swichState;
            }
            if (data.hp != int.MaxValue)
            {
                hp = data.hp;
            }
            if (data.fire != int.MaxValue)
            {
                fire = data.fire;
            }
            // Arrays are taken whole and by reference, so both records then share the same
            // instance. An empty array in data counts as set and replaces this record's list.
            if (data.dropItem != null)
            {
                dropItem = data.dropItem;
            }
            if (data.dropChance != null)
            {
                dropChance = data.dropChance;
            }
            if (data.dropNumber != null)
            {
                dropNumber = data.dropNumber;
            }
            if (data.sDropItem != null)
            {
                sDropItem = data.sDropItem;
            }
            if (data.sDropNumber != null)
            {
                sDropNumber = data.sDropNumber;
            }
            // A dropMoney of 0 in data is a real value and overwrites this record's value. Only
            // int.MaxValue is skipped.
            if (data.dropMoney != int.MaxValue)
            {
                dropMoney = data.dropMoney;
            }
            if (data.gatherItem != null)
            {
                gatherItem = data.gatherItem;
            }
            if (data.gatherChance != null)
            {
                gatherChance = data.gatherChance;
            }
            if (data.gatherNumber != null)
            {
                gatherNumber = data.gatherNumber;
            }
            if (data.gatherCreature != null)
            {
                gatherCreature = data.gatherCreature;
            }
            if (data.gatherCreatureChance != null)
            {
                gatherCreatureChance = data.gatherCreatureChance;
            }
            if (data.gatherCreatureNumber != null)
            {
                gatherCreatureNumber = data.gatherCreatureNumber;
            }
            if (data.growTime != null)
            {
                growTime = data.growTime;
            }
            if (data.growId != null)
            {
                growId = data.growId;
            }
            if (data.cluePlacementId != int.MaxValue)
            {
                cluePlacementId = data.cluePlacementId;
            }
            if (data.clueStructureId != null)
            {
                clueStructureId = data.clueStructureId;
            }
            if (data.clueDrop != null)
            {
                clueDrop = data.clueDrop;
            }
            // This float test and the ones for actSpeed, lightRange, lightMonsterSpawnRate and
            // showSurveyDistance compare against int.MaxValue converted to float.
            if (data.speedEffect != int.MaxValue)
            {
                speedEffect = data.speedEffect;
            }
            if (data.destroyLevel != int.MaxValue)
            {
                destroyLevel = data.destroyLevel;
            }
            if (data.destroyInDungeons != int.MaxValue)
            {
                destroyInDungeons = data.destroyInDungeons;
            }
            if (data.texture != null)
            {
                texture = data.texture;
            }
            if (data.holdTexture != null)
            {
                holdTexture = data.holdTexture;
            }
            if (data.animation != null)
            {
                animation = data.animation;
            }
            if (data.textureNumber != int.MaxValue)
            {
                textureNumber = data.textureNumber;
            }
            if (data.textureSize != null)
            {
                textureSize = data.textureSize;
            }
            if (data.miniMapColor != null)
            {
                miniMapColor = data.miniMapColor;
            }
            if (data.miniMapIcon != null)
            {
                miniMapIcon = data.miniMapIcon;
            }
            if (data.onHitBox != null)
            {
                onHitBox = data.onHitBox;
            }
            if (data.walkBox != null)
            {
                walkBox = data.walkBox;
            }
            if (data.actSpeed != int.MaxValue)
            {
                actSpeed = data.actSpeed;
            }
            if (data.lightColor != null)
            {
                lightColor = data.lightColor;
            }
            if (data.lightMaterial != int.MaxValue)
            {
                lightMaterial = data.lightMaterial;
            }
            if (data.lightRange != int.MaxValue)
            {
                lightRange = data.lightRange;
            }
            if (data.lightOffset != null)
            {
                lightOffset = data.lightOffset;
            }
            if (data.lightMonsterSpawnRate != int.MaxValue)
            {
                lightMonsterSpawnRate = data.lightMonsterSpawnRate;
            }
            if (data.exMods != null)
            {
                exMods = data.exMods;
            }
            if (data.surveyType != int.MaxValue)
            {
                surveyType = data.surveyType;
            }
            if (data.surveyMarkPath != null)
            {
                surveyMarkPath = data.surveyMarkPath;
            }
            if (data.showSurveyDistance != int.MaxValue)
            {
                showSurveyDistance = data.showSurveyDistance;
            }
            if (data.soundHit != null)
            {
                soundHit = data.soundHit;
            }
            if (data.soundDie != null)
            {
                soundDie = data.soundDie;
            }
            if (data.soundTriggerOn != null)
            {
                soundTriggerOn = data.soundTriggerOn;
            }
            if (data.soundTriggerOff != null)
            {
                soundTriggerOff = data.soundTriggerOff;
            }
            if (data.particleHit != null)
            {
                particleHit = data.particleHit;
            }
            if (data.particleHitTexture != null)
            {
                particleHitTexture = data.particleHitTexture;
            }
        }
        // public variable
        public new static int Count
        {
            // Returns DataCount rather than counting Table, widening the short to int.
            get
            {
                return DataCount;
            }
        }
        /// <summary>
        /// Every property below works this way: the getter returns the field unless it holds its
        /// unset marker, and then returns the static Default. The setter stores the value as given,
        /// including the marker itself.
        /// </summary>
        public string Name
        {
            get
            {
                return name != null ? name : DefaultName;
            }
            set
            {
                name = value;
            }
        }
        /// <summary>
        /// Setting Type to int.MaxValue makes the getter return DefaultType 1 again.
        /// </summary>
        public int Type
        {
            get
            {
                return type != int.MaxValue ? type : DefaultType;
            }
            set
            {
                type = value;
            }
        }
        public int SubType
        {
            get
            {
                return subType != int.MaxValue ? subType : DefaultSubType;
            }
            set
            {
                subType = value;
            }
        }
        public int AiActionType
        {
            get
            {
                return aiActionType != int.MaxValue ? aiActionType : DefaultAiActionType;
            }
            set
            {
                aiActionType = value;
            }
        }
        public int IsReplace
        {
            get
            {
                return isReplace != int.MaxValue ? isReplace : DefaultIsReplace;
            }
            set
            {
                isReplace = value;
            }
        }
        public int IsAttack
        {
            get
            {
                return isAttack != int.MaxValue ? isAttack : DefaultIsAttack;
            }
            set
            {
                isAttack = value;
            }
        }
        public int IsBulletAttack
        {
            get
            {
                return isBulletAttack != int.MaxValue ? isBulletAttack : DefaultIsBulletAttack;
            }
            set
            {
                isBulletAttack = value;
            }
        }
        public int IsShadow
        {
            get
            {
                return isShadow != int.MaxValue ? isShadow : DefaultIsShadow;
            }
            set
            {
                isShadow = value;
            }
        }
        public int SwichState
        {
            get
            {
                return swichState != int.MaxValue ? swichState : DefaultSwichState;
            }
            set
            {
                swichState = value;
            }
        }
        /// <summary>
        /// Setting Hp to 0 stores and reads 0. Only int.MaxValue reverts the reading to 99000.
        /// </summary>
        public int Hp
        {
            get
            {
                return hp != int.MaxValue ? hp : DefaultHp;
            }
            set
            {
                hp = value;
            }
        }
        public int Fire
        {
            get
            {
                return fire != int.MaxValue ? fire : DefaultFire;
            }
            set
            {
                fire = value;
            }
        }
        /// <summary>
        /// Returns the stored array or the shared DefaultDropItem, so it yields null only if
        /// DefaultDropItem itself has been set to null.
        /// </summary>
        public int[] DropItem
        {
            get
            {
                return dropItem != null ? dropItem : DefaultDropItem;
            }
            set
            {
                dropItem = value;
            }
        }
        public int[] DropChance
        {
            get
            {
                return dropChance != null ? dropChance : DefaultDropChance;
            }
            set
            {
                dropChance = value;
            }
        }
        public int[] DropNumber
        {
            get
            {
                return dropNumber != null ? dropNumber : DefaultDropNumber;
            }
            set
            {
                dropNumber = value;
            }
        }
        public int[] SDropItem
        {
            get
            {
                return sDropItem != null ? sDropItem : DefaultSDropItem;
            }
            set
            {
                sDropItem = value;
            }
        }
        public int[] SDropNumber
        {
            get
            {
                return sDropNumber != null ? sDropNumber : DefaultSDropNumber;
            }
            set
            {
                sDropNumber = value;
            }
        }
        /// <summary>
        /// Unlike the drop lists, money is a single int, guarded by the int.MaxValue marker rather
        /// than null.
        /// </summary>
        public int DropMoney
        {
            get
            {
                return dropMoney != int.MaxValue ? dropMoney : DefaultDropMoney;
            }
            set
            {
                dropMoney = value;
            }
        }
        public int[] GatherItem
        {
            get
            {
                return gatherItem != null ? gatherItem : DefaultGatherItem;
            }
            set
            {
                gatherItem = value;
            }
        }
        public int[] GatherChance
        {
            get
            {
                return gatherChance != null ? gatherChance : DefaultGatherChance;
            }
            set
            {
                gatherChance = value;
            }
        }
        public int[] GatherNumber
        {
            get
            {
                return gatherNumber != null ? gatherNumber : DefaultGatherNumber;
            }
            set
            {
                gatherNumber = value;
            }
        }
        public int[] GatherCreature
        {
            get
            {
                return gatherCreature != null ? gatherCreature : DefaultGatherCreature;
            }
            set
            {
                gatherCreature = value;
            }
        }
        public int[] GatherCreatureChance
        {
            get
            {
                return gatherCreatureChance != null ? gatherCreatureChance : DefaultGatherCreatureChance;
            }
            set
            {
                gatherCreatureChance = value;
            }
        }
        public int[] GatherCreatureNumber
        {
            get
            {
                return gatherCreatureNumber != null ? gatherCreatureNumber : DefaultGatherCreatureNumber;
            }
            set
            {
                gatherCreatureNumber = value;
            }
        }
        public int[] GrowTime
        {
            get
            {
                return growTime != null ? growTime : DefaultGrowTime;
            }
            set
            {
                growTime = value;
            }
        }
        public int[] GrowId
        {
            get
            {
                return growId != null ? growId : DefaultGrowId;
            }
            set
            {
                growId = value;
            }
        }
        /// <summary>
        /// Reads 0 when unset. Assigning int.MaxValue here also reads back as 0.
        /// </summary>
        public int CluePlacementId
        {
            get
            {
                return cluePlacementId != int.MaxValue ? cluePlacementId : DefaultCluePlacementId;
            }
            set
            {
                cluePlacementId = value;
            }
        }
        public int[] ClueStructureId
        {
            get
            {
                return clueStructureId != null ? clueStructureId : DefaultClueStructureId;
            }
            set
            {
                clueStructureId = value;
            }
        }
        public int[] ClueDrop
        {
            get
            {
                return clueDrop != null ? clueDrop : DefaultClueDrop;
            }
            set
            {
                clueDrop = value;
            }
        }
        /// <summary>
        /// Assigning 2147483648f makes the getter return 0, because that value equals the converted
        /// unset marker.
        /// </summary>
        public float SpeedEffect
        {
            get
            {
                return speedEffect != int.MaxValue ? speedEffect : DefaultSpeedEffect;
            }
            set
            {
                speedEffect = value;
            }
        }
        public int DestroyLevel
        {
            get
            {
                return destroyLevel != int.MaxValue ? destroyLevel : DefaultDestroyLevel;
            }
            set
            {
                destroyLevel = value;
            }
        }
        public int DestroyInDungeons
        {
            get
            {
                return destroyInDungeons != int.MaxValue ? destroyInDungeons : DefaultDestroyInDungeons;
            }
            set
            {
                destroyInDungeons = value;
            }
        }
        /// <summary>
        /// Assigning null returns "Plant/Tree/1/1" on the next read.
        /// </summary>
        public string Texture
        {
            get
            {
                return texture != null ? texture : DefaultTexture;
            }
            set
            {
                texture = value;
            }
        }
        public string HoldTexture
        {
            get
            {
                return holdTexture != null ? holdTexture : DefaultHoldTexture;
            }
            set
            {
                holdTexture = value;
            }
        }
        public string Animation
        {
            get
            {
                return animation != null ? animation : DefaultAnimation;
            }
            set
            {
                animation = value;
            }
        }
        /// <summary>
        /// An unset value reads 1 through DefaultTextureNumber.
        /// </summary>
        public int TextureNumber
        {
            get
            {
                return textureNumber != int.MaxValue ? textureNumber : DefaultTextureNumber;
            }
            set
            {
                textureNumber = value;
            }
        }
        /// <summary>
        /// An unset size returns the two-element DefaultTextureSize, but a record's own array is
        /// returned at whatever length its JSON gave.
        /// </summary>
        public int[] TextureSize
        {
            get
            {
                return textureSize != null ? textureSize : DefaultTextureSize;
            }
            set
            {
                textureSize = value;
            }
        }
        /// <summary>
        /// Stored and returned as a string. An unset value comes back as "0", which is the same as
        /// a record that explicitly stored "0".
        /// </summary>
        public string MiniMapColor
        {
            get
            {
                return miniMapColor != null ? miniMapColor : DefaultMiniMapColor;
            }
            set
            {
                miniMapColor = value;
            }
        }
        public string MiniMapIcon
        {
            get
            {
                return miniMapIcon != null ? miniMapIcon : DefaultMiniMapIcon;
            }
            set
            {
                miniMapIcon = value;
            }
        }
        /// <summary>
        /// Returns the record's own array when present, with no length check. An unset box gives
        /// the shared one-element default.
        /// </summary>
        public float[] OnHitBox
        {
            get
            {
                return onHitBox != null ? onHitBox : DefaultOnHitBox;
            }
            set
            {
                onHitBox = value;
            }
        }
        public float[] WalkBox
        {
            get
            {
                return walkBox != null ? walkBox : DefaultWalkBox;
            }
            set
            {
                walkBox = value;
            }
        }
        public float ActSpeed
        {
            get
            {
                return actSpeed != int.MaxValue ? actSpeed : DefaultActSpeed;
            }
            set
            {
                actSpeed = value;
            }
        }
        public string LightColor
        {
            get
            {
                return lightColor != null ? lightColor : DefaultLightColor;
            }
            set
            {
                lightColor = value;
            }
        }
        public int LightMaterial
        {
            get
            {
                return lightMaterial != int.MaxValue ? lightMaterial : DefaultLightMaterial;
            }
            set
            {
                lightMaterial = value;
            }
        }
        public float LightRange
        {
            get
            {
                return lightRange != int.MaxValue ? lightRange : DefaultLightRange;
            }
            set
            {
                lightRange = value;
            }
        }
        public float[] LightOffset
        {
            get
            {
                return lightOffset != null ? lightOffset : DefaultLightOffset;
            }
            set
            {
                lightOffset = value;
            }
        }
        public float LightMonsterSpawnRate
        {
            get
            {
                return lightMonsterSpawnRate != int.MaxValue ? lightMonsterSpawnRate : DefaultLightMonsterSpawnRate;
            }
            set
            {
                lightMonsterSpawnRate = value;
            }
        }
        /// <summary>
        /// An unset list returns the shared {0} array, so a caller that loops over it sees one zero
        /// entry rather than none.
        /// </summary>
        public int[] ExMods
        {
            get
            {
                return exMods != null ? exMods : DefaultExMods;
            }
            set
            {
                exMods = value;
            }
        }
        public int SurveyType
        {
            get
            {
                return surveyType != int.MaxValue ? surveyType : DefaultSurveyType;
            }
            set
            {
                surveyType = value;
            }
        }
        public string SurveyMarkPath
        {
            get
            {
                return surveyMarkPath != null ? surveyMarkPath : DefaultSurveyMarkPath;
            }
            set
            {
                surveyMarkPath = value;
            }
        }
        /// <summary>
        /// Float property guarded by the converted int.MaxValue marker, and it falls back to 0f.
        /// </summary>
        public float ShowSurveyDistance
        {
            get
            {
                return showSurveyDistance != int.MaxValue ? showSurveyDistance : DefaultShowSurveyDistance;
            }
            set
            {
                showSurveyDistance = value;
            }
        }
        /// <summary>
        /// An unset value returns "Sounds/OnHitGrass".
        /// </summary>
        public string SoundHit
        {
            get
            {
                return soundHit != null ? soundHit : DefaultSoundHit;
            }
            set
            {
                soundHit = value;
            }
        }
        public string SoundDie
        {
            get
            {
                return soundDie != null ? soundDie : DefaultSoundDie;
            }
            set
            {
                soundDie = value;
            }
        }
        public string SoundTriggerOn
        {
            get
            {
                return soundTriggerOn != null ? soundTriggerOn : DefaultSoundTriggerOn;
            }
            set
            {
                soundTriggerOn = value;
            }
        }
        public string SoundTriggerOff
        {
            get
            {
                return soundTriggerOff != null ? soundTriggerOff : DefaultSoundTriggerOff;
            }
            set
            {
                soundTriggerOff = value;
            }
        }
        public string ParticleHit
        {
            get
            {
                return particleHit != null ? particleHit : DefaultParticleHit;
            }
            set
            {
                particleHit = value;
            }
        }
        /// <summary>
        /// The last property, with the same pattern: a null field reads "Particle/grass-icon".
        /// </summary>
        public string ParticleHitTexture
        {
            get
            {
                return particleHitTexture != null ? particleHitTexture : DefaultParticleHitTexture;
            }
            set
            {
                particleHitTexture = value;
            }
        }
        /// <summary>
        /// Prints the raw fields rather than the properties, so unset numbers appear as their
        /// marker values and null strings as empty text. Because it uses new instead of override,
        /// string concatenation, interpolation and calls through an object reference run
        /// object.ToString and show only the type name.
        /// </summary>
        public new string ToString()
        {
            return "{ " + "name" + " = " + name + " " + "type" + " = " + type + " " + "subType" + " = " + subType + " " + "aiActionType" + " = " + aiActionType + " " + "isReplace" + " = " + isReplace + " " + "isAttack" + " = " + isAttack + " " + "isBulletAttack" + " = " + isBulletAttack + " " + "isShadow" + " = " + isShadow + " " + "swichState" + " = " + swichState + " " + "hp" + " = " + hp + " " + "fire" + " = " + fire + " " + "dropItem" + " = " + listDesc(dropItem) + " " + "dropChance" + " = " + listDesc(dropChance) + " " + "dropNumber" + " = " + listDesc(dropNumber) + " " + "sDropItem" + " = " + listDesc(sDropItem) + " " + "sDropNumber" + " = " + listDesc(sDropNumber) + " " + "dropMoney" + " = " + dropMoney + " " + "gatherItem" + " = " + listDesc(gatherItem) + " " + "gatherChance" + " = " + listDesc(gatherChance) + " " + "gatherNumber" + " = " + listDesc(gatherNumber) + " " + "gatherCreature" + " = " + listDesc(gatherCreature) + " " + "gatherCreatureChance" + " = " + listDesc(gatherCreatureChance) + " " + "gatherCreatureNumber" + " = " + listDesc(gatherCreatureNumber) + " " + "growTime" + " = " + listDesc(growTime) + " " + "growId" + " = " + listDesc(growId) + " " + "cluePlacementId" + " = " + cluePlacementId + " " + "clueStructureId" + " = " + listDesc(clueStructureId) + " " + "clueDrop" + " = " + listDesc(clueDrop) + " " + "speedEffect" + " = " + speedEffect + " " + "destroyLevel" + " = " + destroyLevel + " " + "destroyInDungeons" + " = " + destroyInDungeons + " " + "texture" + " = " + texture + " " + "holdTexture" + " = " + holdTexture + " " + "animation" + " = " + animation + " " + "textureNumber" + " = " + textureNumber + " " + "textureSize" + " = " + listDesc(textureSize) + " " + "miniMapColor" + " = " + miniMapColor + " " + "miniMapIcon" + " = " + miniMapIcon + " " + "onHitBox" + " = " + listDesc(onHitBox) + " " + "walkBox" + " = " + listDesc(walkBox) + " " + "actSpeed" + " = " + actSpeed + " " + "lightColor" + " = " + lightColor + " " + "lightMaterial" + " = " + lightMaterial + " " + "lightRange" + " = " + lightRange + " " + "lightOffset" + " = " + listDesc(lightOffset) + " " + "lightMonsterSpawnRate" + " = " + lightMonsterSpawnRate + " " + "exMods" + " = " + listDesc(exMods) + " " + "surveyType" + " = " + surveyType + " " + "surveyMarkPath" + " = " + surveyMarkPath + " " + "showSurveyDistance" + " = " + showSurveyDistance + " " + "soundHit" + " = " + soundHit + " " + "soundDie" + " = " + soundDie + " " + "soundTriggerOn" + " = " + soundTriggerOn + " " + "soundTriggerOff" + " = " + soundTriggerOff + " " + "particleHit" + " = " + particleHit + " " + "particleHitTexture" + " = " + particleHitTexture + " " + "}";
        }
    }
}
