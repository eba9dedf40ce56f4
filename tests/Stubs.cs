using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the stand-ins of the repository's stubs/ folder for a test.
    /// </summary>
    internal sealed class Stub : IDisposable
    {
        public static readonly string Folder = FindStubs();

        private readonly Process process;

        public int Port { get; private set; }

        /// <summary>
        /// Runs a server stand-in on 127.0.0.1 with a free port, which it prints first.
        /// </summary>
        public Stub(string script, string arguments)
        {
            process = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(Folder, script) + "\" 0 " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            Port = int.Parse(process.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            process.Kill();
            process.Dispose();
        }

        private static string FindStubs()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return Path.Combine(dir, "stubs");
        }
    }
}
