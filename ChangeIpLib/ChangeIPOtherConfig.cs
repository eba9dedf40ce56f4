namespace ChangeIpLib
{
    /// <summary>
    /// 换IP方式
    /// </summary>
    public enum EnumerationChangeIPMod
    {
        ADSL,
        Router,
        _91VPN
    }

    /// <summary>
    /// 换IP设置；new ChangeIPOtherConfig() 即默认设置
    /// </summary>
    public class ChangeIPOtherConfig
    {
        /// <summary>
        /// The fields are public so XmlSerializer reads and writes them. A field missing from a
        /// saved file keeps the default set here, so new fields stay compatible with older files.
        /// </summary>
        public bool UseChangeIP = false;
        public int LoginNum = 1;
        public EnumerationChangeIPMod ChangeIPMod = EnumerationChangeIPMod.ADSL;
        public ChangeIPADSLConfig ADSL = new ChangeIPADSLConfig();
        public ChangeIPRouterConfig Router = new ChangeIPRouterConfig();
        public ChangeIP91VPNConfig _91VPN = new ChangeIP91VPNConfig();
    }

    /// <summary>
    /// ADSL拨号设置
    /// </summary>
    public class ChangeIPADSLConfig
    {
        public string Name = "";
        public string UserName = "";
        public string Password = "";
    }

    /// <summary>
    /// 路由器设置；id 为 RouterModels.xml 中的型号
    /// </summary>
    public class ChangeIPRouterConfig
    {
        public int id = 0;
        public string UserName = "admin";
        public string Password = "";
        public string Address = "";
        /// <summary>
        /// Replaces {wan} in the router model's script. The tests use 1 and 2.
        /// </summary>
        public int Wan = 1;
    }

    /// <summary>
    /// 91VPN设置
    /// </summary>
    public class ChangeIP91VPNConfig
    {
        public string ProgramPath = "";
        public string UserName = "";
        public string Password = "";
        public string Country = "";
        /// <summary>
        /// This text must equal the any-city value in _91VPNChangeIP. A fresh config then matches
        /// servers of every city.
        /// </summary>
        public string Server = "不限定城市";
    }
}
