/*
 * Runs the main menu as a set of panel GameObjects that each handler switches on or off. The
 * static EnterGameType records which path the player took, so shared screens such as the character
 * and map lists know where Next and Back lead. Single play goes from the character list to the map
 * list and then to EnterGame, which copies the chosen indices and loads the loading scene.
 * Multiplayer sets KNetworkManager.isMultiple and, depending on the route, a transport type. It
 * ends in StartHost for a local host, or StartClient for joins by IP, room ID or Steam invite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Mirror;
using Steamworks;
using Quavora;

namespace Keplerth
{
    public enum EnterGameTpye { SinglePlayer, JoinWithIP, JoinWithSteam, LocalHost, JoinWithSteamRoomID, JoinWithSteamFriend }
    public class SystemUI : MonoBehaviour
    {
        /// <summary>
        /// Static, so the chosen path is kept between handler calls; it defaults to single play.
        /// </summary>
        static public EnterGameTpye EnterGameType = EnterGameTpye.SinglePlayer;
        //UI节点
        static public SystemUI SystemUIScript;//外部调用
        public GameObject StartUi;
        public GameObject ReadCharSavesUi;
        public GameObject CreatCharUi;
        public StartUI_CreatChar CreatCharScript;
        public GameObject CharSavesNormal;
        public GameObject CharSavesDelete;
        public GameObject MapSavesNormal;
        public GameObject MapSavesDelete;
        public GameObject CreatMapUi;
        public GameObject ReadMapsUi;
        public GameObject SelectMutiTypeUi;
        public GameObject JoinWithIPUi;
        public GameObject JoinWithIP_Step1;
        public GameObject JoinWithIP_Step2;
        public GameObject JoinWithLocalHostUi;
        public GameObject WaitingForConnectUi;
        public GameObject JoinWithRoomIDUi;
        public GameObject ConnectFailedUi;
        public InputField IpInputField;
        public InputField PortInputField;
        public InputField RoomIDInputField;
        public Text ConnectingTargetText;
        public GameObject StartGame;
        public GameObject MultiPlayer;
        // 设置界面
        public EscUI EscUI;
        // 角色选择界面
        public GameObject CharSlectList;
        //全局选择变量
        static public int CharIndex = 0;
        /// <summary>
        /// CharIndex and WorldIndex hold the current selection. EnterGame copies them into
        /// PlayerStates and WorldStates, and the delete handlers remove the save at these indices.
        /// </summary>
        static public int WorldIndex = 0;
        /// <summary>
        /// This is assigned in Awake and SystemUIScript in Start. Both point at the same instance,
        /// but This is available earlier.
        /// </summary>
        static public SystemUI This;

        void Awake()
        {
            This = this;

        }

        // Start is called before the first frame update
        void Start()
        {
            SystemUIScript = this;
            // Only the start panel is left active and every other menu panel is hidden, so the
            // menu opens on the start screen.
            StartUi.SetActive(true);
            ReadCharSavesUi.SetActive(false);
            CreatCharUi.SetActive(false);
            CreatMapUi.SetActive(false);
            ReadMapsUi.SetActive(false);
            SelectMutiTypeUi.SetActive(false);
            JoinWithIPUi.SetActive(false);
            JoinWithLocalHostUi.SetActive(false);
            WaitingForConnectUi.SetActive(false);
            JoinWithRoomIDUi.SetActive(false);
            ConnectFailedUi.SetActive(false);
        }
        // Update is called once per frame
        void Update()
        {
            //打开第一次菜单时 ESC关闭
            if (Input.GetKeyDown(KeyCode.Escape) && EscUI.transform.gameObject.activeSelf == true)
            {
                //检测语言选项开启
                if (!EscUI.LanguageNode.isNormal)
                {
                    // An open language list, resolution list, key-binding panel or font panel each
                    // stops the Escape press here, so Escape does not close the settings screen
                    // while one of them is open.
                    Debug.Log("检测到语言选项开启");
                    return;
                }
                //分辨率选项开启
                if (!EscUI.ResolutionNode.isNormal)
                {
                    Debug.Log("检测到分辨率选项开启");
                    return;
                }
                if (EscUI.KeyBindingsUI.activeSelf)
                {
                    Debug.Log("检测到改键界面开启");
                    return;
                }
                if (EscUI.FontFamilyBg.activeSelf)
                {
                    Debug.Log("检测到字体界面开启");
                    return;
                }

                Debug.Log("可以正常关闭");
                // Closing is scheduled through Invoke to run 0.02 seconds later, rather than being
                // called directly.
                Invoke("SettingEsc", 0.02f);

            }
        }
        #region 开始界面
        public void SinglePlayerOnClick()
        {
            // Single play clears the multiplayer flag that MultiPlayerOnClick sets.
            KNetworkManager.isMultiple = false;
            EnterGameType = EnterGameTpye.SinglePlayer; StartUi.SetActive(false);
            ReadCharSavesUi.SetActive(true);
            // The character list is refreshed as it is shown, so it reflects the current saves.
            CharSlectList.GetComponent<CharSelectList>().ReFreshList();
            CreatCharUi.SetActive(false);
            CreatMapUi.SetActive(false);
            ReadMapsUi.SetActive(false);
        }
        public void MultiPlayerOnClick()
        {
            // The flag is set before any route is picked; the route itself is chosen on
            // SelectMutiTypeUi.
            KNetworkManager.isMultiple = true;
            StartUi.SetActive(false);
            SelectMutiTypeUi.SetActive(true);
            JoinWithIPUi.SetActive(false);
            JoinWithLocalHostUi.SetActive(false);
            JoinWithRoomIDUi.SetActive(false);
        }
        public void SettingsOnClick()
        {

            EscUI.transform.gameObject.SetActive(true);
            StartUi.SetActive(false);
            EscUI.EscSetting();
            MouseManager.UiState = UIState.None;
        }
        public void SettingOK()
        {

            // OK applies the settings through EscUI before the settings object is hidden;
            // SettingCancel does the same with CancelButtonOnClick.
            EscUI.OkButtonOnClick();
            EscUI.transform.gameObject.SetActive(false);
            StartUi.SetActive(true);
            MouseManager.UiState = UIState.None;
        }
        public void SettingCancel()
        {

            EscUI.CancelButtonOnClick();
            EscUI.transform.gameObject.SetActive(false);
            StartUi.SetActive(true);
            MouseManager.UiState = UIState.None;
        }
        public void ExitOnClick()
        {
            Application.Quit();
        }
        #endregion
        #region 创建和选择角色
        //创建角色按钮点击 
        public void ReadSavesCreatCharOnClick()
        {
            StartUi.SetActive(false);
            ReadCharSavesUi.SetActive(false);
            CreatCharUi.SetActive(true);
            // The creation form is re-initialized on every entry.
            CreatCharScript.InitCreateCharUI();
            CreatMapUi.SetActive(false);
            ReadMapsUi.SetActive(false);
        }

        //读取角色界面的返回按钮
        public void ReadSavesBackOnClick()
        {
            // Back depends on the route. Single play returns to the start panel, local host and IP
            // join return to the multiplayer type menu, and any other route returns to the start
            // panel.
            if (EnterGameType == EnterGameTpye.SinglePlayer)
            {
                StartUi.SetActive(true);
                ReadCharSavesUi.SetActive(false);
                CreatCharUi.SetActive(false);
                CreatMapUi.SetActive(false);
                ReadMapsUi.SetActive(false);

            }
            else if (EnterGameType == EnterGameTpye.LocalHost | EnterGameType == EnterGameTpye.JoinWithIP)
            {
                SelectMutiTypeUi.SetActive(true);
                ReadCharSavesUi.SetActive(false);
                CreatCharUi.SetActive(false);
                CreatMapUi.SetActive(false);
                ReadMapsUi.SetActive(false);
            }
            else
            {
                StartUi.SetActive(true);
                ReadCharSavesUi.SetActive(false);
                CreatCharUi.SetActive(false);
                CreatMapUi.SetActive(false);
                ReadMapsUi.SetActive(false);
            }
        }
        #endregion

        #region 选择地图
        //地图界面的创建地图按钮点击
        public void ReadMapsCreatMapOnClick()
        {
            StartUi.SetActive(false);
            ReadCharSavesUi.SetActive(false);
            CreatCharUi.SetActive(false);
            CreatMapUi.SetActive(true);
            // InitMapCreatorUi runs after activation, clearing the name and selecting the Basic
            // toggle.
            CreatMapUi.GetComponent<MapCreator>().InitMapCreatorUi();
            ReadMapsUi.SetActive(false);

        }
        //读取地图界面的返回按钮
        public void ReadMapsBackOnClick()
        {
            StartUi.SetActive(false);
            ReadCharSavesUi.SetActive(true);
            CreatCharUi.SetActive(false);
            CreatMapUi.SetActive(false);
            ReadMapsUi.SetActive(false);
        }

        //选角界面的下一页（地图）按钮点击
        public void NextToMapSelectOnClick()
        {
            // Next from the character list branches on EnterGameType. Single play and local host
            // go on to the map list, an IP join opens the address form, and a Steam invite join
            // starts the client at once. A room ID join opens the room ID form, and any other
            // value leaves the screens as they are.
            if (EnterGameType == EnterGameTpye.SinglePlayer || EnterGameType == EnterGameTpye.LocalHost)
            {
                StartUi.SetActive(false);
                ReadCharSavesUi.SetActive(false);
                CreatCharUi.SetActive(false);
                CreatMapUi.SetActive(false);
                ReadMapsUi.SetActive(true);
                ReadMapsUi.GetComponent<MapSelectList>().ReFreshList();
            }
            else if (EnterGameType == EnterGameTpye.JoinWithIP)
            {

                ReadCharSavesUi.SetActive(false);
                JoinWithIPUi.SetActive(true);
                JoinWithIP_Step1.SetActive(true);
                // Focus goes to the IP field so the player can type immediately.
                IpInputField.ActivateInputField();
                JoinWithIP_Step2.SetActive(false);
            }
            else if (EnterGameType == EnterGameTpye.JoinWithSteam)
            {
                // No input is needed here, because ConfirmSteamInvite has already put the room ID
                // into networkAddress and selected the Steam transport.
                ReadCharSavesUi.SetActive(false);
                WaitingForConnectUi.SetActive(true);
                WaitingForConnectUi.GetComponent<WaitingForConnectUI>().ConnectingTitle.text = Config.GetLangText("UIStartGame127");
                ConnectingTargetText.text = Config.GetLangText("UIStartGame145");
                (KNetworkManager.singleton as KNetworkManager).StartClient();
            }
            else if (EnterGameType == EnterGameTpye.JoinWithSteamRoomID)
            {
                ReadCharSavesUi.SetActive(false);
                JoinWithRoomIDUi.SetActive(true);

            }

        }

        //选择地图，如果是单机，则直接进入游戏了，如果是P2P，则通过Mirror，连接至主机，此方法提供给其它客户端
        public void SelectMapOnClick()
        {
            // Only single play and local host reach the map list, so only these two routes are
            // handled; any other route is logged as an error.
            if (EnterGameType == EnterGameTpye.SinglePlayer)
            {

                EnterGame();
            }
            else if (EnterGameType == EnterGameTpye.LocalHost)
            {
                // For a local host, the map choice leads to StartHost instead of loading the scene
                // here.
                LocalHostConfirmOnClick();
            }
            else
            {
                Debug.LogError("未定义的进入游戏方式，EnterGameType：" + EnterGameType);
            }
        }




        public void EnterGame()
        {
            // The selections are copied into the save managers before the scene change.
            PlayerStates.CurSelectIndex = CharIndex;
            WorldStates.CurSelectIndex = WorldIndex;
            // LoadName is set to GameScene before LoadingScene is loaded.
            Config.LoadName = "GameScene";
            SceneManager.LoadScene("LoadingScene");
        }

        //////////////////////读取
        //角色界面的删除按钮点击
        public void CharDeleteOnClick()
        {
            // Switches the character list from its normal node group to its delete-confirm group;
            // Yes and No both switch it back.
            CharSavesNormal.SetActive(false);
            CharSavesDelete.SetActive(true);
        }

        public void CharDeleteYesOnClick()
        {
            // Deletes the save at CharIndex, then restores the normal nodes and refreshes the list
            // so the removed entry disappears.
            PlayerStates.DeleteState(CharIndex);
            CharSavesNormal.SetActive(true);
            CharSavesDelete.SetActive(false);
            CharSlectList.GetComponent<CharSelectList>().ReFreshList();

        }
        public void CharDeleteNoOnClick()
        {
            CharSavesNormal.SetActive(true);
            CharSavesDelete.SetActive(false);
        }

        //地图界面的删除按钮点击
        public void MapDeleteOnClick()
        {
            MapSavesNormal.SetActive(false);
            MapSavesDelete.SetActive(true);
        }

        public void MapDeleteYesOnClick()
        {
            // Same pattern as the character delete, applied to the world save at WorldIndex and
            // the map list.
            WorldStates.DeleteState(WorldIndex);
            MapSavesNormal.SetActive(true);
            MapSavesDelete.SetActive(false);
            ReadMapsUi.GetComponent<MapSelectList>().ReFreshList();
        }
        public void MapDeleteNoOnClick()
        {
            MapSavesNormal.SetActive(true);
            MapSavesDelete.SetActive(false);
        }


        public void CreateCharCancelOnClick()
        {
            StartUi.SetActive(false);
            ReadCharSavesUi.SetActive(true);
            CreatCharUi.SetActive(false);
        }

        public void DeleteAllChar()
        {

        }
        #endregion

        /// <summary>
        /// Closes settings without calling either EscUI button handler, then shows the start panel.
        /// </summary>
        public void SettingEsc()
        {
            Debug.Log("关闭设置界面");
            EscUI.transform.gameObject.SetActive(false);
            StartUi.SetActive(true);
            MouseManager.UiState = UIState.None;

        }

        #region 加入游戏
        public void JoinWithIPOnClick()
        {

            // The IP route picks the Telepathy transport before character selection; the address
            // is only entered after Next.
            KMultiplexTransport.TransportType = TransportType.TelepathyTransport;
            EnterGameType = EnterGameTpye.JoinWithIP;
            SelectMutiTypeUi.SetActive(false);
            ReadCharSavesUi.SetActive(true);



        }
        public void JoinWithIP_Step1Next()
        {
            JoinWithIP_Step1.SetActive(false);
            JoinWithIP_Step2.SetActive(true);
            PortInputField.ActivateInputField();
        }
        public void JoinWithIP_Step1Back()
        {
            SelectMutiTypeUi.SetActive(true);
            JoinWithIPUi.SetActive(false);
        }
        public void JoinWithIP_Step2Next()
        {
            JoinWithIP_Step1.SetActive(false);
            JoinWithIP_Step2.SetActive(false);
            JoinWithIPUi.SetActive(false);
            WaitingForConnectUi.SetActive(true);
            WaitingForConnectUi.GetComponent<WaitingForConnectUI>().ConnectingTitle.text = Config.GetLangText("UIStartGame126");
            // The typed IP becomes the network address right before StartClient is called.
            KNetworkManager.singleton.networkAddress = IpInputField.text;
            ConnectingTargetText.text = IpInputField.text + ":" + PortInputField.text;
            (KNetworkManager.singleton as KNetworkManager).StartClient();
        }
        public void JoinWithIP_Step2Back()
        {
            JoinWithIP_Step1.SetActive(true);
            IpInputField.ActivateInputField();
            JoinWithIP_Step2.SetActive(false);
        }
        public void CancelConnecting()
        {
            // Networking is stopped first, so the pending connection attempt ends before the menu
            // returns to the start panel.
            KNetworkManager.StopNetwork();
            WaitingForConnectUi.SetActive(false);
            JoinWithIPUi.SetActive(false);
            StartUi.SetActive(true);
        }

        public void JoinWithSteamOnClick()
        {

            // Only selects the Steam transport and opens the Steam overlay's friends page.
            // EnterGameType is left unchanged here; ConfirmSteamInvite later sets it to
            // JoinWithSteam.
            KMultiplexTransport.TransportType = TransportType.FizzySteamyMirror;
            SteamFriends.ActivateGameOverlay("Friends");
        }
        public void JoinWithLocalHostOnClick()
        {
            // Only records the route and opens the character list; the host is started later from
            // SelectMapOnClick.
            EnterGameType = EnterGameTpye.LocalHost;
            SelectMutiTypeUi.SetActive(false);
            ReadCharSavesUi.SetActive(true);
        }
        public void LocalHostConfirmOnClick()
        {
            (KNetworkManager.singleton as KNetworkManager).StartHost();
        }
        public void LocalHostBackOnClick()
        {
            SelectMutiTypeUi.SetActive(true);
            JoinWithLocalHostUi.SetActive(false);
        }
        public void SelectMutiTypeBackOnClick()
        {
            SelectMutiTypeUi.SetActive(false);
            StartUi.SetActive(true);
        }
        public void JoinWithRoomIDOnClick()
        {
            EnterGameType = EnterGameTpye.JoinWithSteamRoomID;
            // The room ID route also uses the Steam transport, but it connects through
            // JoinWithRoomIDNext after character selection.
            KMultiplexTransport.TransportType = TransportType.FizzySteamyMirror;
            SelectMutiTypeUi.SetActive(false);
            ReadCharSavesUi.SetActive(true);
        }

        public void JoinWithRoomIDBack()
        {
            SelectMutiTypeUi.SetActive(true);
            JoinWithRoomIDUi.SetActive(false);
        }
        public void JoinWithRoomIDNext()
        {
            JoinWithRoomIDUi.SetActive(false);
            WaitingForConnectUi.SetActive(true);
            ConnectingTargetText.text = Config.GetLangText("UIStartGame127");
            // Empty, non-numeric, negative or out-of-range text is shown as a failed connection.
            // ServerUserId is set before StartClient so the client has its target.
            KNetworkManager.singleton.networkAddress = RoomIDInputField.text.ToString();
            // The parsed number is used as a SteamID, the same 64-bit value HostSetting shows in
            // RoomIdText.
            ulong roomId;
            if (!ulong.TryParse(KNetworkManager.singleton.networkAddress, out roomId))
            {
                // ConnectFailed swaps the waiting panel for the failure panel, and the return
                // skips StartClient.
                ConnectFailed();
                return;
            }
            var manager = KNetworkManager.singleton as KNetworkManager;
            SteamNetworking.ServerUserId = new Steamworks.CSteamID(roomId);
            manager.StartClient();
        }

        //连接失败
        public void ConnectFailed()
        {
            WaitingForConnectUi.SetActive(false);
            // The failure panel copies whatever title the waiting panel currently shows.
            ConnectFailedUi.GetComponent<ConnectFailedUI>().ConnectFaildTitle.text = WaitingForConnectUi.GetComponent<WaitingForConnectUI>().ConnectingTitle.text;
            ConnectFailedUi.SetActive(true);

        }
        public void ConnectFailedOKOnClick()
        {
            ConnectFailedUi.SetActive(false);
            // OK returns to the start panel whichever route failed.
            StartUi.SetActive(true);
        }

        #endregion
        /// <summary>
        /// Prepares a join from a Steam invite. It selects the Steam transport, stores the room ID
        /// as networkAddress, marks the session as multiplayer, sets EnterGameType to JoinWithSteam
        /// and then shows the character list. NextToMapSelectOnClick starts the client afterwards.
        /// </summary>
        public void ConfirmSteamInvite(ulong roomId)
        {
            try
            {
                KMultiplexTransport.TransportType = TransportType.FizzySteamyMirror;
                KNetworkManager.singleton.networkAddress = roomId.ToString();
                KNetworkManager.isMultiple = true;
                EnterGameType = EnterGameTpye.JoinWithSteam;
                ///////
                StartUi.SetActive(false);
                ReadCharSavesUi.SetActive(true);
                CreatCharUi.SetActive(false);
                //在进入读取角色界面时，记得把角色保存，和地图保存界面回归正常
                CharSavesNormal.SetActive(true);
                CharSavesDelete.SetActive(false);
                CreatMapUi.SetActive(false);
                ReadMapsUi.SetActive(false);
                SelectMutiTypeUi.SetActive(false);
                JoinWithIPUi.SetActive(false);
                JoinWithLocalHostUi.SetActive(false);
            }
            catch (System.NullReferenceException  e)
            {
                Debug.Log(e.Message);
                // The exception is logged and rethrown, so the caller still sees it; any settings
                // assigned before the failing line stay in place.
                throw;
            }
        }
    }
}
