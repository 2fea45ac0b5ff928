/*
 * Drives the Esc menu and its settings panel. EscSetting loads the current language, screen,
 * quality, guidance, volume and UI scale into the controls and saves the original volumes and
 * scale. Volume and UI-scale changes take effect at once, while language, resolution, full screen,
 * quality and guidance are applied only by OkButtonOnClick, which then reloads the map.
 * CancelButtonOnClick restores the saved volumes and scale, and the menu also handles leaving for
 * the main menu and quitting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Quavora;

namespace Keplerth
{
    public class EscUI : MonoBehaviour
    {
        public GameObject EscBg;
        public GameObject SettingBg;
        public GameObject KeyBindingsUI;
        public GameObject FontFamilyBg;
        public UILanguageDropDown LanguageNode;
        public GameObject Language;
        public UILanguageDropDown ResolutionNode;
        public GameObject Resolution;
        public UnityEngine.UI.Text ResolutionText;
        public GameObject ResolutionArrow;
        public UnityEngine.UI.Text TxtFont;
        public bool FullScreen;
        public UnityEngine.UI.Text FullScreenText;
        public int curQuality;
        private int SelectQuality;
        public UnityEngine.UI.Text QualityText;
        private int allQualityLevelNumber;
        public UnityEngine.UI.Toggle MusicEnable;
        public UnityEngine.UI.Slider MusicSlider;
        public UnityEngine.UI.Text MusicValue;
        /// <summary>
        /// Saved by EscSetting so Cancel can undo live slider changes. OriginalSoundEffectValue and
        /// OriginalUiScale work the same way.
        /// </summary>
        private float OriginalMusicValue;//点击取消后备用
        public UnityEngine.UI.Slider UiScaleSlider;
        public UnityEngine.UI.Text UiScaleValue;
        private int OriginalUiScale;
        public UnityEngine.UI.CanvasScaler[] ControlCanvas;
        public UnityEngine.UI.Toggle SoundEffectEnable;
        public UnityEngine.UI.Slider SoundEffectSlider;
        public UnityEngine.UI.Text SoundEffectValue;
        private float OriginalSoundEffectValue;//点击取消后备用
        public bool IsInGameGuidanceOn;
        public UnityEngine.UI.Text InGameGuidanceText;
        /// <summary>
        /// Static flag set just before Application.Quit when the player quits through this menu.
        /// </summary>
        public static bool IsEscQuit;

        private void Start()
        {
        }
        private void Update()
        {
            // EscUIResolutionList calls Selected on its dropdown in Start and Normal in OnDestroy,
            // so while a dropdown list is open Esc does not cancel the settings.
            if (Input.GetKeyDown(KeyCode.Escape) && this.SettingBg.activeSelf && this.LanguageNode.isNormal && this.ResolutionNode.isNormal)
            {
                this.CancelButtonOnClick();
            }
            // The labels are refreshed every frame from the sliders: a music value of 0.75 shows
            // "75".
            this.MusicValue.text = ((int)(this.MusicSlider.value * 100)).ToString();
            this.SoundEffectValue.text = ((int)(this.SoundEffectSlider.value * 100)).ToString();
            this.UiScaleValue.text = this.UiScaleSlider.value.ToString();
        }
        //按钮-点击储存
        public void EscSaveToMain()
        {
            // Stops networking before the shared SaveToMain path runs.
            KNetworkManager.StopNetwork();
            SaveToMain();

        }

        public static void SaveToMain()
        {
            //开始读取屏幕
            Time.timeScale = 1;
            Config.Data.OnCloseScene();

            // Both branches go to "StartGame"; only multiplayer also resets the network manager.
            if (KNetworkManager.IsMultiple())
            {
                Config.LoadName = "StartGame";
                //从多人模式返回
                KNetworkManager.ResetManager();
            }
            else
            {
                Config.LoadName = "StartGame";
            }
            UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingScene");
        }
        //退出游戏
        public void EscSaveExit()
        {
            // Resets the time scale and sets IsEscQuit before the application quits.
            Time.timeScale = 1;
            IsEscQuit = true;
            Application.Quit();
        }
        //按钮-设置
        public void EscSetting()
        {
            //切换面板
            this.EscBg.SetActive(false);
            this.SettingBg.SetActive(true);
            MouseManager.UiState = UIState.SettingUIOpen;
            //加载语言表
            this.Language.GetComponent<UnityEngine.UI.Dropdown>().options.Clear();
            // Starts at 1, so entry 0 of LanguageNames never appears in the list and option index
            // i maps to language i+1.
            for (int i = 1; i < Config.LanguageNames.Count; i++)
            {
                //创建item
                UnityEngine.UI.Dropdown.OptionData option = new UnityEngine.UI.Dropdown.OptionData();
                //设置文本
                option.text = Config.LanguageNames[i];
                this.Language.GetComponent<UnityEngine.UI.Dropdown>().options.Add(option);
            }
            // Turns the language into an option index: a SelectLanguage of 3 selects option 2,
            // which shows LanguageNames[3]. Values below 1 fall back to option 0.
            int value = (int)Config.SelectLanguage - 1;
            if (value < 0)
            {
                value = 0;
            }
            this.Language.GetComponent<UnityEngine.UI.Dropdown>().value = value;
            if ((int)Config.SelectLanguage < this.Language.GetComponent<UnityEngine.UI.Dropdown>().options.Count)
            {
                this.Language.GetComponent<UnityEngine.UI.Dropdown>().captionText.text = this.Language.GetComponent<UnityEngine.UI.Dropdown>().options[value].text;
            }
            //是否全屏值
            this.FullScreen = Screen.fullScreen;
            //如果全屏，则显示全屏选项，隐藏分辨率
            if (this.FullScreen)
            {
                this.FullScreenText.text = Config.GetLangText("UIEsc12");
                this.Resolution.GetComponent<UnityEngine.UI.Dropdown>().interactable = false;
                this.ResolutionText.color = new Color(0.4f, 0.4f, 0.4f);
                this.ResolutionArrow.SetActive(false);
            }
            else
            {
                this.FullScreenText.text = Config.GetLangText("UIEsc13");
                this.Resolution.GetComponent<UnityEngine.UI.Dropdown>().interactable = true;
                this.ResolutionText.color = new Color(1, 1, 1);
                this.ResolutionArrow.SetActive(true);
            }
            //教学开关
            this.IsInGameGuidanceOn = Config.IsInGameGuidanceOn;
            this.ShowInGameGuidanceValue();
            //品质值
            this.curQuality = QualitySettings.GetQualityLevel();
            // SelectQuality is the pending choice that the arrows change; it is applied only in
            // OkButtonOnClick.
            this.SelectQuality = this.curQuality;
            this.QualityText.text = Config.GetLangText("UIQuality" + this.SelectQuality);
            // The number of quality levels is the upper bound for SwichQualityRight.
            this.allQualityLevelNumber = QualitySettings.names.Length;
            //音量开关
            this.MusicEnable.isOn = true;
            this.MusicSlider.value = Config.bgSoundVolume;
            //赋值原音量
            this.OriginalMusicValue = this.MusicSlider.value;
            this.SoundEffectEnable.isOn = true;
            this.SoundEffectSlider.value = Config.SoundEffectVolume;
            this.OriginalSoundEffectValue = this.SoundEffectSlider.value;
            // 缩放比值
            this.UiScaleSlider.value = Config.UiScale;
            this.OriginalUiScale = (int)this.UiScaleSlider.value;
            // 读取字体
            this.TxtFont.text = ResourceConfig.CurFont.name;
        }
        public void OkButtonOnClick()
        {
            //保存玩家的偏好语言
            int value = this.Language.GetComponent<UnityEngine.UI.Dropdown>().value + 1;
            PlayerPrefs.SetInt("ModLanguage", value);
            Config.SelectLanguage = (LanguageType)value;
            //刷新语言表
            Config.DictLang.Clear();
            this.transform.GetComponent<EscUI_Text>().OnEnable();
            GameInfoShow.This?.LanguageRefresh();
            //保存玩家修改的分辨率（或全屏）
            if (this.FullScreen)
            {
                //选择全屏
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, this.FullScreen);
                // 设置UI比例并赋值给当前分辨率
                this.SetUiScaleForResolution((int)this.UiScaleSlider.value, Screen.currentResolution.height);
                CameraManager.SetCameraSize(Screen.currentResolution.height);
            }
            else
            {
                //非全屏
                int[] value1 = this.Resolution.GetComponent<UIResolutionSetDropdown>().SelectResolution;
                // Windowed mode uses the size chosen in the dropdown and stores the dropdown index
                // under "ResolutionValue".
                Screen.SetResolution(value1[0], value1[1], this.FullScreen);
                PlayerPrefs.SetInt("ResolutionValue", this.Resolution.GetComponent<UIResolutionSetDropdown>().mDropdown.value);
                //设置UI比例
                this.SetUiScaleForResolution((int)this.UiScaleSlider.value, value1[1]);
                CameraManager.SetCameraSize(value1[1]);
            }
            // Applies the quality level chosen with the arrows, including changes that are costly
            // to apply.
            QualitySettings.SetQualityLevel(this.SelectQuality, true);
            Achievement.SetInGameGuidance(this.IsInGameGuidanceOn);
            this.ShowEscUI();

            //重刷新地图
            if (Config.TiledMap != null)
            {
                // When a map is loaded it is cleared and rebuilt, so the new settings apply to it.
                Config.TiledMap.ClearData();
                Config.TiledMap.ResetMap(true);
            }
        }
        private void ShowEscUI()
        {
            this.EscBg.SetActive(true);
            this.SettingBg.SetActive(false);
            MouseManager.UiState = UIState.EscUIOpen;
        }
        public void CancelButtonOnClick()
        {
            // Only volumes and UI scale are restored, since they are the only settings that take
            // effect before Ok.
            this.ShowEscUI();
            //重置音量音效
            Config.SoundsPublicScript.SetBgMusicVolume(this.MusicEnable.isOn, this.OriginalMusicValue);
            Config.SoundsPublicScript.SetSoundEffectVolume(this.SoundEffectEnable.isOn, this.OriginalSoundEffectValue);
            // 重设缩放比
            this.SetUiScale(this.OriginalUiScale);
        }
        public void ContinueGameOnClick()
        {
            // Finds the object by its name string, so the scene object must keep exactly this
            // name.
            GameObject.Find("GlobalDataManger").GetComponent<KeyboardManager>().Esc();
        }
        public void FullScreenSettingOnClick()
        {
            // Only flips the pending value and greys or enables the resolution controls; the
            // screen changes in OkButtonOnClick.
            this.FullScreen = !this.FullScreen;
            if (this.FullScreen)
            {
                this.FullScreenText.text = Config.GetLangText("UIEsc12");
                this.Resolution.GetComponent<UnityEngine.UI.Dropdown>().interactable = false;
                this.ResolutionText.color = new Color(0.4f, 0.4f, 0.4f);
                this.ResolutionArrow.SetActive(false);
            }
            else
            {
                this.FullScreenText.text = Config.GetLangText("UIEsc13");
                this.Resolution.GetComponent<UnityEngine.UI.Dropdown>().interactable = true;
                this.ResolutionText.color = new Color(1, 1, 1);
                this.ResolutionArrow.SetActive(true);
            }
        }
        //切换品质
        public void SwichQualityLeft()
        {
            // Stops at 0; the label reads from the "UIQuality" text key followed by the level
            // number.
            this.SelectQuality--;
            if (this.SelectQuality < 0)
            {
                this.SelectQuality = 0;
            }
            this.QualityText.text = Config.GetLangText("UIQuality" + this.SelectQuality);
        }
        public void SwichQualityRight()
        {
            // Stops at the last level: with 6 levels, pressing right at level 5 keeps it at 5.
            this.SelectQuality++;
            if (this.SelectQuality > this.allQualityLevelNumber - 1)
            {
                this.SelectQuality = this.allQualityLevelNumber - 1;
            }
            this.QualityText.text = Config.GetLangText("UIQuality" + this.SelectQuality);
        }
        //背景音乐停用开关
        public void BgMusicChanged()
        {
            // Applies the slider value at once; Cancel puts back the value saved in EscSetting.
            Config.SoundsPublicScript.SetBgMusicVolume(this.MusicEnable.isOn, this.MusicSlider.value);
        }
        public void SoundEffectChanged()
        {
            Config.SoundsPublicScript.SetSoundEffectVolume(this.SoundEffectEnable.isOn, this.SoundEffectSlider.value);
        }
        //设置键位
        public void OnClickKeyBindings()
        {
            this.KeyBindingsUI.SetActive(true);
        }
        //应手动引导
        public void OnClickInGameGuidance()
        {
            // Only the pending value changes here; OkButtonOnClick passes it on to
            // Achievement.SetInGameGuidance.
            this.IsInGameGuidanceOn = !this.IsInGameGuidanceOn;
            this.ShowInGameGuidanceValue();
        }
        private void ShowInGameGuidanceValue()
        {
            if (this.IsInGameGuidanceOn)
            {
                this.InGameGuidanceText.text = Config.GetLangText("UIStartGame77");
            }
            else
            {
                this.InGameGuidanceText.text = Config.GetLangText("UIStartGame78");
            }
        }
        //设置字体
        public void OnClickFontFamily()
        {
            this.SettingBg.SetActive(false);
            this.FontFamilyBg.SetActive(true);
        }
        public void CancelFontFamily()
        {
            this.FontFamilyBg.SetActive(false);
            this.SettingBg.SetActive(true);
            // Refreshes the font label on return, so a font picked in the font panel shows up
            // here.
            this.TxtFont.text = ResourceConfig.CurFont.name;
        }
        public void SetUiScaleSillderChanged()
        {
            this.SetUiScale((int)this.UiScaleSlider.value);

        }
        /// <summary>
        /// 设置UI比例
        /// </summary>
        /// <param name="value">直接数值，范围 50-150</param>
        public void SetUiScale(int value)
        {
            // The scale is relative to a 1080-pixel screen height: a value of 100 at 1440 gives a
            // factor of about 1.33, and at 1080 gives 1.0. The value is also saved under
            // "UiScale".
            float ScreenRate = (float)Screen.height / 1080;
            if (this.ControlCanvas.Length > 0)
            {
                foreach (var item in this.ControlCanvas)
                {
                    item.scaleFactor = value * ScreenRate / 100;
                }
            }
            PlayerPrefs.SetInt("UiScale", value);
            Config.UiScale = value;
        }
        /// <summary>
        /// 点击ok设置UI比例，并且为当前分辨率储存缩放,设置比率
        /// </summary>
        /// <param name="scale">-50 -150</param>
        /// <param name="height">当前设定的高</param>
        public void SetUiScaleForResolution(int scale, int height)
        {
            // Same formula as SetUiScale, but using the height just requested, because
            // Screen.height does not yet report it.
            float ScreenRate = (float)height / 1080;
            if (this.ControlCanvas.Length > 0)
            {
                foreach (var item in this.ControlCanvas)
                {
                    item.scaleFactor = scale * ScreenRate / 100;
                }
            }
            PlayerPrefs.SetInt("UiScale", scale);
            Config.UiScale = scale;
        }
    }
}
