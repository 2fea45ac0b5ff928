// Stand-in for the SteamManager script that Steamworks.NET users copy into their games: reports whether SteamAPI.Init succeeded, which it never does here.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    private static readonly bool s_Initialized = SteamAPI.Init();

    /// <summary>False: the Steam client is not running, so the game takes its no-Steam branches.</summary>
    public static bool Initialized
    {
        get { return s_Initialized; }
    }
}
