// Stand-in for the game server's classes that the mod patches and calls; the game is not rebuilt.
// SyncedList alone does real work: the ban list file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public class ZNet
{
    public bool m_isServer = true;
    public List<ZNetPeer> m_peers = new List<ZNetPeer>();
    public ZDOMan m_zdoMan = new ZDOMan();

    // Targets of the mod's patches; not inlined, so a patched call always runs the patch.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CheckWhiteList()
    {
    }

    public bool IsServer() => m_isServer;
}

public class ZNetPeer
{
    public bool m_ready;
    public ZDOID m_characterID;
    public ISocket m_socket;
    public string m_playerName;
    public Vector3 m_refPos;
    public ZRpc m_rpc;

    public bool IsReady() => m_ready;
}

public interface ISocket
{
    string GetHostName();
}

public class ZSocket : ISocket
{
    public string m_hostName;

    public string GetHostName() => m_hostName;
}

public struct ZDOID
{
    public long m_id;

    public bool IsNone() => m_id == 0;
}

public class ZDOMan
{
    public Dictionary<ZDOID, ZDO> m_objects = new Dictionary<ZDOID, ZDO>();

    public ZDO GetZDO(ZDOID id) => m_objects.GetValueOrDefault(id);
}

public class ZDO
{
    private readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();

    public bool GetBool(string name, bool defaultValue) => m_bools.GetValueOrDefault(name, defaultValue);

    public void Set(string name, bool value) => m_bools[name] = value;
}

public class ZRpc
{
    public ISocket m_socket;

    public void Invoke(string method, params object[] parameters)
    {
        ZLog.Log("RPC " + method + " to " + m_socket.GetHostName() + ": " + string.Join(", ", parameters));
    }
}

public class ZRoutedRpc
{
    public static ZRoutedRpc instance = new ZRoutedRpc();
    public const long Everybody = 0;

    public void InvokeRoutedRPC(long targetPeerID, string method, params object[] parameters)
    {
        ZLog.Log("RoutedRPC " + method + " to " + (targetPeerID == Everybody ? "everybody" : targetPeerID) + ": " + string.Join(", ", parameters));
    }
}

public static class ZLog
{
    public static void Log(object o) => Console.WriteLine(o);
}

public static class Utils
{
    // Where the ban list lands: the current folder unless set.
    public static string m_saveDataPath = ".";

    public static string GetSaveDataPath() => m_saveDataPath;
}

public class SyncedList
{
    private readonly string m_path;
    private readonly List<string> m_entries;

    // Created with its header line when missing, read back when present.
    public SyncedList(string path, string header)
    {
        m_path = path;
        if (!File.Exists(path))
        {
            File.WriteAllText(path, header + "\n");
        }
        m_entries = File.ReadAllLines(path).Skip(1).ToList();
    }

    public bool Contains(string entry) => m_entries.Contains(entry);

    // Saved at once, so a ban is on disk before the disconnect.
    public void Add(string entry)
    {
        m_entries.Add(entry);
        File.AppendAllText(m_path, entry + "\n");
    }
}
