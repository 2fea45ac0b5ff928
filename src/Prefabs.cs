/*
 * Exposes the Trap9Anim prefab through the static This, which Awake assigns.
 */
using UnityEngine;
using Keplerth;

public class Prefabs : MonoBehaviour
{
    public GameObject Trap9Anim;

    public static Prefabs This;

    private void Awake()
    {
        This = this;
    }
}
