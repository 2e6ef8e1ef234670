namespace ThreeTicketInOne.Utils.DownLoad
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Threading;

    /// <summary>
    /// Downloads queued files one at a time on a background thread. A partial "file.z" is resumed
    /// from its length, as DownLoadUtil does, then moved onto the file. A .xps file raises
    /// OnXpsComplate, any other OnComplate; a failure raises OnXpsError. obj is the control the
    /// handlers act on, wp the waiting progress and pb a ProgressBar (0-100) or null.
    /// </summary>
    public static class FileQueue
    {
        public delegate void ComplateDelegate(FileInfo fi, string url, object obj, object wp, object soft);

        public delegate void XpsComplateDelegate(FileInfo fi, string url, object obj, object wp);

        public delegate void ErrorDelegate(object obj, Exception e);

        public static event ComplateDelegate OnComplate;

        public static event XpsComplateDelegate OnXpsComplate;

        public static event ErrorDelegate OnXpsError;

        private static readonly Queue<object[]> items = new Queue<object[]>();

        private static bool running;

        public static void Queue(FileInfo fi, string url, object wp, object obj, object pb = null, object soft = null)
        {
            lock (items)
            {
                items.Enqueue(new object[] { fi, url, wp, obj, pb, soft });
                if (running)
                {
                    return;
                }
                running = true;
            }
            new Thread(Run) { IsBackground = true }.Start();
        }

        private static void Run()
        {
            while (true)
            {
                object[] it;
                lock (items)
                {
                    if (items.Count == 0)
                    {
                        running = false;
                        return;
                    }
                    it = items.Dequeue();
                }
                var fi = (FileInfo)it[0];
                var url = (string)it[1];
                try
                {
                    var listener = new DownloadProgressListener();
                    var pb = it[4];
                    if (pb != null)
                    {
                        listener.doSendMsg = msg => Bar(pb, msg);
                    }
                    Down(fi, url, listener);
                    fi.Refresh();
                    if (fi.Extension.ToLower() == ".xps")
                    {
                        if (OnXpsComplate != null)
                            OnXpsComplate(fi, url, it[3], it[2]);
                    }
                    else if (OnComplate != null)
                    {
                        OnComplate(fi, url, it[3], it[2], it[5]);
                    }
                }
                catch (Exception e)
                {
                    if (OnXpsError != null)
                        OnXpsError(it[3], e);
                }
            }
        }

        private static void Down(FileInfo fi, string url, IDownloadProgressListener listener)
        {
            Directory.CreateDirectory(fi.DirectoryName);
            var zipPath = fi.FullName + ".z";
            using (var str = new FileStream(zipPath, FileMode.Append, FileAccess.Write))
            {
                var webRequest = WebRequest.Create(url) as HttpWebRequest;
                var length = webRequest.GetResponse().ContentLength;
                webRequest.Abort();
                if (str.Length < length)
                {
                    webRequest = WebRequest.Create(url) as HttpWebRequest;
                    if (str.Length > 0)
                    {
                        webRequest.AddRange(str.Length);
                    }
                    using (var webResponse = webRequest.GetResponse())
                    using (var net = webResponse.GetResponseStream())
                    {
                        byte[] bt = new byte[50 * 1024];
                        int readed;
                        while ((readed = net.Read(bt, 0, bt.Length)) > 0)
                        {
                            str.Write(bt, 0, readed);
                            listener.OnDownloadSize(str.Length, length);
                        }
                    }
                }
            }
            File.Copy(zipPath, fi.FullName, true);
            File.Delete(zipPath);
        }

        private static void Bar(object pb, DownMsg msg)
        {
            var bar = pb as System.Windows.Controls.ProgressBar;
            if (bar != null && msg.fileszie > 0)
            {
                bar.Dispatcher.BeginInvoke(new Action(() => bar.Value = msg.size * 100 / msg.fileszie));
            }
        }
    }
}
