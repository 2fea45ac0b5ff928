namespace Keplerth
{
    /// <summary>
    /// AnimalData.OnwerType values (0 is a wild creature): 1 is a player's pet or kept animal.
    /// </summary>
    public enum AnimalOnwerType
    {
        Animal = 1
    }

    /// <summary>
    /// Equipment bag slots by body part; armor is the slot the equipment bag fills at index 3.
    /// </summary>
    public enum BodyType
    {
        armor = 3
    }

    /// <summary>
    /// Buff ids attached by code; Sleep is the sleep buff of the buff table, whose effect counts
    /// up Character.DebuffSleep.
    /// </summary>
    public enum BuffType
    {
        Sleep = 199
    }

    /// <summary>
    /// World and character difficulty as stored in the saves: 1 casual, 2 normal, 3 hard. The hard
    /// level goes by two names.
    /// </summary>
    public enum DifficultyLevel
    {
        Normal = 2,
        Hell = 3,
        Energency = 3
    }

    /// <summary>
    /// SelfAnimalData.Kidney: the pet affix id, which stat the pet's affix raises.
    /// </summary>
    public enum KidneyType
    {
        Atk = 1,
        Def = 2,
        Spd = 3
    }

    /// <summary>
    /// Creature skill ids (CreatureSkill column of the creature table) that unlock pet commands.
    /// </summary>
    public enum NpcAbility
    {
        Ride = 1,
        CarryItem = 2
    }

    /// <summary>
    /// SelfAnimalData.ActionType: 0 wild, 1 following, 2 staying, 3 idle, 4 ridden, 5 guarding.
    /// </summary>
    public enum NpcActionState
    {
        Follow = 1,
        Horse = 4,
        Defend = 5
    }

    /// <summary>
    /// Bed directions 1 to 5; 5 is the bed facing straight up.
    /// </summary>
    public enum SpriteDirection
    {
        Up = 5
    }

    /// <summary>
    /// Index into CharacterModel.parts: body, hair, hat (then armour).
    /// </summary>
    public enum SpriteIndex
    {
        Body = 0,
        Hair = 1,
        Hat = 2
    }
}
