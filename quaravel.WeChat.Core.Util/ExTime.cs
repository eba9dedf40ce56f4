using System;

namespace quaravel.WeChat.Core.Util
{
    /// <summary>
    /// 时间帮助类
    /// </summary>
    public static class ExTime
    {
        /// <summary>
        /// 当前的Unix时间戳（秒）文本
        /// </summary>
        public static string TimestampStr()
        {
            // Whole seconds since the Unix epoch in UTC. Fractions of a second are dropped.
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        }
    }
}
