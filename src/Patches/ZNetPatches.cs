/*
 * Keeps a server-side permadeath ban list and rejects players whose character is flagged dead.
 * When ZNet wakes, a file-backed ban list under the save data path and an empty countdown table
 * are created, and the whitelist-check patch needs both to exist. On each whitelist check the
 * server scans ready peers and reads each character's "dead" flag. The first time a dead character
 * is seen, its host|name pair is banned and a six-step countdown starts, after which the peer is
 * sent an "Error" RPC with code 8.
 */
using HarmonyLib;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace serverpvp.Patches
{
    public class ZNetPatches
    {
        public static SyncedList characterbans;
        /// <summary>
        /// A key is present only while a recorded death is counting down; the value is the number
        /// of checks left.
        /// </summary>
        public static Dictionary<string, int> timers;

        [HarmonyPatch(typeof(ZNet), "Awake")]
        public static class ZNetAwakeBan
        {
            private static void Postfix(ZNet __instance)
            {
                characterbans = new SyncedList(Utils.GetSaveDataPath() + "/permadeath.txt", "List of dead players by steamid|charname - ONE per line - serverpermadeath mod");
                // Timers are keyed by host|name, like the ban list.
                timers = new Dictionary<string, int>();

            }

        }

        [HarmonyPatch(typeof(ZNet), "CheckWhiteList")]
            public static class ZNetCheckWhiteListBan
            {
                private static void Postfix(ZNet __instance)
                {

                // Only the server holds the ban list and acts on peers.
                if (__instance.IsServer())
                {
                    foreach (ZNetPeer peer in __instance.m_peers)
                    {
                        // Peers that are not ready or have no character ID have no ZDO to read.
                        if (peer.IsReady() && !peer.m_characterID.IsNone()) { 
                            ZDO pzdo = __instance.m_zdoMan.GetZDO(peer.m_characterID);
                            if (pzdo != null)
                            {
                                //read the dead flag variable on join
                                bool dead = pzdo.GetBool("dead", false);
                                //is this player permadeath banned?
                                bool permadeathbanned = characterbans.Contains(peer.m_socket.GetHostName() + "|" + peer.m_playerName);
                                string key = peer.m_socket.GetHostName() + "|" + peer.m_playerName;

                                // While a countdown runs, the dead and ban checks are skipped, so
                                // the peer is not rejected early.
                                if (!timers.ContainsKey(key))
                                {
                                    //check the character's dead flag based on ZDO data
                                    if (dead)
                                    {
                                        //inform everyone and log permadeath to server log
                                        ZRoutedRpc.instance.InvokeRoutedRPC(ZRoutedRpc.Everybody, "ChatMessage", new object[] { peer.m_refPos, 2, peer.m_playerName, peer.m_playerName + " DIED" });
                                        ZLog.Log(peer.m_playerName + " DIED");
                                        timers.Add(key, 6);
                                        characterbans.Add(peer.m_socket.GetHostName() + "|" + peer.m_playerName);
                                    }
                                    // permadeathbanned was read before the Add above, so a player
                                    // who has just died is not rejected on this pass and waits out
                                    // the timer instead.
                                    if (permadeathbanned)
                                    {
                                        ZLog.Log(peer.m_playerName + " permadeath user is already banned");
                                        peer.m_rpc.Invoke("Error", 8);
                                    }
                                }
                                else
                                {
                                    timers[key] = timers[key] - 1;
                                    ZLog.Log("permadeath timer: " + timers[key].ToString());

                                    // Trace: starting at 6, the sixth later check brings it to 0,
                                    // which is below 1, so the key is removed and the Error RPC is
                                    // sent; on the checks after that, the ban-list branch applies.
                                    if (timers[key] < 1)
                                    {
                                        ZLog.Log(peer.m_playerName + " permadeath timer expired " + timers[key].ToString());
                                        timers.Remove(key);
                                        peer.m_rpc.Invoke("Error", 8);
                                    }
                                }
                            }
                        }
                    }
                }
             }
         }
     }
 }
