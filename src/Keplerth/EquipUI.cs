/*
 * Sets up the player's equipment bag. Awake stores the instance and fixes its button path, bag id
 * 1 and 8 slots. It also subscribes InitData to player creation, which creates the bag when
 * LogTimes is zero and then loads it.
 */
using UnityEngine;
using Quavora;

namespace Keplerth
{
    public class EquipUI : BaseBag
    {
        public static EquipUI This;

        void Awake()
        {
            This = this;
            buttonPath = "GlobalUI/Bag/Equipment/Equipment";
            id = 1;
            MaxBagCount = 8;
            Keplerth.Init.OnPlayerCreate += InitData;
        }

        void InitData()
        {
            if (PlayerStates.CurrentState().LogTimes == 0)
            {
                CreateBag();
            }
            InitInfo();
        }

        // Mirror Component
        void MirrorProcessed()
        { }
#pragma warning restore 1591
    }
}
