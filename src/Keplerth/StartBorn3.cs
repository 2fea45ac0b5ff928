/*
 * Plays a short scripted camera sequence over a fixed spot. On enable it turns the player toward
 * that spot and takes the camera from CameraManager. Update then pans and zooms in, runs an
 * Animator on this object, pans back, hands the camera back and starts a dialogue. Separately,
 * Update removes the whole object once keyboard input is enabled again and no background music is
 * set, restoring music, the tile's clue particle and the player's guide flag. OnDisable also runs
 * on destruction and returns the camera to CameraManager.
 */
using Mirror;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    public class StartBorn3 : MonoBehaviour
    {
        private GameObject globalUI;
        public SpriteRenderer sprite1;
        public SpriteRenderer sprite2;
        public RuntimeAnimatorController WM69Ani;
        /// <summary>
        /// The player faces this world position and the sequence shows its tile; the camera targets
        /// the same x and y.
        /// </summary>
        Vector3 brokenWM69Pos = new Vector3(55.75f, 52.25f, -2.996f);
        private GameObject WM69;
        private float cameraAniTime;
        private bool IsCameraAniStart;
        private bool IsWM69AniStart;
        /// <summary>
        /// IsWM69AniStart and IsWM69AniEnd make ZoonIn and ZoonOut run once each per sequence, even
        /// though Update passes through their time windows over many frames.
        /// </summary>
        private bool IsWM69AniEnd;

        void Start()
        {
            gameObject.transform.position = new Vector3(55.755f, 52.555f, -3 + 0.004f);
        }

        private void OnEnable()
        {
            Config.PlayerCharacter.CharacterModel.Face(brokenWM69Pos.x, brokenWM69Pos.y);
            // The tile may be absent, and every later use of WM69 checks for null.
            var tile = CheckState.GetTile(Camera.main.transform.position, brokenWM69Pos);
            if (tile != null)
            {
                WM69 = tile.gameObject;
                WM69.transform.Find("ClueParticle(Clone)")?.gameObject.SetActive(false);
            }
            startCameraAni();
        }

        void startCameraAni()
        {
            // Disabling CameraManager stops it from moving the camera while Update sets the
            // position and size directly.
            Camera.main.GetComponent<CameraManager>().enabled = false;
            cameraAniTime = 0;
            IsCameraAniStart = true;
            IsWM69AniStart = false;
            IsWM69AniEnd = false;
        }

        void endCameraAni()
        {
            IsCameraAniStart = false;
            Camera.main.GetComponent<CameraManager>().enabled = true;
            // The orthographic size is recomputed from the screen height, because the sequence
            // changed it.
            CameraManager.SetCameraSize(Screen.height);
        }

        private void OnDisable()
        {
            if (WM69 != null)
            {
                WM69.GetComponent<PlacementParticle>().enabled = true;
            }
            endCameraAni();
        }

        public void ZoonIn()
        {
            if (gameObject.GetComponent<Animator>() == null)
            {
                // An Animator is added only if none exists, so repeated calls don't stack
                // Animators.
                var ani = gameObject.AddComponent<Animator>();
                ani.runtimeAnimatorController = WM69Ani;
            }
        }
        public void ZoonOut()
        {
            if (gameObject.GetComponent<Animator>() != null)
            {
                Destroy(gameObject.GetComponent<Animator>());
            }
        }
        public void Over()
        {
            Config.DialogueScript.StartDialogue(11);
        }
        public void HidePlacement()
        {
            if (WM69 != null)
            {
                WM69.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        public void ShowPlacement()
        {
            if (WM69 != null)
            {
                WM69.transform.GetChild(0).gameObject.SetActive(true);
            }
        }
        void Update()
        {
            // This ending check runs every frame before the camera steps. Destroy takes effect at
            // the end of the frame, so the rest of this Update still runs once.
            if (Config.IsCanUseKeyboard && Config.SoundsPublicScript.BgMusic == null)
            {
                var sceBg = Config.SoundsPublicScript.InGameBgMusic;
                if (sceBg.Length > 0)
                {
                    var sound = sceBg[UnityEngine.Random.Range(0, sceBg.Length)];
                    Config.SoundsPublicScript.PlayBgMusic(sound);
                }
                if (WM69 != null)
                {
                    WM69.transform.Find("ClueParticle(Clone)")?.gameObject.SetActive(true);
                }
                Config.PlayerObj.GetComponent<PlayerController>().IsInGuide = false;
                Destroy(gameObject);
            }

            if (IsCameraAniStart)
            {
                cameraAniTime += Time.deltaTime;
                // Timeline in seconds: from 0 to 1.17 the camera pans and zooms in, from 1.17 to
                // 2.5 it holds while the Animator is added, from 2.5 to 3.67 the Animator is
                // removed and the camera pans and zooms back, and after that the sequence ends.
                if (cameraAniTime < 1.17)
                {
                    float t = (float)(cameraAniTime / 1.17);
                    Camera.main.transform.position = Vector3.Lerp(Config.PlayerObj.transform.position + Vector3.back * 120, new Vector3(55.75f, 52.25f, Config.PlayerObj.transform.position.z - 120), t);
                    // The zoom goes from max(3.89, height/200) to 2.7: on a 1080-pixel screen that
                    // is 5.4 down to 2.7, and on a 720-pixel screen 3.89 down to 2.7.
                    Camera.main.orthographicSize = Mathf.Lerp(Mathf.Max(3.89f, Screen.height / 200f), 540 / 200f, t);
                }
                else
                {
                    if (cameraAniTime < 2.5)
                    {
                        if (IsWM69AniStart == false)
                        {
                            IsWM69AniStart = true;
                            ZoonIn();
                        }

                    }
                    else
                    {
                        if (cameraAniTime < 3.67)
                        {
                            if (IsWM69AniEnd == false)
                            {
                                IsWM69AniEnd = true;
                                ZoonOut();
                            }
                            // Progress of the return half: at 3.085 seconds, t is 0.5.
                            float t = (float)((cameraAniTime - 2.5) / 1.17);
                            Camera.main.transform.position = Vector3.Lerp(new Vector3(55.75f, 52.25f, Config.PlayerObj.transform.position.z - 120), Config.PlayerObj.transform.position + Vector3.back * 120, t);
                            Camera.main.orthographicSize = Mathf.Lerp(540 / 200f, Mathf.Max(3.89f, Screen.height / 200f), t);
                        }
                        else
                        {
                            // endCameraAni clears IsCameraAniStart, so Over and its dialogue run
                            // only once.
                            endCameraAni();
                            Over();
                        }

                    }
                }
            }
        }
    }
}
