using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace ChangeIpLib
{
    /// <summary>
    /// 通过91VPN主程序的命令行换IP：
    /// "PROGRAM login USER PASSWORD" 输出服务器，每行 "国家|城市|地址"；
    /// "PROGRAM connect USER PASSWORD ADDRESS" 连接其中一个
    /// </summary>
    public static class _91VPNChangeIP
    {
        /// <summary>
        /// Must equal the default of ChangeIP91VPNConfig.Server, so fresh settings match every
        /// city.
        /// </summary>
        private const string AnyCity = "不限定城市";

        /// <summary>
        /// 最近一次登录得到的服务器：国家、城市、地址
        /// </summary>
        private static List<string[]> VpnList = new List<string[]>();

        /// <summary>
        /// 登录，并把国家按顺序填入下拉框；程序无法启动或登录失败时返回 false
        /// </summary>
        public static bool LoginAndRefCountry(ComboBox cmb_Country, string programPath, string user, string password)
        {
            if (!Login(programPath, user, password))
            {
                return false;
            }
            List<string> countries = new List<string>();
            // Countries keep the order of their first appearance in the login output, without
            // repeats.
            foreach (string[] vpn in VpnList)
            {
                if (!countries.Contains(vpn[0]))
                {
                    countries.Add(vpn[0]);
                }
            }
            // Replaces the whole item list. WPF lets only the control's own thread do this.
            cmb_Country.ItemsSource = countries;
            cmb_Country.IsEnabled = true;
            return true;
        }

        /// <summary>
        /// login 为 true 时先登录，再连接该国家、城市的一个服务器
        /// </summary>
        public static bool ChangeIP(string programPath, string user, string password, string country, bool login, string city)
        {
            // With login false, the servers from the last login are reused. Before any login the
            // list is empty and the call returns false.
            if (login && !Login(programPath, user, password))
            {
                return false;
            }
            List<string> addresses = Find(country, city);
            if (addresses.Count == 0)
            {
                return false;
            }
            // Any matching server may be picked, for example either of two in 北京.
            string address = addresses[new Random().Next(addresses.Count)];
            // Only the connect exit code decides success, and its output is ignored. The quotes
            // keep values with spaces as one argument each.
            return ExProcess.Run(programPath, string.Format("connect \"{0}\" \"{1}\" \"{2}\"", user, password, address)) != null;
        }

        /// <summary>
        /// 该城市(不限定城市为全部)的服务器地址；登录前为空
        /// </summary>
        public static List<string> GetVpnList(string city)
        {
            // A null country matches every country.
            return Find(null, city);
        }

        private static List<string> Find(string country, string city)
        {
            List<string> addresses = new List<string>();
            foreach (string[] vpn in VpnList)
            {
                // Only the city argument is trimmed, so " 湖南" finds 湖南. The stored fields are
                // compared as given, and a null city throws.
                if ((country == null || vpn[0] == country) && (city == AnyCity || vpn[1] == city.Trim()))
                {
                    addresses.Add(vpn[2]);
                }
            }
            return addresses;
        }

        private static bool Login(string programPath, string user, string password)
        {
            // The list is cleared before login runs, so a failed login leaves no servers from an
            // earlier one.
            VpnList = new List<string[]>();
            string output = ExProcess.Run(programPath, string.Format("login \"{0}\" \"{1}\"", user, password));
            if (output == null)
            {
                return false;
            }
            foreach (string line in output.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] vpn = line.Split('|');
                // Lines without exactly two '|' separators are skipped.
                if (vpn.Length == 3)
                {
                    VpnList.Add(vpn);
                }
            }
            return true;
        }
    }

    /// <summary>
    /// 91GA 版的主程序，与 _91VPNChangeIP 共用服务器列表和代码
    /// </summary>
    public static class _9GAChangeIP
    {
        public static bool LoginAndRefCountry(ComboBox cmb_Country, string programPath, string user, string password)
        {
            return _91VPNChangeIP.LoginAndRefCountry(cmb_Country, programPath, user, password);
        }

        public static bool ChangeIP(string programPath, string user, string password, string country, bool login, string city)
        {
            return _91VPNChangeIP.ChangeIP(programPath, user, password, country, login, city);
        }
    }
}
