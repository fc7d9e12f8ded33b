/*
 * Loads as a BepInEx plugin that applies every Harmony patch in this assembly on Awake and removes
 * them on OnDestroy.
 */
using System.Linq;
using System.Reflection;
using BepInEx;
using HarmonyLib;
using serverpvp.Patches;
using UnityEngine;

namespace serverpvp
{
    [BepInPlugin("cyrera.serverpermadeath", "serverpermadeath", "1.0.0.0")]
    public class Mod : BaseUnityPlugin
    {
        /// <summary>
        /// The Harmony ID is read from this class's BepInPlugin GUID.
        /// </summary>
        private static readonly Harmony harmony = new Harmony(typeof(Mod).GetCustomAttributes(typeof(BepInPlugin), false).Cast<BepInPlugin>().First().GUID);

        private void Awake()
        {
            harmony.PatchAll();
        }

        private void OnDestroy()
        {
            harmony.UnpatchSelf();
        }
    }
}
