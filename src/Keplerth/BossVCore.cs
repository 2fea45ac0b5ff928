using ProtoBuf;
using UnityEngine;
using Mirror;
using Quavora;

namespace Keplerth
{
    /// <summary>
    /// None is 0, so a default value means no allowed-users setting.
    /// </summary>
    public enum AllowedUsersType
    {
        None,
        Friends,
        InviteOnly
    }

    /// <summary>
    /// The column arrays are parallel by index: entry i of ColumnObjNetIdList, ColumnEnergyList and
    /// ColumnIsAlive describes the same column, so they must be resized and reordered together.
    /// </summary>
    public struct BossVState
    {
        public bool IsCreate;
        public int RoomState;
        public long StartWorldTicks;
        public uint[] ColumnObjNetIdList;
        public int[] ColumnEnergyList;
        public int[] ColumnIsAlive;
        public uint[] BallObjNetIdList;
    }

    /// <summary>
    /// Values are explicit, so reordering members does not change stored or sent numbers.
    /// </summary>
    public enum BuffEffectType
    {
        None = 0,
        BuffNoneEffect = 1,
        DebuffNoneEffect = 2,
        DebuffBleed = 3,
        DebuffPoison = 4,
        Stun = 5
    }

    /// <summary>
    /// Values are explicit and not contiguous; each member names one specific buff id, so no range
    /// arithmetic applies.
    /// </summary>
    public enum BuffId
    {
        Stun2 = 82,
        Trap9 = 137,
        RemoteAttackSlowDown = 2001,
        GatlingAttackSlowDown = 2004,
        RebountDmg6 = 300421,
        IronMan4CD = 300041,
        IronMan4Effect = 300042,
        IonSkinBombCD = 300161,
        IonSkinRecoverPoints = 40000,
        Gambler3Effect = 300451
    }

    /// <summary>
    /// TypeCount is last and equals the number of build modes, so new modes go before it; the first
    /// five members share names and order with StructureType.
    /// </summary>
    public enum BuildModeType
    {
        Terrain,
        Floor,
        Placement,
        Creature,
        FurnitureDirector,
        // Layer 4 of a structure template holds the sprite (direction) index of its placement.
        RandomSprite = FurnitureDirector,
        // Editor mode with no layer of its own (BuildMapInfo keeps five layers).
        MapColor,

        TypeCount
    }

    /// <summary>
    /// Order gives the values, starting at Player = 0.
    /// </summary>
    public enum CharacterType
    {
        Player,
        Animal,
        Monster,
        Placement,
        Humanoid,
        NoneTarget,
    }

    /// <summary>
    /// Player and Villager sit at 1 and 2 while hostile and neutral forces start at 100, leaving
    /// room on both sides; a value's number, not its name, is what comparisons see.
    /// </summary>
    public enum CreatureForce
    {
        Player = 1,
        Villager = 2,
        Monster = 100,
        Animal = 101,
        Goblin = 102,
        Mutant = 103,
        Insector_Small = 104,
        Insector_Adult = 105,
        Meco = 106,
        Ground = 107,
        TargetDummy = 997,
        Rifter = 998,
        Friendly = 999
    }

    /// <summary>
    /// Each Pet id equals its base id plus 20000, e.g. BoarKing 117 becomes PetBoarKing 20117; keep
    /// that offset when adding pet forms.
    /// </summary>
    public enum CreatureIds
    {
        BoarKing = 117,
        ItemSeldaRio = 132,
        GoblinSuite = 307,
        WM69 = 2301,
        BossInsect = 5003,
        BloodBugId = 5004,
        PoisonBug = 5005,
        BlackMan = 5009,
        WhiteMan = 5010,
        BlackManPhantom = 5011,
        SeldaRioKing = 5014,
        EnergyColumn = 5015,
        EnergyBall = 5016,
        BossZombie = 5018,
        PetBoarKing = 20117,
        PetGoblinSuite = 20307,
        PetBloodBugId = 25004,
        PetPoisonBug = 25005,
        PetBlackManPhantom = 25011,
        PetBossZombie = 25018,
        DamageTestModel = 99998
    }

