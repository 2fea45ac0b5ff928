using System.Collections.Generic;

namespace Keplerth
{
    /// <summary>
    /// Road network of a village. Cell [x, y] of the grid holds its four road links in the order
    /// up, right, down, left (1 linked, 0 not); Bit turns them into the number 1..15 that
    /// ConfigVillage keys its rooms by ("room" + bit), 15 being a crossroads.
    /// </summary>
    public static class Village
    {
        private static readonly int[,] directions = { { 0, 1 }, { 1, 0 }, { 0, -1 }, { -1, 0 } };

        /// <summary>
        /// Draws a connected road grid with the area's seeded random: a random spanning tree over
        /// 3 or 4 cells each way, with a third of the remaining links added so crossroads occur.
        /// Null when the grid does not fit the area with its margins.
        /// </summary>
        public static int[,][] CreateOneRoad(StructureArea area)
        {
            int w = area.Range(3, 5), h = area.Range(3, 5);
            if ((w + 1) * area.MaxRaodSize + 20 > StructureArea.width || (h + 1) * area.MaxRaodSize + 20 > StructureArea.height)
            {
                return null;
            }
            int[,][] roads = new int[w, h][];
            for (int i = 0; i < w; i++)
            {
                for (int j = 0; j < h; j++)
                {
                    roads[i, j] = new int[4];
                }
            }

            bool[,] visited = new bool[w, h];
            Stack<int[]> path = new Stack<int[]>();
            int startX = area.Range(0, w), startY = area.Range(0, h);
            visited[startX, startY] = true;
            path.Push(new int[] { startX, startY });
            int[] free = new int[4];
            while (path.Count > 0)
            {
                int[] cell = path.Peek();
                int count = 0;
                for (int d = 0; d < 4; d++)
                {
                    int nx = cell[0] + directions[d, 0], ny = cell[1] + directions[d, 1];
                    if (nx >= 0 && ny >= 0 && nx < w && ny < h && !visited[nx, ny])
                    {
                        free[count++] = d;
                    }
                }
                if (count == 0)
                {
                    path.Pop();
                    continue;
                }
                int dir = free[area.Range(0, count)];
                int[] next = new int[] { cell[0] + directions[dir, 0], cell[1] + directions[dir, 1] };
                Link(roads, cell[0], cell[1], dir);
                visited[next[0], next[1]] = true;
                path.Push(next);
            }

            // Extra links, up and right from each cell, so the network has loops and crossroads.
            for (int j = 0; j < h; j++)
            {
                for (int i = 0; i < w; i++)
                {
                    if (j + 1 < h && roads[i, j][0] == 0 && area.Range(0f, 1f) < 1f / 3)
                    {
                        Link(roads, i, j, 0);
                    }
                    if (i + 1 < w && roads[i, j][1] == 0 && area.Range(0f, 1f) < 1f / 3)
                    {
                        Link(roads, i, j, 1);
                    }
                }
            }
            return roads;
        }

        private static void Link(int[,][] roads, int x, int y, int dir)
        {
            roads[x, y][dir] = 1;
            roads[x + directions[dir, 0], y + directions[dir, 1]][(dir + 2) % 4] = 1;
        }

        /// <summary>
        /// The links of one cell as bits (up 1, right 2, down 4, left 8); 0 for no road.
        /// </summary>
        public static int Bit(int[] road)
        {
            int bit = 0;
            for (int i = 0; i < road.Length; i++)
            {
                if (road[i] != 0)
                {
                    bit |= 1 << i;
                }
            }
            return bit;
        }
    }
}
