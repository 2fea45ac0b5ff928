using Keplerth;
using System;
using System.Collections.Generic;
using System.Security.Principal;
using UnityEngine;
using UnityEngine.Profiling;

namespace Keplerth {


    /// <summary>
    /// 随机数的管理类
    /// 在场景内的随机数统一用此类来生成
    /// </summary>
    public partial class Utility {
        //我的随机数，用静态，也就是说场景内共用一个随机数生成器，使用范围是[begin, end)
        static MonoV30Random systemRandom = new MonoV30Random();

        /// <summary>
        /// 生成Unity Random的随机数
        /// </summary>
        public static int UnityRange(int begin, int end) {          
            return UnityEngine.Random.Range(begin,end);
        }
        /// <summary>
        /// 生成Unity Random的随机数
        /// </summary>
        public static float UnityRange(float begin, float end) {
            return UnityEngine.Random.Range(begin, end);
        }

        /// <summary>
        /// 生成Mono v3.0.0 Random的随机数
        /// </summary>
        public static int Range(int begin, int end) {
            // Modulo of a non-negative Next() keeps the result in [begin, end); for example
            // Next()=17, begin 3, end 8 gives 17%5+3=5. If begin equals end, this divides by zero.
            return (systemRandom.Next() % (end - (begin))) + (begin);
        }
        /// <summary>
        /// Mono v3.0.0 Random-系统随机数的生成器 如果要统一随机序列使用相同的种子，就调用SetRandom这个函数
        /// </summary>
        public static float Range(float begin, float end) {
            // Returns a value in [begin, end) from the shared seeded generator, not from Unity's
            // generator.
            return (float)(systemRandom.NextDouble() * (end - begin) + begin);
        }
        /// <summary>
        /// 两点在XY平面上的距离
        /// </summary>
        public static double DistanceBetween(Vector3 position1, Vector3 position2) {
            Vector3 offset = position1 - position2;
            // Z is ignored, so points differing only in depth count as zero distance.
            return Math.Sqrt(offset.x * offset.x + offset.y * offset.y);
        }
        /// <summary>
        /// 根据当前种子的哈希值来获取确定的随机数结果，一般用于获取基于当前世界结果的随机数
        /// 例如不同宝箱生成的不同可能性宝物按一定比率放到宝箱里面
        /// </summary>
        /// <param name="seedStr"> 宝箱的特定种子，例如宝箱的坐标 </param>
        public static void SetRandom(string seedStr) {
            // Seeding from the world seed plus a location string makes the same world and place
            // always give the same sequence; this replaces the shared generator for every later
            // Range call.
            systemRandom = new MonoV30Random(GetHashCodeMono300(WorldStates.CurrentState().GetSeed() + seedStr));
        }
        /// <summary>
        /// String hash as Mono v3.0.0's String.GetHashCode computes it (h = h * 31 + c over the
        /// UTF-16 chars, wrapping), so it is the same on every run and platform; world seeds,
        /// map pieces and sprite cache keys depend on it.
        /// </summary>
        public static int GetHashCodeMono300(string str) {
            int h = 0;
            unchecked {
                for (int i = 0; i < str.Length; i++) {
                    h = (h << 5) - h + str[i];
                }
            }
            return h;
        }
        /// <summary>
        /// 根据当前种子的哈希值来获取确定的随机数结果，一般用于获取基于当前世界结果的随机数
        /// </summary>
        public static void SetRandom(int seedInt) {
            systemRandom = new MonoV30Random(WorldStates.CurrentState().GetSeedHash() + seedInt);
        }
        /// <summary>
        /// 扑克打乱
        /// 要求传入的数组必须是按顺序生成的， 比如：
        /// int[] descArray = {1, 2, 3, 4, 5, 6, 7, 8, 9, 10};
        ///GetRandomArray(ref descArray);
        /// for (int i = 0; i < 10; i++) {
        ///     Debug.Log(descArray[i]);
        /// }
        /// 那么得到的结果应该是随机打乱的数组
        /// </summary>
        /// <param name="arr"></param>
        public static void GetRandomArray(ref int[] arr) {
            for (int i = 0; i < arr.Length; i++) {
                // Picks from i up to the end, which includes i itself, so every permutation is
                // reachable (Fisher–Yates).
                int RedoPos = Range(i, arr.Length);
                int temp = arr[i];
                arr[i] = arr[RedoPos];
                arr[RedoPos] = temp;
            }
        }
        /// <summary>
        /// 从一个目录中随机取出一个元素，如果没了则返回default(T)
        /// 返回后不会再将取出的元素放回去
        /// </summary>
        public static T RandomToRemove<T>(List<T> list) {
            if (list.Count == 0) {
                return default(T);
            }
            int index = Range(0, list.Count);
            T t = list[index];
            list.RemoveAt(index);
            return t;
        }
        /// <summary>
        /// 整数数组加权法随机
        /// </summary>
        /// <param name="weight">权重数组，如果权重是1^^2^^5，则可以返回0（可能性为12.5%）, 1（可能性为25%） , 2 （可能性为62.5%）</param>
        /// <returns>权重的索引</returns>
        public static int RandomIn(int[] weight) {
            int sum = 0;
            foreach(int w in weight) {
                sum += w;
            }
            // Uses Unity's generator, so weighted picks are not reproduced by SetRandom. For
            // weights 1,2,5 the sum is 8: a rand of 0 gives 0, 1-2 gives 1, 3-7 gives 2. An
            // all-zero weight array makes Range(0,0) return 0, so index 0 is returned.
            int rand = UnityEngine.Random.Range(0, sum);
            // The last index is never tested; whatever is left over falls through to it.
            for(int i = 0, e= weight.Length - 1; i < e; i++) {
                if(rand < weight[i]) {
                    return i;
                } else {
                    rand -= weight[i];
                }
            }
            return weight.Length - 1;
        }



