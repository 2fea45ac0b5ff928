using System;

namespace Keplerth {

	public class TileUtil {
		/// <summary>
		/// Subtracting Int32.MinValue shifts x to an unsigned offset so that /8 rounds toward minus
		/// infinity. Adding cx (-2^28) moves the result back, so -1 gives piece -1 and 7 gives
		/// piece 0.
		/// </summary>
		private const int cx = -268435456;
		private const int cy = -268435456;
		/// <summary>
		/// 关于8方向图块坐标来获取周围的偏移
		/// </summary>
		public static Point[] AroundOffset = new Point[] {
			new Point(-1, -1), new Point(0, -1), new Point(1, -1),
			new Point(-1, 0), new Point(0, 0), new Point(1, 0),
			new Point(-1, 1), new Point(0, 1), new Point(1, 1) };
		/// <summary>
		/// 忽略中间
		/// </summary>
		public static Point[] AroundOffset2 = new Point[] {
			new Point(-1, -1), new Point(0, -1), new Point(1, -1),
			new Point(-1, 0), new Point(1, 0),
			new Point(-1, 1), new Point(0, 1), new Point(1, 1) };
		public static double sqrt_2 = Math.Sqrt (2);
		/// <summary>
		/// The distances follow the order of AroundOffset2: diagonal neighbours sqrt(2), straight
		/// ones 1.
		/// </summary>
		public static double[] AroundDistance2 = new double[] { sqrt_2, 1, sqrt_2, 1, 1, sqrt_2, 1, sqrt_2 };
		public static Point[] AroundOffset3 = new Point[] {
			new Point(0,0),new Point(-1, -1), new Point(0, -1), new Point(1, -1),
			new Point(-1, 0), new Point(1, 0),
			new Point(-1, 1), new Point(0, 1), new Point(1, 1) };
		/// <summary>
		/// 一个容器存储图块的坐标信息
		/// </summary>
		public class Point {
			/// <summary>
			/// 图块坐标x
			/// </summary>
			public int X;
			/// <summary>
			/// 图块坐标y
			/// </summary>
			public int Y;
			/// <summary>
			/// 容器，包含x坐标和 y坐标
			/// </summary>
			/// <param name="x">图块坐标x</param>
			/// <param name="y">图块坐标y</param>
			public Point (int x, int y) {
				X = x;
				Y = y;
			}

			public Point (Point p) {
				X = p.X;
				Y = p.Y;
			}

		}
		/// <summary>
		/// 获取关于图块的唯一坐标(就是pieceIndex)
		/// </summary>
		/// <returns>The of index.</returns>
		/// <param name="indexX">Index x.</param>
		/// <param name="indexY">Index y.</param>
		public static UInt64 KeyOfIndex (Int32 indexX, Int32 indexY) {
			// Each index is cast through UInt32 so a negative value fills only its own 32 bits and
			// no sign bits spill into the y half. For example, (-1, 2) gives 0x00000002FFFFFFFF.
			UInt64 iy = (UInt32)indexY;
			UInt64 ix = (UInt32)indexX;
			return (UInt64)(iy << 32) | (UInt64)(ix);
		}
		/// <summary>
		/// 获取关于图块坐标的图块pieceIndex
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="indexX">Index x.</param>
		/// <param name="indexY">Index y.</param>
		public static void IndexOfKey (UInt64 key, out int indexX, out int indexY) {
			// This is the exact reverse of KeyOfIndex: the low 32 bits give x and the high 32 bits
			// give y, negatives included.
			indexX = (int)(0xffffffff & key);
			indexY = (int)(key >> 32);
		}
		/// <summary>
		/// 获取图块的坐标信息
		/// </summary>
		/// <param name="x">图块坐标x</param>
		/// <param name="y">图块坐标y</param>
		/// <param name="ix">获取的图块坐标x</param>
		/// <param name="iy">获取的图块坐标y</param>
		public static void PieceIndexOf (int x, int y, out int ix, out int iy) {
			ix = (int)((uint)(x - Int32.MinValue) / 8u) + cx;
			iy = (int)((uint)(y - Int32.MinValue) / 8u) + cy;
		}
		/// <summary>
		/// 获取图块的坐标和pieceIndex
		/// </summary>
		/// <param name="x">图块坐标x</param>
		/// <param name="y">图块坐标y</param>
		/// <param name="ix">获取的图块坐标x</param>
		/// <param name="iy">获取的图块坐标y</param>
		/// <returns>The piece index of.</returns>
		public static UInt64 KeyPieceIndexOf (int x, int y, out int ix, out int iy) {
			PieceIndexOf (x, y, out ix, out iy);
			return KeyOfIndex (ix, iy);
		}
		/// <summary>
		/// 获取关于以tile为单位的坐标信息
		/// </summary>
		/// <param name="x">图块坐标x</param>
		/// <param name="y">图块坐标y</param>
		/// <returns>The of tile index.</returns>
		public static UInt64 KeyOfTileIndex (int x, int y) {
			// This matches KeyPieceIndexOf but without the piece indices as outputs; the key is
			// for the 8x8 piece that holds the tile, not for the tile itself.
			int indexX, indexY;
			PieceIndexOf (x, y, out indexX, out indexY);
			return KeyOfIndex (indexX, indexY);
		}
	}
}
