using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Keplerth;
namespace Keplerth
{
    /// <summary>
    /// 装备类型的背包格子
    /// </summary>
    public class EquipBagItem : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
