using Keplerth;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The jobs in the world (the game scene), run through the start's scenes, the frame loop and typed lines.</summary>
    public class GameSceneTests : StartFixture
    {
        const string Chars = "Canvas/ReadCharSavesUi/CharSavesNormal/";
        const string Maps = "Canvas/ReadMapsUi/MapSavesNormal/";

        /// <summary>A new character and world from the start menu, through the loading screen into the game.</summary>
        void EnterNewWorld()
        {
            Type("wait 110", "click Canvas/StartUi/SinglePlayer", "click " + Chars + "CreateChar", "type Canvas/CreatCharUi/NameInput Ada",
                "click Canvas/CreatCharUi/Next", "click " + Chars + "Start", "click " + Maps + "CreateMap",
                "type Canvas/CreatMapUi/Name A", "click Canvas/CreatMapUi/Create", "click " + Maps + "Start", "wait 60");
        }

        [Fact]
        public void ThePlayerEntersTheWorldSavesAndComesBackWhereItLeft()
        {
            EnterNewWorld();
            Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
            Vector3 born = Config.PlayerObj.transform.position;
            Assert.NotEqual(Tile.Empty, Config.TiledMap.GetBaseTile(Structure.WorldPosToAbsPos(born.x), Structure.WorldPosToAbsPos(born.y)));

            Type("hold D", "wait 30", "release D", "key Escape", "click UI/EscUI/EscBg/SaveToMain", "wait 3");
            Assert.Equal("StartGame", SceneManager.GetActiveScene().name);
            Type("click Canvas/StartUi/SinglePlayer", "click " + Chars + "Start", "click " + Maps + "Start", "wait 60");

            Vector3 back = Config.PlayerObj.transform.position;
            Assert.True(back.x > born.x + 0.3f, "moved right and came back there: " + back);
            Assert.Equal(1, PlayerStates.CurrentState().LogTimes);
        }
    }
}
