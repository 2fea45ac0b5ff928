/*
 * Keeps the player status panel in step with the game. Awake publishes the instance in This, and
 * Update polls HpSlider and HungerSlider every frame to raise or lower low-value warnings. The
 * Refresh and Update methods, called from outside, push health, hunger, ion skin, money, name and
 * portrait into the UI. A warning turns on when its value is below 0.25; once the value recovers,
 * its animation is stopped and the icon is hidden a second later by an invoked Close method.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Keplerth
{
    public class StateBarUI : MonoBehaviour
    {

        /// <summary>
        /// Set in Awake, so it points at the most recently awakened panel.
        /// </summary>
        public static StateBarUI This;

        public Slider HpSlider; //显示血条的滑动条Slider
        public Slider HungerSlider;//显示饥饿条的滑动条Slider
        public GameObject HpWarning; //皮肤变红警告
        public GameObject HungerWarning; //饥饿度变低的警告
        public GameObject FullScreenWarning; //皮肤变红警告

        public Text PlayerName; // 玩家名称

        //玩家的头像
        public GameObject Body;
        public GameObject Hair;
        public GameObject Armor;
        public GameObject Hat;


        //状态栏
        public Slider HpBar; //血条
        public Slider HungerBar; //进度条（饥饿、灵性）
        public Slider IonSkinBar;//灵性条
        public Text HpText; // 血值
        public Text HpText1; // 血值
        public Text IonSkinText; // 灵性值
        public Text HungerValue1; //饥饿度
        public Text HungerValue; //饥饿度

        public Text MoneyCount; // 金钱
        public Image MoneyBack;


        void Awake()
        {
            This = this;
        }
        // Use this for initialization
        void Start()
        {
            HpWarning.SetActive(false);
            HungerWarning.SetActive(false);
            UpdateMoneyInfo();
        }

        // Update is called once per frame
        void Update()
        {
            // Below a quarter, the warning and the full-screen overlay are shown and their
            // animators are set to warn on every frame.
            if (HpSlider.value < 0.25)
            {
                if (!HpWarning.activeSelf)
                {
                    HpWarning.SetActive(true);
                }
                HpWarning.GetComponent<Animator>().SetBool("Warning", true);
                if (!FullScreenWarning.activeSelf)
                {
                    FullScreenWarning.SetActive(true);
                }
                FullScreenWarning.GetComponent<Animator>().SetBool("Warning", true);
            }
            else
            {
                // Recovery stops the animation now and hides the icon one second later, and
                // IsInvoking keeps only one call pending. If the value drops again within that
                // second, the pending call still hides the icon and the next frame turns it back
                // on.
                if (!IsInvoking("CloseHpUI"))
                    Invoke("CloseHpUI", 1);
                if (HpWarning.activeSelf)
                {
                    HpWarning.GetComponent<Animator>().SetBool("Warning", false);
                }
                // The full-screen overlay is hidden at once rather than after the delay.
                if (FullScreenWarning.activeSelf)
                {
                    FullScreenWarning.GetComponent<Animator>().SetBool("Warning", false);
                    FullScreenWarning.SetActive(false);
                }
            }

            if (HungerSlider.value < 0.25)
            {
                if (!HungerWarning.activeSelf)
                {
                    HungerWarning.SetActive(true);
                }
                HungerWarning.GetComponent<Animator>().SetBool("Warning", true);
            }
            else
            {
                // Uses the same delayed hide as health; hunger has no full-screen overlay.
                if (!IsInvoking("CloseHungerUI"))
                    Invoke("CloseHungerUI", 1);
                if (HungerWarning.activeSelf)
                {
                    HungerWarning.GetComponent<Animator>().SetBool("Warning", false);
                }
            }
        }

        public void UpdateMoneyInfo()
        {
            int money = PlayerStates.CurrentState().Money;
            // A balance of zero or less uses the one-digit width. This also avoids
            // Log10(0), which would be negative infinity.
            MoneyCount.text = money.ToString();
            float value = money > 0 ? Mathf.Log10(money) : 0f;
            // The background widens by 7 per decimal order of the balance: 1000 gives Log10 = 3
            // and a width of 80 + 21 = 101, while 5 gives about 84.9.
            MoneyBack.GetComponent<RectTransform>().sizeDelta = new Vector2(80 + value * 7, 26);
        }
        public void CloseHpUI()
        {
            HpWarning.SetActive(false);
        }
        public void CloseHungerUI()
        {
            HungerWarning.SetActive(false);
        }

        public void SetPlayerName()
        {
            PlayerName.text = Config.PlayerCharacter.Name;
        }

        //玩家简易形象
        public void RefreshPlayerImage()
        {
            // Builds the portrait from frame 1 of each part's sprites.
            int bodyId = Config.PlayerCharacter.GetComponent<CharacterModel>().parts[(int)SpriteIndex.Body].Id;
            int hairId = Config.PlayerCharacter.GetComponent<CharacterModel>().parts[(int)SpriteIndex.Hair].Id;
            int hatId = Config.PlayerCharacter.GetComponent<CharacterModel>().parts[(int)SpriteIndex.Hat].Id;
            int clothId = Config.PlayerCharacter.ArmourId;
            Sprite sp;
            // The body sprite path depends on the model type of the first model listed for the
            // creature.
            int modelId = DataBase.ConfigCreature.getModel(Config.PlayerCharacter.CreatureId)[0];
            int partIndex = 1;

            // 主体刷新
            sp = CustomResources.Load<Sprite>(CharacterCreator.GetBodyTexturePath(DataBase.ConfigModel.getType(modelId), bodyId) + "-" + partIndex);
            Body.GetComponent<Image>().sprite = sp;
            // 头发刷新
            if (hairId == 0) Hair.SetActive(false);
            else
            {
                sp = CustomResources.Load<Sprite>(DataBase.ConfigHairTextureInfo.getHairTexturePath(hairId) + "-" + partIndex);
                Hair.GetComponent<Image>().sprite = sp;
                Hair.SetActive(true);
            }

            // 衣服刷新
            if (clothId == 0)
            {
                // Without armour, the body and hair images are re-enabled, undoing any earlier
                // hide-all armour.
                Armor.SetActive(false);
                Body.GetComponent<Image>().enabled = true;
                Hair.GetComponent<Image>().enabled = true;
            }
            else
            {
                if (DataBase.ConfigArmour.getArmourTextureName(clothId) == 0) Armor.SetActive(false);
                else
                {
                    Armor.SetActive(true);
                    sp = CustomResources.Load<Sprite>(DataBase.ConfigArmour.getArmourTexturePath(clothId) + DataBase.ConfigArmour.getArmourTextureName(clothId) + "-" + partIndex);
                    Armor.GetComponent<Image>().sprite = sp;
                }
                // Hide-all armour disables only the Image components; the objects' active flags
                // stay as set above.
                if (DataBase.ConfigArmour.getHiddenAll(clothId) == 1)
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

            // 帽子刷新
            int hatName = DataBase.ConfigArmour.getHatTextureName(hatId);
            // A hat texture name of 0 means there is no hat to draw.
            if (hatName == 0) Hat.SetActive(false);
            else
            {
                sp = CustomResources.Load<Sprite>(DataBase.ConfigArmour.getHatTexturePath(hatId) + hatName + "-" + partIndex);
                Hat.GetComponent<Image>().sprite = sp;
                Hat.SetActive(true);
            }
        }

        public void HpBarRefresh(int curHp, int maxHp)
        {
            // A max of 0 leaves the bar untouched instead of dividing by zero. The texts show
            // whole hundreds by integer division: 2550 of 5000 gives a value of 0.51 and the text
            // 25/50.
            if (HpBar && maxHp != 0)
            {
                HpBar.value = (float)curHp / (float)maxHp;
                if (HpText1)
                {
                    HpText1.text = (curHp / 100).ToString() + "/" + (maxHp / 100).ToString();
                    // HpText copies HpText1, so both show the same string, and HpText is only
                    // written when HpText1 is assigned.
                    HpText.text = HpText1.text;
                }
            }
        }

        public void HungerBarRefresh(float v)
        {
            if (HungerBar)
            {
                HungerBar.value = v;
                // The percentage rounds up: 0.253 shows 26%.
                HungerValue1.text = Mathf.CeilToInt(v * 100).ToString() + "%";
                HungerValue.text = Mathf.CeilToInt(v * 100).ToString() + "%";
            }
        }

        public void IonSkinBarRefresh(int curIonSkin, int maxIonSkin)
        {
            if (IonSkinBar && maxIonSkin != 0)
            {
                // Uses the same zero-max guard and hundreds display as health, so 750 shows 7.
                IonSkinBar.value = (float)curIonSkin / (float)maxIonSkin;
                if (HpText1)
                {
                    IonSkinText.text = (curIonSkin / 100).ToString();
                }
            }
        }

    }
}
