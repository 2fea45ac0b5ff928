// The prefab templates of the game scene, as the engine loads them from its prefab files: the player,
// creatures, the map with its tile pieces, weapons, drops, bullets and the UI items the scripts copy.
// Each template carries the components the game's code gets from its copies; art is blank.
using System;
using System.Collections.Generic;
using Keplerth;
using Mirror;
using Quavora;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GamePrefabs
    {
        public static GameObject Player;
        public static GameObject TiledMap;
        public static GameObject Monster;
        public static GameObject Humanoid;
        public static GameObject Animal;
        public static GameObject[] Weapons;
        public static GameObject DropItem;
        public static GameObject NewItemTip;
        public static GameObject CraftListItem;
        public static GameObject Bullet;
        public static GameObject[] Explosions;
        public static GameObject[] TrapEffects;

        /// <summary>Makes the templates, again after EngineLoop.Reset has dropped them.</summary>
        public static void Make()
        {
            TileArt();
            if (Player != null)
            {
                return;
            }
            Weapons = new[] { Weapon("Fist", true, 0.6f), Weapon("Sword", false, 0.9f), Weapon("Gun", false, 0.9f, "ShootOneBullet") };
            Bullet = BulletPrefab();
            Explosions = new[] { Explosion("Explode1X1", 1), Explosion("Explode2X2", 2), Explosion("Explode3X3", 3), Explosion("Explode4X4", 4) };
            TrapEffects = Traps();
            TiledMap = Map();
            DropItem = Drop();
            Particles();
            // A category of the craft panel's list: its toggle opens the category.
            CraftListItem = Kit.Prefab("itemBase", typeof(RectTransform), typeof(Image), typeof(Toggle), typeof(CraftListItem));
            Kit.Label(Kit.Obj("Text", CraftListItem.transform).AddComponent<Text>());
            CraftListItem.GetComponent<Toggle>().onValueChanged.AddPersistentListener(CraftListItem.GetComponent<CraftListItem>().OnClick);
            NewItemTip = Kit.Prefab("GetNewItemInBagUI", typeof(RectTransform), typeof(Animator), typeof(OneNewItemTips));
            Fill(NewItemTip.GetComponent<OneNewItemTips>());
            // Its clips: the end one marks the tip ended and then removes it.
            NewItemTip.AddComponent<ClipEvents>().Add("End", 0f, "StateToEnd").Add("End", 0.3f, "DeleteUI");
            Player = PlayerPrefab();
            Monster = CreaturePrefab("Monster", false);
            Humanoid = CreaturePrefab("Humanoid", true);
            Animal = CreaturePrefab("Animal", false);
            PetPrefabs();
            MapPrefabs();
            NpcPrefabs();
            LifePrefabs();
        }

        /// <summary>Kit.Fill, and blank sprites for the sprite fields.</summary>
        private static T Fill<T>(T c, params (string field, int count)[] lists) where T : Component
        {
            Kit.Fill(c, lists);
            GameScene.Art(c, lists);
            return c;
        }

        /// <summary>Adds the component to each object (the component the code gets from it).</summary>
        internal static void Need<T>(params GameObject[] objects) where T : Component
        {
            foreach (var go in objects)
            {
                if (go.GetComponent<T>() == null)
                {
                    go.AddComponent<T>();
                }
            }
        }

        private static int Layer(string name)
        {
            int layer = LayerMask.NameToLayer(name);
            return layer < 0 ? 0 : layer;
        }

        // ---- creatures ----

        /// <summary>
        /// What every creature has: its model (four parts of four directions for a humanoid, one
        /// body otherwise, the hand with its weapon and torch nodes), shadow, walk and body boxes,
        /// the warn, attack and same-force ranges, the hp bar, thought bubble and name plate.
        /// </summary>
        private static Character Body(GameObject go, bool humanoid)
        {
            var body = go.AddComponent<Rigidbody2D>();
            body.constraints = RigidbodyConstraints2D.FreezeRotation;
            // A push, knock-back or ride leaves a velocity that the drag stops; a walk written every frame keeps its speed.
            body.drag = 30f;
            go.AddComponent<NetworkIdentity>();
            go.AddComponent<NetworkTransform>();
            go.AddComponent<BuffControl>();
            go.AddComponent<CreatureSync>();

            // CharacterModel sits on the creature itself (the code gets it from the player object);
            // its parts and hand are under the Model node.
            var model = go.AddComponent<CharacterModel>();
            model.Humanity = humanoid;
            model.ModelNode = Kit.Obj("Model", go.transform);
            int parts = humanoid ? 4 : 1;
            string[] partNames = { "Body", "Hair", "Hat", "Armour" };
            model.parts = new CharacterModelPart[parts];
            for (int i = 0; i < parts; i++)
            {
                var part = Kit.Obj(partNames[i], model.ModelNode.transform);
                foreach (string dir in CharacterModel.directionNames)
                {
                    Kit.Obj(partNames[i] + dir, part.transform).AddComponent<SpriteRenderer>();
                }
                model.parts[i] = new CharacterModelPart(part);
                model.parts[i].BindNodes();
            }
            // The hand is the creature's own child (CharacterModel finds "handPos" there): a monster's
            // fist swing hides the Model node and shows the weapon in its place.
            var hand = Kit.Obj("handPos", go.transform);
            model.hand = hand.transform;
            model.HandNode = new GameObject[4];
            model.HandWeapon = new GameObject[4];
            model.HandTorch = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                model.HandNode[i] = Kit.Obj("Hand" + CharacterModel.directionNames[i], hand.transform);
                model.HandWeapon[i] = Kit.Obj("Weapon", model.HandNode[i].transform);
                model.HandWeapon[i].AddComponent<SpriteRenderer>();
                model.HandTorch[i] = Kit.Obj("Torch", model.HandNode[i].transform);
                model.HandTorch[i].AddComponent<SpriteRenderer>();
            }
            Fill(model);
            model.shadow = null;
            foreach (var r in new[] { model.FoodOnHand1, model.FoodOnHand2, model.FoodOnHand3, model.FoodOnHand4 })
            {
                r.AddComponent<SpriteRenderer>();
            }

            var c = go.AddComponent<Character>();
            c.CharacterModel = model;
            c.BodyAnimator = model.ModelNode.AddComponent<Animator>();
            c.Shadow = Kit.Obj("Shadow", go.transform);
            c.Shadow.AddComponent<SpriteRenderer>();
            // The body: the trigger that hit boxes, drops and ranges meet (Character is on this object).
            var hitBox = go.AddComponent<BoxCollider2D>();
            hitBox.isTrigger = true;
            hitBox.size = new Vector2(0.4f, 0.6f);
            hitBox.offset = new Vector2(0f, 0.2f);
            c.WalkBox = Kit.Obj("WalkBox", go.transform);
            var walk = c.WalkBox.AddComponent<CircleCollider2D>();
            walk.radius = 0.15f;
            c.BodyMutexBox = Kit.Obj("BodyMutexBox", go.transform);
            c.BodyMutexBox.AddComponent<CircleCollider2D>().radius = 0.2f;
            var warn = Kit.Obj("Warn", go.transform);
            warn.AddComponent<CircleCollider2D>().isTrigger = true;
            // A creature's warn range tells its AI who comes near (WarnRange); the player has no AI.
            c.Warn = go.tag == "Player" ? warn.AddComponent<TargetRange>() : warn.AddComponent<WarnRange>();
            c.ParticleNode = Kit.Obj("ParticleNode", go.transform);
            c.CharInfoCanvase = Kit.Ui("CharInfoCanvase", go.transform);
            var hp = Kit.Ui("HpSlider", c.CharInfoCanvase.transform).AddComponent<CharacterHpSlider>();
            Fill(hp, ("FrameImageList", 3), ("BackgroundImageList", 3), ("FillImageList", 3));
            c.HpSliderScript = hp;
            var plate = Kit.Ui("PetModelUI", c.CharInfoCanvase.transform);
            Fill(plate.AddComponent<PetModelUI>());
            plate.SetActive(false);
            c.PetModelUI = plate;
            var mind = Kit.Ui("Mind", c.CharInfoCanvase.transform).AddComponent<Mind>();
            mind.gameObject.AddComponent<Animator>();
            Fill(mind);
            Need<Image>(mind.MindLeftTop, mind.MindRightBotton, mind.MissionLeftTop, mind.MissionRightBotton);
            Need<Button>(mind.MissionGiveItemBtn);
            mind.Onwer = go;
            mind.gameObject.SetActive(false);
            c.CharacterMind = mind;
            c.ExBodyModels = Kit.Obj("ExBodyModels", go.transform);
            c.ExBodyModels.AddComponent<Animator>();
            c.ExBodyModels.SetActive(false);
            Fill(go.AddComponent<SoundsController>());
            // The gadgets and kept effects show only when the game turns them on.
            var drone = Kit.Obj("CollectionDrone", go.transform).AddComponent<CollectionDrone>();
            drone.CollectionRange = Kit.Obj("CollectionRange", drone.transform).AddComponent<CollectionRange>();
            drone.CollectionRange.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
            Fill(drone, ("DroneSprits", 4));
            drone.InWallMaterial = new Material((Shader)null);
            drone.NormalMaterial = new Material((Shader)null);
            c.CollectionDroneObj = drone.gameObject;
            c.CharLight = Kit.Obj("CharLight", go.transform);
            c.CharLight.AddComponent<SpriteRenderer>();
            Fill(c);
            foreach (var node in new[] { c.PoisonBugObj, c.FlyLightObj, c.FlashLightObj, c.CollectionDroneObj, c.AsceticOnHit,
                c.Ascetic6Target, c.AsceticPlayerHit, c.ProtectorPlayerHit, c.CharLight })
            {
                node.SetActive(false);
            }
            return c;
        }

        private static GameObject PlayerPrefab()
        {
            var go = Kit.Prefab("Player");
            go.tag = "Player";
            go.layer = Layer("Player");
            var c = Body(go, true);
            go.AddComponent<PlayerSync>();
            go.AddComponent<PlayerHunger>();
            var controller = go.AddComponent<PlayerController>();
            controller.rigidBody = go.GetComponent<Rigidbody2D>();
            var flyLight = Kit.Obj("PlayerFlyLight", go.transform).AddComponent<FlyLight>();
            Fill(flyLight);
            controller.PlayerFlyLight = flyLight;
            Fill(controller);
            var slider = go.AddComponent<SliderControler>();
            slider.character = c;
            slider.PlayerModel = c.CharacterModel.ModelNode;
            slider.CharShadow = c.Shadow;
            Fill(slider, ("SleepDirection", 5), ("SleepBody", 5), ("SleepHair", 5), ("SleepBed", 5), ("ProgressColors", 11));
            Need<SpriteRenderer>(slider.SleepBody);
            Need<SpriteRenderer>(slider.SleepHair);
            Need<SpriteRenderer>(slider.SleepBed);
            slider.SleepSlider.gameObject.SetActive(false);
            slider.NormalSlider.gameObject.SetActive(false);
            return go;
        }

        private static GameObject CreaturePrefab(string name, bool humanoid)
        {
            var go = Kit.Prefab(name);
            go.layer = Layer("Monster");
            Body(go, humanoid);
            // The ranges the creature's AI reacts to (the player has none: nothing drives it).
            var c = go.GetComponent<Character>();
            c.AttackRange = Kit.Obj("AttackRange", go.transform);
            c.AttackRange.AddComponent<CircleCollider2D>().isTrigger = true;
            c.AttackRange.AddComponent<AttackRange>();
            c.SameForceRange = Kit.Obj("SameForceRange", go.transform);
            c.SameForceRange.AddComponent<CircleCollider2D>().isTrigger = true;
            c.SameForceRange.AddComponent<SameForceRange>();
            var ai = go.AddComponent<AiController>();
            ai.onwer = go.GetComponent<Character>();
            go.GetComponent<Character>().aiCon = ai;
            return go;
        }

        // ---- drops ----

        /// <summary>An item on the ground: its sprite, count text and the trigger that the player's body picks it up through.</summary>
        private static GameObject Drop()
        {
            var go = Kit.Prefab("DropItem");
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<CircleCollider2D>().isTrigger = true;
            go.AddComponent<Animator>();
            go.AddComponent<NetworkIdentity>();
            // In a shared world the server spawns the drop and shows it to the players on its floor.
            var aoi = go.AddComponent<KNetworkProximityChecker>();
            aoi.GameObjects = new List<GameObject>();
            aoi.Components = new List<Behaviour>();
            var drop = go.AddComponent<DropItem>();
            drop.deleteItem = 300;
            Fill(drop);
            Kit.Label(drop.NumberText.AddComponent<Text>());
            drop.HighLightEffect.AddComponent<SpriteRenderer>();
            return go;
        }

        // ---- particles ----

        private static Sprite tileArt;

        /// <summary>
        /// Blank art for the placements and walls the tile pieces load from Resources (texture,
        /// texture/direction, texture/wall piece): as big as the placement's tiles (textureSize
        /// times half a unit), so the hit boxes the game sizes from the sprites cover their own
        /// tiles and not the neighbours'.
        /// </summary>
        private static void TileArt()
        {
            // Once the tables are loaded (the start menu's network manager loads them).
            if (tileArt != null || DataBase.ConfigPlacement.Table.Count == 0)
            {
                return;
            }
            var texture = new Texture2D(4, 4);
            foreach (int id in DataBase.ConfigPlacement.Table.Keys)
            {
                string path = DataBase.ConfigPlacement.getTexture(id);
                int[] size = DataBase.ConfigPlacement.getTextureSize(id);
                if (string.IsNullOrWhiteSpace(path) || size == null || size.Length < 2)
                {
                    continue;
                }
                path = path.Trim();
                var rect = new Rect(0, 0, 50 * Math.Max(1, size[0]), 50 * Math.Max(1, size[1]));
                for (int i = -1; i < 48; i++)
                {
                    var sprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f));
                    sprite.name = i < 0 ? path.Substring(path.LastIndexOf('/') + 1) : i.ToString();
                    Kit.Resource(i < 0 ? path : path + "/" + i, sprite);
                    tileArt = sprite;
                }
                // A switched-on trap's art ("-1").
                var on = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f));
                on.name = path.Substring(path.LastIndexOf('/') + 1) + "-1";
                Kit.Resource(path + "-1", on);
            }
        }

        /// <summary>
        /// The effect prefabs ParticleManager loads from Resources "Particle/Perferb/...": the names
        /// the code and the data tables' defaults give. Each is a particle system with a renderer
        /// whose texture the manager sets (a bullet's has its BulletParticleImage child).
        /// </summary>
        private static void Particles()
        {
            string[] names =
            {
                "OnHit", "OnHit_1", "CreatureOnHitParticle", "Feeding", "FlatBlast", "LightningDown1", "MusketParticle",
                "HitParticle/Default", "HitParticle/Claw", "HitParticle/Tooth", "HitParticle/IronMan4", "HitParticle/ProtectorHit",
                "HitParticle/ProtectorPlayerHit", "HitParticle/AsceticOnHit", "HitParticle/AsceticPlayerHit", "HitParticle/Ascetic6Target"
            };
            foreach (string name in names)
            {
                var go = Kit.Prefab(name.Substring(name.LastIndexOf('/') + 1));
                go.AddComponent<ParticleSystem>();
                go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                Kit.Obj("BulletParticleImage", go.transform).AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                Kit.Resource("Particle/Perferb/" + name, go);
            }
        }

        // ---- weapons ----

        /// <summary>
        /// A weapon: its sprite, animator, sounds, gun point and the hit box that hits on trigger
        /// enter. A gun's attack clip fires (its shoot event) instead of swinging the box.
        /// </summary>
        private static GameObject Weapon(string name, bool fist, float reach, string shoot = null)
        {
            var go = Kit.Prefab(name);
            go.AddComponent<SpriteRenderer>();
            // The hit box reaches from the hand toward the target (the hand's up axis).
            var box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(0.4f, reach);
            box.offset = new Vector2(0f, reach / 2f);
            var w = go.AddComponent<Weapon>();
            w.Fist = fist;
            w.Animator = go.AddComponent<Animator>();
            w.AttackSound = Kit.Obj("AttackSound", go.transform).AddComponent<AudioSource>();
            w.SpecialSound = Kit.Obj("SpecialSound", go.transform).AddComponent<AudioSource>();
            w.GunPoint = Kit.Obj("GunPoint", go.transform);
            var hit = go.AddComponent<WeaponHit>();
            hit.Weapon = w;
            hit.wa = new WeaponAttack();
            hit.HitEnemy = true;
            go.AddComponent<WeaponClip>().Shoot = shoot;
            return go;
        }

        /// <summary>
        /// The bullet BulletManager copies: it flies by its body's velocity (Bullet) and hits on
        /// trigger enter (BulletHit); its blast goes off at "ExploedPos".
        /// </summary>
        private static GameObject BulletPrefab()
        {
            var go = Kit.Prefab("Bullet");
            go.AddComponent<SpriteRenderer>();
            var box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(0.15f, 0.15f);
            go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            var bullet = go.AddComponent<Bullet>();
            bullet.LightArea = Kit.Obj("LightArea", go.transform);
            bullet.LightArea.AddComponent<MeshRenderer>();
            bullet.LightColor = Kit.Obj("LightColor", go.transform);
            bullet.LightColor.AddComponent<SpriteRenderer>();
            bullet.LightMaterialsList = new[] { new Material((Shader)null) };
            var hit = go.AddComponent<BulletHit>();
            hit.wa = new WeaponAttack();
            hit.HitEnemy = true;
            Kit.Obj("ExploedPos", go.transform);
            return go;
        }

        /// <summary>
        /// The effects a switched-on trap copies (Trap.TrapEffects, in TileType order from
        /// TrapItem1): the spikes (TrapItem2 and its Ex kind) rise and fall with their clip and
        /// hurt what stands on them (Trap2Effect). The other kinds have no data and no effect here.
        /// </summary>
        private static GameObject[] Traps()
        {
            var spikes = Kit.Prefab("Trap2");
            var trap = spikes.AddComponent<Trap2Base>();
            trap.Animator = spikes.AddComponent<Animator>();
            var effect = Kit.Obj("Effect", spikes.transform);
            var box = effect.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(0.4f, 0.4f);
            box.enabled = false;
            trap.TrapEffect = effect.AddComponent<Trap2Effect>();
            spikes.AddComponent<SpikeClip>();
            var effects = new GameObject[TileType.TrapItem7Ex - TileType.TrapItem1 + 1];
            effects[TileType.TrapItem2 - TileType.TrapItem1] = spikes;
            effects[TileType.TrapItem2Ex - TileType.TrapItem1] = spikes;
            return effects;
        }

        /// <summary>
        /// A blast ExploedManager copies (type n: n tiles around its centre): its "Damage" box hits
        /// what it covers when the blast goes off (ExploedHit), and "ExploedSound" plays.
        /// </summary>
        private static GameObject Explosion(string name, int tiles)
        {
            var go = Kit.Prefab(name);
            go.AddComponent<ParticleSystem>();
            var damage = Kit.Obj("Damage", go.transform);
            var box = damage.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2((2 * tiles + 1) * 0.5f, (2 * tiles + 1) * 0.5f);
            var hit = damage.AddComponent<ExploedHit>();
            hit.wa = new WeaponAttack();
            hit.HitEnemy = true;
            hit.HitFriend = true;
            damage.AddComponent<BlastClip>();
            Kit.Obj("ExploedSound", go.transform).AddComponent<AudioSource>();
            return go;
        }

        // ---- the map ----

        /// <summary>
        /// The map object Init copies: TiledMap, its tiles (TiledMapData with the local server for
        /// paths) and the floor generators (TiledMapCreate); TileSprites below it pools the tile
        /// displays made from the terrain, placement, wall and fog templates.
        /// </summary>
        private static GameObject Map()
        {
            var go = Kit.Prefab("TiledMap");
            var data = go.AddComponent<TiledMapData>();
            data.server = go.AddComponent<LocalServer>();
            var create = go.AddComponent<TiledMapCreate>();
            create.createMap = Generators();
            create.mapType = new[] { 1, 2, 3, 4, 5, 6, 7, 8 };
            go.AddComponent<TiledMap>();
            placementModules = PlacementModules();
            var sprites = Kit.Obj("TileSprites", go.transform).AddComponent<TileSprites>();
            sprites.TerrainObj = Kit.Obj("Terrain", sprites.transform).transform;
            sprites.PalcementObj = Kit.Obj("Placement", sprites.transform).transform;
            sprites.WallObj = Kit.Obj("Wall", sprites.transform).transform;
            sprites.TilePrefab = TileDisplay("Tile", false);
            sprites.TerrainTilePrefab = TileDisplay("TerrainTile", false);
            sprites.PlacementTilePrefab = TileDisplay("PlacementTile", true);
            sprites.WallTilePrefab = TileDisplay("WallTile", true);
            sprites.WarFogPrefab = TileDisplay("WarFog", false);
            sprites.TileMaterial = new Material((Shader)null);
            sprites.TerrainTileMaterial = new Material((Shader)null);
            return go;
        }

        /// <summary>
        /// The generators' inspector values, one per map type (TiledMapCreate.createMap; floor 0 is
        /// type 1, the surface): the four noise fields and the climate bands. A band's bound is on
        /// the average of temperature and humidity (0..1), rising from the frozen to the torrid zone.
        /// </summary>
        public static TiledCreateMap[] Generators()
        {
            var maps = new TiledCreateMap[] { new CreateMap0(), new CreateMap1(), new CreateMap2(), new CreateMap3(),
                new CreateMap4(), new CreateMap5(), new CreateMap6(), new CreateMap7(), new CreateMap8() };
            foreach (var m in maps)
            {
                m.Temperature = Noise(3, 160f);
                m.Humidity = Noise(3, 120f);
                m.High = Noise(4, 40f);
                m.TreePerlin = Noise(2, 8f);
                m.P3_zhaoze = 0.4f;
                m.P3_FrigidZone_Hill = 0.7f;
                m.P3_FNormal_Hill = 0.72f;
                m.P3_HNormal_Hill = 0.74f;
                m.P3_TorridZone_Hill = 0.76f;
                m.Frigid_bingyuan = 0.2f;
                m.Frigid_xueyuan = 0.25f;
                m.Frigid_dongtu = 0.3f;
                m.Frigid_zhenyelin = 0.35f;
                m.Plain_huangdi = 0.4f;
                m.Plain_pingyuan = 0.45f;
                m.Plain_senlin = 0.5f;
                m.Plain_redaiyulin = 0.53f;
                m.Plain_zhaoze = 0.56f;
                m.Plain_senlin2 = 0.6f;
                m.Plain_pingyuan2 = 0.64f;
                m.Plain_huangdi2 = 0.68f;
                m.Torrid_nisha = 0.72f;
                m.Torrid_shamo = 0.8f;
                m.Torrid_deadshamo = 0.9f;
            }
            return maps;
        }

        private static TiledPressureParampter Noise(int octaves, float scale)
        {
            return new TiledPressureParampter { Octaves = octaves, Scale = scale, Persistance = 0.5f, Lacunarity = 2f, Min = -1f, Max = 1f };
        }

        /// <summary>
        /// One tile display; a placement's also has what the placement scripts get from it. The
        /// map shows thousands of them, so they carry only the child objects the code uses; their
        /// sounds sit on the display itself.
        /// </summary>
        private static GameObject TileDisplay(string name, bool placement)
        {
            var go = Kit.Prefab(name);
            var display = go.AddComponent<TiledObject>();
            display.Renderer = go.AddComponent<SpriteRenderer>();
            if (!placement)
            {
                return go;
            }
            go.layer = Layer(name == "WallTile" ? "Wall" : "Placement");
            // The hit box (weapons, bullets and the mouse find the placement by it) does not block
            // walking: the walk box below does, for the placements that stop a walker.
            var hitBox = go.AddComponent<BoxCollider2D>();
            hitBox.size = new Vector2(0.5f, 0.5f);
            hitBox.isTrigger = true;
            var p = go.AddComponent<TilePlacement>();
            p.TiledObject = display;
            p.ani = go.AddComponent<Animator>();
            p.WalkBox = Kit.Obj("WalkBox", go.transform);
            p.WalkBox.layer = Layer("PlacementWalkBox");
            p.WalkBoxCollider = p.WalkBox.AddComponent<BoxCollider2D>();
            p.WalkBoxCollider.size = new Vector2(0.5f, 0.5f);
            p.HpBar = Kit.Obj("HpBar", go.transform);
            p.HpValue = Kit.Obj("HpValue", p.HpBar.transform).AddComponent<Image>();
            p.HpBar.SetActive(false);
            p.LightArea = Kit.Obj("LightArea", go.transform);
            p.LightArea.AddComponent<SpriteRenderer>();
            p.LightColor = Kit.Obj("LightColor", go.transform);
            p.LightColor.AddComponent<SpriteRenderer>();
            p.ShadowCapsule = Kit.Obj("ShadowCapsule", go.transform);
            p.SurveyPoint = Kit.Obj("SurveyPoint", go.transform);
            var survey = p.SurveyPoint.AddComponent<PlacementSurveyPoint>();
            survey.SurveyPointNode = p.SurveyPoint;
            survey.Mark = p.SurveyPoint.AddComponent<SpriteRenderer>();
            p.InUsingNode = Kit.Obj("InUsingNode", go.transform);
            p.LightMaterialsList = new[] { new Material((Shader)null) };
            p.MineLightObj = new Material((Shader)null);
            p.NotPlant = new Material((Shader)null);
            var door = go.AddComponent<Door>();
            door.DoorImage = go;
            go.AddComponent<Explosive>().curPlacement = p;
            go.AddComponent<Trap>().TrapEffects = TrapEffects;
            var image = go.AddComponent<ChangeImage>();
            image.Ornaments = Kit.Obj("Ornaments", go.transform);
            image.Ornaments.AddComponent<SpriteRenderer>();
            image.Ornaments2 = Kit.Obj("Ornaments2", go.transform);
            image.Ornaments2.AddComponent<SpriteRenderer>();
            image.PlantImg = new Material((Shader)null);
            image.ItemIcon = new Material((Shader)null);
            // The sounds are sources outside the display (as assets a prefab points to): a sound
            // plays from a copy of its source's object (SoundsPublic.PlaySound), not of the display.
            var sounds = go.AddComponent<SoundsController>();
            sounds.SpecialSound = Sound("SpecialSound");
            sounds.HitSound = Sound("HitSound");
            sounds.CreatureHitSound = Sound("CreatureHitSound");
            sounds.DieSound = Sound("DieSound");
            sounds.AttackSound = Sound("AttackSound");
            sounds.TriggerSoundOn = Sound("TriggerSoundOn");
            sounds.TriggerSoundOff = Sound("TriggerSoundOff");
            go.AddComponent<PlacementParticle>().ParticleObjs = placementModules;
            return go;
        }

        private static GameObject[] placementModules;

        /// <summary>
        /// The placements' extra modules (PlacementParticle.ParticleObjs; a placement's exMods are
        /// 1-based indexes into it): 1 is the black boss door's (placement 8040), with the two
        /// bosses' animators and the two doors. The black boss's start-fight clip closes the doors
        /// at once and, at its end, wakes the boss (BossDoorBlack relays both events to BossDoor).
        /// </summary>
        private static GameObject[] PlacementModules()
        {
            var go = Kit.Prefab("BossDoor");
            var door = go.AddComponent<BossDoor>();
            var black = Kit.Obj("BlackBoss", go.transform);
            black.AddComponent<SpriteRenderer>();
            door.BlackBossAni = black.AddComponent<Animator>();
            black.AddComponent<BossDoorBlack>().BossDoorScript = door;
            black.AddComponent<ClipEvents>().Add("StartFight", 0f, "CreatBlackBoss").Add("StartFight", 1f, "ActiveBlackManBoss");
            var white = Kit.Obj("WhiteBoss", go.transform);
            white.AddComponent<SpriteRenderer>();
            door.WhiteBossAni = white.AddComponent<Animator>();
            door.Door0 = Kit.Obj("Door0", go.transform);
            door.Door0.AddComponent<SpriteRenderer>();
            door.Door1 = Kit.Obj("Door1", go.transform);
            door.Door1.AddComponent<SpriteRenderer>();
            return new[] { go };
        }

        private static AudioSource Sound(string name)
        {
            return Kit.Prefab(name).AddComponent<AudioSource>();
        }
    }
}

