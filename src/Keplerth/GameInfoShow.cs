/*
 * Writes the HUD clock, day, floor name and difficulty icon, using language texts. Time and day
 * calls return early when the value is unchanged, and LanguageRefresh forces every label to redraw
 * with the cached values.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Keplerth
{
	public class GameInfoShow:MonoBehaviour
	{
		public static GameInfoShow This;
		public UnityEngine.UI.Text Time;
		public UnityEngine.UI.Text Day;
		public UnityEngine.UI.Text Floor;
		public UnityEngine.UI.Image DifficultImage;
		public Sprite[] DifficultImageList;

		public Text ItemBrokenTipsText;
		public Text RoomIdText;

		void Start () {
			ShowOtherGlobalText();
			RoomIdText.transform.gameObject.SetActive(false);
		}
		void Awake(){
			This = this;
			// Level n uses sprite n - 1, and level 0 is logged as uninitialised.
			if(WorldStates.CurrentState().DifficultyLevel != 0) {
				DifficultImage.sprite = DifficultImageList[WorldStates.CurrentState().DifficultyLevel-1];
			} else {
				Debug.LogError("地图难度未初始化");
			}

		}

		int lastTime = -1;
		/// <summary>
		/// Converts 0–23 to a 12-hour clock. 0 shows 12 with the first suffix, 12 shows 12 with the
		/// second suffix, and 15 becomes 3 with the second suffix.
		/// </summary>
		public void ShowCurTime(int time, bool langeageRefresh = false){
			if(lastTime == time && !langeageRefresh)return;
			lastTime = time;
			if(time == 0){
				Time.text = "12 " + Config.GetLangText("UIStartGame63");
			}
			else if(time < 12)
			{
				Time.text = time.ToString()+" " + Config.GetLangText("UIStartGame63");
			}
			else if(time == 12)
			{
				Time.text = "12 " + Config.GetLangText("UIStartGame64");
			}
			else
			{
				Time.text = (time-12).ToString()+" " + Config.GetLangText("UIStartGame64");
			}
		}
		int lastDay = -1;
		public void ShowCurDay(int day, bool langeageRefresh = false){
			if(lastDay == day && !langeageRefresh)return;
			lastDay = day;
			Day.text = Config.GetLangText("UIStartGame65") + "  " + day.ToString() +"  " + Config.GetLangText("UIStartGame66");
		}
		int lastFloor = -1;
		/// <summary>
		/// Has no unchanged-value check. Floor 0, positive floors and -1 get fixed texts, then
		/// personal space floors, then any remaining index.
		/// </summary>
		public void ShowCurFloor(int floor, bool langeageRefresh = false){
			lastFloor = floor;
			if(floor == 0)
			{
				Floor.text = Config.GetLangText("UIStartGame67");
			}
			else if(floor > 0)
			{
				Floor.text = Config.GetLangText("UIStartGame68") + floor.ToString() + Config.GetLangText("UIStartGame69");
			}
			else if(floor == -1)
			{
				Floor.text = Config.GetLangText("UIStartGame98");
			} else if(PlayerSpace.IsInSpaceFloor(floor)){
				Floor.text = Config.GetLangText("UIStartGame148");
			} else {
				Floor.text = Config.GetLangText("UIStartGame149");
			}
		}

		public void LanguageRefresh(){
			ShowCurTime(lastTime, true);
			ShowCurDay(lastDay, true);
			ShowCurFloor(lastFloor, true);
			ShowOtherGlobalText();
		}

		public void ShowOtherGlobalText(){
			if(ItemBrokenTipsText != null) {
				ItemBrokenTipsText.text = Config.GetLangText("HelpInfos20");
			}
			if(InGameGuidance.instance != null) {
				InGameGuidance.instance.SetLang();
			}
		}

	}
}
