/*
 * Drives the day cycle and difficulty on every physics step while the game is not paused. It
 * advances the in-day frame counter and the global tick counters and shows the clock. At each
 * day's end it raises OnDayChange and refreshes shops. It then sets the black overlay, ambient
 * tint and CurState for the current phase. Finally it derives a difficulty factor from the day
 * count, deepest floor and difficulty level, and uses it to cap active monsters for the current
 * floor.
 */
using UnityEngine;
using UnityEngine.UI;
using Mirror;
//管理照明

namespace Keplerth
{
    public class LightManager : MonoBehaviour
    {
        public int maxRotationY = 100;
        public int slowRotationY = 30;

        /// <summary>
        /// 开始变黑的帧数
        /// </summary>
        public float ToDarkFrames = 2000.0f;
        /// <summary>
        /// 变黑之前的色彩渐变帧数
        /// </summary>
        public float DuringDuskFrames = 200.0f;
        /// <summary>
        /// 天黑或者天亮的过渡帧数
        /// </summary>
        public float ChangeFrame = 1000.0f;

        public float duskColorG = 0.69803923f;
        public float duskColorB = 0.3137255f;

        public float shadowStrength = 0.25f;

        public delegate void DayChange();

        /// <summary>
        /// 一天换算成帧数
        /// </summary>
        public static int OneDayFrames = 72000;

        /// <summary>
        /// 开始变亮的帧数
        /// </summary>
        public float ToLightFrames;
        /// <summary>
        /// 当前一天内的帧数
        /// </summary>
        private static float curFrames = 0.0f;
        /// <summary>
        /// Static, so every instance shares one in-day counter; SetCurFrames resyncs it from
        /// WorldTicks at Start.
        /// </summary>
        public static float CurFrames
        {
            get { return curFrames; }
            set { curFrames = value; }
        }

        private LightState curState = LightState.Light;                  // 当前光亮状态
        public LightState CurState
        {
            get { return curState; }
            set
            {
                curState = value;
            }
        }
        // 环境光颜色
        public Color curColor;
        public Color MaskAlpha = new Color(1, 1, 1, 0.8f);
        public Image BlackMask;

        public static DayChange OnDayChange;

        private void Start()
        {
            SetCurFrames();
        }
        /// <summary>
        /// 设置当前帧数
        /// </summary>
        public void SetCurFrames()
        {
            // WorldTicks 80000 gives 80000 % 72000 = 8000 frames into the day.
            CurFrames = Config.WorldTicks % OneDayFrames;
        }


        /// <summary>
        /// 获得游戏天数
        /// </summary>
        /// <returns></returns>
        public static int GetGameDay()
        {
            return (int)(Config.WorldTicks / OneDayFrames);
        }
        /// <summary>
        /// 返回当前环境光亮状态
        /// </summary>
        public LightState GetLightState()
        {
            return CurState;
        }

