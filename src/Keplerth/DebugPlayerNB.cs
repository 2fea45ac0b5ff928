/*
 * Debug cheat panel for the player character. NBOnClick hides the dark mask and walk box, extends
 * action range, and attaches buffs 9999 and 9997. YSOnClick makes the player a non-target and dims
 * its sprites, and NormalOnClick undoes both and resets speed. Other buttons set speed, attach a
 * typed buff, start a dialogue, or play a night ambience. Further buttons load NewBuildMode
 * through the loading scene or run a capture-rate simulation that logs its results.
 */
using UnityEngine;
using UnityEngine.UI;
using DataBase;

namespace Keplerth
{
    public class DebugPlayerNB : MonoBehaviour
    {
        public GameObject handLight;
        public GameObject DarkMask;
        public InputField speedText;
        public InputField buffText;
        public InputField StartDialogueId;
        public int TimesMin = 5;//测试抓捕 最小次数
        public int TimesMax = 15;//测试抓捕 最大次数
        public int Range = 50;//测试抓捕 最大差值
        void Start()
        {
        }
        void Update()
        {
        }
        public void NBOnClick()
        {
            DarkMask.SetActive(false);
            Config.PlayerCharacter.WalkBox.SetActive(false);
            Config.PlayerCharacter.ActDistanceScale = 1000;
            Config.PlayerCharacter.transform.GetComponent<BuffControl>().AttachBuff(9999, BuffTypeIndex.None);//50倍攻击力
            Config.PlayerCharacter.transform.GetComponent<BuffControl>().AttachBuff(9997, BuffTypeIndex.None);//无敌
        }

        public void YSOnClick()
        {
            Config.PlayerCharacter.type = CharacterType.NoneTarget;
            // Only the direction objects of parts[0] are tinted; NormalOnClick restores the same
            // set to white.
            GameObject[] allParts = Config.PlayerCharacter.CharacterModel.parts[0].direction;
            foreach (var part in allParts)
            {
                // Reading .material gives each renderer its own material instance, so the tint
                // applies to this part only.
                part.GetComponent<SpriteRenderer>().material.color = Color.white * 0.5f;
            }
        }
        public void Tteest ()
        {
            // fail counts attempts for the capture in progress and is reset to 0 after each
            // success, so each of the 100000 trials starts fresh.
            int fail = 0;
            int Sum = 0;
            int Max = 0;
            //进行10W次模拟抓捕测试
            for(int i = 0; i < 100000; i++)
            {
                //不抓到就一直测试
                for(int j =0; j < 999999999; j++)
                {
                    // The threshold is 100·1.05^fail against a roll of 0–999. On the first attempt
                    // a roll of 100 or less succeeds (101 of 1000 values). From 48 prior failures
                    // the threshold passes 999, so success is certain.
                    float tempNei = 100f * Mathf.Pow(1.05f, fail);//假设内定获取抓捕概率每次增加%5
                    fail++;
                    if (Random.Range(0, 1000) <= tempNei)
                    {
                        Sum += fail;
                        // Max keeps the longest run, and Sum divided by 100000 below gives the
                        // mean number of attempts per capture.
                        Max = Mathf.Max(Max, fail);
                        fail = 0;
                        break;
                    }
                }
            }
            Debug.Log("平均抓捕次数：" + (Sum / 100000f));
            Debug.Log("最大次数：" + Max);
        }
        public void NormalOnClick()
        {
            // A MoveForce of 80 is 2 × 40, the same speed-to-force ratio SetSpeed uses.
            Config.PlayerCharacter.MoveSpeed = 2f;
            Config.PlayerCharacter.MoveForce = 80;
            DarkMask.SetActive(true);
            Config.PlayerCharacter.WalkBox.SetActive(true);
            Config.PlayerCharacter.ActDistanceScale = 1;
            Config.PlayerCharacter.transform.GetComponent<BuffControl>().DetachBuff(9999, BuffTypeIndex.None);//50倍攻击力
            Config.PlayerCharacter.transform.GetComponent<BuffControl>().DetachBuff(9997, BuffTypeIndex.None);//无敌

            Config.PlayerCharacter.type = CharacterType.Player;
            GameObject[] allParts = Config.PlayerCharacter.CharacterModel.parts[0].direction;
            foreach (var part in allParts)
            {
                part.GetComponent<SpriteRenderer>().material.color = Color.white ;
            }
        }
        public void SetSpeed()
        {
            // The text must parse as a float. For example, a speed of 3 gives MoveForce 120.
            float tempValue= float.Parse(speedText.text);
            Config.PlayerCharacter.MoveSpeed = tempValue;
            Config.PlayerCharacter.MoveForce = tempValue * 40;
        }

        public void AddBuff()
        {

            if (buffText.text != null)
            {

              
                // The null check does not cover empty or non-numeric text, which int.Parse rejects
                // with an exception.
                int buffID = int.Parse(buffText.text);
                Config.PlayerCharacter.transform.GetComponent<BuffControl>().AttachBuff(buffID, BuffTypeIndex.None);
            }
        }

        public void TestDialogue()
        {

            int dialogueId = int.Parse(StartDialogueId.text);
            Config.DialogueScript.StartDialogue(dialogueId);
        }
        public void ShowVillage()
        {
        }
        public void SoundTest()
        {
            Config.SoundsPublicScript.StartOneEnvironmentSound(Config.SoundsPublicScript.EnvironmentNight);   
        }
        public void OpenNewBuildMode()
        {
            // LoadName is set first, then LoadingScene is loaded in Unity's default single mode,
            // which unloads the current scene.
            Config.LoadName = "NewBuildMode";
            UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingScene");
        }
    }
}
