using System.IO;
using System.Net;
using System.Text;


namespace quaravel.WeChat.Core.Util
{
	public static class Network
    {

        /// <summary>
        /// 发送http get请求返回url内容 
        /// </summary>
        /// <param name="Url">url</param>
        /// <param name="Coding">编码</param>
        /// <param name="TimeOut">超时时间 （单位：秒）</param>
        public static string GetUrlText(string Url, Encoding Coding, int TimeOut)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                // The timeout is in milliseconds, so 10 seconds becomes 10000.
                request.Timeout = TimeOut * 1000;
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                using (StreamReader sr = new StreamReader(response.GetResponseStream(), Coding))
                {
                    return sr.ReadToEnd();
                }
            }
            catch
            {
                // Any failure, including timeouts and HTTP errors, yields an empty string, never
                // null.
                return "";
            }
        }

        public static string GetIPAddress()
        {
            // The timestamp makes each request URL differ.
            string IPAddress = Network.GetUrlText("http://api.ipservice.example/commonapi/ip.ashx?time=" + ExTime.TimestampStr(), Encoding.UTF8, 10);
            if (string.IsNullOrEmpty(IPAddress))
            {
                IPAddress = "";
            }
            return IPAddress;
        }


    }
}
