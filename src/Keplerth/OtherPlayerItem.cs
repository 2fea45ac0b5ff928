/*
 * Draws one entry in the mini map's player list: a shortened name, a floor badge and a small
 * portrait built from the player's body, hair, armour and hat sprites. Init stores the player and
 * the map UI and fills everything once. After that, Update polls the player's floor and redraws
 * only the floor-dependent parts when it changes. A negative floor counts as being in a dungeon:
 * the badge and portrait hide, a dungeon marker appears and clicks are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Keplerth
{
    public class OtherPlayerItem : MonoBehaviour
    {
        public Character Player;
        public MiniMapUI UI;

        public Text Floor;
        public Text Name;

        public GameObject Body;
        public GameObject Hair;
        public GameObject Armor;
        public GameObject Hat;
        public GameObject InDungeon;

        public GameObject HeadImage;
        public Image HeadImageBg;

        public Color InDungeonColor;

        public void Init(Character player, MiniMapUI ui)
        {
            Player = player;
            UI = ui;
            // Names longer than nine characters are cut to eight plus "...". A ten-character name
            // shows its first eight characters and the ellipsis, while a nine-character name is
            // shown whole.
            if (Player.Name.Length>9)
            {
                Name.text = Player.Name.Substring(0,8) + "...";   
            }
            else
            {
                Name.text = Player.Name;
            }
            
            InDungeon.GetComponent<CustomTip>().Content = Config.GetLangText("UIMiniMap29");
            RefreshPlayerImage();
            RefreshFloorText();
        }

        /// <summary>
        /// Floor of the last redraw. It starts at -1 so Update can compare it against
        /// Player.CurFloor and redraw only on a change.
        /// </summary>
        int floor = -1;
        private void RefreshFloorText()
        {
            floor = Player.CurFloor;
            if (floor < 0)
            {
                Floor.gameObject.SetActive(false);
            }
            else
            {
                Floor.gameObject.SetActive(true);
                // Floor 0 shows "G" in the map's ground colour. Any positive floor n shows "B"
                // followed by n, so floor 2 reads "B2", in the default floor colour.
                Floor.text = (floor == 0 ? "G" : string.Format("B{0}", floor));
                Floor.color = floor == 0 ? MiniMapUI.This.DefaultGColor : MiniMapUI.This.DefaultFloorColor;
            }

            InDungeon.SetActive(floor < 0);
            HeadImage.SetActive(floor >= 0);
            HeadImageBg.enabled = floor >= 0;
            Name.color = floor < 0 ? InDungeonColor : Color.white;
        }

        private void Update()
        {
            if (floor == Player.CurFloor) return;
            RefreshFloorText();
        }

        public void OnClick()
        {
            // While the cached floor is negative, the click does not move the map view.
            if (floor < 0) return;
            UI.SightOnMark(Player.transform.position);
        }

        public void RefreshPlayerImage()
        {
            // The character model's first three parts supply the body, hair and hat ids, while the
            // armour id comes from the character itself.
            int BodyId = Player.GetComponent<CharacterModel>().parts[0].Id;
            int HairId = Player.GetComponent<CharacterModel>().parts[1].Id;
            int hatid = Player.GetComponent<CharacterModel>().parts[2].Id;
            int ArmorId = Player.ArmourId;

            
            
            // Every portrait layer is loaded from a texture path with "-1" appended. The body path
            // also depends on the model type of the creature's first model entry.
            Sprite NewBodySprite1 = CustomResources.Load<Sprite>(CharacterCreator.GetBodyTexturePath(DataBase.ConfigModel.getType(DataBase.ConfigCreature.getModel(Player.CreatureId)[0]),BodyId) + "-1");
            
            Body.GetComponent<Image>().sprite = NewBodySprite1;

            if (HairId == 0)
            {
                Hair.SetActive(false);
            }
            else
            {
                NewBodySprite1 = CustomResources.Load<Sprite>(DataBase.ConfigHairTextureInfo.getHairTexturePath(HairId) + "-1");
                Hair.GetComponent<Image>().sprite = NewBodySprite1;
                Hair.SetActive(true);
            }
            
            if (ArmorId == 0)
            {
                Armor.SetActive(false);
                Body.GetComponent<Image>().enabled = true;
                Hair.GetComponent<Image>().enabled = true;
            }
            else
            {
                // An armour texture name of 0 draws no armour layer, but the armour's hide-all
                // flag below is still applied.
                if (DataBase.ConfigArmour.getArmourTextureName(ArmorId) == 0)
                {
                    Armor.SetActive(false);
                }
                else
                {
                    Armor.SetActive(true);
                    NewBodySprite1 =
                        CustomResources.Load<Sprite>(DataBase.ConfigArmour.getArmourTexturePath(ArmorId) +
                                                     DataBase.ConfigArmour.getArmourTextureName(ArmorId) + "-1");

                    Armor.GetComponent<Image>().sprite = NewBodySprite1;
                }

                // A hide-all value of 1 disables the body and hair images. The else branch
                // re-enables them because the same Image components are reused across refreshes.
                if (DataBase.ConfigArmour.getHiddenAll(ArmorId) == 1)
                {
                    Body.GetComponent<Image>().enabled = false;
                    Hair.GetComponent<Image>().enabled = false;
                }
                else
                {
                    Body.GetComponent<Image>().enabled = true;
                    Hair.GetComponent<Image>().enabled = true;
                }
            }

            int hatTextureName = DataBase.ConfigArmour.getHatTextureName(hatid);
            if (hatTextureName == 0)
            {
                Hat.SetActive(false);
            }
            else
            {
                // The name and the path both come from the hat part's id.
                NewBodySprite1 =
                    CustomResources.Load<Sprite>(DataBase.ConfigArmour.getHatTexturePath(hatid) +
                                                 hatTextureName + "-1");

                Hat.GetComponent<Image>().sprite = NewBodySprite1;
                Hat.SetActive(true);
            }
        }
    }
}
