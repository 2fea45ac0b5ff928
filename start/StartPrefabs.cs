// The prefab templates the start menu's scripts copy: the kept creature and drop nodes, the list entries of
// the character, world, font and key binding screens, and the fonts under Resources "Fonts". Art is blank.
using Keplerth;
using Mirror;
using Quavora;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static class StartPrefabs
    {
        public static GameObject CreatureList;
        public static GameObject DropItems;
        public static GameObject CharItem;
        public static GameObject MapItem;
        public static GameObject FontFamilyItem;
        public static GameObject KeyBindingItem;
        public static GameObject KeyBindingBoundary;
        public static GameObject SeldaRioBall;
        public static GameObject SeldaRioBallPlayer;

        /// <summary>The player the network manager spawns for each connection (the game scene's player prefab).</summary>
        public static GameObject NetworkPlayer => GamePrefabs.Player;

        private static bool fontsRegistered;

        /// <summary>Makes the templates, again after EngineLoop.Reset has dropped them.</summary>
        public static void Make()
        {
            GamePrefabs.Make();
            if (GamePrefabs.Player.GetComponent<Messages>() == null)
            {
                GamePrefabs.Player.AddComponent<Messages>();
            }
            if (CreatureList != null)
            {
                return;
            }
            if (!fontsRegistered)
            {
                fontsRegistered = true;
                Kit.Resource("Fonts/Arial", new Font("Arial"));
                Kit.Resource("Fonts/Pixel", new Font("Pixel"));
            }

            CreatureList = Kit.Prefab("CreatureList", typeof(MonsterActives));
            var actives = CreatureList.GetComponent<MonsterActives>();
            actives.MaxCount = 60;
            actives.FreeInterval = 1f;

            DropItems = Kit.Prefab("DropItems", typeof(DropItems));
            var drops = DropItems.GetComponent<DropItems>();
            drops.dropItemPrefabs = GamePrefabs.DropItem;
            for (int i = 0; i < 9; i++)
            {
                drops.MoneyIcons.Add(Resources.Load<Sprite>("Items/Money" + i));
            }

            CharItem = Kit.Prefab("SelectCharButton", typeof(RectTransform), typeof(Image), typeof(Toggle), typeof(CharItem));
            var item = CharItem.GetComponent<CharItem>();
            Kit.Fill(item);
            foreach (var part in new[] { item.Body, item.Hair, item.Armor, item.Hat })
            {
                part.AddComponent<Image>();
            }
            foreach (var text in new[] { item.Name, item.TimeAll, item.LastLogin, item.Difficult, item.AliveDay })
            {
                Kit.Label(text.AddComponent<Text>());
            }
            Kit.Toggle(CharItem, item.OnLeftClickItem);

            MapItem = Kit.Prefab("SelectMapButton", typeof(RectTransform), typeof(Image), typeof(Toggle), typeof(MapItem));
            var map = MapItem.GetComponent<MapItem>();
            Kit.Fill(map);
            Kit.Toggle(MapItem, map.OnLeftClickItem);

            FontFamilyItem = Kit.Prefab("FontFamilyItem", typeof(RectTransform), typeof(Image), typeof(FontFamilyItem));
            var font = FontFamilyItem.GetComponent<FontFamilyItem>();
            // The entry shows its font's name in that font (SetFont), so its label has no CustomText.
            font.TxtFontName = Kit.Obj("TxtFontName", FontFamilyItem.transform).AddComponent<Text>();
            Kit.Fill(font);
            Kit.Click(FontFamilyItem, font.OnClick);

            KeyBindingItem = Kit.Prefab("KeyBindingItem", typeof(RectTransform), typeof(Image), typeof(KeyBindingItem));
            var key = KeyBindingItem.GetComponent<KeyBindingItem>();
            Kit.Fill(key);
            key.BtnPrimary.onClick.AddPersistentListener(key.OnClickPrimary);
            key.BtnSecondary.onClick.AddPersistentListener(key.OnClickSecondary);
            key.BlueBg = Resources.Load<Sprite>("GameUI/Key-Bindings/BlueBg");

            KeyBindingBoundary = Kit.Prefab("KeyBindingBoundary", typeof(RectTransform), typeof(Image));
            Kit.Add<Text>(KeyBindingBoundary.transform, "Text");

            SeldaRioBall = Ball("SeldarioBall", false);
            SeldaRioBallPlayer = Ball("SeldarioBallPlayer", true);
        }

        /// <summary>The energy ball a host spawns on its clients, with its appear sound and the bomb that blows it up.</summary>
        private static GameObject Ball(string name, bool isPlayer)
        {
            var go = Kit.Prefab(name, typeof(Rigidbody2D), typeof(NetworkIdentity), typeof(SeldarioBall));
            var ball = go.GetComponent<SeldarioBall>();
            ball.ani = go.AddComponent<Animator>();
            Kit.Add<AudioSource>(go.transform, "AppearSound");
            ball.bomb = Kit.Add<SeldarioBomb>(go.transform, "Bomb");
            ball.bomb.ball = ball;
            ball.bomb.isPlayer = isPlayer;
            ball.bomb.BombObj = ball.bomb.gameObject;
            return go;
        }

        /// <summary>The network objects a client is asked to spawn, for the spawn manager's handlers.</summary>
        public static void SetSpawnPrefabs(KSpawnManager spawn)
        {
            spawn.MultiplayerMonsterPrefab = GamePrefabs.Monster;
            spawn.MultiplayerHumanoidPrefab = GamePrefabs.Humanoid;
            spawn.DropItemPrefab = GamePrefabs.DropItem;
            spawn.SeldaRioBallPrefab = SeldaRioBall;
            spawn.SeldaRioBallPlayerPrefab = SeldaRioBallPlayer;
        }
    }
}