    /// <summary>
    /// Field numbers in ProtoMember are the wire identity; renumbering or reusing one breaks
    /// messages exchanged with peers on the old layout.
    /// </summary>
    [ProtoContract]
    public struct CreatureMsg
    {
        [ProtoMember(1)]
        public float x;

        [ProtoMember(2)]
        public float y;

        [ProtoMember(3)]
        public int creatureId;

        [ProtoMember(4)]
        public AnimalData animalData;

        [ProtoMember(5)]
        public int key;
    }

    /// <summary>
    /// Empty is 0, the default for an unset slot.
    /// </summary>
    public enum DNASlotState
    {
        Empty,
        Full,
        HighLight,
        Enable,
        Disable
    }

    /// <summary>
    /// None is 0, so a default dialogue does nothing.
    /// </summary>
    public enum DialogueType
    {
        None,
        Talk,
        Choose,
        Animation,
        Narration,
        WM69GiveItem,
        OpenShop,
        RepairUI
    }

    public enum DropType
    {
        None,
        PlayerDeadDrop
    }

    /// <summary>
    /// TargetPos is a Vector2 while ControlCenterPos is a Vector3Int, so the two are not directly
    /// comparable.
    /// </summary>
    public struct EnergyBallInfo
    {
        public uint BallNetId;
        public int SkillIndex;
        public Vector2 TargetPos;
        public uint TargetColumnNetId;
        public Vector3Int ControlCenterPos;
    }

#if false // EnterGameTpye stands in StartUI.cs too, with every member; that copy builds.
    /// <summary>
    /// Explicit 0 on SinglePlayer; the rest follow by order, so reordering changes stored values.
    /// </summary>
    public enum EnterGameTpye
    {
        SinglePlayer = 0,
        LocalHost,
        JoinWithIP,
        JoinWithSteam,
        JoinWithSteamRoomID
    }
#endif

    public enum FeedType
    {
        None,
        Meat,
        Vegetarian,
        All
    }

    /// <summary>
    /// The only member is negative.
    /// </summary>
    public enum FloorIndex
    {
        DebugDungeon = -2
    }

    /// <summary>
    /// Unknown = -1 marks no direction; the eight directions run 0 to 7 in a fixed rotation
    /// starting at Down.
    /// </summary>
    public enum FlyZoon
    {
        Unknown = -1,
        Down = 0,
        DownLeft,
        Left,
        UpLeft,
        Up,
        UpRight,
        Right,
        DownRight
    }

    /// <summary>
    /// None is 0, the default for an unset hit extension.
    /// </summary>
    public enum HitTypeExtEnum
    {
        None,
        IsExploed,
        IsRemoteAttack,
        IsTrap,
        IsExplosiveBarrel,
        IsPoisonTrap,
        IsExploedCarrier,
        IsSeldarioBall,
        IsSleepDart,
        IsRebountDamage
    }

    public enum MessageType
    {
        Normal,
        SystemTips,
        SystemWarning
    }

    /// <summary>
    /// Gaps are deliberate numbers: Hunger is 5, LowHp 6, Alert 7, RandomMove 14, Bullet 34, Energy
    /// 35, each following the explicit value before it.
    /// </summary>
    public enum MindEnum
    {
        BagFull = 1,
        Question = 4,
        Hunger,
        LowHp,
        Alert,
        Starving = 9,
        Happy = 11,
        Escape = 13,
        RandomMove,
        Angry,
        Sleep,
        Shock,
        Arrow = 33,
        Bullet,
        Energy
    }

    /// <summary>
    /// MsgType is stored as int, holding a MessageType value.
    /// </summary>
    public struct OneMessage
    {
        public string CharName;

        public string Message;

        public long MessageTime;

        public int MsgType;
    }

