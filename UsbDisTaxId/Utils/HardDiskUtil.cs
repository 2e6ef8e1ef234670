using System.IO;

namespace UsbDisTaxId.Utils
{
    public static class HardDiskUtil
    {
        /// <summary>
        /// Whether a ready disk holds the file in its root folder.
        /// </summary>
        public static bool CheckIsExistFileInAnyDisk(string fileName)
        {
            foreach (var drive in DriveInfo.GetDrives())
            {
                if (drive.IsReady && File.Exists(Path.Combine(drive.RootDirectory.FullName, fileName)))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
