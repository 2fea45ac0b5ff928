/*
 * Boots the game scene. Awake stores this instance in the static This and runs SetData, which
 * initialises tables, config, the map, player stats, saved data, key bindings and structures.
 * SetData also resets mouse and UI state, stamps save times, applies sound, UI scale and camera
 * size, and shows the global UI. In single-player it then instantiates the player prefab; in
 * multiplayer it fills data on the existing Config.PlayerCharacter and calls Config.Messages
 * instead. The static OnPlayerCreate slot is cleared when this object is destroyed.
 */
using System;
using DataBase;
using Mirror;
using UnityEngine;

namespace Keplerth
{
    public class Init : NetworkBehaviour
{
    public EscUI escUiNode;
    public GameObject Player;
    public GameObject TiledMap;
    public static Init This;
    public static Init.PlayerCreate OnPlayerCreate;

    void Awake()
    {
        // This is assigned before SetData runs, so code called from SetData can already reach
        // Init.This.
        This = this;
        SetData();
    }

    public void SetData()
    {
        // 初始化数据表和常量
        InitTableData();
        BuffControl.InitBuff();
        Config.Init();

        // 加载并初始化地图
        CreateMap();

        // 加载玩家数据
        UserStats.Init();

        // 初始化需要用到预制体的地方
        Config.WeaponPoolScript.Init();

        // 加载基础数据
        Data.LoadData();

        // 加载按键绑定
        KeyBindings.Load();

        // 结构初始化
        Structure.Init();

        // 初始化鼠标和UI状态
        MouseManager.UiState = UIState.None;
        MouseManager.mouseState = MouseState.None;
        // If either assignment throws, both save times fall back to new DateTime(0), the minimum
        // DateTime value.
        try
        {
            WorldStates.CurrentState().SaveTime = DateTime.Now;
            PlayerStates.CurrentState().SaveTime = DateTime.Now;
        }
        catch (Exception)
        {
            WorldStates.CurrentState().SaveTime = new DateTime(0);
            PlayerStates.CurrentState().SaveTime = new DateTime(0);
        }

        // 设置声音
        SetSound();

        // 设置玩家UI尺寸
        SetUIScale();

        //设置相机尺寸
        SetCameraSize();

        // 绘制UI
        GlobleUI.SetActive(true);

        // Multiplayer instantiates no player here. The existing Config.PlayerCharacter gets its
        // data and AfterGameSecneInit runs, a call the single-player path below never makes.
        if (KNetworkManager.IsMultiple())
        {
            Config.PlayerCharacter.SetPlayerData();
            Config.Messages.AfterGameSecneInit();
            return;
        }

        //实例化游戏主角
        var playerObj = Instantiate(Player);
        var player = playerObj.GetComponent<Character>();
        player.SetPlayerData();
    }

    /// <summary>
    /// 创建地图
    /// </summary>
    private void CreateMap()
    {
        // localPosition is zeroed before SetParent, which keeps world position by default, so the
        // map stays at the world origin rather than at the parent's origin.
        var tiledMap = Instantiate(TiledMap);
        tiledMap.transform.localPosition = Vector3.zero;
        tiledMap.transform.SetParent(transform.parent);
        Config.SetTiledMap(tiledMap);
    }

    private void OnDestroy()
    {
        // OnPlayerCreate is static and outlives this object, so clearing it here drops the
        // handlers that were added while this object existed.
        OnPlayerCreate = null;
    }

    /// <summary>
    /// 加载音效数据
    /// </summary>
    private static void SetSound()
    {
        Config.SoundsPublicScript.PlayRandomBgMusic(0);
        // Background volume comes from the PlayerPrefs key BgSoundVolume and is 0.65 when that key
        // is unset. Effect volume comes from Config.
        Config.SoundsPublicScript.SetBgMusicVolume(Config.BgSoundEnable,
            PlayerPrefs.GetFloat("BgSoundVolume", 0.65f)); //背景音乐
        Config.SoundsPublicScript.SetSoundEffectVolume(Config.SoundEffectEnable,
            Config.SoundEffectVolume); //音效音量（UI点击+工作台制作完成提示）
    }

    /// <summary>
    /// 从本地加载UI尺寸
    /// </summary>
    private void SetUIScale()
    {
        // The stored scale, 100 when unset, is clamped into the Esc menu slider's range before it
        // is applied, so a value below minValue is raised to minValue.
        var uiScale = PlayerPrefs.GetInt("UiScale", 100);
        if (uiScale < escUiNode.GetComponent<EscUI>().UiScaleSlider.minValue)
        {
            uiScale = (int)escUiNode.GetComponent<EscUI>().UiScaleSlider.minValue;
        }
        else if (uiScale > escUiNode.GetComponent<EscUI>().UiScaleSlider.maxValue)
        {
            uiScale = (int)escUiNode.GetComponent<EscUI>().UiScaleSlider.maxValue;
        }

        escUiNode.SetUiScale(uiScale);
    }

    /// <summary>
    /// 设置相机大小
    /// </summary>
    private void SetCameraSize()
    {
        // The camera is sized from the screen height in pixels.
        CameraManager.SetCameraSize(Screen.height);
    }

    /// <summary>
    /// 加载表格数据
    /// </summary>
    public static void InitTableData()
    {
        //表格数据初始化
        ConfigArmour.initData();
        // Each table loads through its own initData call, and only the tables listed here are
        // initialised by this method.
        ConfigCreature.initData();
        ConfigHair.initData();
        ConfigFood.initData();
        ConfigItem.initData();
        ConfigModel.initData();
        ConfigWeapon.initData();
        ConfigTerrain.initData();
        ConfigPlacement.initData();
        ConfigEcological.initData();
        ConfigCraftTable.initData();
        ConfigCraftBase.initData();
        ConfigCraftCell.initData();
        ConfigStructure.initData();
        ConfigVillage.initData();
        ConfigCraftFood.initData();
        ConfigBuff.initData();
        ConfigCards.initData();
        ConfigMonsterEgg.initData();
        ConfigMind.initData();
        ConfigChestItemList.initData();
        ConfigCharacterisic.initData();
        ConfigAffix.initData();
        ConfigPetAffix.initData();
        ConfigSpecialEffect.initData();
        ConfigExplosive.initData();
        ConfigShop.initData();
        ConfigHelpInfos.initData();
        ConfigHairTextureInfo.initData();
        ConfigAnimalBodyTextureInfo.initData();
        ConfigMonsterBodyTextureInfo.initData();
        ConfigHumanBodyTextureInfo.initData();
        ConfigMission.initData();
        ConfigMissionList.initData();
        ConfigStoryLine.initData();
        ConfigAchievement.initData();
        ConfigWorkbenchFoundry.initData();
        ConfigWorldClue.initData();
        ConfigPlating.initData();
        ConfigPetBase.initData();
        ConfigCreatureSkill.initData();
    }

    /// <summary>
    /// GlobleUI is activated near the end of SetData.
    /// </summary>
    public GameObject Effect;
    public GameObject Logic;
    public GameObject UI;
    public GameObject Node;
    public GameObject GlobleUI;

    /// <summary>
    /// 玩家角色生成事件
    /// </summary>
    public delegate void PlayerCreate();
}
}
