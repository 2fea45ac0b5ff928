/*
 * Empty component: Start and Update do nothing, so it adds no behaviour at runtime.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

namespace Keplerth
{
    public class ItemEffect : MonoBehaviour
    {
        void Start()
        {

        }

        void Update()
        {

        }
    }
}
