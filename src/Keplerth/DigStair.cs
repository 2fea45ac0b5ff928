/*
 * DigStairTips holds seven tip states from None = 0, and DirctorType holds four directions from
 * Top = 0 in the order Top, Left, Botton, Right.
 */
using Mirror;
using ProtoBuf;
using UnityEngine;

namespace Keplerth
{
    public enum DigStairTips
    {
        None,
        Top,
        NeedGoodShovel,
        Bottom,
        MecoTerrain,
        LiftOnlyBuildInTop,
        StairsCannotReplaceLift
    }

    public enum DirctorType
    {
        Top,
        Left,
        Botton,
        Right
    }
}
