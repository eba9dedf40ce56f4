using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ChangeIpLib;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Points the application-data folder (XDG_CONFIG_HOME under Mono) at a temporary phone book
    /// with the entry 宽带连接, and PATH at the rasdial stand-in.
    /// </summary>
    public class ChangeIPServiceTests : IDisposable
    {
        /// <summary>
        /// A fresh random folder for each test instance, deleted in Dispose.
        /// </summary>
        private readonly string config = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// The saved variables are restored in Dispose so other tests see the original environment.
        /// </summary>
        private readonly string savedConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string savedPath = Environment.GetEnvironmentVariable("PATH");
        private readonly string pbk;

        public ChangeIPServiceTests()
        {
            pbk = Path.Combine(config, "Microsoft", "Network", "Connections", "Pbk", "rasphone.pbk");
            Directory.CreateDirectory(Path.GetDirectoryName(pbk));
            // Two sections give two connections. The MEDIA lines and the blank line must not be
            // listed.
            File.WriteAllText(pbk, "[宽带连接]\nMEDIA=rastapi\n\n[ADSL2]\nMEDIA=rastapi\n");
            // Connecteds builds the path on every read, so setting this before each test is
            // enough.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            // Putting the stub folder first means its rasdial is found before any system one.
            Environment.SetEnvironmentVariable("PATH", Stub.Folder + Path.PathSeparator + savedPath);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", savedConfig);
            Environment.SetEnvironmentVariable("PATH", savedPath);
            Directory.Delete(config, true);
            // EndService writes beside the test binary. Deleting the file keeps later InitService
            // calls on default settings.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ChangeIPConfig.xml"));
        }

        [Fact]
        public void SavedSettings_ComeBackThroughEndServiceAndInitService()
        {
            ChangeIPService.InitService();
            Assert.Equal(EnumerationChangeIPMod.ADSL, ChangeIPService.OtherConfig.ChangeIPMod);
            // The model file used by the tests holds two models, and the first offers a WAN
            // choice.
            Assert.Equal(2, ChangeIPService.RouterBinds.Count);
            Assert.True(ChangeIPService.RouterBinds[0].item.HaveWAN);

            ChangeIPService.OtherConfig.ChangeIPMod = EnumerationChangeIPMod._91VPN;
            ChangeIPService.OtherConfig.Router.Wan = 2;
            ChangeIPService.OtherConfig._91VPN.Server = "北京";
            ChangeIPService.EndService();
            // Cleared in memory, so the asserts below can pass only by reading the saved file.
            ChangeIPService.OtherConfig = new ChangeIPOtherConfig();
            ChangeIPService.InitService();
            Assert.Equal(EnumerationChangeIPMod._91VPN, ChangeIPService.OtherConfig.ChangeIPMod);
            Assert.Equal(2, ChangeIPService.OtherConfig.Router.Wan);
            Assert.Equal("北京", ChangeIPService.OtherConfig._91VPN.Server);
        }

        [Fact]
        public void Connecteds_ListsThePhoneBookAfresh()
        {
            Assert.Equal(new[] { "宽带连接", "ADSL2" }, ChangeIPService.Connecteds);
            // The file changes between reads, which shows nothing is cached.
            File.WriteAllText(pbk, "[新连接]\n");
            Assert.Equal(new[] { "新连接" }, ChangeIPService.Connecteds);
        }

        [Fact]
        public void ADSL_RedialsAKnownEntry_AndFailsForAnUnknownOne()
        {
            Assert.True(ADSLChangeIP.ChangeIP("宽带连接", "user", "pass"));
            Assert.False(ADSLChangeIP.ChangeIP("无此连接", "user", "pass"));
        }
    }

    public class RouterChangeIPTests
    {
        private static string Script(int model)
        {
            // Reloaded each time, so no test depends on another having called InitService.
            ChangeIPService.InitService();
            return ChangeIPService.RouterBinds[model].item.Script.Script;
        }

        [Fact]
        public void BothModels_ChangeTheIP_WithTheRightLogin()
        {
            // The router stub is started with the login admin secret.
            using (Stub router = new Stub("router.py", "admin secret"))
            {
                string ip = "127.0.0.1:" + router.Port;
                Assert.Equal(RouterChangeIPStatus.OK, RouterChangeIP2.ChangeIP(Script(0), ip, 2, "admin", "secret"));
                Assert.Equal(RouterChangeIPStatus.OK, RouterChangeIP2.ChangeIP(Script(1), ip, 1, "", "secret"));
                Assert.Equal(RouterChangeIPStatus.UserNameOrPasswordError, RouterChangeIP2.ChangeIP(Script(0), ip, 1, "admin", "wrong"));
                Assert.Equal(RouterChangeIPStatus.UserNameOrPasswordError, RouterChangeIP2.ChangeIP(Script(1), ip, 1, "", "wrong"));
                // The router has no third WAN.
                Assert.Equal(RouterChangeIPStatus.Error, RouterChangeIP2.ChangeIP(Script(0), ip, 3, "admin", "secret"));
            }
        }

        [Fact]
        public void NoAnswer_IsTimeout_AndNoRouter_IsError()
        {
            // Port 0 lets the system choose a free port. The listener accepts connections but
            // never replies, so the 5 s request timeout fires.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                Assert.Equal(RouterChangeIPStatus.Timeout, RouterChangeIP2.ChangeIP(Script(0), "127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port, 1, "admin", "secret"));
            }
            finally
            {
                silent.Stop();
            }
            // Nothing listens on port 1, so the connection is refused and the result is Error.
            Assert.Equal(RouterChangeIPStatus.Error, RouterChangeIP2.ChangeIP(Script(0), "127.0.0.1:1", 1, "admin", "secret"));
        }
    }

    public class VPNChangeIPTests
    {
        /// <summary>
        /// The stub program that prints the server list and answers connect.
        /// </summary>
        private static readonly string Program = Path.Combine(Stub.Folder, "91vpn", "91VPN");

        [Fact]
        public void Login_CountsServersByCity_AndChangesTheIP()
        {
            // Logging in fills the server list before the connect.
            Assert.True(_91VPNChangeIP.ChangeIP(Program, "vpnuser", "vpnpass", "01-中国", true, "北京"));
            Assert.Equal(5, _91VPNChangeIP.GetVpnList("不限定城市").Count);
            Assert.Equal(2, _91VPNChangeIP.GetVpnList("北京").Count);
            // The leading space is trimmed from the city argument.
            Assert.Single(_91VPNChangeIP.GetVpnList(" 湖南"));
            // Without a new login the kept list serves; no server of that country is in the city.
            Assert.True(_91VPNChangeIP.ChangeIP(Program, "vpnuser", "vpnpass", "02-美国", false, "不限定城市"));
            Assert.False(_91VPNChangeIP.ChangeIP(Program, "vpnuser", "vpnpass", "02-美国", false, "北京"));
        }

        [Fact]
        public void WrongPasswordOrNoProgram_Fails_AndLeavesNoServers()
        {
            Assert.False(_91VPNChangeIP.ChangeIP(Program, "vpnuser", "wrong", "01-中国", true, "不限定城市"));
            // The failed login has already emptied the list.
            Assert.Empty(_91VPNChangeIP.GetVpnList("不限定城市"));
            // A program that cannot start fails the same way through the 91GA class.
            Assert.False(_9GAChangeIP.ChangeIP(Program + "-missing", "vpnuser", "vpnpass", "01-中国", true, "不限定城市"));
        }
    }
}
