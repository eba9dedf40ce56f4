using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace ChangeIpLib
{
    /// <summary>
    /// 换IP服务：保存的设置、路由器型号和拨号连接
    /// </summary>
    public static class ChangeIPService
    {
        /// <summary>
        /// The settings and the router models are files beside this library, in the program's folder.
        /// </summary>
        private static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// EndService writes this one file and InitService reads it. InitService falls back to
        /// defaults when the file is absent.
        /// </summary>
        private static readonly string ConfigPath = Path.Combine(Folder, "ChangeIPConfig.xml");

        public static ChangeIPOtherConfig OtherConfig = new ChangeIPOtherConfig();

        public static List<RouterChangeIPComboBoxBind> RouterBinds = new List<RouterChangeIPComboBoxBind>();

        /// <summary>
        /// 用户电话簿(rasphone.pbk)中的拨号连接，每次读取时重新载入
        /// </summary>
        public static List<string> Connecteds
        {
            get
            {
                List<string> names = new List<string>();
                // The per-user phone book under the application-data folder. When the file is
                // missing the list is empty rather than an error.
                string pbk = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Microsoft", "Network", "Connections", "Pbk", "rasphone.pbk");
                if (File.Exists(pbk))
                {
                    foreach (string line in File.ReadAllLines(pbk))
                    {
                        // A section header names one connection: "[宽带连接]" gives 宽带连接. Key lines
                        // and blank lines are never listed.
                        if (line.StartsWith("[") && line.EndsWith("]"))
                        {
                            names.Add(line.Substring(1, line.Length - 2));
                        }
                    }
                }
                return names;
            }
        }

        /// <summary>
        /// 载入保存的设置（没有时为默认设置）和路由器型号
        /// </summary>
        public static void InitService()
        {
            OtherConfig = File.Exists(ConfigPath) ? Load<ChangeIPOtherConfig>(ConfigPath) : new ChangeIPOtherConfig();
            // Unlike the settings, the model file is required. File.OpenRead throws when
            // RouterModels.xml is absent.
            RouterBinds = Load<List<RouterChangeIPComboBoxBind>>(Path.Combine(Folder, "RouterModels.xml"));
        }

        /// <summary>
        /// 保存设置，下次 InitService 读回
        /// </summary>
        public static void EndService()
        {
            // File.Create truncates an existing file, so a shorter config leaves no old tail
            // behind.
            using (FileStream stream = File.Create(ConfigPath))
            {
                new XmlSerializer(typeof(ChangeIPOtherConfig)).Serialize(stream, OtherConfig);
            }
        }

        private static T Load<T>(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                // T must be public and have a parameterless constructor for XmlSerializer.
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
