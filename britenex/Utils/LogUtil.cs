/*
 * Writes timestamped lines to info.log and error.log in the current directory under one shared
 * lock, and sends event records to a remote log service from a single background thread. Queue
 * builds a small XML event, enqueues it and signals an AutoResetEvent. The worker started by the
 * static constructor takes one item per loop and waits on that event when the queue looks empty.
 * File and network failures are swallowed, except in debug, which lets file exceptions reach the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO;

namespace britenex.Utils
{
    public class LogUtil
    {

        class _Log
        {
            public string _xml { get; set; }
        }
        #region 文件
        /// <summary>
        /// Shared by wr, e and debug so that lines from different threads do not interleave. The
        /// two paths are fixed when the class first loads, so a later change of current directory
        /// does not move the logs.
        /// </summary>
        private static readonly object locker = new Object();
        /// <summary>
        /// 信息文件
        /// </summary>
        private static readonly string inf_file = Directory.GetCurrentDirectory() + "\\info.log";
        /// <summary>
        /// 错误文件
        /// </summary>
        private static readonly string error_file = Directory.GetCurrentDirectory() + "\\error.log";
        /// <summary>
        /// 输出信息
        /// </summary>
        /// <param name="obj"></param>
        public static void wr(string obj)
        {
            lock (locker)
            {
                try
                {
                    if (!File.Exists(inf_file))
                    {
                        FileStream fs=new FileStream(inf_file, FileMode.CreateNew, FileAccess.Write);
                        fs.Close();

                    }
                    FileStream fs1 = new FileStream(inf_file, FileMode.Append, FileAccess.Write);
                    StreamWriter sw = new StreamWriter(fs1);
                    // The timestamp uses full-width colons between its parts, and the ASCII ':'
                    // after it separates the message, so a parser splitting on ':' sees the whole
                    // timestamp as one field.
                    sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH：mm：ss：ffff") + ":" + obj);
                    sw.Close();
                    fs1.Close();
                    Console.WriteLine(obj);
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// 输出错误
        /// </summary>
        /// <param name="e"></param>
        public static void e(Exception e)
        {
            lock (locker)
            {
                try
                {
                    
                    if (!File.Exists(error_file))
                    {
                        FileStream fs = new FileStream(error_file, FileMode.CreateNew, FileAccess.Write,FileShare.ReadWrite);
                        fs.Close();

                    }
                    FileStream fs1 = new FileStream(error_file, FileMode.Append, FileAccess.Write,FileShare.ReadWrite);
                    StreamWriter sw = new StreamWriter(fs1);
                    // One entry per exception: source, target method, message and inner exception
                    // joined by ':', then the stack trace after a ';'. The inner exception and
                    // stack trace can add further line breaks.
                    sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH：mm：ss：ffff") + ":" + e.Source + ":" + e.TargetSite + ":" + e.Message + ":" + e.InnerException + ";" + e.StackTrace);

                    sw.Close();
                    fs1.Close();
                    Console.WriteLine(e.StackTrace);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 输出debug信息
        /// </summary>
        public static void debug(string obj)
        {
            // Writes only when SysInfo.isDebug is set. Unlike wr, it has no try, so an IO error
            // reaches the caller.
            if (Model.SysInfo.isDebug)
            {
                lock (locker)
                {
                    if (!File.Exists(inf_file))
                    {
                        FileStream fs = new FileStream(inf_file, FileMode.CreateNew, FileAccess.Write);
                        fs.Close();

                    }
                    FileStream fs1 = new FileStream(inf_file, FileMode.Append, FileAccess.Write);
                    StreamWriter sw = new StreamWriter(fs1);
                    sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH：mm：ss：ffff") + ":" + obj);
                    sw.Close();
                    fs1.Close();
                }
            }
        }
        #endregion
        private static AutoResetEvent autoEvent;
        private static readonly Queue<_Log> Stacks = new Queue<_Log>();
        static LogUtil()
        {
            // Starting in the signalled state lets the worker's first WaitOne return at once.
            autoEvent = new AutoResetEvent(true);//释放信号
            new Thread(() => {
                UpdateLog();
            }) { IsBackground=true}.Start();
        }

        /// <summary>
        /// Sends at most one queued item per pass. A send failure shows a network-error tip and
        /// drops that item without queueing it again.
        /// </summary>
        private static void UpdateLog()
        {
            while (true)
            {
                _Log log=null;
                lock(Stacks)
                {
                    if (Stacks.Count > 0)
                    {
                        log = Stacks.Dequeue();
                    }
                }
                if (log != null)
                {
                    try
                    {
                        NetUtil.DoWs("DALVARIA_GARMEDEX_LOG", log._xml);
                    }
                    catch (Exception)
                    {
                        DgUtil.showTip(null, "网络异常", DgUtil._ERROR);
                        
                    }
                }
                if (Stacks.Count <= 0)
                {
                    autoEvent.WaitOne();
                }
            }
        }
        /// <summary>
        /// A null or empty mk is ignored. mk and no are inserted without escaping. Setting the
        /// event after the enqueue wakes the worker if it is waiting.
        /// </summary>
        public static void Queue(string mk, string no)
        {
            if (string.IsNullOrEmpty(mk))
            {
                return;
            }
            lock (Stacks)
            {
                
                StringBuilder sb = new StringBuilder();
                sb.Append("<event>");
                sb.Append("<mk>").Append(mk).Append("</mk>");
                sb.Append("<no>").Append(no).Append("</no>");
                sb.Append("</event>");
                Stacks.Enqueue(new _Log() { _xml = sb.ToString() });
                autoEvent.Set();
            }
        }
    }
}
