/*
 * MarkInfo holds one marker's index, position, remaining seconds, sprite and visibility, and
 * MarkType has Home = 0 and Dead = 4.
 */
using UnityEngine;
namespace Keplerth
{
    public struct MarkInfo
    {
        public int Index;

        public Vector3 Pos;

        public int LeftSecs;

        public UnityEngine.Sprite Img;

        public bool IsShow;
    }

    public enum MarkType
    {
        Home,
        Dead = 4
    }
}
