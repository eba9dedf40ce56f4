namespace ChangeIpLib
{
    using System.Runtime.InteropServices;
    using System.Text;

    public static class BS_FileSystem
    {
        /// <summary>
        /// CharSet.Unicode marshals string arguments as UTF-16.
        /// </summary>
        [DllImport("HD-FileSystem-Native.dll", CharSet=CharSet.Unicode)]
        private static extern int FileSystemAdd(string path, string name, int type);
        [DllImport("HD-FileSystem-Native.dll")]
        private static extern int FileSystemHandleEvents(int flag);
        [DllImport("HD-FileSystem-Native.dll")]
        private static extern int FileSystemInit();
        [DllImport("HD-FileSystem-Native.dll")]
        private static extern int FileSystemPrepare(uint guestId);
        [DllImport("HD-FileSystem-Native.dll")]
        private static extern void FileSystemScanMountPoint();
        /// <summary>
        /// Each StringBuilder needs at least the capacity passed in its size argument.
        /// </summary>
        [DllImport("kernel32.dll", CharSet=CharSet.Unicode)]
        private static extern bool GetVolumeInformation(string Volume, StringBuilder VolumeName, uint VolumeNameSize, out uint SerialNumber, out uint SerialNumberLength, out uint flags, StringBuilder fs, uint fs_size);
        [DllImport("HD-FileSystem-Native.dll")]
        private static extern void LogSetCallback(LoggerCallback func);

        /// <summary>
        /// A delegate handed to LogSetCallback must stay referenced for as long as native code may
        /// call it. Otherwise it can be garbage-collected.
        /// </summary>
        private delegate void LoggerCallback(string msg);
    }
}
