/*
 * Restarts the standalone game by launching a new process from the first command-line argument,
 * which is normally the executable path, and then quitting the current one. Any exception is
 * logged, and the game keeps running.
 */
using UnityEngine;
using System.Diagnostics;
using System;
using Keplerth;

namespace Keplerth {
    /// <summary>
    /// 单机重启游戏
    /// </summary>
    public class RestartGame
    {
        public static void Restart() {
            try {
                string[] commandLineArgs = Environment.GetCommandLineArgs();
                ProcessStartInfo startInfo = new ProcessStartInfo(commandLineArgs[0]) { };
                Process pr = new Process() { StartInfo = startInfo };

                pr.Start();
                Application.Quit();
            } catch (Exception e) {
                UnityEngine.Debug.LogError(e);
            }
        }
    }
}