    /// <summary>
    /// Explicit ids; several share names with TileType members but not their numbers.
    /// </summary>
    public enum PlacementIds
    {
        ActivePortal = 3322,
        LiftPart = 3372,
        BeeHive = 3411,
        MonsterTent = 7305,
        BrokenWM69 = 8003,
        DungeonBlackPoint = 8049,
        DungeonWhitePoint = 8051,
        DungeonWhiteNextPoint = 8052,
        DungeonWhiteBornPoint = 8053,
        DungeonPointEnter = 8058,
        DungeonPointExit = 8059
    }

    /// <summary>
    /// None is 0, so no progress is the default.
    /// </summary>
    public enum ProgressType
    {
        None,
        Eating,
        Gathering,
        Sleeping,
        UsingItemToCreature,
        SavingPet,
        Portaling,
        ActiveBlackBoss,
        BuildingPlacement,
        DeletePlacement,
        NpcOpenDoor,
        ActiveWhiteBoss
    }

    public enum RandomType
    {
        None,
        Dodge
    }

    public enum RepairType
    {
        BasicRepair,
        AdvancedRepair,
        ExpertRepair
    }

    public enum SoundState
    {
        None,
        Up,
        Normal,
        Down
    }

    public enum SteamMultiplayerType
    {
        None,
        Enable,
        Disabled
    }

    /// <summary>
    /// The first five members match BuildModeType in name and order; TypeCount is last and equals
    /// the number of members before it.
    /// </summary>
    public enum StructureType
    {
        Terrain,
        Floor,
        Placement,
        Creature,
        FurnitureDirector,
        IsPlayerChange,
        DisableTime,
        GrowTime,
        ChestId,
        Default1,
        Default2,
        IsCanCreateCreature,
        HideSurvey,
        HasMiniMapId,
        UsingChestConnId,
        TypeCount,
        // Masks, not bit numbers: StructureArea ORs these into IsPlayerChange directly, as it
        // does (int)FurnitureDirector (4, the Placement bit).
        ClueOnly = 1 << FurnitureDirector,
        Animal = 1 << Creature
    }

    /// <summary>
    /// The ProtoMember numbers form the wire layout; changeType is sent as its integer value.
    /// </summary>
    [ProtoContract]
    public struct TileChangeMsg
    {
        [ProtoMember(1)]
        public int floor;

        [ProtoMember(2)]
        public int x;

        [ProtoMember(3)]
        public int y;

        [ProtoMember(4)]
        public StructureType changeType;

        [ProtoMember(5)]
        public OneTileData tile;
    }

    /// <summary>
    /// Default is 0.
    /// </summary>
    public enum TileSubType
    {
        Default,
        Normal = Default,
        Tree,
        Wall,
        Build,
        DamageTestModel
    }

