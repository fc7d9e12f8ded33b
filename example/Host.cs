using System.Reflection;
using serverpvp;

namespace example
{
    // Does the loader's and the game server's part, and no more.
    public static class Host
    {
        // The loader creates the plug-in and calls its Awake; OnDestroy unloads it.
        public static Mod Load()
        {
            Mod mod = new Mod();
            Call(mod, "Awake");
            return mod;
        }

        public static void Call(Mod mod, string method)
        {
            typeof(Mod).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mod, null);
        }

        // host|name is a ready peer whose character is alive, host|name|dead one whose character
        // is dead, a bare host one still joining.
        public static ZNetPeer Join(ZNet znet, string arg)
        {
            string[] parts = arg.Split('|');
            ZSocket socket = new ZSocket { m_hostName = parts[0] };
            ZNetPeer peer = new ZNetPeer { m_socket = socket, m_rpc = new ZRpc { m_socket = socket }, m_ready = parts.Length > 1 };
            if (peer.m_ready)
            {
                peer.m_playerName = parts[1];
                peer.m_characterID = new ZDOID { m_id = znet.m_peers.Count + 1 };
                ZDO zdo = new ZDO();
                zdo.Set("dead", parts.Length > 2 && parts[2] == "dead");
                znet.m_zdoMan.m_objects[peer.m_characterID] = zdo;
            }
            znet.m_peers.Add(peer);
            return peer;
        }

        public static void Main(string[] args)
        {
            Mod mod = Load();
            ZNet znet = new ZNet();
            znet.Awake();
            foreach (string arg in args)
            {
                Join(znet, arg);
            }
            // The call that sees a death, then the six of its countdown.
            for (int i = 0; i < 7; i++)
            {
                znet.CheckWhiteList();
            }
            Call(mod, "OnDestroy");
        }
    }
}
