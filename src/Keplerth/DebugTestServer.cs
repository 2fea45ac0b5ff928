/*
 * Shows or hides Panel while X, V and N are held together; GetKey reports held keys, so the panel
 * flips every frame they stay down.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

namespace Keplerth
{
    public class DebugTestServer : MonoBehaviour
    {
        public GameObject Panel;
        void Start()
        {

        }

        void Update()
        {
            if (Input.GetKey(KeyCode.X) && Input.GetKey(KeyCode.V) && Input.GetKey(KeyCode.N))
            {
                Panel.SetActive(!Panel.activeSelf);
            }
        }
    }
}
