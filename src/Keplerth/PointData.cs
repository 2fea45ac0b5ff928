namespace Keplerth
{
    /// <summary>
    /// One node of the A* search in AStar: a cell of TiledMap.AStartMap (X column, Y row), the node
    /// it was reached from, and its costs.
    /// </summary>
    public class PointData
    {
        public int X;
        public int Y;
        public PointData Parent;
        /// <summary>
        /// Cost from the start point.
        /// </summary>
        public float Gcost;
        /// <summary>
        /// Estimated cost to the end point.
        /// </summary>
        public float Hcost;

        public float Fcost
        {
            get { return Gcost + Hcost; }
        }

        /// <summary>
        /// The step from b to a as a value pair, so two steps compare equal when they go the same
        /// way (AStar.GetPath keeps only the turning points).
        /// </summary>
        public static (int X, int Y) operator -(PointData a, PointData b)
        {
            return (a.X - b.X, a.Y - b.Y);
        }
    }
}
