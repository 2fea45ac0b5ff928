// Stand-in for Mirror's NetworkBehaviour: network state of a script, its callbacks, and command/RPC dispatch in this process.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Mirror
{
    public class NetworkBehaviour : MonoBehaviour
    {
        /// <summary>The weaver's reader for a command or RPC: reads the arguments and calls the user code.</summary>
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        enum CallType { Command, Rpc }

        class Invoker
        {
            public CallType callType;
            public Type invokeClass;
            public CmdDelegate function;
        }

        static readonly Dictionary<string, Invoker> invokers = new Dictionary<string, Invoker>();

        [NonSerialized] ulong m_SyncVarDirtyBits;

        public NetworkIdentity netIdentity
        {
            get
            {
                NetworkIdentity identity = GetComponent<NetworkIdentity>();
                if (identity == null)
                {
                    Debug.LogError("There is no NetworkIdentity on " + name + ". Please add one.");
                }
                return identity;
            }
        }

        public uint netId { get { return netIdentity.netId; } }
        public bool isServer { get { return netIdentity.isServer; } }
        public bool isClient { get { return netIdentity.isClient; } }
        public bool isLocalPlayer { get { return netIdentity.isLocalPlayer; } }
        public bool hasAuthority { get { return netIdentity.hasAuthority; } }
        public NetworkConnection connectionToClient { get { return netIdentity.connectionToClient; } }
        public NetworkConnection connectionToServer { get { return netIdentity.connectionToServer; } }

        /// <summary>One bit per SyncVar that changed since the last serialization.</summary>
        public ulong syncVarDirtyBits { get { return m_SyncVarDirtyBits; } }

        public void SetDirtyBit(ulong dirtyBit)
        {
            m_SyncVarDirtyBits |= dirtyBit;
        }

        #region callbacks

        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }

        /// <summary>Writes this script's synchronised state; returns whether anything was written.</summary>
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }

        /// <summary>
        /// Visibility: fill observers with the connections that see this object and return true,
        /// or return false to leave visibility to the default (every ready connection).
        /// </summary>
        public virtual bool OnRebuildObservers(HashSet<NetworkConnection> observers, bool initialize)
        {
            return false;
        }

        /// <summary>Whether a connection that just became ready may see this object.</summary>
        public virtual bool OnCheckObserver(NetworkConnection conn)
        {
            return true;
        }

        #endregion

        #region commands and RPCs

        static string Key(Type invokeClass, string name)
        {
            return invokeClass.FullName + ":" + name;
        }

        static void Register(CallType callType, Type invokeClass, string name, CmdDelegate func)
        {
            invokers[Key(invokeClass, name)] = new Invoker { callType = callType, invokeClass = invokeClass, function = func };
        }

        public static void RegisterCommandDelegate(Type invokeClass, string cmdName, CmdDelegate func)
        {
            Register(CallType.Command, invokeClass, cmdName, func);
        }

        /// <summary>ClientRpc and TargetRpc readers both register here.</summary>
        public static void RegisterRpcDelegate(Type invokeClass, string rpcName, CmdDelegate func)
        {
            Register(CallType.Rpc, invokeClass, rpcName, func);
        }

        /// <summary>Runs the registered reader for (invokeClass, name) on this object with a copy of the written bytes.</summary>
        void Invoke(CallType callType, Type invokeClass, string name, NetworkWriter writer)
        {
            Invoker invoker;
            if (!invokers.TryGetValue(Key(invokeClass, name), out invoker))
            {
                // The readers are registered by the class's static constructor.
                RuntimeHelpers.RunClassConstructor(invokeClass.TypeHandle);
                invokers.TryGetValue(Key(invokeClass, name), out invoker);
            }
            if (invoker == null || invoker.callType != callType || !invoker.invokeClass.IsInstanceOfType(this))
            {
                Debug.LogError("Found no receiver for incoming " + callType + " [" + name + "] on " + gameObject + ", the server and client should have the same NetworkBehaviour instances [netId=" + netId + "].");
                return;
            }
            NetworkReader reader = new NetworkReader(writer.ToArray());
            try
            {
                invoker.function(this, reader);
            }
            catch (Exception e)
            {
                // the receiving side's error: reported as the engine does, the sender goes on
                EngineLoop.Report(e);
            }
        }

        /// <summary>
        /// Client to server. The server is in this process only on a host, so the command runs
        /// here and now; requiresAuthority = false is passed as ignoreAuthority = true.
        /// </summary>
        public void SendCommandInternal(Type invokeClass, string cmdName, NetworkWriter writer, int channelId, bool ignoreAuthority = false)
        {
            if (!isClient)
            {
                Debug.LogError("Command Function " + cmdName + " called without an active client.");
                return;
            }
            if (!ignoreAuthority && !hasAuthority)
            {
                Debug.LogWarning("Trying to send command for object without authority. " + invokeClass + "." + cmdName);
                return;
            }
            if (!ClientScene.ready || !NetworkServer.active)
            {
                Debug.LogError("Send command attempted with no client running [client=" + NetworkClient.connection + "].");
                return;
            }
            Invoke(CallType.Command, invokeClass, cmdName, writer);
        }

        /// <summary>Server to every observer; reaches this process's client when the host observes the object.</summary>
        public void SendRPCInternal(Type invokeClass, string rpcName, NetworkWriter writer, int channelId, bool excludeOwner = false)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function " + rpcName + " called on Client.");
                return;
            }
            if (!isServer)
            {
                Debug.LogWarning("ClientRpc " + rpcName + " called on un-spawned object: " + name);
                return;
            }
            NetworkConnection host = NetworkServer.localConnection;
            if (host == null || !host.isReady || !netIdentity.observers.ContainsKey(host.connectionId))
            {
                return;
            }
            if (excludeOwner && connectionToClient == host)
            {
                return;
            }
            Invoke(CallType.Rpc, invokeClass, rpcName, writer);
        }

        /// <summary>Server to one connection (null: the owner); runs here when that is the host's connection.</summary>
        public void SendTargetRPCInternal(NetworkConnection conn, Type invokeClass, string rpcName, NetworkWriter writer, int channelId)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("TargetRPC Function " + rpcName + " called on client.");
                return;
            }
            if (conn == null)
            {
                conn = connectionToClient;
            }
            if (conn == null)
            {
                Debug.LogError("TargetRPC " + rpcName + " was given a null connection, make sure the object has an owner or you pass in the target connection");
                return;
            }
            if (!isServer)
            {
                Debug.LogWarning("TargetRpc " + rpcName + " called on un-spawned object: " + name);
                return;
            }
            if (conn != NetworkServer.localConnection)
            {
                return;
            }
            Invoke(CallType.Rpc, invokeClass, rpcName, writer);
        }

        #endregion
    }
}
