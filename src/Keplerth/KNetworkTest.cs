/*
 * Load-test helper, reached through This, that sends Count test messages of Size through
 * Config.Messages, either once or repeatedly every repeatTime seconds starting immediately.
 */
using UnityEngine;

namespace Keplerth
{
    public class KNetworkTest : MonoBehaviour
    {
        public int Count = 1;
        public int Size = 1;
        public float repeatTime = 0.1f;
        public bool IsInvokeRepeat = false;
        public static KNetworkTest This;
        void Awake()
        {
            This = this;
        }

        public void TestMessage()
        {
            // Cancelling first stops an earlier repeat from running alongside the new one, or from
            // continuing after a switch to a single send.
            if (IsInvoking())
            {
                CancelInvoke();
            }
            if (IsInvokeRepeat)
            {
                InvokeRepeating(nameof(TestMessageOnce), 0, repeatTime);
            }
            else
            {
                TestMessageOnce();
            }
        }

        public void TestMessageOnce()
        {
            for (int i = 0; i < Count; i++)
            {
                Config.Messages.TestMsg(Size);
            }
        }
    }
}
