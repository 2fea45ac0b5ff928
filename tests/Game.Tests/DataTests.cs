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
            Config.DictLang.Clear();

            Assert.Equal("Single Player", Config.GetLangText("UIStartGame1"));
            Assert.Equal("NoSuchKey", Config.GetLangText("NoSuchKey"));
        }
    }
}
