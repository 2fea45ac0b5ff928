/*
 * Trigger handler whose Start sets otherName to "Weapon"; on enter it sends a "Defence" message to
 * the parent object, and exit does nothing.
 */
using UnityEngine;

namespace Keplerth
{
    /**
     *	@brief 动物与玩家的碰撞体判定，不使用bodycollider
     *
     */
    public class BodyRange : PhysicsManager
    {
        // Use this for initialization
        void Start()
        {
            // Weapon该与Character组件中的Weapon状态一致
            otherName = "Weapon";
        }

        public override void DoEnterAction()
        {
            gameObject.transform.parent.SendMessage("Defence");
        }

        public override void DoExitAction()
        {
        }
    }
}