    /// <summary>
    /// Unknow = -1 marks no type; ranges group families, such as 201+ for dungeon entries, 301 to
    /// 310 for shop tables and 1001 to 1025 for traps, with TrapMaxIndex one past the last trap.
    /// </summary>
    public enum TileType
    {
        Unknow = -1,
        Terrain = 0,
        // Base of the config type numbers: Tiles adds ConfigPlacement.Type to it.
        Normal = Terrain,
        Plant = 1,
        Wall = 2,
        Furniture = 3,
        Gathering = 4,
        Doodad = 5,
        Floor = 6,
        GroundItem = 7,
        Chest = 8,
        CraftTable = 9,
        FoodTable = 10,
        Furnace = 11,
        Anvil = 12,
        Vintage = 13,
        FurnitureBench = 14,
        Fence = 15,
        Bed = 16,
        Door = 17,
        Compfire = 18,
        PotteryTable = 19,
        ExplosiveTable = 20,
        MethaneTank = 21,
        Stairs = 22,
        MosterEgg = 23,
        AnimalEgg = 24,
        Snowman = 25,
        LongTable = 26,
        Flowerpot = 27,
        SmallChestTable = 28,
        Model = 29,
        Explosive = 30,
        Cage = 31,
        Feedingtrough = 32,
        LongShopTable = 33,
        ShopModel = 34,
        WallRampart = 35,
        GatheringCreature = 36,
        PaperTable = 37,
        PowerStations = 38,
        MecoFence1 = 39,
        MecoFence2 = 40,
        InactivePortal = 41,
        ActivePortal = 42,
        BlackBossDoor = 43,
        WorkbenchFoundry = 44,
        PlatingPool = 45,
        Lift = 46,
        Harvester = 47,
        DamageTestModel = 48,
        BeeHive = 49,
        Flower = 50,
        MecoMedBed = 51,
        WhiteBossDoor = 52,
        DivilMedBed = 53,
        LinkSelfFence = 54,
        DropItemBox = 55,
        IceChest = 56,
        CoooHome1 = 57,
        TableStation = 58,
        CoocoonChest = 59,
        DungeonMonitor = 60,
        // Ground-level placements from MolescoDangHuangBingSha up to, not including,
        // XiangJianShuDiChu (TileSprites sorts them with the ground).
        MolescoDangHuangBingSha = 61,
        XiangJianShuDiChu = 62,
        BrokenWM69 = 101,
        WorldClue = 102,
        MatthewDoor = 103,
        DugeonUp = 201,
        DugeonDown = 202,
        DugeonDivil = 211,
        DugeonV = 212,
        DugeonChallenge = 213,
        LongShopTableFruit = 301,
        LongShopTableAnimal = 302,
        LongShopTableMine = 303,
        LongShopTableMedicine = 304,
        LongShopTableFood = 305,
        LongShopTableWeapon = 306,
        LongShopTableArmour = 307,
        LongShopTableArrow = 308,
        LongShopTableBullet = 309,
        LongShopTablePlacement = 310,
        RandomTablePoliceStation = 411,
        RandomTableHospital = 412,
        RandomTableMarket = 413,
        TrapItem1 = 1001,
        Trap01 = TrapItem1,
        TrapItem2 = 1002,
        SpinningBlade0 = 1003,
        TrapItem4 = 1004,
        TrapItem5 = 1005,
        SpinningBlade1 = 1006,
        TrapItem1Ex = 1007,
        TrapItem2Ex = 1008,
        SpinningBlade0Ex = 1009,
        TrapItem4Ex = 1010,
        TrapItem5Ex = 1011,
        SpinningBlade1Ex = 1012,
        TrapItem7 = 1013,
        TrapItem7Ex = 1014,
        SpinningBlade2Ex = 1015,
        SpinningBlade3Ex = 1016,
        SpinningBlade4Ex = 1017,
        SpinningBlade5Ex = 1018,
        SpinningBlade6Ex = 1019,
        TrapItem8 = 1020,
        TrapItem9 = 1021,
        TrapItem10 = 1022,
        TrapItem11 = 1023,
        TrapItem11Ex = 1024,
        TrapSporeParasitism = 1025,
        TrapMaxIndex = 1026
    }

    /// <summary>
    /// Order gives the values, starting at 0.
    /// </summary>
    public enum TransportType
    {
        TelepathyTransport,
        FizzySteamyMirror
    }

    /// <summary>
    /// Starts at 1, so 0 is not a valid direction.
    /// </summary>
    public enum TrapDirect
    {
        Botton = 1,
        Left,
        Top,
        Right
    }

    /// <summary>
    /// None = 0 means no screen is open.
    /// </summary>
    public enum UIState
    {
        None = 0,
        Default = None,
        EscUIOpen,
        SettingUIOpen,
        KeyBindingUIOpen,
        BigBagUIOpen,
        BagAndCarftUIOpen,
        BagAndChestUIOpen,
        ShopUIOpen,
        PetFunctionsUIOpen,
        ConfirmUIOpen,
        BagAndPetUIOpen,
        PortalUIOpen,
        FontFamilyUIOpen,
        MiniMapUIOpen,
        BagAndWorkbenchFoundryUIOpen,
        AchievementUIOpen,
        BagAndPlatingUIOpen,
        BagAndRepairUIOpen,
        LiftUIOpen,
        DoctorUIOpen,
        BagAndBeeHiveUIOpen,
        BossVRiftUIOpen,
        DNAEditUIOpen
    }
}