        /// <summary>
        ///  这里是处理那个不同帧数 照明的值
        /// </summary>
        private void FixedUpdate()
        {
            // Time.deltaTime inside FixedUpdate returns the fixed step, so GameTimeSeconds counts
            // unpaused physics time.
            if (Time.timeScale != 0)
            {
                CurFrames++;
                Config.WorldTicks++;
                Config.PlayerTicks++;
                Config.GameTimeSeconds += Time.deltaTime;

                // The day starts at 6 o'clock: frame 36000 shows 18, and frame 54000 gives 24,
                // which wraps to 0.
                int time = Mathf.FloorToInt(CurFrames * 24 / OneDayFrames) + 6;           // 当前帧数 * 24 / 一天总帧数 + 6点钟

                if (time >= 24)
                {
                    time -= 24;
                }

                GameInfoShow.This.ShowCurTime(time);                                        // 显示游戏时间

                if (CurFrames >= OneDayFrames)
                {
                    // Listeners fire before CurFrames resets, and the reset lets the lighting
                    // below treat the new day as frame 0.
                    OnDayChange?.Invoke();
                    TilePlacement.RefreshAllShops();
                    CurFrames = 0;
                }

                // Any nonzero floor that is not a space floor gets the full overlay and white
                // ambient regardless of time.
                if (Config.FloorIndex != 0 && !PlayerSpace.IsInSpaceFloor(Config.FloorIndex))
                {
                    BlackMask.color = new Color(0, 0, 0, MaskAlpha.a);
                    RenderSettings.ambientLight = Color.white;
                }

                else if(CurFrames > ToLightFrames && CurFrames <= OneDayFrames)
                {
                    CurState = LightState.ToLight;
                    float t = (CurFrames - ToLightFrames) / ChangeFrame;
                    BlackMask.color = new Color(0, 0, 0, MaskAlpha.a * (1 - Mathf.Clamp01(t)));          // 全黑覆盖颜色
                }
                else if(CurFrames <= ToDarkFrames)
                {
                    // Frames up to ToDarkFrames clear the overlay but leave the ambient colour as
                    // last set.
                    CurState = LightState.Light;
                    BlackMask.color = new Color(0, 0, 0, 0);
                    // With defaults, frames 1800 to 2000 blend ambient toward the dusk colour:
                    // frame 1900 gives t 0.5 and green 1 - 0.302 × 0.5 ≈ 0.85.
                    if (CurFrames > ToDarkFrames - DuringDuskFrames && CurFrames <= ToDarkFrames)
                    {
                        float t = (CurFrames - (ToDarkFrames - DuringDuskFrames)) / DuringDuskFrames;
                        curColor.g = 1 - (1 - duskColorG) * t;
                        curColor.b = 1 - (1 - duskColorB) * t;
                        RenderSettings.ambientLight = curColor;
                    }
                }
                else if( CurFrames > ToDarkFrames && CurFrames <= ToDarkFrames + ChangeFrame)
                {
                    // Over the next ChangeFrame frames the overlay alpha rises from 0 to
                    // MaskAlpha.a while the ambient tint returns from the dusk colour to white.
                    float t = (CurFrames - ToDarkFrames) / ChangeFrame ;
                    curColor.g = 1 - (1 - duskColorG) * (1-t);
                    curColor.b = 1 - (1 - duskColorB) * (1-t);
                    RenderSettings.ambientLight = curColor;
                    CurState = LightState.ToDark;
                    BlackMask.color = new Color(0, 0, 0, MaskAlpha.a * (t));
                }
                else if(CurFrames > ToDarkFrames + ChangeFrame)
                {
                    CurState = LightState.Dark;
                    BlackMask.color = new Color(0, 0, 0, MaskAlpha.a);
                }

                // 难度值计算
                int curDay = GetGameDay();
                GameInfoShow.This.ShowCurDay(curDay + 1);                      // 接口，显示游戏天数 
                float difficulty = 1;
                // From the fifth floor on, difficulty is fixed per level; before that it grows 0.1
                // per day up to a cap, so Normal with curDay 3 gives 0.8 + 0.3 = 1.1.
                if (WorldStates.CurrentState().DeepestFloor >= 5)       // 如果地图层数大于等于5层  则难度值最大
                {
                    if (WorldStates.CurrentState().DifficultyLevel == (int)DifficultyLevel.Hell)
                    {
                        difficulty = 2;
                    }
                    else if (WorldStates.CurrentState().DifficultyLevel == (int)DifficultyLevel.Normal)
                    {
                        // 正常难度
                        difficulty = 1.5f;
                    }
                    else
                    {
                        // 简单难度  
                        difficulty = 1f;
                    }
                }
                else
                {
                    if (WorldStates.CurrentState().DifficultyLevel == (int)DifficultyLevel.Hell)
                    {
                        difficulty = Mathf.Min(2, 1.2f + curDay * 0.1f);
                    }
                    else if (WorldStates.CurrentState().DifficultyLevel == (int)DifficultyLevel.Normal)
                    {
                        difficulty = Mathf.Min(1.8f, 0.8f + curDay * 0.1f);
                    }
                    else
                    {
                        difficulty = Mathf.Min(1, 0.4f + curDay * 0.1f);
                    }
                }


                // MaxCount scales a per-floor base by difficulty and rounds up: 10 × 1.1 on floor
                // 0 gives 11; floors 1 to 4 use 7 and every other value uses 9.
                if (Config.FloorIndex == 0)
                {
                    Config.MonsterActives.MaxCount = Mathf.CeilToInt(10 * difficulty);
                }
                else if (Config.FloorIndex > 0 && Config.FloorIndex < 5)
                {
                    Config.MonsterActives.MaxCount = Mathf.CeilToInt(7 * difficulty);
                }
                else
                {
                    Config.MonsterActives.MaxCount = Mathf.CeilToInt(9 * difficulty);
                }
            }
        }
    }
}