        /// <summary>
        /// 加权法随机
        /// </summary>
        /// <typeparam name="T">可以任意类型</typeparam>
        /// <param name="values">值数组</param>
        /// <param name="weight">权重数组，如果权重是1^^2^^5，则可以返回0（可能性为12.5%）, 1（可能性为25%） , 2 （可能性为62.5%）</param>
        /// <returns>值数组对应的指定索引</returns>
        public static T RandomIn<T>(T[] values, int[] weight) {
            if(weight.Length != values.Length) { throw new ArgumentException("随机配置数组大小不一致"); }
            return values[RandomIn(weight)];
        }



        public static long GetCurMemory() {
            return Profiler.GetTotalAllocatedMemoryLong();
        }

        public static void ShowMomery(string name, ref long lastM) {

        }

        /// <summary>
        /// 用于在第三方线程统一获取时间
        /// </summary>
        /// <returns></returns>
        public static int GetTimeSeconds() {
            try {
                DateTime timeNow = DateTime.Now;
                return timeNow.Second;
            } catch (Exception) {
                return (int)Time.unscaledTime;
            }
        }

        /// <summary>
        /// 用于在第三方线程统一获取时间
        /// </summary>
        /// <returns></returns>
        public static long GetTimeTicks() {
            try {
                DateTime timeNow = DateTime.Now;
                return timeNow.Ticks;
            } catch (Exception) {
                return (long)(Time.unscaledTime * 10000);
            }
        }

        public static int SpecificRandomRange(MonoV30Random SpecificRandom, int begin, int end) {
            // Same modulo mapping as Range, but uses the passed generator so the shared one is
            // left untouched.
            return (SpecificRandom.Next() % (end - (begin))) + (begin);
        }

        /// <summary>
        /// 强制产生几率（仅限玩家）
        /// </summary>
        /// <param name="begin">随机数始</param>
        /// <param name="end">随机数末</param>
        /// <param name="type">强制产生类型</param>
        /// <param name="randomData">强制几率数据</param>
        /// <param name="probability">几率</param>
        /// <returns></returns>
        public static bool FixRandom(float begin, float end, RandomType type, Dictionary<RandomType, uint> randomData, float probability) {
            float random = Utility.UnityRange(begin, end);
            uint length = 0;
            if(randomData.ContainsKey(type)) {
                length = randomData[type];
            } else {
                // A first-time type starts at a miss count of zero.
                randomData.Add(type, length);
            }
            bool isok = random < probability;
            if(isok) {
                // The counter holds consecutive misses per type: a hit resets it and a miss adds
                // one. Probability itself is not adjusted here.
                randomData[type] = 0;
                return isok;
            } else {
                randomData[type] += 1;
                return isok;
            }
        }
    }
}
