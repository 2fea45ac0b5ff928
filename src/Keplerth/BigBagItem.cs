/*
 * A BagItem variant that also works through the bag script held in Config.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    public class BigBagItem : BagItem
    {
        public override BaseBag Bag => Config.BagInfoScript;
    }
}
