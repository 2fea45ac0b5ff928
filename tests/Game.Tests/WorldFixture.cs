using System;
using Keplerth;
using Quavora;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>A start whose tests play in a world: a new character and world from the start menu, and the mouse put on the world.</summary>
    public abstract class WorldFixture : StartFixture
    {
        protected const string Chars = "Canvas/ReadCharSavesUi/CharSavesNormal/";
        protected const string Maps = "Canvas/ReadMapsUi/MapSavesNormal/";

        /// <summary>A new character and world from the start menu (a host game in multiplayer), through the loading screen into the game.</summary>
        protected void EnterNewWorld(string seed = "", bool host = false)
        {
            Type("wait 110");
            Type(host ? new[] { "click Canvas/StartUi/MultiPlayer", "click Canvas/MultiPlayerUi/SelectMutiTypeUi/Host" } : new[] { "click Canvas/StartUi/SinglePlayer" });
            Type("click " + Chars + "CreateChar", "type Canvas/CreatCharUi/NameInput Ada", "click Canvas/CreatCharUi/Next", "click " + Chars + "Start",
                "click " + Maps + "CreateMap", "type Canvas/CreatMapUi/Name A", "type Canvas/CreatMapUi/Seed " + seed, "click Canvas/CreatMapUi/Create",
                "click " + Maps + "Start", "wait 60");
        }

        protected void SaveQuitAndEnterAgain()
        {
            Type("key Escape", "click UI/EscUI/EscBg/SaveToMain", "wait 3", "click Canvas/StartUi/SinglePlayer", "click " + Chars + "Start",
                "click " + Maps + "Start", "wait 60");
            Xunit.Assert.DoesNotContain("no active object", Output.ToString());
        }

        protected static int Count(int itemId, int bag = 0) => BaseBag.GetItemCountSum(bag, itemId);

        /// <summary>The mouse on the world point.</summary>
        protected static string At(Vector3 world)
        {
            Vector3 v = Camera.main.WorldToViewportPoint(world);
            return FormattableString.Invariant($"mouse {v.x * UnityEngine.Screen.width:0} {v.y * UnityEngine.Screen.height:0}");
        }

        /// <summary>The mouse on the creature's body (its box stands 0.2 above its feet).</summary>
        protected static string At(Character c) => At(c.transform.position + new Vector3(0f, 0.2f, 0f));
    }
}
