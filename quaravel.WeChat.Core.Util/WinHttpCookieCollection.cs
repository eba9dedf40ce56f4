using quaravel.WeChat.Core.Util;

using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;


namespace quaravel.WeChat.Core.Util
{
    /// <summary>
    /// Cookie 实体
    /// </summary>
    public class WinHttpCookie
    {
        public string Name;
        public string Value;
        public string Domain;
        public string Path;
        public DateTime Expires;

        /// <summary>
        /// By default a cookie applies to any domain and the root path and never expires.
        /// </summary>
        public WinHttpCookie()
        {
            Name = "";
            Value = "";
            Domain = "*";
            Path = "/";
            Expires = DateTime.MaxValue;
        }
    }

    /// <summary>
    /// Domain/Cookies 实体
    /// </summary>
    public class WinHttpDomain
    {
        public string Domain;
        public List<WinHttpCookie> Cookies;

        public WinHttpDomain()
        {
            Domain = "*";
            Cookies = new List<WinHttpCookie>();
        }
    }

    /// <summary>
    /// WinHttpCookie容器集合类
    /// </summary>
    public class WinHttpCookieCollection
    {
        public List<WinHttpDomain> DomainList;

        public WinHttpCookieCollection()
        {
            DomainList = new List<WinHttpDomain>();
        }

        /// <summary>
        /// 通过响应头添加Cookie
        /// </summary>
        /// <param name="ResponseHeaders">响应头</param>
        public void AddCookieByResponseHeaders(string ResponseHeaders)
        {
            string[] Headers = ResponseHeaders.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            // Matches name=value pairs lazily up to each ';' or the end. A trailing HttpOnly or
            // Secure is absorbed into the last match.
            Regex CookieRegex = new Regex(@"(.*?)=(.*?)(; ?|$)((HttpOnly|Secure)$)?");
            foreach (string Header in Headers)
            {
                // The header name match is case-sensitive and needs exactly one space. 12 is the
                // length of "Set-Cookie: ".
                if (Header.StartsWith("Set-Cookie: "))
                {
                    string CookieHeader = Header.Substring(12);
                    if (CookieRegex.IsMatch(CookieHeader))
                    {
                        string Name = "", Value = "", Domain = "*", Path = "/";
                        DateTime Expires = DateTime.MaxValue;
                        foreach (Match CookieMatch in CookieRegex.Matches(CookieHeader))
                        {
                            // Domain, Path and Expires are attributes. The first other pair is the
                            // name and value; later ones, such as Max-Age or SameSite, are ignored.
                            switch (CookieMatch.Groups[1].Value.ToUpper())
                            {
                                // A leading dot is dropped, so .example.com is stored as
                                // example.com and still matches subdomains in GetCookies.
                                case "DOMAIN": Domain = CookieMatch.Groups[2].Value.StartsWith(".") ? CookieMatch.Groups[2].Value.Substring(1) : CookieMatch.Groups[2].Value; break;
                                case "PATH": Path = CookieMatch.Groups[2].Value; break;
                                case "EXPIRES":
                                    {
                                        try
                                        {
                                            // An unparseable date leaves the cookie without an
                                            // expiry.
                                            Expires = Convert.ToDateTime(CookieMatch.Groups[2].Value); break;
                                        }
                                        catch
                                        {
                                            Expires = DateTime.MaxValue; break;
                                        }
                                    }
                                default: if (Name == "") { Name = CookieMatch.Groups[1].Value; Value = CookieMatch.Groups[2].Value; } break;
                            }
                        }
                        AddCookie(new WinHttpCookie()
                        {
                            Name = Name,
                            Value = Value,
                            Domain = Domain,
                            Path = Path,
                            Expires = Expires
                        });
                    }
                }
            }
        }

        /// <summary>
        /// 添加Cookie
        /// </summary>
        /// <param name="AddItem">要添加的项</param>
        public void AddCookie(WinHttpCookie AddItem)
        {
            // Cookies without a name are ignored. Domain and path are lowercased to match the
            // lowercased URL in GetCookies.
            if (AddItem != null && !string.IsNullOrEmpty(AddItem.Name) && DomainList != null)
            {
                AddItem.Domain = (string.IsNullOrEmpty(AddItem.Domain) ? "*" : AddItem.Domain).ToLower();
                AddItem.Path = (string.IsNullOrEmpty(AddItem.Path) ? "/" : AddItem.Path).ToLower();
                int DomainIndex = DomainList.FindIndex(delegate(WinHttpDomain Item)
                {
                    return Item.Domain == AddItem.Domain;
                });
                if (DomainIndex > -1)
                {
                    // Within a domain the name alone identifies a cookie, compared
                    // case-sensitively. A repeat replaces value, path and expiry instead of adding
                    // a second entry, and the path is not part of the key.
                    int CookieIndex = DomainList[DomainIndex].Cookies.FindIndex(delegate(WinHttpCookie Item)
                    {
                        return Item.Name == AddItem.Name;
                    });
                    if (CookieIndex > -1)
                    {
                        DomainList[DomainIndex].Cookies[CookieIndex].Value = AddItem.Value;
                        DomainList[DomainIndex].Cookies[CookieIndex].Domain = AddItem.Domain;
                        DomainList[DomainIndex].Cookies[CookieIndex].Path = AddItem.Path;
                        DomainList[DomainIndex].Cookies[CookieIndex].Expires = AddItem.Expires;
                    }
                    else
                    {
                        DomainList[DomainIndex].Cookies.Add(AddItem);
                    }
                }
                else
                {
                    WinHttpDomain Add_Domain = new WinHttpDomain()
                    {
                        Domain = AddItem.Domain
                    };
                    Add_Domain.Cookies.Add(AddItem);
                    DomainList.Add(Add_Domain);
                }
            }
        }

        /// <summary>
        /// 获取Cookie
        /// </summary>
        /// <param name="URL">指定URL</param>
        /// <returns>Cookie</returns>
        public string GetCookies(string URL)
        {
            List<string> CookieList = new List<string>();
            URL = URL.ToLower();
            if (URL.StartsWith("http://")) URL = URL.Substring(7);
            else if (URL.StartsWith("https://")) URL = URL.Substring(8);

            string Domain, Path;
            int SplitPos = URL.IndexOf('/');
            if (SplitPos > -1)
            {
                Domain = URL.Substring(0, SplitPos);
                Path = URL.Substring(SplitPos);
            }
            else
            {
                Domain = URL;
                Path = "/";
            }
            foreach (WinHttpDomain DomainItem in DomainList)
            {
                if (DomainItem.Domain == "*" || DomainItem.Domain == Domain || Domain.EndsWith("." + DomainItem.Domain))
                {
                    foreach (WinHttpCookie CookieItem in DomainItem.Cookies)
                    {
                        // Expired cookies are skipped but stay in the list.
                        if (CookieItem.Expires > DateTime.Now)
                        {
                            // The path test is a plain prefix match, so /ab also matches /abc.
                            if (CookieItem.Path == "/" || Path.StartsWith(CookieItem.Path))
                            {
                                CookieList.Add(string.Format("{0}={1}", CookieItem.Name, CookieItem.Value));
                            }
                        }
                    }
                }
            }
            // Returns the name=value pairs joined by "; ", or an empty string when none match.
            return string.Join("; ", CookieList.ToArray());
        }
    }
}
