using System.ServiceProcess;
using System;


namespace quaravel.WeChat.Core.Util
{
    /// <summary>
    /// 系统服务控制
    /// </summary>
    public static class SystemService
    {
        /// <summary>
        /// 停止指定名称的服务
        /// </summary>
        public static void StopService(string name)
        {
            StopService(name, false);
        }

        /// <summary>
        /// 停止指定名称的服务(不等待终止)
        /// </summary>
        public static void StopServiceNoWait(string name)
        {
            StopService(name, true);
        }

        public static void StopService(string name, bool noWait)
        {
            // Reading Status throws if no service of that name exists. Only a running service is
            // stopped; other states are left alone.
            using (ServiceController sc = new ServiceController(name))
            {
                if (sc.Status == ServiceControllerStatus.Running)
                {
                    sc.Stop();
                    // Waiting throws a timeout exception if the service has not stopped within 10
                    // seconds.
                    if (!noWait)
                    {
                        //等待10秒等待服务终止
                        sc.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 10));
                    }
                }
            }
        }
    }
}
