using System;
using ChangeIpLib;
using quaravel.WeChat.Core.Util;

namespace Example
{
    /// <summary>
    /// 与宿主程序一样使用两个库：载入保存的换IP设置，按保存的方式换一次IP，前后各打印一次公网IP。
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Must come first, because only InitService fills OtherConfig and RouterBinds.
            ChangeIPService.InitService();
            ChangeIPOtherConfig config = ChangeIPService.OtherConfig;
            Console.WriteLine("换IP方式：" + config.ChangeIPMod);
            // Printed before and after, so the change can be seen.
            Console.WriteLine("公网IP：" + Network.GetIPAddress());
            bool changed;
            switch (config.ChangeIPMod)
            {
                case EnumerationChangeIPMod.Router:
                    // An id not found in the model file falls back to the first model. An empty
                    // model list throws here.
                    RouterChangeIPComboBoxBind model = ChangeIPService.RouterBinds.Find(bind => bind.id == config.Router.id) ?? ChangeIPService.RouterBinds[0];
                    RouterChangeIPStatus status = RouterChangeIP2.ChangeIP(model.item.Script.Script, config.Router.Address, config.Router.Wan, config.Router.UserName, config.Router.Password);
                    Console.WriteLine("路由器：" + status);
                    changed = status == RouterChangeIPStatus.OK;
                    break;
                case EnumerationChangeIPMod._91VPN:
                    // The 91GA program is recognised only by its path containing "91GA", matched
                    // case-sensitively.
                    changed = config._91VPN.ProgramPath.Contains("91GA")
                        ? _9GAChangeIP.ChangeIP(config._91VPN.ProgramPath, config._91VPN.UserName, config._91VPN.Password, config._91VPN.Country, true, config._91VPN.Server)
                        : _91VPNChangeIP.ChangeIP(config._91VPN.ProgramPath, config._91VPN.UserName, config._91VPN.Password, config._91VPN.Country, true, config._91VPN.Server);
                    break;
                // ADSL and any other value redial the saved connection.
                default:
                    changed = ADSLChangeIP.ChangeIP(config.ADSL.Name, config.ADSL.UserName, config.ADSL.Password);
                    break;
            }
            Console.WriteLine(changed ? "换IP成功" : "换IP失败");
            Console.WriteLine("公网IP：" + Network.GetIPAddress());
        }
    }
}
