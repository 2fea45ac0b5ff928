/*
 * Button handlers for the Mind component on the Mind object. Two of them start it with ids 10000
 * and 10001, and the third calls MindEnd.
 */
using UnityEngine;
using UnityEngine.UI;


using Keplerth;

namespace Keplerth
{
    public class GongsuTest : MonoBehaviour
    {
        public GameObject Mind;
       
        void Start()
        {
        }
        void Update()
        {
        }

        public void Mind1()
        {
            Mind.GetComponent<Mind>().StartMind(10000);
        }

        public void Mind2()
        {
            Mind.GetComponent<Mind>().StartMind(10001);
        }
        public void Mind3()
        {
            Mind.GetComponent<Mind>().MindEnd();
        }
    }
}
