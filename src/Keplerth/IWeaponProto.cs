/*
 * Read-only weapon stats: id, name, range, speed, extra hp and hunger, texture, durability, an int
 * array of special effects and the WeaponAttack; DamageWhenAttack, the only method, takes an item
 * index.
 */
using Mirror;
using Quavora;
namespace Keplerth
{
    public interface IWeaponProto
    {
        int Id { get; }
        string WeaponName { get; }
        float AttackRange { get; }
        float AttackSpeed { get; }
        double ExHp { get; }
        double ExHunger { get; }
        string Texture { get; }
        int Durability { get; }
        int[] SpecialEffect { get; }
        WeaponAttack Attack { get; }
        void DamageWhenAttack(int ItemIndex);
    }
}
