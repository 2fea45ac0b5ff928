/*
 * Reveals fog of war by flooding outward from a start tile inside a clipped rectangle of a terrain
 * grid. TiledMapProbe.Update resets the node list and bumps the mark generation, then expands
 * nodes in waves. Each node has its fog cleared, and the flood spreads only past tiles that do not
 * block view. Nodes hold world tile coordinates, while marks and terrain are indexed relative to
 * StartX plus rangeLeft and StartY plus rangeTop. SetSize must run before Update so that marks and
 * terrain exist.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// The probe sets only X and Y; the other fields stay at their defaults there.
    /// </summary>
    public class TiledMapNode
    {
        public int X, Y;
        public int Deep;
        public double Distance;
        public double Estimated;
        public TiledMapNode Parent;

        public TiledMapNode(int x, int y, int deep = 0, double distance = 0, double estimated = 0, TiledMapNode parent = null)
        {
            X = x; Y = y; Deep = deep;
            Estimated = estimated;
            Distance = distance;
            Parent = parent;
        }
    }
    public class TiledMapRouterBase
    {
        /// <summary>
        /// StartX begins at int.MinValue so the first Update never matches the stored start and
        /// always computes.
        /// </summary>
        public int StartX = int.MinValue, StartY;
        protected List<TiledMapNode> nodes = new List<TiledMapNode>();
        protected int[,] marks;
        protected int rangeLeft, rangeTop, rangeWidth, rangeHeight;
        /// <summary>
        /// Generation counter. A cell counts as marked only while it equals the current value, so
        /// bumping it unmarks every cell without clearing the array.
        /// </summary>
        protected int markUpdate;

        /// <summary>
        /// Doubles min until it reaches size: size 100 with min 64 gives 128, and size 40 gives 64.
        /// </summary>
        public static int pow2Size(int size, int min)
        {
            for (; min < size; min *= 2)
                ;
            return min;
        }
        protected bool setMarked(int x, int y)
        {
            if (marks[y, x] == markUpdate)
                return false;
            marks[y, x] = markUpdate;
            return true;
        }
        protected bool outOfRange(int x, int y)
        {
            return x < 0 || y < 0 || x >= rangeWidth || y >= rangeHeight;
        }

        public void SetClipRange(int left, int top, int width, int height)
        {
            rangeLeft = left; rangeTop = top;
            rangeWidth = width; rangeHeight = height;
            int w = pow2Size(width, 64);
            // Rows match height exactly, while columns are rounded up to a power of two of at
            // least 64. outOfRange still checks against rangeWidth.
            marks = new int[height, w];
        }
    }

    public class TiledMapProbe : TiledMapRouterBase
    {
        protected int pops;
        TiledMap._Tile[,] terrain;
        /// <summary>
        /// Handles only the nodes added since the last pass. Nodes appended during the pass wait
        /// for the next one, so the flood advances in rings.
        /// </summary>
        void extends()
        {
            int s = nodes.Count;
            for (int i = pops; i < s; i++)
                extend(nodes[i]);
            pops = s;
        }
        void extend(TiledMapNode node)
        {
            int offX = StartX + rangeLeft;
            int offY = StartY + rangeTop;

            open(node.X - offX, node.Y - offY);
            // A view-blocking tile is itself revealed but never expanded, so walls show but what
            // lies behind them stays fogged.
            if (isBlock(node.X - offX, node.Y - offY)) return;
            foreach (var around in TileUtil.AroundOffset2)
            {
                int ax = around.X + node.X;
                int ay = around.Y + node.Y;
                if (outOfRange(ax - offX, ay - offY)) continue;
                // setMarked succeeds once per cell per update, so each cell is queued at most
                // once.
                if (setMarked(ax - offX, ay - offY))
                    nodes.Add(new TiledMapNode(ax, ay));
            }
        }
        bool isBlock(int x, int y)
        {
            return terrain[y, x].Value.Placement.BlockView;
        }
        public void Update(int x, int y)
        {
            // An unchanged start position skips the whole recomputation.
            if (StartX == x && StartY == y)
                return;
            StartX = x; StartY = y;
            nodes.Clear();
            markUpdate++;
            nodes.Add(new TiledMapNode(StartX, StartY));
            pops = 0;
            while (nodes.Count > pops)
                extends();
        }
        void open(int x, int y)
        {
            terrain[y, x].Value.SetWarFog(false);
        }
        public void SetSize(int viewLeft, int viewTop, int viewWidth, int viewHeight, TiledMap._Tile[,] terrain)
        {
            SetClipRange(viewLeft, viewTop, viewWidth, viewHeight);
            this.terrain = terrain;
        }
    }
}
