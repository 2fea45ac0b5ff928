// Stand-in for Steamworks.NET's id and handle structs (CSteamID, PublishedFileId_t, UGCQueryHandle_t, SteamAPICall_t), its enums and its callback structs.
using System;

namespace Steamworks
{
    /// <summary>A 64-bit Steam id (user, lobby, ...). Nil is 0.</summary>
    public struct CSteamID : IEquatable<CSteamID>
    {
        public static readonly CSteamID Nil = new CSteamID();

        public ulong m_SteamID;

        public CSteamID(ulong ulSteamID)
        {
            m_SteamID = ulSteamID;
        }

        public bool Equals(CSteamID other) { return m_SteamID == other.m_SteamID; }
        public override bool Equals(object obj) { return obj is CSteamID && Equals((CSteamID)obj); }
        public override int GetHashCode() { return m_SteamID.GetHashCode(); }
        public override string ToString() { return m_SteamID.ToString(); }
        public static bool operator ==(CSteamID a, CSteamID b) { return a.m_SteamID == b.m_SteamID; }
        public static bool operator !=(CSteamID a, CSteamID b) { return !(a == b); }
    }

    /// <summary>The id of a Workshop item.</summary>
    public struct PublishedFileId_t : IEquatable<PublishedFileId_t>
    {
        public ulong m_PublishedFileId;

        public PublishedFileId_t(ulong value)
        {
            m_PublishedFileId = value;
        }

        public bool Equals(PublishedFileId_t other) { return m_PublishedFileId == other.m_PublishedFileId; }
        public override bool Equals(object obj) { return obj is PublishedFileId_t && Equals((PublishedFileId_t)obj); }
        public override int GetHashCode() { return m_PublishedFileId.GetHashCode(); }
        public override string ToString() { return m_PublishedFileId.ToString(); }
        public static bool operator ==(PublishedFileId_t a, PublishedFileId_t b) { return a.m_PublishedFileId == b.m_PublishedFileId; }
        public static bool operator !=(PublishedFileId_t a, PublishedFileId_t b) { return !(a == b); }
    }

    /// <summary>The handle of a Workshop query.</summary>
    public struct UGCQueryHandle_t : IEquatable<UGCQueryHandle_t>
    {
        public static readonly UGCQueryHandle_t Invalid = new UGCQueryHandle_t(0xFFFFFFFFFFFFFFFF);

        public ulong m_UGCQueryHandle;

        public UGCQueryHandle_t(ulong value)
        {
            m_UGCQueryHandle = value;
        }

        public bool Equals(UGCQueryHandle_t other) { return m_UGCQueryHandle == other.m_UGCQueryHandle; }
        public override bool Equals(object obj) { return obj is UGCQueryHandle_t && Equals((UGCQueryHandle_t)obj); }
        public override int GetHashCode() { return m_UGCQueryHandle.GetHashCode(); }
        public override string ToString() { return m_UGCQueryHandle.ToString(); }
        public static bool operator ==(UGCQueryHandle_t a, UGCQueryHandle_t b) { return a.m_UGCQueryHandle == b.m_UGCQueryHandle; }
        public static bool operator !=(UGCQueryHandle_t a, UGCQueryHandle_t b) { return !(a == b); }
    }

    /// <summary>The handle of an asynchronous Steam call, answered through a CallResult.</summary>
    public struct SteamAPICall_t : IEquatable<SteamAPICall_t>
    {
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0x0);

        public ulong m_SteamAPICall;

        public SteamAPICall_t(ulong value)
        {
            m_SteamAPICall = value;
        }

        public bool Equals(SteamAPICall_t other) { return m_SteamAPICall == other.m_SteamAPICall; }
        public override bool Equals(object obj) { return obj is SteamAPICall_t && Equals((SteamAPICall_t)obj); }
        public override int GetHashCode() { return m_SteamAPICall.GetHashCode(); }
        public override string ToString() { return m_SteamAPICall.ToString(); }
        public static bool operator ==(SteamAPICall_t a, SteamAPICall_t b) { return a.m_SteamAPICall == b.m_SteamAPICall; }
        public static bool operator !=(SteamAPICall_t a, SteamAPICall_t b) { return !(a == b); }
    }

    /// <summary>Bits of SteamUGC.GetItemState.</summary>
    [Flags]
    public enum EItemState
    {
        /// <summary>
        /// Only four bits exist in this stub. Steamworks.NET's EItemState also has others, such as
        /// subscribed (1) and download pending (32), so those states cannot be named here.
        /// </summary>
        k_EItemStateNone = 0,
        k_EItemStateInstalled = 4,
        k_EItemStateNeedsUpdate = 8,
        k_EItemStateDownloading = 16,
    }

    public enum ELobbyType
    {
        /// <summary>
        /// Steamworks.NET also defines private (0), friends-only (1) and invisible (3) lobby types.
        /// Only public exists in this stub.
        /// </summary>
        k_ELobbyTypePublic = 2,
    }

    /// <summary>State of a P2P session; m_eP2PSessionError holds an EP2PSessionError code.</summary>
    public struct P2PSessionState_t
    {
        public byte m_bConnectionActive;
        public byte m_bConnecting;
        public byte m_eP2PSessionError;
        public int m_nBytesQueuedForSend;
        public int m_nPacketsQueuedForSend;
        public uint m_nRemoteIP;
        public ushort m_nRemotePort;
    }

    // Callback structs. Steam never runs here, so none is ever delivered.

    public struct LobbyInvite_t
    {
    }

    /// <summary>
    /// This struct is empty here, unlike Steamworks.NET, where it carries the result code and the
    /// new lobby's id.
    /// </summary>
    public struct LobbyCreated_t
    {
    }

    public struct LobbyEnter_t
    {
        public ulong m_ulSteamIDLobby;
    }

    public struct GameLobbyJoinRequested_t
    {
        public CSteamID m_steamIDLobby;
        public CSteamID m_steamIDFriend;
    }

    /// <summary>
    /// Steamworks.NET's struct also holds the result code, the total number of matching results and
    /// a cached-data flag. This one holds only the handle and the number of results returned.
    /// </summary>
    public struct SteamUGCQueryCompleted_t
    {
        public UGCQueryHandle_t m_handle;
        public uint m_unNumResultsReturned;
    }

    public struct SteamUGCDetails_t
    {
        public PublishedFileId_t m_nPublishedFileId;
    }

    public struct DownloadItemResult_t
    {
        public PublishedFileId_t m_nPublishedFileId;
    }

    public struct UserStatsReceived_t
    {
    }

    public struct UserStatsStored_t
    {
    }

    public struct UserAchievementStored_t
    {
    }
}