namespace Start
{
    /// <summary>
    /// Stands in for a weapon's attack clips, which no asset brings: when the weapon's animator
    /// enters an attack state (Weapon.Play sets the trigger), the clip's first event calls
    /// StartAttack and its hit box turns on; after the swing (half a second at attack speed 1) the
    /// last event calls EndAttack and the hit box turns off.
    /// </summary>
    internal class WeaponClip : MonoBehaviour
    {
        private const float Swing = 0.5f;

        /// <summary>A gun's clip event after the attack starts (the Weapon method that fires), instead of the swing's box.</summary>
        public string Shoot;
        private Weapon weapon;
        private Collider2D box;
        private float lastStart = -1f;
        private float ends;
        private bool swinging;

        private float reach;

        private void Awake()
        {
            weapon = GetComponent<Weapon>();
            box = GetComponent<Collider2D>();
            reach = ((BoxCollider2D)box).size.y;
            box.enabled = false;
        }

        /// <summary>The swing sweeps toward the point attacked (Weapon.AttackTagPos): the box lies on that side of the hand.</summary>
        private void Aim()
        {
            Vector3 d = weapon.AttackTagPos - transform.position;
            if (Math.Abs(d.x) + Math.Abs(d.y) < 1e-3f)
            {
                return;
            }
            // Into the weapon's frame: d = u * X + v * Y over its local axes as the world sees them.
            Vector3 o = transform.TransformPoint(Vector3.zero);
            Vector3 x = transform.TransformPoint(new Vector3(1f, 0f, 0f)) - o;
            Vector3 y = transform.TransformPoint(new Vector3(0f, 1f, 0f)) - o;
            float det = x.x * y.y - x.y * y.x;
            if (Math.Abs(det) < 1e-6f)
            {
                return;
            }
            var local = new Vector2((d.x * y.y - d.y * y.x) / det, (x.x * d.y - x.y * d.x) / det);
            float size = (float)Math.Sqrt(local.x * local.x + local.y * local.y);
            local = local / size;
            var b = (BoxCollider2D)box;
            b.size = new Vector2(reach, reach);
            b.offset = local * (reach / 2f);
        }

