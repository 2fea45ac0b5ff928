/*
 * Loads mod assemblies from a directory and runs the static constructor of each type marked with
 * StaticConstructorOnStartup, so a marked type can do its setup as soon as its assembly is loaded.
 */
using Keplerth;
using Mirror;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// Marks a class whose static constructor LoadModDll runs right after loading; the attribute is
    /// allowed once per class and is not inherited by subclasses.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class StaticConstructorOnStartup : Attribute
    {
    }
    public class LoadDll
    {
        /// <summary>
        /// Files whose path ends in one of these names are skipped, so the game's own assemblies
        /// are not loaded again from a mod folder.
        /// </summary>
        private static string[] ignoreDllNames = new string[]
        {
          "UnityEngine.dll",
          "UnityEngine.UI.dll",
          "Assembly-CSharp.dll",
          "Assembly-CSharp-firstpass.dll"
        };

        public static void LoadModDll(WorkshopMod mod)
        {
            LoadModDll(mod.ModPath);
        }

        /// <summary>
        /// A missing directory is ignored. Every .dll in all subfolders is read fully into memory
        /// and loaded from the bytes, so the file is already closed when Assembly.Load runs.
        /// </summary>
        public static void LoadModDll(string path)
        {
            if (!Directory.Exists(path))
            {
                return;
            }
            string[] dllPaths = Directory.GetFiles(path, "*.dll", SearchOption.AllDirectories);
            Type typeFromHandle = typeof(StaticConstructorOnStartup);
            for (int i = 0; i < dllPaths.Length; i++)
            {
                bool isIgnored = false;
                for (int j = 0; j < LoadDll.ignoreDllNames.Length; j++)
                {
                    if (dllPaths[i].EndsWith(LoadDll.ignoreDllNames[j]))
                        isIgnored = true;
                }
                if (isIgnored) continue;
                byte[] asmb;
                using (FileStream fileStream = new FileStream(dllPaths[i], FileMode.Open, FileAccess.Read))
                {
                    asmb = new byte[fileStream.Length];
                    fileStream.Read(asmb, 0, asmb.Length);
                }
                // GetTypes throws if a type cannot be resolved; the types that did load are
                // still used.
                Type[] types;
                try
                {
                    types = Assembly.Load(asmb).GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                // Null entries are the types that failed to load. RunClassConstructor does not run
                // a static constructor a second time if it has already run.
                for (int k = 0; k < types.Length; k++)
                {
                    if (types[k] != null && types[k].GetCustomAttribute(typeFromHandle, false) != null)
                    {
                        RuntimeHelpers.RunClassConstructor(types[k].TypeHandle);
                    }
                }
            }
        }
    }
}
