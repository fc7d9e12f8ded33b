using System;
using System.IO;
using example;
using serverpvp;
using Xunit;

namespace tests
{
    // One class, so that the tests, which share the process-wide patches, run one after another.
    public class JobTests : IDisposable
    {
        private static readonly string NewLine = Environment.NewLine;
        private readonly StringWriter m_output = new StringWriter();
        private readonly Mod m_mod = Host.Load();
        private readonly ZNet m_znet = new ZNet();
        private readonly string m_banList;

        public JobTests()
        {
            // Set before m_znet.Awake, so the ban list is created in this test's own folder rather
            // than the current one.
            Utils.m_saveDataPath = Directory.CreateTempSubdirectory().FullName;
            m_banList = Utils.GetSaveDataPath() + "/permadeath.txt";
            // Captures everything ZLog prints, so that Run can return it.
            Console.SetOut(m_output);
            m_znet.Awake();
        }

        public void Dispose()
        {
            Host.Call(m_mod, "OnDestroy");
        }

        // What the given number of CheckWhiteList calls print.
        private string Run(int calls)
        {
            // Clears earlier output, so each Run returns only its own calls' lines.
            m_output.GetStringBuilder().Clear();
            for (int i = 0; i < calls; i++)
            {
                m_znet.CheckWhiteList();
            }
            return m_output.ToString();
        }

        [Fact]
        public void AwakeCreatesBanListUntilUnloaded()
        {
            Assert.Equal(new[] { "List of dead players by steamid|charname - ONE per line - serverpermadeath mod" }, File.ReadAllLines(m_banList));
            // Once unloaded, the patched Awake no longer runs, so the deleted file stays gone.
            Host.Call(m_mod, "OnDestroy");
            File.Delete(m_banList);
            m_znet.Awake();
            Assert.False(File.Exists(m_banList));
        }

        [Fact]
        public void DeadCharacterIsAnnouncedBannedAndDisconnectedAfterCountdown()
        {
            Host.Join(m_znet, "g|Bob");
            Host.Join(m_znet, "h|Bob|dead");
            // Only peer h is dead, although both peers are named Bob. The one call announces the
            // death and appends h|Bob after the header line.
            Assert.Equal("RoutedRPC ChatMessage to everybody: UnityEngine.Vector3, 2, Bob, Bob DIED" + NewLine + "Bob DIED" + NewLine, Run(1));
            Assert.Equal("h|Bob", File.ReadAllLines(m_banList)[1]);
            // Five further calls are still inside the countdown. The seventh call in all sends the
            // Error RPC that disconnects.
            Assert.DoesNotContain("Error", Run(5));
            Assert.EndsWith("Bob permadeath timer expired 0" + NewLine + "RPC Error to h: 8" + NewLine, Run(1));
        }

        [Fact]
        public void BanReadBackAfterRestartRefusesOnEveryCall()
        {
            File.AppendAllText(m_banList, "h|Bob\n");
            // Calling Awake again reads the appended entry back, as a restart would.
            m_znet.Awake();
            Host.Join(m_znet, "h|Bob");
            string refusal = "Bob permadeath user is already banned" + NewLine + "RPC Error to h: 8" + NewLine;
            Assert.Equal(refusal + refusal, Run(2));
        }

        [Fact]
        public void ClientsAndPeersNotYetJoinedAreSkipped()
        {
            ZNetPeer bob = Host.Join(m_znet, "h|Bob|dead");
            ZDOID character = bob.m_characterID;
            // Being a client, not being ready, having no character, or having an unknown character
            // ID each give no output. Restoring the real ID then shows the death.
            m_znet.m_isServer = false;
            Assert.Empty(Run(1));
            m_znet.m_isServer = true;
            bob.m_ready = false;
            Assert.Empty(Run(1));
            bob.m_ready = true;
            bob.m_characterID = default;
            Assert.Empty(Run(1));
            bob.m_characterID = new ZDOID { m_id = 99 };
            Assert.Empty(Run(1));
            bob.m_characterID = character;
            Assert.Contains("Bob DIED", Run(1));
        }
    }
}
