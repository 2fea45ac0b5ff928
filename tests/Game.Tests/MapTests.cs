using System.Linq;
using System.Text.RegularExpressions;
using Keplerth;
using Quavora;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The mini map, portals and the lift; achievements, world clues, guidance and help:
    /// through the start's scenes, the frame loop and typed lines.
    /// </summary>
    public class MapTests : WorldFixture
    {
        const string BigMap = "UI/GlobalUI/MiniMapUI/";
        const string Lift = "UI/GlobalUI/LiftUI/";

        /// <summary>A tip still showing when an earlier test ended keeps the next ones queued (static, as in the game).</summary>
        public MapTests()
        {
            WorldClueTip.IsShow = false;
            AchievementTip.IsShow = false;
        }

        /// <summary>Puts the items in bag slot 5 (quick bar key 6), places one at each screen point, takes the axe again.</summary>
        void Place(int itemId, params string[] points)
        {
            BaseBag.GetBagItems(0)[5] = new ItemData(itemId, points.Length);
            Type("key Alpha6");
            foreach (string point in points)
            {
                Type("mouse " + point, "key mouse0");
            }
            Type("key Alpha1", "wait 60");
        }

        /// <summary>Right-clicks the placement at the screen point and waits out the progress bar.</summary>
        void Use(string point, int frames = 0)
        {
            Type("mouse " + point, "key mouse1", "wait " + (frames + 1));
        }

        /// <summary>The pixels the raw pictures (map pieces) under the path show.</summary>
        static int Shown(string path) => Regex.Matches(Screen(path), @": (\d+) shown>").Sum(m => int.Parse(m.Groups[1].Value));

        /// <summary>The portal list's row that shows the name.</summary>
        static string PortalRow(string name) => Regex.Match(Screen("UI/GlobalUI/PortalUI/Content"), @"(\S+)/DisplayBox/TxtName '" + name + "'").Groups[1].Value;

        // ---- the map, portals, the lift ----

        [Fact]
        public void TheMapShowsExploredLandAMarkerAndAWaypointThatTheGpsShows()
        {
            EnterNewWorld();
            Type("hold D", "wait 20", "release D", "key M");
            Assert.True(Shown(BigMap + "ScrollView/Content") > 1000);
            Type("key Tab");
            Assert.Contains("PointItem(Clone)/PointName", Screen(BigMap + "ItemList"));

            // Zoomed out, the sight moves seven units east; the waypoint goes there.
            Type("key mouse5", "key mouse5", "key mouse5", "hold D", "wait 150", "release D", "key X", "key M");
            string gps = Screen("UI/GlobalUI/MiniMapGps");
            Assert.Contains("MiniMapGps/waypoint <waypoint", gps);
            Assert.Contains("MiniMapGps/point(Clone)", gps);
            Assert.True(Shown("UI/GlobalUI/MiniMapGps") > 1000);
            Assert.True(Config.MiniMapManagerScript.GetWaypointData().X > Config.PlayerObj.transform.position.x + 4f);
        }

        [Fact]
        public void APortalTakesThePlayerToAnotherPortalOnceBothAreOpened()
        {
            EnterNewWorld();
            Config.PortalManager.AddStoryPortal(2, 12, -1, 997); // the portal key, as the robot's story gives it
            Place(3322, "1060 484", "860 484");
            Use("860 484", 110);
            Type("click UI/GlobalUI/PortalUI/Close");
            Use("1060 484", 110);
            Type("click " + PortalRow("Portal 2"), "click UI/GlobalUI/PortalUI/Teleport", "wait 40");

            // At the portal's tile (111, 109), or pushed just off it by its walk box.
            Assert.InRange(Config.PlayerObj.transform.position.x, 55f, 56.25f);
            Assert.Equal(0, Config.FloorIndex);
        }

        [Fact]
        public void TheStoryPortalAndTheSpaceHomeTakeThePlayerToTheirOwnPortals()
        {
            EnterNewWorld();
            Config.PortalManager.AddStoryPortal(2, 12, -1, 997);
            Place(3322, "1060 484");
            Use("1060 484", 110);
            Type("click " + PortalRow("Dungeon Entrance"), "click UI/GlobalUI/PortalUI/Teleport", "wait 100");
            Assert.Equal(-1, Config.FloorIndex);

            // The dungeon entry's portal stands at the story portal's tile (2, 12), the space home's at (3, 11).
            Type(At(new Vector3(1.25f, 6.25f, 0f)), "key mouse1", "wait 111");
            Type("click " + PortalRow("Space Home"), "click UI/GlobalUI/PortalUI/Teleport", "wait 40");
            Assert.Equal(PlayerSpace.SpaceMinFloorIndex, Config.FloorIndex);
            Assert.Equal(3322, Config.TiledMap.GetPlacementTile(3, 11).PlacementId);
        }

        [Fact]
        public void ALiftIsBuiltDownToFloorTwoForCopperBarsAndTakesThePlayerThere()
        {
            EnterNewWorld();
            BaseBag.GetBagItems(0)[12] = new ItemData(9011, 4);
            Place(3372, "1010 484");
            Use("1010 484");
            Type("click " + Lift + "SelectFloor/Floor (2)/Unactive");
            Assert.Contains("Cost (0)/Icon <9011>", Screen(Lift));
            Type("click " + Lift + "Build/BuildButton", "click " + Lift + "SelectFloor/Floor (2)/Active", "wait 40");

            Assert.Equal(2, Config.FloorIndex);
            Assert.Equal(2, Config.PlayerCharacter.CurFloor);
            Assert.Equal(0, Count(9011));
            Assert.Equal(3372, Config.TiledMap.GetPlacementTile(114, 109).PlacementId);
        }

        // ---- achievements, world clues, guidance, help ----

        [Fact]
        public void AWorldClueAndAnAchievementAreEarnedAndShownAndTheGuidanceMovesOn()
        {
            EnterNewWorld();
            Assert.Contains("'Put down a placement'", Screen("UI/GlobalUI/InGameGuidance"));
            Config.DropItems.DropItem(new ItemData(13001, 1), Config.PlayerObj.transform.position + new Vector3(0.5f, 0f, 0f), DropType.None);
            Type("hold D", "wait 10", "release D");
            Assert.Contains("'New world clue found'", Screen("UI/GlobalUI/WorldClueTip"));

            Type("wait 150", "key Alpha2", "mouse 1060 484", "key mouse0", "wait 100");
            Assert.Contains("Title 'Achievement unlocked'", Screen("UI/GlobalUI/AchievementTip"));
            Assert.Contains("Context 'Storage'", Screen("UI/GlobalUI/AchievementTip"));
            Assert.DoesNotContain("'Put down a placement'", Screen("UI/GlobalUI/InGameGuidance"));

            Type("key O");
            Assert.Contains("WorldPanel/Title 'Surveyor's note'", Screen("UI/GlobalUI/AchievementUI"));
            Type("click UI/GlobalUI/AchievementUI/AchievementToggle");
            Assert.Contains("AchievementItem(Clone)/Icon <2001>", Screen("UI/GlobalUI/AchievementUI"));
        }

        [Fact]
        public void AHelpEntryShowsInTheHelpLogOnce()
        {
            EnterNewWorld();
            Config.HelpInfomationScript.AddId(1);
            Type("wait 10");
            Assert.Contains("'Press M to open the map; Tab adds a marker, X sets a waypoint.'", Screen("UI/GlobalUI/HelpInfomation"));
            Assert.Null(Config.HelpInfomationScript.AddId(1));
            Type("click UI/GlobalUI/HelpInfomation/CloseBtn");
            Assert.DoesNotContain("Press M", Screen("UI/GlobalUI/HelpInfomation"));
        }

        // ---- the rules these jobs rest on and the error paths ----

        [Fact]
        public void APortalAsksForThePortalKeyBeforeItsListOpens()
        {
            EnterNewWorld();
            Place(3322, "1060 484");
            Use("1060 484", 110);

            Assert.Contains("MainInfo 'The portals need the portal key.'", Screen("UI/GlobalUI/ConfirmUI"));
            Assert.False(Config.GlobalDataMgr.PortalUI.activeSelf);
        }

        [Fact]
        public void TheLiftRefusesToOpenFloorsWhoseMaterialsAreMissing()
        {
            EnterNewWorld();
            Place(3372, "1010 484");
            Use("1010 484");
            Type("click " + Lift + "SelectFloor/Floor (2)/Unactive");
            Assert.Contains("Build/BuildButton [Button, off]", Screen(Lift));
            Assert.Contains("Cost (0)/Num '0/4'", Screen(Lift));

            Type("click " + Lift + "Build/BuildButton", "click " + Lift + "Build/Back");
            Assert.Contains("Floor (1)/Unactive [Button]", Screen(Lift));
        }

        [Fact]
        public void TheWorldKeepsTheMarkersAndTheGameKeepsTheWorldClues()
        {
            EnterNewWorld();
            Type("key M", "key Tab", "key Tab", "key M");
            Config.DropItems.DropItem(new ItemData(13001, 1), Config.PlayerObj.transform.position + new Vector3(0.5f, 0f, 0f), DropType.None);
            Type("hold D", "wait 10", "release D");
            SaveQuitAndEnterAgain();

            Type("key M");
            Assert.Single(Regex.Matches(Screen(BigMap + "ItemList"), "PointItem\\(Clone\\)/PointName"));
            Type("key M", "key O");
            Assert.Contains("WorldPanel/Title 'Surveyor's note'", Screen("UI/GlobalUI/AchievementUI"));
        }
    }
}
