/*
 * Holds the host's multiplayer options (Steam multiplayer on or off, who may join, and friend
 * invites) in static fields, and shows each one on a panel of Text labels. InitUI reads the saved
 * integers from PlayerPrefs, defaulting to 1, and passes them through the three Set methods. Those
 * methods map 0 or 1 to the default value and 2 to the alternative, then set the localized value
 * text. The OnClick handlers flip the current value through the same Set methods and write the
 * result back to PlayerPrefs. OnEnable separately fills RoomIdText with the local Steam user's ID
 * when Steam is up.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Keplerth
{
    public class HostSetting : MonoBehaviour
    {
        /// <summary>
        /// These are static, so the current settings belong to the type rather than to one panel
        /// instance. Each starts at the same value its Set method chooses for index 0 or 1.
        /// </summary>
        public static SteamMultiplayerType SteamMultiplayer = SteamMultiplayerType.Enable;
        public static AllowedUsersType AllowedUsers = AllowedUsersType.Friends;
        public static FriendsInviteType FriendsInvite = FriendsInviteType.On;
        public GameObject SteamMultiplayerNode;
        /// <summary>
        /// SetSteamMultiplayer shows AllowedUsersNode and FriendsInviteNode when multiplayer is
        /// enabled and hides them when it is disabled.
        /// </summary>
        public GameObject AllowedUsersNode;
        public GameObject FriendsInviteNode;
        public Text UITitileText;
        public Text SteamMultiplayerTitleText;
        public Text SteamMultiplayerValueText;
        public Text AllowedUsersTitleText;
        public Text AllowedUsersValueText;
        public Text FriendsInviteTitleText;
        public Text FriendsInviteValueText;
        public Text RoomIdText;

        void OnEnable()
        {
            // Both checks must pass. If the Steam wrapper is not initialized or the client is not
            // running, the label gets a fixed fallback message instead of an ID.
            if (SteamManager.Initialized && Steamworks.SteamAPI.IsSteamRunning())
            {
                // The local user's 64-bit SteamID is shown as the room number.
                // SystemUI.JoinWithRoomIDNext parses a number typed in this form back into a
                // CSteamID.
                RoomIdText.text = Steamworks.SteamUser.GetSteamID().m_SteamID.ToString();
            }
            else
            {
                RoomIdText.text = "未连接steam，无法获取房间号";
            }
        }
        public void InitUI()
        {
            // A missing key yields 1, the default option. Each value is routed through its Set
            // method so the field and its value text stay in step.
            SetSteamMultiplayer(PlayerPrefs.GetInt("SteamMultiplayer", 1));
            SetAllowedUsers(PlayerPrefs.GetInt("AllowedUsers", 1));
            SetFriendsInvite(PlayerPrefs.GetInt("FriendsInvite", 1));

            UITitileText.text = Config.GetLangText("UIStartGame132");
            SteamMultiplayerTitleText.text = Config.GetLangText("UIStartGame134");
            AllowedUsersTitleText.text = Config.GetLangText("UIStartGame137");
            FriendsInviteTitleText.text = Config.GetLangText("UIStartGame140");

            // These lines run after the setters, so all three rows end up hidden even though
            // SetSteamMultiplayer may have just activated two of them.
            SteamMultiplayerNode.SetActive(false);
            AllowedUsersNode.SetActive(false);
            FriendsInviteNode.SetActive(false);

        }

        public void SetSteamMultiplayer(int index)
        {
            // Index 0 and 1 both give Enable, and 2 gives Disabled. Any other number matches no
            // case and leaves the field, the rows and the text unchanged.
            switch (index)
            {
                case 0:
                    Debug.Log("未设置正确的SteamMultiplayer，设为默认");
                    SteamMultiplayer = SteamMultiplayerType.Enable;
                    AllowedUsersNode.SetActive(true);
                    FriendsInviteNode.SetActive(true);
                    SteamMultiplayerValueText.text = Config.GetLangText("UIStartGame135");
                    break;
                case 1:
                    SteamMultiplayer = SteamMultiplayerType.Enable;
                    AllowedUsersNode.SetActive(true);
                    FriendsInviteNode.SetActive(true);
                    SteamMultiplayerValueText.text = Config.GetLangText("UIStartGame135");
                    break;
                case 2:
                    SteamMultiplayer = SteamMultiplayerType.Disabled;
                    AllowedUsersNode.SetActive(false);
                    FriendsInviteNode.SetActive(false);
                    SteamMultiplayerValueText.text = Config.GetLangText("UIStartGame136");
                    break;
            }
        }

        public void SetAllowedUsers(int index)
        {
            // Same mapping as SetSteamMultiplayer: 0 or 1 selects Friends, 2 selects InviteOnly,
            // and any other number changes nothing.
            switch (index)
            {
                case 0:
                    Debug.Log("未设置正确的AllowedUsers，设为默认");
                    AllowedUsers = AllowedUsersType.Friends;
                    AllowedUsersValueText.text = Config.GetLangText("UIStartGame138");
                    break;
                case 1:
                    AllowedUsers = AllowedUsersType.Friends;
                    AllowedUsersValueText.text = Config.GetLangText("UIStartGame138");
                    break;
                case 2:
                    AllowedUsers = AllowedUsersType.InviteOnly;
                    AllowedUsersValueText.text = Config.GetLangText("UIStartGame139");
                    break;
            }
        }

        public void SetFriendsInvite(int index)
        {
            // 0 or 1 turns invites On, 2 turns them Off, and any other number changes nothing.
            switch (index)
            {
                case 0:
                    Debug.Log("未设置正确的SteamMultiplayer，设为默认");
                    FriendsInvite = FriendsInviteType.On;
                    FriendsInviteValueText.text = Config.GetLangText("UIStartGame141");
                    break;
                case 1:
                    FriendsInvite = FriendsInviteType.On;
                    FriendsInviteValueText.text = Config.GetLangText("UIStartGame141");
                    break;
                case 2:
                    FriendsInvite = FriendsInviteType.Off;
                    FriendsInviteValueText.text = Config.GetLangText("UIStartGame142");
                    break;
            }
        }


        /// <summary>
        /// Toggles between the two values by passing index 2 or 1 to SetSteamMultiplayer, so the
        /// rows and the value text update together with the field.
        /// </summary>
        public void SetSteamMultiplayerOnClick()
        {
            if (SteamMultiplayer == SteamMultiplayerType.Enable)
            {
                SetSteamMultiplayer(2);
            }
            else
            {
                SetSteamMultiplayer(1);
            }
            // Saves the new enum value, cast to int, under the same key InitUI reads. This happens
            // only after the field has been changed.
            PlayerPrefs.SetInt("SteamMultiplayer", (int)SteamMultiplayer);
        }
        public void SetAllowedUsersOnClick()
        {
            if (AllowedUsers == AllowedUsersType.Friends)
            {
                SetAllowedUsers(2);
            }
            else
            {
                SetAllowedUsers(1);
            }
            PlayerPrefs.SetInt("AllowedUsers", (int)AllowedUsers);
        }
        public void SetFriendsInviteOnClick()
        {
            if (FriendsInvite == FriendsInviteType.On)
            {
                SetFriendsInvite(2);
            }
            else
            {
                SetFriendsInvite(1);
            }
            PlayerPrefs.SetInt("FriendsInvite", (int)FriendsInvite);
        }

    }

}
