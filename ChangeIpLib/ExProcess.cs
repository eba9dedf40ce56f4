using System.Diagnostics;
using System.Text;

namespace ChangeIpLib
{
    /// <summary>
    /// 运行外部程序
    /// </summary>
    internal static class ExProcess
    {
        /// <summary>
        /// 运行程序并等待退出；返回其输出(UTF-8)，无法启动或退出码非0时返回null
        /// </summary>
        public static string Run(string program, string arguments)
        {
            // A start failure, such as a missing program, returns null, the same as a nonzero exit
            // code.
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(program, arguments)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardOutput = true,
                    StandardOutputEncoding = Encoding.UTF8
                };
                using (Process process = Process.Start(info))
                {
                    // Read all output before waiting. Waiting first can stall once the child fills
                    // the pipe buffer.
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    return process.ExitCode == 0 ? output : null;
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
