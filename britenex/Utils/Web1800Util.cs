/*
 * Launches a remote-assistance client through native calls into MessageWrapper.dll. openYcfw first
 * hashes the client files and downloads a package if any hash is not accepted (relDll), then
 * copies any missing native DLL into the working directory (fixDll), and then queues a waiting
 * window on the UI thread. When that window raises TaxValuesEvent with a user, YCPT_TaxValuesEvent
 * builds the launch parameters from that user, initializes the native control once per process,
 * optionally sets up push messaging on the dispatcher, and starts the client. The static
 * ycfw_web1800_init flag is the state these calls share.
 */
using britenex.Content.pub.YCPT;
using britenex.pojo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using Md5Sign;
using ThreeTicketInOne.Utils.DownLoad;
using System.Windows.Threading;
using System.Windows;
using britenex.Model;
using ThreeTicketInOne.Pojo;

namespace britenex.Utils
{
   class Web1800Util
   {
       public static readonly string WEB1800_ServiceID = "8080151";//蜂鸟诚选服务正式ID

       /// <summary>
       /// Resolved once, at type initialization, from the working directory and the softDir of the
       /// SoftUtil._YCFW entry; InitControl receives it as the client directory.
       /// </summary>
       public static readonly string WEB1800_dir = Directory.GetCurrentDirectory()+"\\"+SoftUtil.softList[SoftUtil._YCFW].softDir;

       /// <summary>
       /// fixDll checks that each of these names exists in the working directory and restores any
       /// absent one from the dllpath subfolder of the client directory.
       /// </summary>
       public static readonly List<string> dlllist = new List<string>() { "AESEncryption.dll", "libcurl.dll", "MessageWrapper.dll", "PopupLib.dll" };

       /// <summary>
       /// Assigned from InitControl's return value, so a failed init is tried again on the next
       /// request, while a successful one is not repeated.
       /// </summary>
       private static bool ycfw_web1800_init = false;

       private static Action kh = null;

       [DllImport("MessageWrapper.dll")]
       public static extern bool InitControl(string ServiceID, string strWeb1800Directory);

       [DllImport("MessageWrapper.dll")]
       public static extern bool StartWeb1800Client(
		int Type, // 类型
		int ShowFlag, // 是否显示界面
		string ServiceID, // 蜂鸟诚选服务ID
		string UserID, // 服务用户UID
		string UserPwd, // 服务用户密码
		string UserName, // 服务用户名
		string ServiceCode, // 服务编码
		string GpID, // 商品ID  GOODS_ID
		string SpName, // 商品名称
		string CoNo, // 用户税号
		string CompanyName, // 企业名称
		string Tel, // 联系电话
		string Mobile, // 手机号码
		string Email, // 联系邮箱
		string ProductName, // 产品名称
		string ProductModel, // 产品型号
		string SerialNo, // 防伪查询码、序列号等
		string Address, // 地址
		string Fax, // 传真
		string Website, // 网址
		string StartTime, // 起始时间
		string ExtParam, // 扩展参数
		string ExtParam2 // 扩展参数2
		);

       [DllImport("MessageWrapper.dll")]
       public static extern int SetConfigInfo(string szServerAddr, int nServerPort, string szUserID,int IsClient,IntPtr pFuncNotice, IntPtr pFuncErrorNotice, IntPtr pObjPoint);

       [DllImport("MessageWrapper.dll")]
       public static extern int ConnectToServer(); 

      [DllImport("MessageWrapper.dll")]
       public static extern int DisConnect();

       /// <summary>
       /// Only absent files are copied, so an existing DLL is never replaced. Each name is handled
       /// on its own: a failed copy is logged and shown as error tip 2002, and the loop goes on
       /// with the remaining names.
       /// </summary>
       private static void fixDll()
       {
           foreach (string dllname in dlllist)
           {
               string ycfw_dir = Directory.GetCurrentDirectory() + "\\" + dllname;
               if (!File.Exists(ycfw_dir))//如果不存在
               {
                   Soft soft = SoftUtil.softList[SoftUtil._YCFW];

                   string dll_readpath = Directory.GetCurrentDirectory() + "\\" + soft.softDir + "\\dllpath\\" + dllname;

                   try
                   {
                       File.Copy(dll_readpath, ycfw_dir, true);

                       LogUtil.wr("修复远程文件：" + dllname);
                   }
                   catch (Exception e)
                   {
                       LogUtil.e(e);
                       DgUtil.showTip(null, "一键求助启动失败，2002", DgUtil._ERROR);
                   }
               }
           }
       }

       /// <summary>
       /// relDll and fixDll run on the calling thread before the window is queued. The window is
       /// created through BeginInvoke so that it lives on the UI thread, and ShowDialog holds that
       /// dispatcher callback until the window closes.
       /// </summary>
       public static void openYcfw()
       {
           relDll();
           fixDll();
           Application.Current.Dispatcher.BeginInvoke(new Action(() =>
               {
                   W_YCPT_WAITING userW = new W_YCPT_WAITING();
                   userW.ShowActivated = true;
                   // This subscription routes the window's user data to YCPT_TaxValuesEvent, which
                   // closes the window and launches the client.
                   userW.TaxValuesEvent += YCPT_TaxValuesEvent;
                   userW.ShowDialog();
               }));
       }