        private void LateUpdate()
        {
            if (weapon.Animator == null)
            {
                return;
            }
            var clips = weapon.Animator.GetCurrentAnimatorClipInfo(0);
            float start = Time.time - weapon.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
            if (clips.Length > 0 && clips[0].clip.name.StartsWith(weapon.AttackAnimatorName) && Mathf.Abs(start - lastStart) > 0.001f)
            {
                lastStart = start;
                swinging = true;
                ends = Time.time + Swing / Mathf.Max(0.1f, weapon.Master != null ? weapon.GetAttackSpeed() : 1f);
                weapon.StartAttack();
                if (string.IsNullOrEmpty(Shoot))
                {
                    Aim();
                    box.enabled = true;
                }
                else
                {
                    typeof(Weapon).GetMethod(Shoot).Invoke(weapon, null);
                }
            }
            else if (swinging && Time.time >= ends)
            {
                swinging = false;
                box.enabled = false;
                weapon.EndAttack();
            }
        }
    }

    /// <summary>
    /// The spikes' clip ("Trap2", played by Trap2Base from the world's time): the spikes are up,
    /// their box on, for the first part of each round of the clip.
    /// </summary>
    internal class SpikeClip : MonoBehaviour
    {
        private const float Up = 0.3f;
        private Animator animator;
        private Collider2D spikes;

