/*
 * Debug tool that keeps an Animator clip and an AudioSource in step for timing work. The slider
 * holds a normalized position. StartAni plays AI-DialogBoxAni from that point and seeks the audio
 * to slider × 18 seconds. StopAni disables the animator and pauses the audio. Update shows the
 * current audio time every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class EditAudio : MonoBehaviour
    {
        public GameObject aniNode;
        public AudioSource audio;
        public Slider slider;
        public Text text;
        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            Debug.Log(aniNode.GetComponent<Animator>().GetNextAnimatorStateInfo(-1).normalizedTime);
            // F2 formats to two decimals; for example, 3.14159 is shown as 3.14.
            string tempValue = audio.time.ToString("F2");
            text.text = tempValue;
        }

        public void OnEndEditSlider()
        {
            StopAni();
            // Slider 0–1 maps to 0–18 seconds of audio; for example, 0.5 seeks to 9 s.
            audio.time=slider.value*18;
        }

        public  void StartAni()
        {
            aniNode.GetComponent<Animator>().enabled = true;
            aniNode.GetComponent<Animator>().Play("AI-DialogBoxAni",0,slider.value);
            audio.time = slider.value * 18;
            // isPlaying is false both when stopped and when paused, so after StopAni this takes
            // the Play branch from the time just set.
            if (!audio.isPlaying)
            {
                audio.Play();
            }
            else
            {
                audio.UnPause();
            }
           
        }

        public void StopAni()
        {
            aniNode.GetComponent<Animator>().enabled = false;
            audio.Pause();
        }
    }
}
