namespace ThreeTicketInOne.Utils.DownLoad
{
    using System;
    using System.IO;

    public static class FileDecoder
    {
        /// <summary>
        /// Subscribes once, on first use of the type. The handler only writes to the console.
        /// </summary>
        static FileDecoder()
        {
            FileQueue.OnComplate += FileQueue_OnComplate;
        }

        static void FileQueue_OnComplate(FileInfo fi, string url, object obj, object wp, object soft)
        {
            Console.WriteLine(fi);
            Console.WriteLine(url);
        }
    }
}
