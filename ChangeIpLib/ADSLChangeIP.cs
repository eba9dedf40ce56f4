namespace ChangeIpLib
{
    /// <summary>
    /// 通过 ADSL 断开并重新拨号换IP
    /// </summary>
    public static class ADSLChangeIP
    {
        /// <summary>
        /// rasdial 断开连接 name，再用 user 和 password 拨号；拨号成功时返回 true
        /// </summary>
        public static bool ChangeIP(string name, string user, string password)
        {
            ExProcess.Run("rasdial", string.Format("\"{0}\" /disconnect", name));
            return ExProcess.Run("rasdial", string.Format("\"{0}\" \"{1}\" \"{2}\"", name, user, password)) != null;
        }
    }
}
