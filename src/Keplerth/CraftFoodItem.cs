/*
 * A bag slot whose Bag is the assigned CraftThing, so the inherited BagItem behavior works on that
 * crafting container.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Keplerth;
using Quavora;
namespace Keplerth
{
    public class CraftFoodItem : BagItem
    {
        public CraftThing craftThing;
        public override BaseBag Bag
        {
            get
            {
                return craftThing;
            }
        }
    }
}
