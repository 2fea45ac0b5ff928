/*
 * Grid path search over TiledMap.AStartMap, plus the 2D trigger ranges that decide which fight
 * targets an owner reacts to. FindPath seeds openPoints with the start node. It then repeatedly
 * expands the first open node through GetRoundPoint and createNearPoint, and rebuilds the route
 * from Parent links once the end is reached. openPoints, closePoints and resultPoints are instance
 * state that each FindPath call clears and reuses. WarnRange passes accepted targets to the
 * owner's AI, ProductRange keeps a list of same-kind Characters, and TargetRange holds the force
 * rules the ranges build on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Keplerth
{
    //寻路
    public class AStar
    {
        public int    clipStartX;
        public int    clipStartY;
        public int    clipEndX;
        public int    clipEndY;
        public PointData startPoint;
        public PointData endPoint;
        public PointData distance;
        public static int clipMapWidth = 15;
        public static int clipMapHeigth = 13;

        /// <summary>
        /// Reads the map only inside a window around start and end. One side is bounded by endPoint
        /// with a margin of 10 and the other by startPoint with a margin of 5, and the sign of
        /// distance picks which side is which. With distance.X &gt; 0, start X 20 and end X 12, x
        /// is accepted from 2 up to 24; anything outside returns -1, the same value a blocked cell
        /// gives.
        /// </summary>
        public int GetSimpleGameMap(int x, int y)
        {
            // 动态计算地图能力Clip的大小
            if (distance.X > 0)
            {                       
                if (x < endPoint.X - 10 || x >= startPoint.X + 5)
                    return -1;
            }
            else if (x < startPoint.X - 5 || x >= endPoint.X + 10)
                return -1;
            
            if (distance.Y > 0)
            {
                if (y < endPoint.Y - 10 || y >= startPoint.Y + 5)
                    return -1;
            }
            else if (y < startPoint.Y - 5 || y >= endPoint.Y + 10)
                return -1;
            
            // The map is stored row first, so it is indexed [y, x].
            return TiledMap.AStartMap[y, x];
        }
        
        /// <summary>
        /// Returns -1 for any cell outside the TiledMap view, otherwise the stored cell value.
        /// </summary>
        public int GetClipGameMap(int x,int y)
        {
            if (x < 0 || x >= TiledMap.viewWidth)
            {
                return -1;
            }
            if (y < 0 || y >= TiledMap.viewHeight)
            {
                return -1;
            }
            return TiledMap.AStartMap[y, x];
        }
        
        /// <summary>
        /// This is the static lookup GetRoundPoint uses. Only values above 0 count as walkable
        /// there, so the -1 returned for out-of-range cells also blocks.
        /// </summary>
        public static int GetGameMap(int x,int y)
        {
            if (x < 0 || x >= TiledMap.viewWidth)
            {
                return -1;
            }
            if (y < 0 || y >= TiledMap.viewHeight)
            {
                return -1;
            }
            return TiledMap.AStartMap[y, x];
        }

        // 测试地图相关
        public static int mapWidth = 10;
        public static int mapHeigth = 10;
        /// <summary>
        /// Fixed 10 by 10 grid in which 1 is open and -1 is a wall; rows are y and columns are x.
        /// </summary>
        public static int[,] Map = new int[,]{
            {1, -1,  1,  1,  1, -1,  1,  1, -1,  1},
            {1, -1,  1, -1,  1, -1,  1,  1, -1,  1},
            {1, -1,  1, -1,  1, -1,  1,  1, -1,  1},
            {1, -1,  1, -1,  1, -1,  1,  1, -1,  1},
            {1, -1,  1, -1,  1,  1,  1,  1, -1,  1},
            {1, -1,  1, -1,  1, -1,  1,  1, -1,  1},
            {1, -1,  1, -1,  1, -1,  1,  1, -1,  1},
            {1, -1,  1, -1,  1, -1,  1,  1, -1,  1},
            {1, -1,  1, -1,  1, -1,  1,  1, -1,  1},
            {1,  1,  1, -1,  1,  1,  1,  1,  1,  1},
        };
        /// <summary>
        /// Same bounds rule as GetGameMap, but over Map, with -1 outside its 10 by 10 extent.
        /// </summary>
        public static int GetTestMap(int x, int y)
        {
            if (x < 0 || x >= mapWidth)
            {
                return -1;
            }
            if (y < 0 || y >= mapHeigth)
            {
                return -1;
            }
            return Map[y, x];
        }
        
        /// <summary>
        /// Compares coordinates only, so two distinct PointData objects on one cell count as the
        /// same point; FindPath uses it for the goal test.
        /// </summary>
        public static bool IsSamePoint(PointData a, PointData b) {
            return (a.X == b.X && a.Y == b.Y);
        }
        /// <summary>
        /// Shared output buffer. FindPath returns this list itself, so a later FindPath, GetPath or
        /// GetAllPathPoints call clears and refills the list an earlier caller still holds.
        /// </summary>
        public List<PointData> resultPoints = new List<PointData>();

        /// <summary>
        /// Follows Parent links until it reaches a node with no parent, so the list runs from goal
        /// to start.
        /// </summary>
        public void GetAllPathPoints(PointData item) {
            resultPoints.Clear();
            for (; item != null; item = item.Parent)
                resultPoints.Add(item);
        }

        /// <summary>
        /// Keeps item, the final node of the chain, and only the nodes where the step changes,
        /// comparing steps through PointData's - and == operators; item must not be null. For goal
        /// (1,2) with parents (1,1), (1,0), (2,0), (3,0), the result is (1,2), (1,0), (3,0).
        /// </summary>
        public void GetPath(PointData item) {
            resultPoints.Clear();
            resultPoints.Add(item);
            while (item.Parent != null) {
                PointData next = item.Parent;
                if (next.Parent == null) {
                    resultPoints.Add(next);
                    return;
                } else if (next.Parent - next == next - item)
                    item = next;
                else {
                    item = next;
                    resultPoints.Add(next);
                }
            }
        }
        
        /// <summary>
        /// The four orthogonal neighbour offsets as {dx, dy} pairs; nearBevelPos holds the four
        /// diagonals in the same layout.
        /// </summary>
        public static int[,] nearPos = new int[,] { { 0, 1 }, { -1, 0 }, { 1, 0 }, { 0, -1 } };
        public static int[,] nearBevelPos = new int[,] { { -1, 1 }, { 1, 1 }, { -1, -1 }, { 1, -1 } };
        public static int[] nearValue = new int[] { 0, 0, 0, 0 };
        
        /// <summary>
        /// createNearPoint searches both lists linearly by coordinates, so each neighbour check
        /// grows with their size.
        /// </summary>
        public List<PointData> openPoints = new List<PointData>();
        public List<PointData> closePoints = new List<PointData>();
        
        /// <summary>
        /// Returns the goal-to-start node list held in resultPoints. It returns null when the open
        /// list runs dry or a limit stops the search. The clip bounds are reset to the whole view,
        /// so they match GetGameMap's own bounds.
        /// </summary>
        public List<PointData> FindPath(PointData sp, PointData ep)
        {
            resultPoints.Clear();
            openPoints.Clear();
            closePoints.Clear();

            startPoint = sp;
            endPoint = ep;

            // 起点为当前位置 终点为当前位置前方的移动目标
            clipStartX = 0;
            clipEndX = TiledMap.viewWidth;
            clipStartY = 0;
            clipEndY = TiledMap.viewHeight;
            
            // GetAllPathPoints stops at the first null Parent, so the start node passed in should
            // have no Parent of its own.
            openPoints.Add(startPoint);

            int whileCount = 0;
            int sec = Utility.GetTimeSeconds();

            while (openPoints.Count > 0)
            {
                // Expansion always takes index 0, which is insertion order. Fcost never reorders
                // openPoints; it only decides re-parenting in createNearPoint.
                PointData item = openPoints[0];
                // 当前点加入close
                closePoints.Add(item);
                // There are two stop limits. The first is more than 3 seconds by
                // Utility.GetTimeSeconds. The second is the counter, which compares before
                // incrementing and so allows 3001 expansions before breaking. Either way the
                // method returns null.
                if (Utility.GetTimeSeconds() - sec > 3) {
                    break;
                }
                //循环参数
                if (whileCount ++ > 3000){                              
                    break;
                }                                                       
                // Neighbours are added before the goal test, so the goal's neighbours also enter
                // openPoints until the next call clears it.
                GetRoundPoint(item);
                if (IsSamePoint(item, endPoint))
                {
                    GetAllPathPoints(item);
                    if (resultPoints.Count == 0)
                        resultPoints.Add(sp);
                    return resultPoints;
                }
                // The node was already placed in closePoints at the top of the loop, so it cannot
                // be re-added as a neighbour after this removal.
                openPoints.RemoveAt(0);
            }
            return null;
        }
        
        /// <summary>
        /// Only the four orthogonal neighbours are tried, each at step cost 1. nearPos.Length is 8
        /// because it counts every element of the 4 by 2 array, hence the division by 2.
        /// </summary>
        public void GetRoundPoint(PointData data)
        {
            // 周边上下左右
            for (int i = 0; i < nearPos.Length / 2; i++) {
                int gx = data.X + nearPos[i, 0];
                int gy = data.Y + nearPos[i, 1];
                // The strict > against clipStart means column 0 and row 0 are never entered, while
                // clipEnd is exclusive like the view bounds.
                if (gx > clipStartX && gx < clipEndX && gy > clipStartY && gy < clipEndY) {
                    // 格子是否可走
                    if (GetGameMap(gx, gy) > 0) {
                        float thisSetpCost = 1f;
                        createNearPoint(gx, gy, data, thisSetpCost);
                    }
                }
            }
        }
        /// <summary>
        /// Keeps at most one open node per cell. A new cell gets a node parented to data, and an
        /// existing node is re-parented when going through data gives a lower G + 1 + H total than
        /// its current Fcost. Example: data at (3,4) with Gcost 2, neighbour (4,4), end (7,6): H is
        /// 3 + 2 = 5, so the candidate total is 2 + 1 + 5 = 8.
        /// </summary>
        public void createNearPoint(int x, int y, PointData data, float thisSetpCost)
        {
            // 在关闭列表中 不进行添加
            if (closePoints.Find(p =>  p.X == x && p.Y == y) != null) {
                return;
            }
            // Manhattan distance, matching four-way movement with unit step cost.
            int hCost = Mathf.Abs(x - endPoint.X) + Mathf.Abs(y - endPoint.Y);
            float temp_Fcost = data.Gcost + thisSetpCost + hCost;
            var findItem = openPoints.Find(p =>  p.X == x && p.Y == y);
            // 如果在开放列表内
            if (findItem != null) {
                // 如果消耗值更小
                if (findItem.Fcost > temp_Fcost  ){
                    // 计算Gcost Hcost 修改Parent parent修改之后 计算Fcost
                    findItem.Gcost = data.Gcost + thisSetpCost;
                    findItem.Hcost = hCost;
                    findItem.Parent = data;
                }
                // 否则不进行处理
            }
            else {
                PointData newitem = new PointData {
                    Parent = data,    //父节点              
                    X = x,
                    Y = y,
                    Gcost = data.Gcost + thisSetpCost,    //消耗
                    Hcost = hCost,   //预计消耗 姑且叫做Hcost吧：
                };
                openPoints.Add(newitem);
            }
        }
    }

    public class WarnRange : TargetRange
    {
        /// <summary>
        /// Only colliders carrying an IFightTarget that passes TargetRange.filterTarget reach the
        /// base handler and the AI's EnterWarnRange; the exit handler applies the same test.
        /// </summary>
        public override void OnTriggerEnter2D(Collider2D other)
        {
            IFightTarget target = other.GetComponent<IFightTarget>();
            if (target != null && filterTarget(target))
            {
                base.OnTriggerEnter2D(other);
                Self.aiCon.ai.EnterWarnRange(Self.aiCon);
            }
        }

        public override void OnTriggerExit2D(Collider2D other)
        {
            IFightTarget target = other.GetComponent<IFightTarget>();
            if (target != null && filterTarget(target))
            {
                base.OnTriggerExit2D(other);
                Self.aiCon.ai.ExitWarnRange(Self.aiCon);
            }
        }
    }

    public class ProductRange : TargetRange
    {
        /// <summary>
        /// Living Characters whose CreatureId is among Self's same-kind IDs. Only this class's
        /// trigger handlers maintain the list, and they do not call the base handlers.
        /// </summary>
        public List<Character> Targets = new List<Character>();

        public override void OnTriggerEnter2D(Collider2D other)
        {
            // The as cast yields null for IFightTarget components that are not Characters, so
            // those colliders are ignored.
            Character target = other.GetComponent<IFightTarget>() as Character;
            if (target != null && filterSameID(target))
            {
                Targets.Add(target);
            }
        }

        public override void OnTriggerExit2D(Collider2D other)
        {
            Character target = other.GetComponent<IFightTarget>() as Character;
            // Removal requires the same same-kind test as entry, and Contains limits it to
            // Characters actually in the list.
            if (target != null && filterSameID(target) && Targets.Contains(target))
            {
                Targets.Remove(target);
            }
        }

        private bool filterSameID(Character target)
        {
            if (target == null || !target.Alive || !Self.Alive)
            {
                return false;
            }
            // Array.IndexOf gives -1 when the target's ID is not in the same-kind array for Self's
            // CreatureId.
            if (System.Array.IndexOf(DataBase.ConfigCreature.getSameKindId(Self.CreatureId), target.CreatureId) >= 0)
            {
                return true;
            }
            return false;
        }
    }
    
    public class TargetRange : RangeChecker<IFightTarget>{
        public Character Self;
        public CharacterType[] Types;

        /// <summary>
        /// friendlyForce[0] selects the mode. 0 means every other force is hostile, -1 means none
        /// is, -2 means the array lists hostile forces, and any other value means it lists friendly
        /// forces. A target of Self's own force is never hostile, and an empty array throws on the
        /// index. Example with self force 1: {-2, 3, 4} accepts force 3 and rejects 5, while {2, 3}
        /// rejects 2 and accepts 5.
        /// </summary>
        public static bool filterTarget(int selfForce, int[] friendlyForce, int targetForce)
        {
            if(selfForce == targetForce) {
                return false;
            }
            if (friendlyForce[0] == 0)
            {
                return true;
            }
            if (friendlyForce[0] == -1)
            {
                return false;
            }
            if (friendlyForce[0] == -2)
            {
                // The loop starts at index 0, which holds -2 itself, so a target force of -2 also
                // matches.
                for (int i = 0; i < friendlyForce.Length; i++)
                {
                    if (friendlyForce[i] == targetForce)
                    {
                        return true;
                    }
                }
                return false;
            }
            //表示非好友的势力
            for (int i = 0; i < friendlyForce.Length; i++)
            {
                if (friendlyForce[i] == targetForce)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// State checks come before the force rules, so a dead Self never accepts a target.
        /// </summary>
        public override bool filterTarget(IFightTarget target)
        {
            if(target == null 
               || !target.Alive 
               || !Self.Alive
               || target.IsBeDying
               || target.Type == CharacterType.NoneTarget)
            {
                return false;
            }
            return filterTarget(Self.Force, Self.FriendlyForce, target.Force);
        }
    }

    public class SameForceRange:TargetRange{        
        /// <summary>
        /// Accepts only Self's own force; IsBeDying, Type and FriendlyForce play no part here.
        /// </summary>
        public override bool filterTarget(IFightTarget target){
            if (target == null || !target.Alive || !Self.Alive){
                return false;
            }
            if(target.Force == Self.Force){
                return true;
            }
            return false;
        }
    }
}
