/*
 * Runs the first-start guide of a new character. FirstStartGame reacts to the player-create event:
 * in a single-player game it puts the player to sleep at a fixed spot and spawns the GuideWASD2
 * prompt. That prompt waits until the player has pressed move-left or move-right enough times,
 * then wakes the player, marks the character created and spawns the StartBorn3 sequence. GuideWASD
 * is a similar prompt that finishes the guide by itself and restores the global UI, music and
 * keyboard input. Both prompts keep input disabled and music stopped while they run, and both use
 * the same fill-and-drain slider.
 */
using Mirror;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class FirstStartGame : MonoBehaviour
    {
        public GameObject GuideWASD;
        public GameObject GuideWASD2;
        public static bool HasCreatedVillage = false;
        private void Awake()
        {
            // CreatePlayer runs each time Init raises OnPlayerCreate.
            Init.OnPlayerCreate += CreatePlayer;
        }
        public void CreatePlayer()
        {
            // In a multiplayer game only the server builds the start area; clients return at once.
            if (KNetworkManager.IsMultiple() && NetworkServer.active == false)
                return;
            // Nothing is redone for a character that is already created or when a portal key
            // exists.
            if (PlayerStates.CurrentState().IsCreated || Config.PortalManager.IsExistPortalKey())
            {
                return;
            }
            if (KNetworkManager.IsMultiple() == false)
            {
                // In single player, IsCreated stays false here and is set by GuideWASD2 once the
                // guide is done, so a guide left unfinished runs again the next time CreatePlayer
                // gets this far.
                Config.PlayerObj.GetComponent<PlayerController>().IsInGuide = true;
                SetSleep();
            }
            else
            {
                // Multiplayer skips the guide and marks the character created at once.
                PlayerStates.CurrentState().IsCreated = true;
            }
            // The 5x5 area is created on every pass through here, while the 7x7 area is created
            // only when HasCreatedVillage is false.
            Structure.CreateArea5X5();
            if (!HasCreatedVillage)
            {
                Structure.CreateArea7X7();
            }
        }

        /// <summary>
        /// 设置人物位置、开始睡眠
        /// </summary>
        public void SetSleep()
        {
            Config.PlayerObj.transform.position = new Vector3(56.749f, 55.315f, 0.1f);
            // The sleep ends early when GuideWASD2 completes and calls BreakSleep.
            Config.PlayerObj.GetComponent<SliderControler>().SetSleep(6070, 1, new Vector3(56.76f, 56f, -2), false);
            // GuideWASD2 here is the GameObject field, not the class of that name.
            Instantiate(GuideWASD2);
        }
    }


    public class GuideWASD : MonoBehaviour
    {

        public Slider slider;
        public GameObject aniNode;
        private GameObject loadingUI;

        public GameObject LoadingUI
        {
            get
            {
                return loadingUI;
            }
            set
            {
                this.loadingUI = value;
            }
        }
        private GameObject globalUI;
        private GameObject backMusic;

        public Image img01;
        public Image img02;

        public Sprite imgCn;
        public Sprite imgEn;
        public GameObject TipsTextNode;
        public Image A_Image;
        public Image D_Image;
        public Text text1;
        public Text text2;
        public Text text3;
        
        void Start()
        {

            // Keyboard input stays off until the guide completes, and FixedUpdate stops the
            // background music for as long as it is off.
            Config.IsCanUseKeyboard = false;
            // The object is found by name, and FixedUpdate reads LoadingUI every step, so an
            // object named Loading must exist in the scene.
            loadingUI = GameObject.Find("Loading");
            globalUI = GameObject.Find("GlobalUI");
            // The reference is kept in globalUI because GameObject.Find does not return inactive
            // objects, and completion needs it to show GlobalUI again.
            globalUI.SetActive(false);
            if (Config.SelectLanguage == LanguageType.Chinese)
            {
                aniNode.GetComponent<Animator>().SetBool("IsCn", true);
                img01.sprite = imgCn;
                img02.sprite = imgCn;
            }
            else
            {
                aniNode.GetComponent<Animator>().SetBool("IsCn", false);
                img01.sprite = imgEn;
                img02.sprite = imgEn;
            }


            text1.text = Config.GetLangText("UIStartGame71");
            text2.text = Config.GetLangText("UIStartGame72");
            text3.text = Config.GetLangText("UIStartGame73");
            A_Image.sprite = KeyBindings.LoadKeyIconSprite(KeyBindingType.MoveLeft, 0);
            D_Image.sprite = KeyBindings.LoadKeyIconSprite(KeyBindingType.MoveRight, 0);
        }

        void FixedUpdate()
        {
            if (Config.IsCanUseKeyboard == false&& Config.SoundsPublicScript.BgMusic!=null)
            {
                Config.SoundsPublicScript.BgMusic.Stop();
                Config.SoundsPublicScript.BgMusic = null;
            }
            // While the loading screen is up, the animator stays as it was and the slider doesn't
            // drain.
            if (LoadingUI.activeSelf)
            {
                return;
            }
            if (aniNode.GetComponent<Animator>().enabled == false)
            {
                aniNode.GetComponent<Animator>().enabled = true;
            }
            if (slider.value > 0)
            {
                // The slider drains by 0.004 per fixed step, which at a 0.02-second step is 0.2
                // per second, so presses must come faster than about two per second to make
                // progress.
                slider.value -= 0.004f;
                slider.gameObject.SetActive(true);
            }
            else
            {
                slider.gameObject.SetActive(false);
            }

        }
        void Update()
        {
            bool a = KeyBindings.GetKeyDown(KeyBindingType.MoveLeft);
            bool d = KeyBindings.GetKeyDown(KeyBindingType.MoveRight);
            // The non-short-circuit | evaluates both bindings every frame.
            if (a | d)
            {
                slider.value += 0.1f;
                // Reaching 1 takes at least ten presses, and more if the slider drains between
                // them.
                if (slider.value >= 1)
                {
                    Config.PlayerObj.GetComponent<PlayerController>().IsInGuide = false;
                    PlayerStates.CurrentState().IsCreated = true;
                    this.gameObject.SetActive(false);
                    globalUI.SetActive(true);
                    var sceBg = Config.SoundsPublicScript.InGameBgMusic;
                    if (sceBg.Length > 0)
                    {
                        var sound = sceBg[UnityEngine.Random.Range(0, sceBg.Length)];
                        Config.SoundsPublicScript.PlayBgMusic(sound);
                    }
                    Config.IsCanUseKeyboard = true;
                    Invoke("ShowHelp", 2);
                }
            }
        }
        public void ShowHelp()
        {
        }
    }
    public class GuideWASD2 : MonoBehaviour
    {
        void Awake()
        {
            // A prefab cannot hold a reference to a scene camera, so the canvas gets Camera.main
            // when the prompt is spawned.
            var can = GetComponentInChildren<Canvas>();
            can.worldCamera = Camera.main;
        }
        public Slider slider;
        public GameObject aniNode;
        private GameObject loadingUI;

        public GameObject LoadingUI
        {
            get
            {
                return loadingUI;
            }
            set
            {
                this.loadingUI = value;
            }
        }
        private GameObject globalUI;
        public GameObject TipsTextNode;
        public Image A_Image;
        public Image D_Image;
        public Text text1;
        public Text text2;
        public Text text3;
        public Text Title;
        public Text Context;
        public GameObject StartBorn3;
        void Start()
        {

            Config.IsCanUseKeyboard = false;
            loadingUI = GameObject.Find("Loading");
            globalUI = GameObject.Find("GlobalUI");
            globalUI.SetActive(false);
            text1.text = Config.GetLangText("UIStartGame71");
            text2.text = Config.GetLangText("UIStartGame72");
            text3.text = Config.GetLangText("UIStartGame73");
            Title.text = Config.GetLangText("UIStartGame104");
            Context.text = Config.GetLangText("UIStartGame105");
            A_Image.sprite = KeyBindings.LoadKeyIconSprite(KeyBindingType.MoveLeft, 0);
            D_Image.sprite = KeyBindings.LoadKeyIconSprite(KeyBindingType.MoveRight, 0);
        }

        void FixedUpdate()
        {
            if (Config.IsCanUseKeyboard == false && Config.SoundsPublicScript.BgMusic != null)
            {
                Config.SoundsPublicScript.BgMusic.Stop();
                Config.SoundsPublicScript.BgMusic = null;
            }
            if (LoadingUI.activeSelf)
            {
                return;
            }
            if (aniNode.GetComponent<Animator>().enabled == false)
            {
                aniNode.GetComponent<Animator>().enabled = true;
            }
            if (slider.value > 0)
            {
                slider.value -= 0.004f;
                slider.gameObject.SetActive(true);
            }
            else
            {
                slider.gameObject.SetActive(false);
            }
        }
        void Update()
        {
            bool a = KeyBindings.GetKeyDown(KeyBindingType.MoveLeft);
            bool d = KeyBindings.GetKeyDown(KeyBindingType.MoveRight);
            if (a | d)
            {
                slider.value += 0.1f;
                if (slider.value >= 1)
                {
                    // Unlike GuideWASD, completion here leaves IsCanUseKeyboard false, GlobalUI
                    // hidden and IsInGuide set. StartBorn3 later restores the music, the clue
                    // particle and IsInGuide once keyboard input is enabled again.
                    PlayerStates.CurrentState().IsCreated = true;
                    if (Config.PlayerCharacter.IsSleeping)
                        Config.PlayerCharacter.GetComponent<SliderControler>().BreakSleep();

                    this.gameObject.SetActive(false);

                    // StartBorn3 here is the prefab field of that name.
                    Instantiate(StartBorn3);
                    // SetActive(false) stops further Update calls at once, and Destroy removes the
                    // object at the end of the frame.
                    Destroy(this.gameObject);
                }
            }

        }
        public void ShowHelp()
        {
        }
    }

    public class GuideWASDRefreshText : MonoBehaviour
    {
        public GameObject TextNode;
        public void Refresh()
        {
            // Turning the node off and on in one call runs OnDisable and OnEnable on it and its
            // children, so components that act on enable start again.
            TextNode.SetActive(false);
            TextNode.SetActive(true);
        }
    }
}
