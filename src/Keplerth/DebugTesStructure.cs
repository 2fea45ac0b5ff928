/*
 * Button handler that runs BuildMapInfo.TextMapData when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Keplerth;

namespace Keplerth
{
    public class DebugTesStructure : MonoBehaviour
    {
        public void OnClick()
        {
            BuildMapInfo.TextMapData();
        }
    }
}
