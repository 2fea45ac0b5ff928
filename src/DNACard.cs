/*
 * Holds an integer data value plus a hidden bool array, Width and Heigth, each defaulting to 5.
 */
using UnityEngine;
using Keplerth;

public class DNACard : MonoBehaviour
{
    [HideInInspector]
    public bool[] BoolPos;

    public int data;

    [HideInInspector]
    public int Width = 5;
    [HideInInspector]
    public int Heigth = 5;
}
