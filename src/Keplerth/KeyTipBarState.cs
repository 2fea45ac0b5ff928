using UnityEngine;
using Core.Util;
using KeplerthClient;
using Saber.GameEvent;
using Kilo.Framework.GameEvent;
using TerrainTile.RandomFramework.Core;

namespace Keplerth
{
    /// <summary>
    /// None is 0.
    /// </summary>
    public enum KeyTipBarState
    {
        None,
        Default,
        Edit,
        Delete
    }
}
