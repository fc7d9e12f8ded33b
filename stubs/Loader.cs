// Stand-in for the mod loader: its plug-in attribute and base class, and its Harmony fork's
// UnpatchSelf, handed on to Lib.Harmony.
using System;
using HarmonyLib;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public string GUID;

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
        }
    }

    public class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
    }
}

namespace HarmonyLib
{
    public static class HarmonyForkExtensions
    {
        public static void UnpatchSelf(this Harmony harmony)
        {
            harmony.UnpatchAll(harmony.Id);
        }
    }
}