        private void Awake()
        {
            animator = GetComponent<Animator>();
            spikes = GetComponentInChildren<Trap2Effect>().GetComponent<Collider2D>();
        }

        private void Update()
        {
            var clips = animator.GetCurrentAnimatorClipInfo(0);
            bool playing = clips.Length > 0 && clips[0].clip.name == "Trap2";
            float t = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
            spikes.enabled = playing && t - Mathf.Floor(t) < Up;
        }
    }

    /// <summary>The blast's clip: its damage box is on for the first frames after it goes off, then off.</summary>
    internal class BlastClip : MonoBehaviour
    {
        private const float Lasts = 0.2f;
        private Collider2D box;
        private float off;

        private void OnEnable()
        {
            box = GetComponent<Collider2D>();
            box.enabled = true;
            off = Time.time + Lasts;
        }

        private void Update()
        {
            if (box.enabled && Time.time >= off)
            {
                box.enabled = false;
            }
        }
    }

    /// <summary>
    /// The engine's mouse messages, on the main camera: the collider under the mouse (the nearest
    /// one whose scripts take OnMouseEnter, OnMouseOver or OnMouseExit) gets OnMouseEnter when the
    /// mouse comes onto it, OnMouseOver every frame it stays and OnMouseExit when it leaves.
    /// </summary>
    internal class MouseEvents : MonoBehaviour
    {
        private static readonly string[] Messages = { "OnMouseEnter", "OnMouseOver", "OnMouseExit" };
        private GameObject over;

