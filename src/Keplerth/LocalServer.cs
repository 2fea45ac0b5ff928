/*
 * Local GameServer that moves work off Unity's main thread. A worker thread started in Start
 * drains the works queue, and work that must touch Unity runs later from Update through the dones
 * list. GetStructureData uses this two-step path: it queues a job whose only effect is to schedule
 * Structure.CreateArea for the main thread. GetAStarData instead runs pathfinding through Loom and
 * posts a follow-up back to the main thread. Both collections are shared between threads and are
 * touched only under their own locks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// 本地服务器，做一些本地计算
    /// </summary>
    public class LocalServer : GameServer
    {
        //工作进程进行委托
        public delegate void WorkFunc();
        /// <summary>
        /// Filled by callers and emptied by the worker thread, always under lock(works).
        /// </summary>
        private Queue<WorkFunc> works = new Queue<WorkFunc>();//工作进程队列
        /// <summary>
        /// Filled by worker jobs and run then cleared in Update on the main thread, always under
        /// lock(dones).
        /// </summary>
        private List<WorkFunc> dones = new List<WorkFunc>();//完成队列（更新在主线程执行）

        void Start()
        {
            // Starts the single worker thread, so queued jobs run one at a time in FIFO order.
            new Thread(new ThreadStart(_thread)).Start();
        }

        void Update()
        {
            // Callbacks run while the lock is held, so a callback must not add to dones itself,
            // because changing the list inside the foreach throws.
            lock (dones)
            {
                foreach (var func in dones)
                {
                    func();//执行启动
                }
                dones.Clear();//清除已开启的线程函数
            }
        }

        private void _thread()
        {
            while (true)
            {
                WorkFunc work = null;
                // The lock covers only the dequeue, so the job runs unlocked and other threads can
                // keep enqueuing meanwhile.
                lock (works)
                {
                    if(works.Count > 0)
                    {
                        work = works.Dequeue();//取出并且删除
                    }
                }

                if (work != null)
                {
                    work();//运行线程
                }
                else{
                    // With nothing queued, the loop sleeps 1 ms instead of spinning.
                    Thread.Sleep(1);//休眠
                }
            }
        }

        /// <summary>
        /// 开始寻路，计算路径
        /// </summary>
        /// <param name="startPoint">出发点</param>
        /// <param name="endPoint">目标点</param>
        /// <param name="source">需要计算寻路的生物</param>
        public override void GetAStarData(PointData startPoint, PointData endPoint,Character source)
        {
            // When the value returned by Loom.RunAsync is greater than Loom.maxThreads, the search
            // is treated as not started and both flags are cleared in the branch below.
            if(Loom.RunAsync(()=> 
            {
                //更新异步地图
                Config.TiledMap.UpdateAStarMap(source);
                //计算路径
                var testpath = source.aiCon.astar.FindPath(startPoint, endPoint);
                // isStartFindPath is cleared as soon as the search ends, and isAstarSuccess then
                // records whether a path was found.
                source.aiCon.isStartFindPath = false;
                if (testpath == null)
                {
                    source.aiCon.isAstarSuccess = false;
                }
                else
                {
                    // ToList copies the path into a new list; when no path is found, astarPath
                    // keeps its previous contents.
                    source.aiCon.astarPath = testpath.ToList();
                    source.aiCon.isAstarSuccess = true;
                }
                //丢回主线层
                Loom.QueueOnMainThread(() => 
                {
                    // On the main thread, a creature without a pet owner whose path has more than
                    // 30 nodes has the result discarded, while pets keep long paths. For example,
                    // a wild creature with a 31-node path ends with an empty path and
                    // isAstarSuccess false.
                    if(source.PetOnwer == null&&source.aiCon.astarPath.Count > 30)
                    {
                        source.aiCon.isAstarSuccess = false;
                        source.aiCon.isStartFindPath = false;
                        source.aiCon.astarPath.Clear();
                        return;
                    }
                    // MergePath runs only for a non-empty path.
                    if (source.aiCon.astarPath.Count > 0)
                    {
                        source.aiCon.MergePath();
                    }
                   
                });
            })> Loom.maxThreads)
            {
                source.aiCon.isStartFindPath = false;
                source.aiCon.isAstarSuccess = false;
            }
        }

        /// <summary>
        /// 获取指定坐标区域的建筑数据
        /// </summary>
        /// <param name="playerBaseX"></param>
        /// <param name="playerBaseY"></param>
        public override void GetStructureData(int playerBaseX,int playerBaseY)
        {
            // The worker-side job only hands a CreateArea call to dones, so the area is actually
            // built on the main thread during a later Update.
            WorkFunc work = new WorkFunc(() =>
            {
                lock (dones)
                {
                    dones.Add(() =>
                    {
                        Structure.CreateArea(playerBaseX, playerBaseY);
                    });
                }
            });
            lock (works)
            {
                works.Enqueue(work);
            }
        }
        /// <summary>
        /// 创建生物
        /// </summary>
        /// <param name="playerBaseX"></param>
        /// <param name="playerBaseY"></param>
        public override void CreateCreature(int playerBaseX, int playerBaseY)
        {
        }

        /// <summary>
        /// 存档
        /// </summary>
        public override void SaveData()
        {
        }
    }
}
