/*
 * Checks that the shipped table and language files load, and that an active mod's table overrides
 * a shipped row field by field. The mod test builds a mod folder under the streaming assets, marks
 * the mod's published id active and saves that list, then restarts through the fixture and waits
 * frames before it reads the table.
 */
using DataBase;
using Keplerth;
using Xunit;

namespace Game.Tests
{
    public class DataTests
    {
        [Fact]
        public void TablesLoadFromTheShippedFiles()
        {
            Init.InitTableData();

            Assert.Equal("ItemName1", ConfigItem.getName(1));
            Assert.Equal(99, ConfigItem.getMaxCount(1));
            Assert.Equal(15, ConfigItem.getBurnTime(1));
            // Row 2 leaves burnTime out, so the table's default stands.
            Assert.Equal(ConfigItem.DefaultBurnTime, ConfigItem.getBurnTime(2));
            Assert.Equal(20, ConfigPetBase.getDefence(1));
        }

        [Fact]
        public void LanguageTextsComeFromTheShippedFile()
        {
            // The assertions below expect a lookup on the emptied dictionary to still find the
            // shipped text, and an unknown key to come back as itself.
            Config.DictLang.Clear();

            Assert.Equal("Single Player", Config.GetLangText("UIStartGame1"));
            Assert.Equal("NoSuchKey", Config.GetLangText("NoSuchKey"));
        }
    }
}

namespace Game.Tests
{
    public class ModDataTests : StartFixture
    {
        [Fact]
        public void AnActiveModsTableOverridesAShippedRow()
        {
            string mod = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Mods", "TableMod");
            System.IO.Directory.CreateDirectory(mod + "/About");
            System.IO.Directory.CreateDirectory(mod + "/Configs");
            // The mod is matched by the PublishedFileId in About.json, which is 77 here, the same
            // id put in ActiveMods below.
            System.IO.File.WriteAllText(mod + "/About/About.json", "{\"PublishedFileId\": 77, \"ModName\": \"Table Mod\"}");
            System.IO.File.WriteAllText(mod + "/Configs/ConfigCreature.json", "{\"101\": {\"hp\": 4500}}");
            Keplerth.Workshop.ActiveMods.Clear();
            Keplerth.Workshop.ActiveMods.Add(77);
            Keplerth.Workshop.SaveActiveMods();

            Restart();
            Type("wait 110");

            Assert.Equal(4500, DataBase.ConfigCreature.getHp(101));
            // Fields the mod leaves out keep the shipped values.
            Assert.Equal("CreatureName101", DataBase.ConfigCreature.getName(101));
        }
    }
}
