/*
 * Joins Steam lobbies for multiplayer. Init registers the lobby callbacks when Steam is running; a
 * join request or lobby entry stores the lobby id and the owner, and the owner's Steam id becomes
 * Mirror's network address. EnterLobby then checks the P2P session with the owner and, when its
 * loop ends without returning, marks the owner as played-with and asks SystemUI to confirm the
 * invite.
 */
using UnityEngine;
using Steamworks;
using Mirror;

namespace Keplerth
{
    public class SteamNetworking : MonoBehaviour
    {
        /// <summary>
        /// Raw 64-bit lobby id, set by both the join-request and the lobby-enter callbacks.
        /// </summary>
        public static ulong LobbyId = 0;
        /// <summary>
        /// Lobby owner used as the host; Nil until a lobby is joined.
        /// </summary>
        public static CSteamID ServerUserId = CSteamID.Nil;

        /// <summary>
        /// Held in static fields because a Steamworks.NET Callback stops firing once it is garbage
        /// collected.
        /// </summary>
        protected static Callback<LobbyInvite_t> LobbyInvite_t;                 //房间邀請
        protected static Callback<LobbyCreated_t> LobbyCreated_t;               //創建房間成功
        protected static Callback<LobbyEnter_t> LobbyEnter_t;                   //加入房間成功
        protected static Callback<GameLobbyJoinRequested_t> GameLobbyJoinRequested_t;   //用戶請求加入房間

        private void Start()
        {
            Init();
        }

        /// <summary>
        /// Callbacks are created only when SteamManager is initialised and the client is running;
        /// otherwise no lobby event is handled. Each call replaces the stored callbacks.
        /// </summary>
        public static void Init()
        {
            if (SteamManager.Initialized && SteamAPI.IsSteamRunning())
            {
                LobbyInvite_t = Callback<LobbyInvite_t>.Create(OnLobbyInvite_t);
                LobbyCreated_t = Callback<LobbyCreated_t>.Create(OnLobbyCreated_t);
                LobbyEnter_t = Callback<LobbyEnter_t>.Create(OnLobbyEnter_t);
                GameLobbyJoinRequested_t = Callback<GameLobbyJoinRequested_t>.Create(OnGameLobbyJoinRequested_t);
            }
        }

        private static void OnLobbyInvite_t(LobbyInvite_t pCallback)
        {
        }

        private static void OnLobbyCreated_t(LobbyCreated_t pCallback)
        {
            
        }

        /// <summary>
        /// Records the inviting friend as host before joining; OnLobbyEnter_t later overwrites this
        /// with the actual lobby owner.
        /// </summary>
        private static void OnGameLobbyJoinRequested_t(GameLobbyJoinRequested_t pCallback)
        {
            ServerUserId = pCallback.m_steamIDFriend;
            LobbyId = pCallback.m_steamIDLobby.m_SteamID;
            SteamMatchmaking.JoinLobby(pCallback.m_steamIDLobby);
        }

        private static void OnLobbyEnter_t(LobbyEnter_t pCallback)
        {
            LobbyId = pCallback.m_ulSteamIDLobby;
            ServerUserId = SteamMatchmaking.GetLobbyOwner(new CSteamID(pCallback.m_ulSteamIDLobby));
            // The owner's 64-bit id, as text, becomes Mirror's address for the client connection.
            NetworkManager.singleton.networkAddress = ServerUserId.ToString();
            Debug.Log("ServerUserId:" +ServerUserId.m_SteamID);
            EnterLobby();
        }

        /// <summary>
        /// Polls the P2P session with the owner while Steam reports a session state. An active
        /// connection ends the loop. Error codes 0, 1, 2 and 4 log and return without confirming.
        /// Code 3 closes the session and polls again, giving up on the sixth such result. If no
        /// session state is reported at all, the loop is skipped and the code goes straight to
        /// confirming.
        /// </summary>
        private static void EnterLobby()
        {
            Steamworks.SteamNetworking.AllowP2PPacketRelay(true);
            int retryCount = 0;
            P2PSessionState_t sessionState = new P2PSessionState_t();
            while (Steamworks.SteamNetworking.GetP2PSessionState(ServerUserId, out sessionState))
            {
                if (sessionState.m_bConnectionActive == 1)
                {
                    break;
                }

                switch (sessionState.m_eP2PSessionError)
                {
                    case 0: // k_EP2PSessionErrorNone
                        Debug.Log("連接狀態1 ：" + sessionState.m_eP2PSessionError);
                        return;
                    case 1: // k_EP2PSessionErrorNotRunningApp
                        Debug.Log("連接狀態2 ：" + sessionState.m_eP2PSessionError);
                        return;
                    case 2: // k_EP2PSessionErrorNoRightsToApp
                        Debug.Log("連接狀態3 ：" + sessionState.m_eP2PSessionError);
                        return;
                    case 3: // k_EP2PSessionErrorDestinationNotLoggedIn
                        Debug.Log("連接狀態4 ：" + sessionState.m_eP2PSessionError);
                        retryCount++;
                        if (retryCount > 5)
                        {
                            return;
                        }
                        Debug.Log("連接失敗，關閉連接：" + sessionState.m_eP2PSessionError);
                        Steamworks.SteamNetworking.CloseP2PSessionWithUser(ServerUserId);
                        // This break leaves only the switch, so the while loop polls again.
                        break;
                    case 4: // k_EP2PSessionErrorTimeout
                        Debug.Log("連接狀態5：" + sessionState.m_eP2PSessionError);
                        return;
                }
            }
            Debug.Log("连接成功：" + sessionState.m_nRemoteIP);
            SteamFriends.SetPlayedWith(ServerUserId);
            SystemUI.SystemUIScript.ConfirmSteamInvite(ServerUserId.m_SteamID);
        }
    }
}
