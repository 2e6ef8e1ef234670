/*
 * Dispatches an engineer command, given as SCJS XML, to the open window whose title equals the
 * given serial number. It reads a method name and its argument from the message, then on the
 * window's UI thread calls that public method by reflection on each application window with a
 * matching title. A serial that is not registered, a missing method or a parse error ends in an
 * error tip dialog rather than an exception to the caller.
 */
using System;
using System.Windows;
using System.Xml;

namespace britenex.Utils.Operation
{
    class OperationUtils
    {
        /// <summary>
        /// 接收工程师指令
        /// </summary>
        /// <param name="_xh">工程师序号</param>
        /// <param name="_xml">工程师xml指令</param>
        public void Recevice(String _xh, String _xml)
        {
            try
            {
                XmlDocument xd = new XmlDocument();
                // SelectSingleNode returns null for a missing path, so InnerText then throws and
                // control goes to the catch.
                xd.LoadXml(_xml);
                String _type = xd.SelectSingleNode("SCJS/message/type").InnerText;  //工程师指令还是自动化指令
                String _args = xd.SelectSingleNode("SCJS/message/dll").InnerText;   //指令值 【启动，暂停】
                String _method = xd.SelectSingleNode("SCJS/message/name").InnerText; //命令 start stop


                // winlist only confirms that the serial is registered and supplies a Dispatcher;
                // the target window is found again by title below.
                if (Model.SysInfo.winlist.ContainsKey(_xh))
                {
                    var win = Model.SysInfo.winlist[_xh];
                    if (win != null)
                    {
                        // BeginInvoke queues the work and returns at once, so exceptions inside
                        // the lambda are not caught by the surrounding catch.
                        win.Dispatcher
                       .BeginInvoke(new Action(() =>
                       {
                           bool havedo = false;
                           // Every window with this title is handled, and havedo becomes true if
                           // at least one of them has the method.
                           foreach (var item in Application.Current.Windows)
                           {
                               if (((Window)item).Title == _xh)
                               {
                                   Type type = ((Window)item).GetType();
                                   var mi = type.GetMethod(_method);
                                   if (mi != null)
                                   {
                                       // The method is passed the dll value as its only argument.
                                       mi.Invoke(((Window)item), new object[] { _args });
                                       havedo = true;
                                   }
                               }
                           }
                           if (!havedo)
                           {
                               Utils.DgUtil.showTip(null, "工程师操作窗口序号异常！请关闭重试", DgUtil._ERROR);
                           }
                       }));
                    }

                }
                else
                {
                    if (Model.SysInfo.isDebug)
                    {
                        Console.WriteLine("OperationUtils.Recevice错误未找到对应窗口:" + _xh);

                    }
                    DgUtil.showTip(null, "请关闭工程师操作窗口再打开:", DgUtil._ERROR);

                }

            }
            catch (Exception e)
            {
                LogUtil.e(e);
                if (Model.SysInfo.isDebug)
                {
                    Console.WriteLine("OperationUtils.Recevice错误：" + e.StackTrace);
                }
                DgUtil.showTip(null, "工程师操作异常，请将安装目录下error.log文件上报", DgUtil._ERROR);
            }


        }

    }
}