        private void Update()
        {
            Camera cam = Camera.main;
            GameObject now = null;
            if (cam != null)
            {
                Vector3 point = cam.ScreenToWorldPoint(Input.mousePosition);
                float nearest = float.MaxValue;
                foreach (var c in Physics2D.OverlapCircleAll(point, 0.001f, ~(1 << 2)))
                {
                    if (c.transform.position.z < nearest && Takes(c.gameObject))
                    {
                        nearest = c.transform.position.z;
                        now = c.gameObject;
                    }
                }
            }
            if (now != over)
            {
                if (over != null)
                {
                    Send(over, "OnMouseExit");
                }
                over = now;
                if (now != null)
                {
                    Send(now, "OnMouseEnter");
                }
            }
            if (over != null)
            {
                Send(over, "OnMouseOver");
            }
        }

        private static bool Takes(GameObject go)
        {
            foreach (var mb in go.GetComponents<MonoBehaviour>())
            {
                foreach (string m in Messages)
                {
                    if (Method(mb, m) != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static void Send(GameObject go, string message)
        {
            foreach (var mb in go.GetComponents<MonoBehaviour>())
            {
                var m = Method(mb, message);
                if (m != null && mb.enabled)
                {
                    m.Invoke(mb, null);
                }
            }
        }

        private static System.Reflection.MethodInfo Method(MonoBehaviour mb, string name)
        {
            return mb.GetType().GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        }
    }
}

namespace Start
{
    /// <summary>
    /// Stands in for the events of an object's animation clips, which no asset brings: when the
    /// object's animator enters a state, the methods listed for that state are called on the
    /// object's scripts that many seconds after it began (as the clip's events would).
    /// </summary>
    internal class ClipEvents : MonoBehaviour
    {
        [Serializable]
        public class Event
        {
            public string State;
            public float Time;
            public string Method;
        }

        public List<Event> Events = new List<Event>();
        private Animator animator;
        private float lastStart = -1f;
        private readonly List<Event> due = new List<Event>();

        public ClipEvents Add(string state, float time, string method)
        {
            Events.Add(new Event { State = state, Time = time, Method = method });
            return this;
        }

        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        private void LateUpdate()
        {
            var clips = animator.GetCurrentAnimatorClipInfo(0);
            float elapsed = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
            float start = UnityEngine.Time.time - elapsed;
            if (clips.Length > 0 && Mathf.Abs(start - lastStart) > 0.001f)
            {
                lastStart = start;
                due.Clear();
                due.AddRange(Events.FindAll(e => e.State == clips[0].clip.name));
            }
            foreach (var e in due.ToArray())
            {
                if (elapsed >= e.Time)
                {
                    due.Remove(e);
                    SendMessage(e.Method);
                }
            }
        }
    }
}
