namespace Keplerth
{
    /// <summary>
    /// Attack types (WeaponAttack.AttackType, the Type column of the weapon table) past the
    /// WeaponType range that deal true damage to placements: TrueDamage1 takes the attack's
    /// ToWall/ToTree/ToBuild as it is, TrueDamage2 ten times it; every other type deals a hundred
    /// times it.
    /// </summary>
    public static class AttackBase
    {
        public const int TrueDamage1 = 20;
        public const int TrueDamage2 = 21;
    }
}
