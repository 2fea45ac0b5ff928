/*
 * Registers client-side spawn and unspawn handlers with Mirror's ClientScene for five network
 * prefabs, keyed by each prefab's NetworkIdentity assetId. The monster and humanoid prefabs share
 * the creature handlers, the two ball prefabs share the ball handlers, and the drop item has its
 * own pair. Creatures and drop items are built from the server's customData through Messages
 * factories, while balls are instantiated here from an eight-byte payload. Registration runs in
 * Start and again from KNetworkManager before hosting or joining, reached through the static This.
 */
using Mirror;
using System;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    /// <summary>
    /// Client註冊Spawn，只用於客户端對網路預制物的实例化
    /// </summary>
    public class KSpawnManager : MonoBehaviour
    {
        public GameObject DropItemPrefab = null;
        public GameObject MultiplayerMonsterPrefab = null;
        public GameObject MultiplayerHumanoidPrefab = null;
        public GameObject SeldaRioBallPrefab = null;
        public GameObject SeldaRioBallPlayerPrefab = null;

        public static KSpawnManager This;

        private void Awake()
        {
            // Only the first instance becomes This; later instances leave it unchanged.
            if (This == null)
            {
                This = this;
            }
        }

        private void Start()
        {
            RegisterCreatureSpawn();
            RegisterDropItemSpawn();
            RegisterSeldaRioBallSpawn();
        }

        public void RegisterCreatureSpawn()
        {
            // Throws if either prefab field is unassigned.
            ClientScene.RegisterSpawnHandler(MultiplayerMonsterPrefab.GetComponent<NetworkIdentity>().assetId, SpawnCreatureObject, UnSpawnCreatureObjectOnClient);
            ClientScene.RegisterSpawnHandler(MultiplayerHumanoidPrefab.GetComponent<NetworkIdentity>().assetId, SpawnCreatureObject, UnSpawnCreatureObjectOnClient);
        }
        public GameObject SpawnCreatureObject(Vector3 position, Guid assetId, byte[] customData, int floorIndex)
        {
            return Messages.CreateBaseCreature(customData, floorIndex);
        }
        public void UnSpawnCreatureObjectOnClient(GameObject spawned)
        {
            UnSpawnCreatureObject(spawned);
        }
        public void UnSpawnCreatureObject(GameObject spawned)
        {
            var c = spawned.GetComponent<Character>();
            if (c != null)
            {
                // When IsPlayingDie is set, DoOnDie runs before the creature is removed from
                // MonsterSpawn's active set.
                if (c.IsPlayingDie)
                {
                    c.DoOnDie();
                }
                if (c.gameObject != null)
                {
                    MonsterSpawn.This.Actives.DoDelete(c);
                }
            }
        }

        public void RegisterSeldaRioBallSpawn()
        {
            ClientScene.RegisterSpawnHandler(SeldaRioBallPrefab.GetComponent<NetworkIdentity>().assetId, SpawnSeldaRioBallObject, UnSpawnSeldaRioBallObject);
            ClientScene.RegisterSpawnHandler(SeldaRioBallPlayerPrefab.GetComponent<NetworkIdentity>().assetId, SpawnSeldaRioBallObject, UnSpawnSeldaRioBallObject);
        }
        public GameObject SpawnSeldaRioBallObject(Vector3 position, Guid assetId, byte[] customData, int floorIndex)
        {
            // BitConverter.ToInt64 needs at least eight bytes in customData. The value packs two
            // fields: the last decimal digit marks the owner and the rest is the destroy tick. For
            // example, 12340 gives a player ball with tick 1234, and 12341 gives a non-player ball
            // with tick 1234.
            long x = BitConverter.ToInt64(customData, 0);
            GameObject g;

            bool isPlayerProjectile = x % 10 == 0;
            long destroyWorldTick = x / 10;
            if (isPlayerProjectile)
            {
                g = UnityEngine.Object.Instantiate(SeldaRioBallPlayerPrefab);
            }
            else
            {
                g = UnityEngine.Object.Instantiate(SeldaRioBallPrefab);
            }
            g.transform.position = position;
            var cb = g.GetComponent<SeldarioBall>();
            cb.DestroyWorldTick = destroyWorldTick;
            // The appear sound plays only when the ball is on the floor held in Config.FloorIndex.
            if (floorIndex == Config.FloorIndex)
            {
                SoundsPublic.PlaySound(cb.transform.Find("AppearSound").GetComponent<AudioSource>(),
                position, Config.SoundEffectEnable, Config.SoundEffectVolume, true, false);
            }
            return g;
        }
        /// <summary>
        /// Leaves unspawned balls untouched; SeldarioBall manages its own lifetime through
        /// DestroyWorldTick.
        /// </summary>
        public void UnSpawnSeldaRioBallObject(GameObject g)
        {

        }

        public void RegisterDropItemSpawn()
        {
            ClientScene.RegisterSpawnHandler(DropItemPrefab.GetComponent<NetworkIdentity>().assetId, SpawnObject, UnSpawnObject);
        }

        public GameObject SpawnObject(Vector3 position, Guid assetId, byte[] customData, int floorIndex)
        {
            return Messages.CreateDropItem(customData, position);
        }

        public void UnSpawnObject(GameObject g)
        {
            if (g != null)
            {
                Destroy(g);
            }
        }

        private void OnDestroy()
        {
            Debug.Log("RegisterSpawn OnDestroy");
        }

    }
}
