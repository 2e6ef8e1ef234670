using System;
using System.IO;

namespace ThreeTicketInOne.Utils
{
    /// <summary>
    /// DataTrans's log: one timestamped line a call, appended to info.log in the working directory.
    /// </summary>
    class LogUtil
    {
        private static readonly object locker = new Object();

        public static void Log(string msg)
        {
            lock (locker)
            {
                try
                {
                    File.AppendAllText(Directory.GetCurrentDirectory() + "\\info.log", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:ffff") + ":" + msg + Environment.NewLine);
                }
                catch
                {
                }
            }
        }
    }
}