       /// <summary>
       /// Does nothing unless the sender is the waiting window and a user is supplied. Any
       /// exception from GetYCFWCS or the native calls, such as the ID-length check, is logged and
       /// shown as a tip, and in that case StartWeb1800Client is not reached.
       /// </summary>
       public static void YCPT_TaxValuesEvent(object sender, UserValuesEventArgs e)
       {
           if (sender is W_YCPT_WAITING && e._user != null)
           {
               W_YCPT_WAITING ycptW = (W_YCPT_WAITING)sender;

               // The close is queued on the window's own dispatcher, so this handler goes on
               // without waiting for it.
               ycptW.Dispatcher.BeginInvoke(new Action(() =>
               {
                   ycptW.Close();//关闭等待窗口
               }));

               try
               {
                   YcfwCs ycfwCs = GetYCFWCS(e._user);

                   if (!ycfw_web1800_init)//避免重复初始化，不知道会不会引发蜂鸟还原崩溃问题
                   {
                       ycfw_web1800_init = InitControl(WEB1800_ServiceID, WEB1800_dir);//1上线ID,2上线目录
                   }

                   // The push setup is only queued, so it may run after StartWeb1800Client below
                   // has been called. Its two return codes are written to the log and nothing else
                   // depends on them.
                   if (SysInfo._YCFW_WEB1800)//蜂鸟服务器推送消息
                   {
                       Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                           {
                               int init_info = SetConfigInfo("push.example", 7778, ycfwCs.UserID, 1, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);//1模块地址2端口3用户ID4，5，6
                               LogUtil.wr("服务器PUSH初始化结果：" + init_info);
                               int connect_info = ConnectToServer();
                               LogUtil.wr("服务器PUSH连接结果：" + connect_info);
                           }));
                   }
                   
                   // Arguments are positional in the extern declaration's order, so any added
                   // field must go in the same position in both places.
                   StartWeb1800Client(ycfwCs.Type, ycfwCs.ShowFlag, ycfwCs.ServiceID, ycfwCs.UserID, ycfwCs.UserPwd, ycfwCs.UserName, ycfwCs.ServiceCode, ycfwCs.GpID, ycfwCs.SpName, ycfwCs.CoNo, ycfwCs.CompanyName, ycfwCs.Tel, ycfwCs.Mobile, ycfwCs.Email, ycfwCs.ProductName, ycfwCs.ProductModel, ycfwCs.SerialNo, ycfwCs.Address, ycfwCs.Fax, ycfwCs.Website, ycfwCs.StartTime, ycfwCs.ExtParam, ycfwCs.ExtParam2);
               }
               catch (Exception ex)
               {
                   LogUtil.e(ex);
                   DgUtil.showTip(null, "启动远程服务失败！" + ex.Message, DgUtil._ERROR);
               }
           }
       }

       /// <summary>
       /// Fills fixed values (Type 2, ShowFlag 1, the service ID and a request-source parameter)
       /// and copies the user's details with fallbacks. A null or empty tax code becomes a fixed
       /// placeholder, and an empty name becomes 匿名 for both the user and company name. GpID is set
       /// only when the user has one.
       /// </summary>
       private static YcfwCs GetYCFWCS(User user)
       {
           YcfwCs cs = new YcfwCs();
           cs.Type = 2;
           cs.ShowFlag = 1;
           cs.ServiceID = WEB1800_ServiceID;
           cs.ExtParam2 = "RequestSource=20";
           cs.Mobile = "";//不传值

           // The user ID must be exactly 12 characters: for example, a 12-character ID is used as
           // UserID, while an 11-character one throws, and the caller shows the message.
           if (SoftUtil.findID().Length == 12)
           {
             
               cs.UserID = SoftUtil.findID();
           }
           else
           {
               throw new Exception("网络异常，请3分钟后重试！");
           }

           if (user.taxcode != null && user.taxcode != "")
           {
               cs.CoNo = user.taxcode;
           }
           else
           {
               cs.CoNo = "qqqq";
           }

           if (user.mc != null && user.mc != "")
           {
               cs.UserName = user.mc;
               cs.CompanyName = user.mc;
           }
           else
           {
               cs.UserName = "匿名";
               cs.CompanyName = "匿名";
           }



           if (user.gpid != null && user.gpid != "")
           {
               cs.GpID = user.gpid;//商品ID  GOODS_ID
           }


           return cs;
       }

       /// <summary>
       /// Hashes each of the four client files in the ycfw tool folder and looks each hash up in
       /// the whole accepted list, so a file may match any entry, not only the one in its own
       /// position. Any file whose hash is not in the list sets check. One such file is enough to
       /// trigger a single download of LoginInfo.zip into that folder, with the package's expected
       /// MD5 passed to DownUtils.DoDown.
       /// </summary>
       public static void relDll()
       {
           int check = 0;

           string url = StaticUrl.FileUrl + "/soft/LoginInfo.zip";//覆盖位置
           string md5 = "C4C3CC7F6DE0D8235626CE439DE5D3BF";//md5码
           string path = Directory.GetCurrentDirectory() + "\\soft\\tools\\ycfw";

           List<string> glmd5s = new List<string>();

           List<string> files = new List<string>() { "Web1800Client.exe", "RTSServer.ini", "RTSClient.ini", "LoginInfo.xml" };

           glmd5s.Add("ABCDA23A8A8E62985D40F2D448B93948");
           glmd5s.Add("7E516D3DADCF66AAD259C1CDBAF5D313");
           glmd5s.Add("78F9996955D8F6F872C9409DAAA2E474");
           glmd5s.Add("BE789965F25125585CD1992EB0B03C9F");

           foreach (string file in files)
           {
               string filepath = path + "\\" + file;

               string filemd5 = Md5Sign.Sign.GetMd5(filepath);

               if (glmd5s.Contains(filemd5))
               {
                   continue;
               }
               else
               {
                   check = 1;
               }
           }

           if (check == 1)
           {
               DownUtils.DoDown(url, path, md5, "", "");
           }

       }
   }
}
