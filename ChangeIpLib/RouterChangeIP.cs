using System;
using System.IO;
using System.Net;
using System.Text;

namespace ChangeIpLib
{
    /// <summary>
    /// 路由器换IP的结果
    /// </summary>
    public enum RouterChangeIPStatus
    {
        Error,
        OK,
        Timeout,
        UserNameOrPasswordError
    }

    /// <summary>
    /// 路由器型号的脚本：每行一个请求(空行略过)，"方法 路径 [请求体]"，{wan}、{user}、{password} 会被替换
    /// </summary>
    public class RouterChangeIPScript
    {
        public string Script;
    }

    /// <summary>
    /// 路由器型号
    /// </summary>
    public class RouterChangeIPItem
    {
        public string Name;
        public bool HaveWAN;
        public bool HaveUserName;
        public bool HavePassword;
        public RouterChangeIPScript Script;
    }

    /// <summary>
    /// 路由器型号下拉框的选项，显示型号名称
    /// </summary>
    public class RouterChangeIPComboBoxBind
    {
        public int id;
        public RouterChangeIPItem item;

        public override string ToString()
        {
            return item.Name;
        }
    }

    /// <summary>
    /// 通过路由器重新拨号换IP
    /// </summary>
    public static class RouterChangeIP2
    {
        /// <summary>
        /// 对 ip 处的路由器依次发送脚本中的请求，每个请求都带上登录(Basic)
        /// </summary>
        public static RouterChangeIPStatus ChangeIP(string script, string ip, int wan, string user, string password)
        {
            // One header serves every request. An empty user still sends ":password".
            string login = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
            // RemoveEmptyEntries drops blank lines, and the length check below skips lines of
            // spaces only.
            foreach (string line in script.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string requestLine = line.Trim();
                if (requestLine.Length == 0)
                {
                    continue;
                }
                try
                {
                    // Split into at most three parts, so a body may contain spaces: "POST /wan a=b
                    // c" gives POST, /wan and "a=b c". A line with only a method has no parts[1]
                    // and ends as Error.
                    string[] parts = requestLine.Replace("{wan}", wan.ToString()).Replace("{user}", user).Replace("{password}", password).Split(new char[] { ' ' }, 3);
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://" + ip + parts[1]);
                    request.Method = parts[0];
                    // 5000 ms per request. A router that accepts the connection but never answers
                    // gives Timeout.
                    request.Timeout = 5000;
                    request.Headers[HttpRequestHeader.Authorization] = login;
                    if (parts.Length > 2)
                    {
                        byte[] body = Encoding.UTF8.GetBytes(parts[2]);
                        request.ContentType = "application/x-www-form-urlencoded";
                        using (Stream stream = request.GetRequestStream())
                        {
                            stream.Write(body, 0, body.Length);
                        }
                    }
                    // Closing frees the connection for the next line. A non-success status throws
                    // WebException.
                    request.GetResponse().Close();
                }
                catch (WebException ex)
                {
                    HttpWebResponse response = ex.Response as HttpWebResponse;
                    // A 401 on any line stops the script at once, and later lines are not sent.
                    if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        return RouterChangeIPStatus.UserNameOrPasswordError;
                    }
                    // Other failures, such as a refused connection, count as Error.
                    return ex.Status == WebExceptionStatus.Timeout ? RouterChangeIPStatus.Timeout : RouterChangeIPStatus.Error;
                }
                catch
                {
                    return RouterChangeIPStatus.Error;
                }
            }
            return RouterChangeIPStatus.OK;
        }
    }
}
