// Stand-in for Steamworks.NET's SteamAPI and the static Steam interfaces (SteamUGC, SteamUserStats, SteamMatchmaking, SteamFriends, SteamUser, SteamNetworking): Steam is not running, so every call answers as for an uninitialised client.
using System;

namespace Steamworks
{
    /// <summary>Steam client start-up. The Steam client never runs here, so Init fails.</summary>
    public static class SteamAPI
    {
        public static bool Init()
        {
            return false;
        }

        public static bool IsSteamRunning()
        {
            return false;
        }

        public static void Shutdown()
        {
        }
    }

    /// <summary>Workshop: no subscriptions, no items, no install info.</summary>
    public static class SteamUGC
    {
        public static uint GetNumSubscribedItems()
        {
            return 0;
        }

        public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
        {
            return 0;
        }

        public static UGCQueryHandle_t CreateQueryUGCDetailsRequest(PublishedFileId_t[] pvecPublishedFileID, uint unNumPublishedFileIDs)
        {
            return UGCQueryHandle_t.Invalid;
        }

        public static SteamAPICall_t SendQueryUGCRequest(UGCQueryHandle_t handle)
        {
            return SteamAPICall_t.Invalid;
        }

        public static bool GetQueryUGCResult(UGCQueryHandle_t handle, uint index, out SteamUGCDetails_t pDetails)
        {
            pDetails = default(SteamUGCDetails_t);
            return false;
        }

        public static bool GetQueryUGCPreviewURL(UGCQueryHandle_t handle, uint index, out string pchURL, uint cchURLSize)
        {
            pchURL = null;
            return false;
        }

        /// <summary>Bit set of EItemState; 0 means not subscribed, not installed.</summary>
        public static uint GetItemState(PublishedFileId_t nPublishedFileID)
        {
            return (uint)EItemState.k_EItemStateNone;
        }

        public static bool GetItemDownloadInfo(PublishedFileId_t nPublishedFileID, out ulong punBytesDownloaded, out ulong punBytesTotal)
        {
            punBytesDownloaded = 0;
            punBytesTotal = 0;
            return false;
        }

        public static bool DownloadItem(PublishedFileId_t nPublishedFileID, bool bHighPriority)
        {
            return false;
        }

        public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
        {
            punSizeOnDisk = 0;
            pchFolder = null;
            punTimeStamp = 0;
            return false;
        }
    }

    /// <summary>Stats and achievements: nothing is received, nothing can be set or stored.</summary>
    public static class SteamUserStats
    {
        public static bool RequestCurrentStats()
        {
            return false;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            pData = 0;
            return false;
        }

        public static bool SetStat(string pchName, int nData)
        {
            return false;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            return false;
        }

        public static bool SetAchievement(string pchName)
        {
            return false;
        }

        public static bool StoreStats()
        {
            return false;
        }
    }

    /// <summary>Lobbies: none can be created or joined.</summary>
    public static class SteamMatchmaking
    {
        public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
        {
            return SteamAPICall_t.Invalid;
        }

        public static SteamAPICall_t JoinLobby(CSteamID steamIDLobby)
        {
            return SteamAPICall_t.Invalid;
        }

        public static void LeaveLobby(CSteamID steamIDLobby)
        {
        }

        public static CSteamID GetLobbyOwner(CSteamID steamIDLobby)
        {
            return CSteamID.Nil;
        }
    }

    /// <summary>Friends and overlay: there is no overlay and no friends list.</summary>
    public static class SteamFriends
    {
        public static void ActivateGameOverlay(string pchDialog)
        {
        }

        public static void SetPlayedWith(CSteamID steamIDUserPlayedWith)
        {
        }
    }

    /// <summary>The signed-in user: nobody is signed in.</summary>
    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            return CSteamID.Nil;
        }
    }

    /// <summary>Steam P2P: no sessions exist.</summary>
    public static class SteamNetworking
    {
        public static bool AllowP2PPacketRelay(bool bAllow)
        {
            return false;
        }

        public static bool GetP2PSessionState(CSteamID steamIDRemote, out P2PSessionState_t pConnectionState)
        {
            pConnectionState = default(P2PSessionState_t);
            return false;
        }

        public static bool CloseP2PSessionWithUser(CSteamID steamIDRemote)
        {
            return false;
        }
    }
}
