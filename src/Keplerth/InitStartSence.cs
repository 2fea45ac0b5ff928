/*
 * Prepares global state when the start scene wakes. It first ensures the persistent CreatureList
 * and DropItems objects exist. It then wires the sound script into Config, loads saved settings
 * and applies the audio volumes. Next it creates the map and character save directories,
 * initializes world, player and key-binding data, and applies the saved UI scale. All of this runs
 * in Awake, so it is done before any Start in the scene, and the start button is enabled only as
 * the final step.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class InitStartSence : MonoBehaviour
    {
        public EscUI escUiNode;

        public Button startUiNode;

        public GameObject CreatureList;

        public GameObject DropItems;

        private void Awake()
        {
            this.CreateNodes();
            Config.SoundsPublicScript = base.transform.GetComponent<SoundsPublic>();
            Config.SavedDataInit();
            Config.SoundsPublicScript.SetBgMusicVolume(Config.BgSoundEnable, PlayerPrefs.GetFloat("BgSoundVolume", 0.65f));
            Config.SoundsPublicScript.SetSoundEffectVolume(Config.SoundEffectEnable, Config.SoundEffectVolume);
            Directory.CreateDirectory(Config.MapDataFilePath);
            Directory.CreateDirectory(Config.CharacterDataFilePath);
            WorldStates.Init();
            PlayerStates.Init();
            KeyBindings.Load();
            this.SetUIScale();
            Workshop.InitConfig();
            startUiNode.interactable = true;
        }

        /// <summary>
        /// Looking the object up by name keeps one copy of each across scene reloads. The first
        /// visit instantiates it and marks it DontDestroyOnLoad, and later visits find it and call
        /// Reset instead. The clone is renamed because Instantiate appends "(Clone)", which would
        /// make the next Find miss it.
        /// </summary>
        private void CreateNodes()
        {
            string name = "CreatureList";
            GameObject gameObject = GameObject.Find(name);
            if (gameObject == null)
            {
                var go = UnityEngine.Object.Instantiate(this.CreatureList);
                go.name = name;
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            else
            {
                gameObject.GetComponent<MonsterActives>().Reset();
            }
            name = "DropItems";
            GameObject gameObject2 = GameObject.Find(name);
            if (gameObject2 == null)
            {
                var go = UnityEngine.Object.Instantiate(this.DropItems);
                go.name = name;
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            else
            {
                gameObject2.GetComponent<DropItems>().Reset();
            }
        }

        private void SetUIScale()
        {
            // Clamps the saved percentage (default 100) into the UI-scale slider's range before
            // applying it, so an out-of-range stored value ends at the nearest slider limit.
            int uiScale = PlayerPrefs.GetInt("UiScale", 100);
            if (uiScale < escUiNode.GetComponent<EscUI>().UiScaleSlider.minValue)
            {
                uiScale = (int)escUiNode.GetComponent<EscUI>().UiScaleSlider.minValue;
            }
            else if (uiScale > escUiNode.GetComponent<EscUI>().UiScaleSlider.maxValue)
            {
                uiScale = (int)escUiNode.GetComponent<EscUI>().UiScaleSlider.maxValue;
            }
            escUiNode.SetUiScale(uiScale);
        }

        private void Update()
        {
        }
    }
}
