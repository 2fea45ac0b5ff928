/*
 * Holds the display fields used by both mod list entry types, plus one static ModManager reference
 * that every entry uses to reach the shared panels.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    /// <summary>
    /// 存储ModItem的信息
    /// </summary>
    public class ModItemInfo:MonoBehaviour
    {
        public static ModManager ModManager;
        public Image PreviewImg;

        public string titleText;
        public string versionText;
        public string URLText;
        public string AuthorText;
        public string descriptionText;
        public ulong ModKey;
        public bool isLocalMod;

    }
}
