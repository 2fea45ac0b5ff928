// Stand-in for the Melee Weapon Trail asset script: draws a weapon's swing trail while Emit is on.
// Nothing is drawn here; it keeps the switch.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
    public bool Emit;
}
