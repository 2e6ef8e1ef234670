/*
 * Catalogs helper programs and drivers as Soft records keyed by integer ids, finds where they are
 * installed through HKLM App Paths registry keys, and reads the tax codes that the invoicing and
 * filing programs have registered. A download-completion handler, serialized by a shared lock,
 * checks the downloaded archive's MD5 in the _tmp folder and unpacks it. It then hands the record
 * to an install step, which launches an installer or executable, starts the remote service, or
 * loads forms from JsyFunDllExtension through reflection. UZip expects Soft.KhPath to be set
 * first, and openSoft fills KhPath from the registry on the shared catalog object before
 * launching. Usage events go to a web service through doLog and, when the module has a
 * description, into SysInfo.FixHistory and a UI badge.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using Md5Sign;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml;
using britenex.Model;
using System.Data.SQLite;
using System.Data;
using System.Reflection;
using britenex.Content.pub;
using System.Threading;
using System.Diagnostics;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Controls;
using britenex.pojo;
using System.Net.Cache;
using britenex.Utils.DataBase;
using britenex.Content.tax.back;
using britenex.Content.tax.restore;
using britenex.Content.tax.sb;
using britenex.Content.jindun;
using ThreeTicketInOne.Pojo;

namespace britenex.Utils
{
    /// <summary>
    /// Static holder of the catalog, registry lookups, unpack, install and launch helpers; every
    /// member is static, so the dictionaries and Soft objects below are shared process-wide and
    /// changes made through them, such as KhPath, persist between calls.
    /// </summary>
    public static class SoftUtil
    {
        /// <summary>
        /// Integer ids used as keys into softList and softInfoMap; their decimal text is also what
        /// uZipInstall and openDll compare with Soft.regpath, e.g. _FPGL becomes "2".
        /// </summary>
        public static readonly int _FWSK = 0;

        public static readonly int _WSSB = 1;

        /// <summary>
        /// _WSSBUPDATE and _YCFW take 8 and 9, so the ids are not in declaration order; id 9 also
        /// triggers the dllpath copy in UZip and the remote-service start in both uZipInstall
        /// overloads.
        /// </summary>
        public static readonly int _WSSBUPDATE = 8;

        public static readonly int _YCFW = 9;

        public static readonly int _FPGL = 2;

        public static readonly int _FPYJ = 3;

        public static readonly int _YJCZ = 4;

        public static readonly int _QDZS = 5;

        /// <summary>
        /// Lock taken by FileDownFinish for its whole body, so only one downloaded archive at a
        /// time is verified, unpacked and installed.
        /// </summary>
        public static readonly object locker = new object();

        /// <summary>
        /// Computed once, when the class initializes, from the working directory at that moment; a
        /// later change of working directory does not move it, and downloads must be saved here
        /// under Soft.softFileName for FileDownFinish to find them.
        /// </summary>
        public static readonly string _zipTmpDir = Directory.GetCurrentDirectory() + "\\_tmp";

        /// <summary>
        /// String-valued codes; those from _XPS up to _WZJS use the same numbers as the matching
        /// BtnM members, so either form can name the same module.
        /// </summary>
        public static readonly string _XPS = "11";

        /// <summary>
        /// JD_KFGL is also parsed to int and used as softList key 105, matching that entry's
        /// regpath "105".
        /// </summary>
        public static readonly string JD_KFGL = "105";

        public static readonly string JD_KFGL1 = "1051";

        public static readonly string JD_KFGL2 = "1052";

        public static readonly string JD_SMYPZ = "106";

        public static readonly string JD_DKQPZ = "107";

        public static readonly string JD_JCXF = "113";

        /// <summary>
        /// These two codes carry a leading minus sign, so as text they never equal their unsigned
        /// counterparts.
        /// </summary>
        public static readonly string JD_KFGL_DISABLE = "-104";

        public static readonly string JD_JCXF_DISABLE = "-113";

        public static readonly string _BACK = "12";

        public static readonly string _RESOTRE = "13";

        public static readonly string _PRINTER = "14";

        public static readonly string _TIME = "15";

        public static readonly string _FPURL = "16";

        public static readonly string _KPREGVERSION = "17";

        public static readonly string _ONEKEYCONFIG = "18";

        public static readonly string _AUTOFIX = "19";

        public static readonly string _FWF = "20";

        public static readonly string _JFJL = "21";

        public static readonly string _WSSB_CZMM = "22";

        public static readonly string _NEW_CZ = "23";

        public static readonly string _NEW_SW = "24";

        public static readonly string _SERVICE = "25";

        public static readonly string _ZCM = "26";

        public static readonly string _YJJY = "27";

        public static readonly string _CPWB = "28";

        public static readonly string _YJSB = "29";

        public static readonly string _SJKWB = "30";

        public static readonly string _WZJS = "31";

        public static readonly string _FWF_FWSK = "32";

        public static readonly string _FWF_WSSB = "33";

        public static readonly string _TZFLCX = "34";

        public static readonly string _TZFL_KP = "35";

        public static readonly string _TZFL_SB = "36";

        public static readonly string _ZTXF = "40";

        public static readonly string _SPCART = "41";

        public static readonly string _FWF_QDZS = "37";

        public static readonly string _YHPJ = "38";

        public static readonly string _KPPX = "39";

        public static readonly string _FWPJ = "42";

        public static readonly string _SSBM = "43";

        public static readonly string _SZHY = "44";

        public static readonly string _YGZSB = "51";

        public static readonly string _CXPT = "52";

        /// <summary>
        /// Second series of codes, "1" to "7", used as the action argument of doLog, e.g. openFGPL
        /// logs mk "2" with _OPEN "2".
        /// </summary>
        public static readonly string _DOWNLOAD = "1";

        public static readonly string _OPEN = "2";

        public static readonly string _Read = "3";

        public static readonly string _INIT = "4";

        public static readonly string _INSTALL = "5";

        public static readonly string _AUTOCONFIG = "6";

        public static readonly string _AUTOCONFIG_LWZC = "7";

        /// <summary>
        /// Enum view of the button ids; its values match the int and string codes above, but it has
        /// no members for 3, 4 or 8.
        /// </summary>
        public enum BtnM : int {
            Fwsk = 0, WSSB = 1, FPGL = 2, YCFW = 9, XPS = 11, BACK= 12, RESTORE = 13,PRINTER=14,
            TIME=15,FPURL=16,KPREGVERSION=17,ONEKEYCONFIG=18,AUTOFIX=19,FWF=20,JFJL=21,WSSB_CZMM=22,
            NEW_CZ=23,NEW_SW=24,SERVICE=25,ZCM=26,YJJY=27,CPWB=28,YJSB=29,SJKWB=30,WZJS=31,
            QDZS = 5
        }

        /// <summary>
        /// softmap，是指如果开票软件本来就安装了，那么就读取注册表，防止同台计算机安装重复开票软件
        /// </summary>
        public static Dictionary<int, String> softMap = new Dictionary<int, String>()
        {
            { _FWSK, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\fwkp.exe" },
        };

        /// <summary>
        /// Display data for three buttons: a WPF pack URI for the icon, the caption, and the
        /// integer id copied into soft.
        /// </summary>
        public static Dictionary<int, UC_BTN_INFO> softInfoMap = new Dictionary<int, UC_BTN_INFO>()
        {
            {_FWSK,new UC_BTN_INFO(){ img = "/britenex;component/Skin/Icon/ico_fwkp.png", text = "开票软件", soft=_FWSK }},
            {_WSSB,new UC_BTN_INFO(){ img = "/britenex;component/Skin/Icon/ico_wssb.png", text = "申报认证",soft=_WSSB }},
            {_FPGL,new UC_BTN_INFO(){ img = "/britenex;component/Skin/Icon/ico_fpgl.png", text = "发票管理",soft = _FPGL}},
        };


        /// <summary>
        /// 软件安装信息集合（经过配置后的）
        /// </summary>
        public static Dictionary<int, Soft> softList = new Dictionary<int, Soft>(){

            //开票软件
            { _FWSK,new Soft(){
                softName="开票软件",
                regvalue="SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\fwkp.exe",
                regoffset="-1",
                regchild="",
                regpath="0",
                regname="Path",
                openfile="MainExecute.exe",
                softEx="register",
                softDir="soft\\sw\\fwsk",
            }},
            //一键式重装
            { _YJCZ,new Soft(){
                softName="一键重装",
                softEx="zip",
                openfile="fwsk.exe",
                softDir="soft\\sw\\fwsk",
                softUrl="/soft/sw",
                softFileName="fwsk150915.zip",
                regpath="4",
            }},
            //网上申报
            { _WSSB,new Soft(){
                softName="申报认证",
                regvalue = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\Swjc.exe",
                regoffset="0",
                regchild="",
                regname="Path",
                openfile="Swjc.exe",
                softEx="register",
                regpath="1",
                softDir="soft\\sw\\sbns",
            }},
            { _YCFW,new Soft(){
                softName="远程服务",
                softEx="zip",
                openfile="Web1800Client.exe",
                softDir="soft\\tools\\ycfw",
                softUrl="/soft/tools/yjqz",
                softFileName="Web1800Client.zip",
                regpath="9",
            }},
            //增值税发票/通用机打发票管理软件
            { _FPGL,new Soft(){
                softName="发票管理",
                softEx="dll",
                openfile="JsyFunDllExtension.dll",
                softDir="soft\\sw\\fpgl",
                softUrl="/soft/sw/fpgl",
                softFileName="fpgl.zip",
                regpath="2"
            }},
            //网上申报更新
            { _WSSBUPDATE,new Soft(){
                softName="网上申报更新",
                softEx="zip",
                openfile="",
                softDir="soft\\sw\\wssbupdate",
                softUrl="/soft/sw",
                softFileName="wssbupdate.zip",
                regpath="8",
            }},
            //发票验旧
            { _FPYJ,new Soft(){
                softName="发票验旧",
                softEx="dll",
                openfile="JsyFunDllExtension.dll",
                softDir="soft\\sw\\fpgl",
                softUrl="/soft/sw/fpgl",
                softFileName="fpgl.zip",
                regpath="3"
            }},
            //清单助手
            { _QDZS,new Soft(){softName="清单助手",
                softEx="zip",
                openfile="清单助手.xls",
                softDir="soft\\sw\\qdzs",
                softUrl="/soft/sw",
                softFileName="qdzs.zip",
                regpath="5",
            }},
            //客房管理
             { int.Parse(JD_KFGL),new Soft(){softName="客房管理",softEx="zip",
                     openfile = "KFGL.exe",
                     softDir = "",
                     softUrl = "/soft/jd/",
                     softFileName = "KFGLSetup.zip",
                     regpath="105"}},
        };

        /// <summary>
        /// Driver downloads that are not keyed by id and are told apart by regpath 201, 202 and
        /// 204; all are "zip", so if one reaches the driver-button install step it is unpacked to
        /// working dir\softDir and its openfile is started from there.
        /// </summary>
        public static List<Soft> driverList = new List<Soft>(){ 

            new Soft(){softName="华视二代证读卡器",softEx="zip",
                     openfile = "hsdkq.exe",
                     softDir = "soft\\jd",
                     softUrl = "/soft/jd",
                     softFileName = "hsdkq.zip",
                     regpath="201"},
             new Soft(){softName="D800II扫描仪驱动",softEx="zip",
                     openfile = "D800II.exe",
                     softDir = "soft\\jd\\D800II",
                     softUrl = "/soft/jd",
                     softFileName = "D800II.zip",
                     regpath="202"},
             new Soft(){softName="BENQ K808扫描仪驱动",softEx="zip",
                     openfile = "setup.exe",
                     softDir = "soft\\jd\\k808",
                     softUrl = "/soft/jd",
                     softFileName = "k808.zip",
                     regpath="204"},
    
           };

        /// <summary>
        /// 扫描仪驱动
        /// </summary>
        public static List<Soft> scannerList = new List<Soft>(){ 

            new Soft(){softName="房间管理模块通用扫描仪插件（必装）",softEx="zip",
                     openfile = "YPTD800II.exe",
                     softDir = "",
                     softUrl = "/soft/jd",
                     softFileName = "YPTD800II.zip",
                     regpath="206"},
               new Soft(){softName="云平台数字证书插件（必装）",softEx="zip",
                     openfile = "CertDll.exe",
                     softDir = "",
                     softUrl = "/soft/jd",
                     softFileName = "CertDll.zip",
                     regpath="207"},
          
           };

        /// <summary>
        /// 获取正确的软件安装路径
        /// </summary>
        /// <param name="soft"></param>
        /// <returns></returns>
        public static String GetSoftDir(Soft soft)
        {
            // "register", "zip" and "dll" entries resolve to a path. Any other softEx returns null.
            String dir = null;
            // String.Equals here is ordinal and case-sensitive, so "Zip" matches no branch, and a
            // null softEx throws NullReferenceException.
            if (soft.softEx.Equals("register"))
            {
                // Register entries resolve through the registry and give null when the key or
                // value is absent, so callers must handle null even for a known softEx.
                dir = GetPathFromRegister(soft);
            }
            else if (soft.softEx.Equals("zip"))
            {
                // Example: working dir C:\app, softDir "soft\sw\qdzs", openfile "清单助手.xls" gives
                // C:\app\soft\sw\qdzs\清单助手.xls, the same folder FileDownFinish unpacks zip entries
                // into.
                dir = Directory.GetCurrentDirectory() + "\\" + soft.softDir + "\\" + soft.openfile;
            }
            else if (soft.softEx.Equals("dll"))
            {
                // The install copies the unpacked files into the program folder.
                dir = Directory.GetCurrentDirectory() + "\\" + soft.openfile;
            }
            return dir;
        }

        /// <summary>
        /// 从注册表获取开票安装目录
        /// </summary>
        /// <returns></returns>
        public static String GetPathFromRegister(Soft soft)
        {
            String path = null;
            // Opens the key read-only under HKEY_LOCAL_MACHINE; OpenSubKey returns null for a
            // missing key, so an uninstalled program gives null instead of an exception.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(soft.regvalue, false))
            {
                if (key != null)
                {
                    // GetValue returns null when the named value does not exist, which also leaves
                    // path null.
                    Object obj = key.GetValue(soft.regname);
                    if (obj != null)
                    {
                        String currentPath = obj.ToString();
                        DirectoryInfo di = new DirectoryInfo(currentPath);
                        // Walks up one parent per unit of negative regoffset: "-1" turns C:\kp\bin
                        // into C:\kp, while "0" or any positive number leaves the directory
                        // unchanged. int.Parse throws on a null or non-numeric regoffset, and
                        // stepping past a drive root makes di null so the next access throws.
                        for (int i = 0; i > int.Parse(soft.regoffset); i--)
                        {
                            di = di.Parent;
                        }
                        // regchild is appended with no separator, so a non-empty value must start
                        // with a backslash; both register entries in softList use "".
                        path = di.FullName + soft.regchild;
                    }
                    key.Close();
                }
            }
            return path;
        }

        /// <summary>
        /// 获取local机器下的开票软件安装的税号集合
        /// </summary>
        /// <returns></returns>
        public static List<String> getTaxCode()
        {
            List<String> list = new List<string>();
            try
            {
                // Each subkey under the fwkp.exe App Paths key stands for one registered taxpayer;
                // the other finders open these subkeys by name as "taxcode" or "taxcode.mn".
                using (RegistryKey keys = Registry.LocalMachine.OpenSubKey(softMap[_FWSK], false))
                {
                    if (keys != null)
                    {
                        foreach (String sub in keys.GetSubKeyNames())
                        {
                            String path = softMap[_FWSK] + "\\" + sub;
                            using (RegistryKey tkey = Registry.LocalMachine.OpenSubKey(path, false))
                            {
                                // The taxpayer code comes from each subkey's "code" value, not
                                // from the subkey name; subkeys without that value are skipped.
                                Object obj = tkey.GetValue("code");
                                if (obj != null)
                                {
                                    list.Add(obj.ToString());
                                }
                                tkey.Close();
                            }
                        }
                        keys.Close();
                    }
                }

            }
            catch (Exception e)
            {
                // Any exception, including a subkey that cannot be opened, is logged and ends the
                // scan, and the codes gathered up to that point are returned.
                LogUtil.e(e);
            }
            return list;
        }


        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="soft"></param>
        public static void UZip(Soft soft)
        {
            // The archive is read from soft.KhPath\softFileName and unpacked into KhPath itself,
            // so KhPath must be set before calling; File.OpenRead throws if the archive is
            // missing.
            using (ZipInputStream s = new ZipInputStream(File.OpenRead(soft.KhPath + "\\" + soft.softFileName)))
            {

                ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    if (theEntry.Name != String.Empty)
                    {
                        //创建目录  
                        string entryPath = GetEntryPath(soft.KhPath, theEntry.Name);
                        // GetEntryPath throws InvalidDataException for an entry that resolves
                        // outside KhPath; that aborts the whole unpack, and files written before
                        // it stay on disk.
                        string directoryName = Path.GetDirectoryName(entryPath);
                        // Directory entries end with a separator and so have an empty file name;
                        // for them only the folder is created.
                        string fileName = Path.GetFileName(theEntry.Name);
                        if (!Directory.Exists(directoryName))
                        {
                            Directory.CreateDirectory(directoryName);
                        }
                        if (fileName != null && !fileName.Equals(""))
                        {
                            //创建空文件
                            using (FileStream streamWriter = File.Create(entryPath))
                            {
                                int size = 2048;
                                byte[] data = new byte[2048];
                                while (true)
                                {
                                    // Read returns bytes of the current entry only and 0 at its
                                    // end, so this loop copies one entry in 2048-byte chunks.
                                    size = s.Read(data, 0, data.Length);
                                    if (size > 0)
                                    {
                                        streamWriter.Write(data, 0, size);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // Only for id 9: after unpacking, every file in KhPath\dllpath is copied into the
                // working directory with overwrite on. GetFiles throws if that folder was not in
                // the archive, and int.Parse throws on a null regpath.
                if (int.Parse(soft.regpath) == _YCFW)
                {
                    DirectoryInfo dllpath = new DirectoryInfo(soft.KhPath + "\\dllpath");
                    foreach (FileInfo fi in dllpath.GetFiles())
                    {
                        File.Copy(fi.FullName, Directory.GetCurrentDirectory() + "\\" + fi.Name, true);
                    }

                }
            }//close s
        }

        /// <summary>
        /// 获取压缩包条目在目标目录下的完整路径，条目不在目标目录内时抛出异常
        /// </summary>
        private static string GetEntryPath(string baseDir, string entryName)
        {
            // Adding the separator before normalizing makes root end in "\", so C:\app\qdzs does
            // not also accept C:\app\qdzs2\x.
            string root = Path.GetFullPath(baseDir + "\\");
            // Example: base C:\app\qdzs with entry "sub/a.txt" gives C:\app\qdzs\sub\a.txt and
            // passes; entry "..\a.txt" normalizes to C:\app\a.txt, fails the prefix test and
            // throws.
            string full = Path.GetFullPath(root + entryName);
            // Case is ignored because Windows paths are case-insensitive, so C:\APP\qdzs\ still
            // matches c:\app\qdzs\.
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("压缩包条目路径无效：" + entryName);
            }
            return full;
        }

        /// <summary>
        /// 打开发票管理软件
        /// </summary>
        /// <param name="taxcode"></param>
        public static void openFGPL(String taxcode)
        {
            // findDBDIR returns null when the taxpayer subkey is missing; File.Exists(null) is
            // false, so that case reaches the error tip below.
            String path = findDBDIR(taxcode);
            String oCCpath = Directory.GetCurrentDirectory() + "\\cc3268.dll";
            // The previous copy is removed before the existence check, so after an unknown tax
            // code no stale cc3268.dll is left in the working directory.
            if (File.Exists(oCCpath))
            {
                File.Delete(oCCpath);
            }
            if (!File.Exists(path))
            {
                DgUtil.showTip(null, "开票软件中不存在当前登录税号！", DgUtil._ERROR);
                return;
            }
            // The taxpayer's own cc3268.dll is copied next to the program, and its path is one of
            // the arguments passed to the form.
            File.Copy(path, oCCpath, true);
            // Load by assembly name resolves from the application folder; for "dll" entries
            // GetSoftDir and FileDownFinish both use the working directory, which is where
            // JsyFunDllExtension.dll is unpacked.
            Assembly FDllObj = Assembly.Load("JsyFunDllExtension");
            // GetType returns null for an unknown type name, which makes CreateInstance throw
            // ArgumentNullException.
            Type TFDllObj = FDllObj.GetType("JsyFunDllExtension.fpgl.fpgl_main");
            Object Obj = Activator.CreateInstance(TFDllObj);
            MethodInfo InitTaxcodeAndMessage1Method =
                TFDllObj.GetMethod("InitTaxcodeAndMessage1");
            // This form's initializer takes four arguments, ending with the copied and the
            // original file paths; the verification form's initializer gets only the first three.
            Object[] ParamArr = new Object[] { taxcode, "1", oCCpath, path };
            // Exceptions thrown inside the form's initializer surface wrapped in
            // TargetInvocationException.
            InitTaxcodeAndMessage1Method.Invoke(Obj, ParamArr);
            // Logged as module "2", action "2" before the form is shown, so the event is recorded
            // even if the dialog later fails.
            SoftUtil.doLog(_FPGL.ToString(), _OPEN);
            // The cast requires the loaded type to derive from a Windows Forms Form; ShowDialog
            // blocks this thread until the user closes it.
            System.Windows.Forms.Form form = (System.Windows.Forms.Form)Obj;
            form.ShowDialog();
        }

        /// <summary>
        /// 打开发票验旧软件
        /// </summary>
        /// <param name="taxcode"></param>
        public static void openFPYJ(String taxcode)
        {
            // Same steps as openFGPL, but with the fpgl_fpyj form type and a three-argument
            // initializer.
            String path = findDBDIR(taxcode);
            String oCCpath = Directory.GetCurrentDirectory() + "\\cc3268.dll";
            if (File.Exists(oCCpath))
            {
                File.Delete(oCCpath);
            }
            if (!File.Exists(path))
            {
                DgUtil.showTip(null, "开票软件中不存在当前登录税号！", DgUtil._ERROR);
                return;
            }
            File.Copy(path, oCCpath, true);
            Assembly FDllObj = Assembly.Load("JsyFunDllExtension");
            Type TFDllObj = FDllObj.GetType("JsyFunDllExtension.fpgl.fpgl_fpyj");
            Object Obj = Activator.CreateInstance(TFDllObj);
            MethodInfo InitTaxcodeAndMessageMthod =
                TFDllObj.GetMethod("InitTaxcodeAndMessage");
            Object[] ParamArr = new Object[] { taxcode, "1", oCCpath };
            InitTaxcodeAndMessageMthod.Invoke(Obj, ParamArr);
            System.Windows.Forms.Form form = (System.Windows.Forms.Form)Obj;
            // Here the open event is logged after the cast and just before ShowDialog, so a failed
            // cast leaves no log entry.
            SoftUtil.doLog(_FPYJ.ToString(), _OPEN);
            form.ShowDialog();
        }

        /// <summary>
        ///  读取开票软件中的cc3268.odb
        /// </summary>
        /// <param name="taxcode"></param>
        public static String findDBDIR(String taxcode)
        {
            // Reads the taxpayer subkey "fwkp.exe\<taxcode>"; e.g. a Path value D:\kp\data gives
            // D:\kp\data\Bin\cc3268.dll.
            String key = softMap[_FWSK] + "\\" + taxcode;
            String odb = null;
            using (RegistryKey rkey = Registry.LocalMachine.OpenSubKey(key, false))
            {
                if (rkey != null)
                {
                    // If the subkey exists but has no Path value, GetValue returns null and
                    // ToString throws NullReferenceException to the caller.
                    odb = rkey.GetValue("Path").ToString() + "\\Bin\\cc3268.dll";
                    rkey.Close();
                }
            }
            return odb;
        }

        /// <summary>
        /// Overload for subkeys named "taxcode.mn", e.g. taxcode "A" and mn "0" open
        /// "...\fwkp.exe\A.0"; the result is built the same way as in the single-argument version.
        /// </summary>
        public static String findDBDIR(String taxcode, String mn)
        {
            String key = softMap[_FWSK] + "\\" + taxcode + "." + mn;
            String odb = null;

            // The key is released in the finally block rather than by using, which gives the same
            // cleanup when GetValue or ToString throws.
            RegistryKey rkey = Registry.LocalMachine.OpenSubKey(key, false);
            try
            {
                if (rkey != null)
                {
                    odb = rkey.GetValue("Path").ToString() + "\\Bin\\cc3268.dll";
                    rkey.Close();
                }
            }
            finally
            {
                if (rkey != null)
                {
                    rkey.Dispose();
                }
            }


            return odb;
        }

        /// <summary>
        /// 得到客户端ID
        /// </summary>
        /// <returns></returns>
        public static String findID()
        {
            // In demo mode SysInfo.id is overwritten with a fixed 12-character value, so the
            // length check below passes and it is returned at once without touching a database.
            if (SysInfo.isDemo)
            {
                SysInfo.id = "KHDDEMO00000";
            }
            String id = SysInfo.id;
            try
            {
                // Any id that is not exactly 12 characters after trimming triggers the lookup; a
                // null SysInfo.id throws at Trim, and the catch turns that into a logged error, a
                // dialog and a null result.
                if (id == String.Empty || id.Trim().Equals("") || id.Trim().Length != 12)
                {
                    //酒店数据库中取ID
                    DbUtil dbutil = DbUtil.GetInstance(SysInfo.db_name, SysInfo.db_pass, SysInfo.db_file);
                    // The id column name is the first entry of the khd table's column list in
                    // DbInfo.TableDictionary, so that entry must be a List<string>.
                    String idKey = ((List<string>)(DbInfo.TableDictionary[DbInfo.TableNameKhd][DbInfo.TableColumn]))[0];
                    String sql = "select " + idKey + " from " + DbInfo.TableNameKhd;
                    // The "as String" cast yields null when the scalar is not a string, which
                    // counts as "no id" in the test below.
                    String serialno = dbutil.ExecuteScalar(SysInfo.db_name, sql, null) as String;
                    // The SQLite fallback runs only when the main database has no id and garmedex.dll
                    // exists in the working directory.
                    if (String.IsNullOrEmpty(serialno) &&
                        File.Exists(Directory.GetCurrentDirectory() + "\\garmedex.dll"))
                    {
                        String mysqlid = String.Empty;
                        using (SQLiteConnection conn = new SQLiteConnection(SQLiteHelper.conn_str))
                        {
                            if (SQLiteHelper.isExistTable(conn, SQLiteHelper.KHD_XX_TABLE_NAME))
                            {
                                String istm = "select id from khd_xx ";
                                mysqlid = (SQLiteHelper.ExecuteScalar(SQLiteHelper.conn_str, istm, null) as String);
                            }
                        }
                        if (!String.IsNullOrEmpty(mysqlid))
                        {
                            // An id found in the local SQLite table is written into the main
                            // database, so the next call finds it there and skips this fallback.
                            String savesql = "insert into " + DbInfo.TableNameKhd + " ( " + idKey + " ) values ('" + mysqlid + "')";
                            dbutil.ExecuteNonQuery(SysInfo.db_name, savesql, null);
                            id = mysqlid;
                        }
                        else
                        {
                            id = String.Empty;
                        }
                    }
                    else
                    {
                        // When the main database gave a value, or garmedex.dll is absent, serialno
                        // is returned as is, which can be null or empty.
                        id = serialno;
                    }

                }
                else
                {
                    return id;
                }
            }
            catch (Exception e)
            {
                LogUtil.e(e);
                DgUtil.showTip(null, e.Message, DgUtil._ERROR);
            }
            // The looked-up id is only returned and never stored into SysInfo.id, so while
            // SysInfo.id stays invalid every call repeats the queries.
            return id;

        }

        /// <summary>
        /// 获取一个税号及名称
        /// </summary>
        /// <returns></returns>
        public static User findOneTaxcode()
        {
            String taxcode = null;
            String mc = null;
            // The logged-in user takes priority; the local t_user table is read only when nobody
            // is logged in.
            if (SysInfo.user != null)
            {
                taxcode = SysInfo.user.taxcode;
                mc = SysInfo.user.mc;
            }
            else
            {
                // limit 1 means the read loop runs at most once, so the first stored user is
                // taken.
                String ist = "select TAXCODE,name from t_user limit 1 ";
                try
                {
                    using (SQLiteDataReader reader = SQLiteHelper.ExecuteReader(SQLiteHelper.conn_str, ist, null))
                    {
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                taxcode = reader[0].ToString();
                                mc = reader[1].ToString();
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    LogUtil.e(e);
                }
            }
            // Both a missing row and a logged-in user whose taxcode is null fall back to "zq" for
            // code and name, so callers never receive a null taxcode.
            if (taxcode == null)
            {
                taxcode = "zq";
                mc = "zq";
            }
            User user = new User() { taxcode = taxcode, mc = mc };
            return user;
        }

        /// <summary>
        /// sql文件初始化时使用
        /// </summary>
        /// <param name="taxcode"></param>
        /// <param name="mn"></param>
        /// <returns></returns>
        public static String findFWSKCFGDIR(String taxcode, String mn)
        {

            String odb = null;
            String key = softMap[_FWSK] + "\\" + taxcode + "." + mn;
            RegistryKey rkey = Registry.LocalMachine.OpenSubKey(key, false);
            try
            {
                if (rkey != null)
                {
                    // Resolves the taxpayer's printer configuration file under the registered
                    // Path, e.g. D:\kp\data becomes D:\kp\data\Config\Print\PrinterManager.xml.
                    odb = rkey.GetValue("Path").ToString() + "\\Config\\Print\\PrinterManager.xml";
                    rkey.Close();
                }
            }
            finally
            {
                if (rkey != null)
                {
                    rkey.Dispose();
                }
            }

            return odb;
        }


        /// <summary>
        /// sql文件初始化时使用
        /// </summary>
        /// <param name="taxcode"></param>
        /// <param name="mn"></param>
        /// <returns></returns>
        public static String findFWSKBASE(String taxcode, String mn)
        {

            String odb = null;
            String key = softMap[_FWSK] + "\\" + taxcode + "." + mn;

            RegistryKey rkey = Registry.LocalMachine.OpenSubKey(key, false);
            try
            {
                if (rkey != null)
                {
                    // Returns the registered Path value unchanged; a subkey without Path throws
                    // NullReferenceException after the key is disposed.
                    odb = rkey.GetValue("Path").ToString();
                    rkey.Close();
                }
            }
            finally
            {
                if (rkey != null)
                {
                    rkey.Dispose();
                }
            }


            return odb;
        }


        /// <summary>
        /// 开票软件版本信息
        /// </summary>
        /// <param name="taxcode"></param>
        /// <param name="mn"></param>
        /// <returns></returns>
        public static String findFWSKVersion(String taxcode, String mn)
        {

            String odb = null;
            String key = softMap[_FWSK] + "\\" + taxcode + "." + mn;

            RegistryKey rkey = Registry.LocalMachine.OpenSubKey(key, false);
            try
            {
                if (rkey != null)
                {
                    // Reads the "Version" value instead of Path; a missing value throws, as in the
                    // Path finders.
                    odb = rkey.GetValue("Version").ToString();
                    rkey.Close();
                }
            }
            finally
            {
                if (rkey != null)
                {
                    rkey.Dispose();
                }
            }
            return odb;
        }

        /// <summary>
        /// 从网上申报安装目录下获取user.xml文件
        /// </summary>
        /// <returns></returns>
        public static List<String> getTaxCodeFromWSSB()
        {
            List<String> taxcodes = new List<String>();
            String regvalue = softList[_WSSB].regvalue;
            String racfile = null;
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(regvalue, false))
                {
                    if (key != null)
                    {
                        racfile = key.GetValue("Path").ToString() + "\\UserData\\user.xml";
                        key.Close();
                    }
                }
                if (racfile != null)
                {
                    if (File.Exists(racfile))
                    {
                        // Opened read-only while still allowing other readers; if another process
                        // holds the file open for writing, the open fails and the empty catch
                        // below returns an empty list.
                        using (FileStream fs = new FileStream(racfile, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            using (StreamReader reader = new StreamReader(fs, Encoding.UTF8))
                            {
                                XmlDocument doc = new XmlDocument();

                                // The text is decoded as UTF-8 before LoadXml, so any encoding
                                // declaration inside the file has no effect.
                                doc.LoadXml(reader.ReadToEnd());
                                XmlNodeList nodelist = doc.SelectNodes("USERLIST/USER");
                                foreach (XmlNode node in nodelist)
                                {
                                    // Each USER element under the USERLIST root must have an
                                    // NSRSBH child; one without it throws, and the empty catch
                                    // returns the codes collected before it.
                                    String taxcode = node.SelectSingleNode("NSRSBH").InnerText;
                                    taxcodes.Add(taxcode);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                
            }
            // Every failure, including a missing registry key, file or element, ends up as a
            // partial or empty list rather than an exception.
            return taxcodes;
        }


        /// <summary>
        /// cs counts passes: 0 for a user-initiated call and 1 for the single retry after the
        /// authorization dialog, which prevents endless re-prompting.
        /// </summary>
        public static void KpBack(String taxcode,int cs)
        {
            String v = null;

            //读取授权
            String sql = "select ACCREDITBZ from " + SQLiteHelper.KP_BACK_ACC_TABLE_NAME + " where TAXCODE=@taxcode";
            // The tax code is bound as a parameter rather than pasted into the SQL text.
            SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter("@taxcode", taxcode) };

         
            using (SQLiteDataReader reader = SQLiteHelper.ExecuteReader(SQLiteHelper.conn_str, sql, parameters))
            {
                // The try sits inside the using, so an exception from ExecuteReader itself, such
                // as a missing table, is not caught here and reaches the caller.
                try
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // If several rows match, the last one read decides the authorization
                            // flag.
                            v = reader[0].ToString();
                        }
                    }
                }
                catch (Exception e)
                {
                    LogUtil.e(e);
                    DgUtil.showDg("出错了", "读取开票备份授权出错！", 0);
                }
            }
            // Example: no row, so v is null and cs is 0; the authorization window opens modally,
            // then KpBack runs again with cs 1 and opens the backup window only if ACCREDITBZ is
            // now "Y".
            if (!"Y".Equals(v) && cs == 0)
            {

                W_UserAccredit accredit = new W_UserAccredit(taxcode);
                accredit.Owner = Application.Current.MainWindow;
                accredit.ShowActivated = true;
                accredit.ShowDialog();

                KpBack(taxcode, 1);
                return;
            }
            else if (!"Y".Equals(v) && cs > 0)
            {
                // On the retry an authorization that is still missing ends silently, without a
                // second prompt.
                return;
            }
            // Creating and owning these windows requires the WPF UI thread, so callers must invoke
            // KpBack there.
            W_KP_BACK back = new W_KP_BACK(taxcode);
            back.Owner = Application.Current.MainWindow;
            back.ShowActivated = true;
            back.ShowDialog();
        }


        public static void KpRestore(String taxcode)
        {

            // Unlike KpBack there is no ACCREDITBZ check; the tax code is logged and the restore
            // window opens modally over the main window.
            LogUtil.wr(taxcode);

            W_restore restore = new W_restore(taxcode);
            restore.Owner = Application.Current.MainWindow;
            restore.ShowActivated = true;
            restore.ShowDialog();
        }

        public static void doLog(String mk, String no)
        {
            // Builds e.g. <event><mk>2</mk><no>2</no></event>; mk and no are appended as they are,
            // so they are expected to be plain codes like the constants above.
            StringBuilder msg = new StringBuilder();
            msg.Append("<event>");
            msg.Append("<mk>").Append(mk).Append("</mk>");
            msg.Append("<no>").Append(no).Append("</no>");
            msg.Append("</event>");
            // The message is sent under the service name SCJS_GARMEDEX_LOG, then the same pair is
            // recorded locally.
            NetUtil.DoWs("SCJS_GARMEDEX_LOG", msg.ToString());
            configHistory(mk, no);
        }

        /// <summary>
        /// 配置温馨小贴士中使用过的功能
        /// 配置修复的历史记录
        /// </summary>
        /// <param name="mk"></param>
        /// <param name="no"></param>
        public static void configHistory(String mk, String no)
        {
            DoLogInfo lf = new DoLogInfo();
            // The lookup signals "no description" with the text "null" rather than a null
            // reference, so only modules that have a description reach the history.
            String title = lf.GetLogDescribeFromMK(mk);
            if (title != "null")
            {
                // A null result text makes AddFixEvent use its default "已修复".
                AddFixEvent(title, null);
                // The grid is fetched from WMSTART._items on the calling thread, while finding the
                // button and setting its badge is queued to the UI dispatcher, so doLog may be
                // called off the UI thread.
                Grid ssfwGrid = WMSTART._items[WMSTART._item_header_ssfw];
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Looks up the child button named "FixHistory" inside the grid and sets MsgIn
                    // to 1 on it.
                    UC_MY_BTN mybtn = ControlsSearchHelper.GetChildObject<UC_MY_BTN>(ssfwGrid, "FixHistory");
                    mybtn.MsgIn = 1;
                }));

            }
        }

        /// <summary>
        /// 用IE打开网址，失败时用默认浏览器打开
        /// </summary>
        /// <param name="urlstr"></param>
        public static void openBrowser(String urlstr)
        {
            try
            {
                // Any failure, such as a missing IE path, falls back to starting the URL itself,
                // which the shell opens in the default handler; an exception from that fallback
                // reaches the caller.
                Process.Start(IEEnvironment.GetIePath(), urlstr);
            }
            catch
            {
                Process.Start(urlstr);
            }
        }

        /// <summary>
        /// 把修复过的功能配置到小贴士中
        /// </summary>
        /// <param name="xm"></param>
        /// <param name="jg"></param>
        public static void AddFixEvent(String xm, String jg)
        {
            // jg overrides the default result text only when it is non-null; an empty string is
            // kept as given.
            String jge = "已修复";
            if (jg != null)
            {
                jge = jg;
            }
            DateTime dt = DateTime.Now;
            
            // scjs holds only the long date in the current culture, with no time of day, so
            // several fixes on one day show the same date.
            FixEvent info = new FixEvent()
            {
                jg = jge,
                title = xm,
                scjs = dt.ToLongDateString()                
            };
            SysInfo.FixHistory.Add(info);
        }

        /// <summary>
        /// 解压到指定目录
        /// </summary>
        /// <param name="zipFileName"></param>
        public static void UZipToPath(string zipFilePath,String zipFileName, String sourceDir)
        {
            // Blocks the calling thread for a second; inside FileDownFinish this happens while
            // locker is held.
            Thread.Sleep(1000);
            // The archive is always read from _zipTmpDir, while zipFilePath is used only to build
            // the path deleted at the end; FileDownFinish passes _zipTmpDir for both.
            using (ZipInputStream s = new ZipInputStream(File.OpenRead(_zipTmpDir + "\\" + zipFileName)))
            {

                ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    // The try covers one entry at a time, so an IOException skips only that entry;
                    // InvalidDataException from GetEntryPath is not an IOException and aborts the
                    // whole unpack.
                    try
                    {
                        if (theEntry.Name != String.Empty)
                        {
                            //创建目录  
                            string entryPath = GetEntryPath(sourceDir, theEntry.Name);
                            string directoryName = Path.GetDirectoryName(entryPath);
                            string fileName = Path.GetFileName(theEntry.Name);
                            if (!Directory.Exists(directoryName))
                            {
                                Directory.CreateDirectory(directoryName);
                            }
                            // Directory entries stop after creating their folder and write no
                            // file.
                            if (fileName == null || fileName.Equals(""))
                            {
                                continue;
                            }
                            //创建空文件
                            using (FileStream streamWriter = File.Create(entryPath))
                            {
                                int size = 2048;
                                byte[] data = new byte[2048];
                                while (true)
                                {
                                    size = s.Read(data, 0, data.Length);
                                    if (size > 0)
                                    {
                                        streamWriter.Write(data, 0, size);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }

                        }
                    }
                    catch (IOException e)
                    {
                        // A file that cannot be created, e.g. one locked by a running process,
                        // keeps its old content; GetNextEntry then moves past the unread data.
                        LogUtil.debug(theEntry.Name + "文件被占用，该文件被跳过");
                        LogUtil.e(e);
                    }
                }
            }
            //解压清单助手，copy资料到d:\\qdzs
            if (zipFileName.Equals("qdzs.zip"))
            {
                // Only for qdzs.zip: the guide and version file are copied to the fixed folder
                // d:\qdzs, and only when absent, since File.Copy without overwrite would throw;
                // later updates never replace copies already there.
                if (!Directory.Exists("d:\\qdzs"))
                {
                    Directory.CreateDirectory("d:\\qdzs");
                }
                //store资料
                if (!File.Exists("d:\\qdzs\\清单助手使用说明.doc"))
                {
                    File.Copy(sourceDir + "\\清单助手使用说明.doc",
                        "d:\\qdzs\\清单助手使用说明.doc");
                }
                if (!File.Exists("d:\\qdzs\\qdzsversion.txt"))
                {
                    File.Copy(sourceDir + "\\qdzsversion.txt",
                        "d:\\qdzs\\qdzsversion.txt");
                }
            }
            //删除文件
            File.Delete(zipFilePath + "\\" + zipFileName);
        }

        /// <summary>
        /// 工具箱完成下载文件的处理
        /// </summary>
        /// <param name="fi"></param>
        public static void FileDownFinish(FileInfo fi, String url, Object obj, Object wp,Object _soft)
        {
            // The handler dispatches on obj: a toolbox button, the marker string "FROMUTIL", or a
            // driver button; any other object does nothing and leaves the archive in _tmp.
            lock (locker)
            {
                //工具箱 (by type: a UserControl's ToString is "type: content", never the bare type name)
                if (obj is UC_MY_BTN)
                {
                    // After the type test btn cannot be null, so the check below only catches a
                    // _soft that is not a Soft.
                    UC_MY_BTN btn = obj as UC_MY_BTN;
                    Soft soft = _soft as Soft;
                    if (btn == null || soft == null)
                    {
                        DgUtil.showTip(null, "严重错误2000，请联系管理员", DgUtil._ERROR);
                        return;
                    }
                    // BeginInvoke queues the spinner without waiting, and verification continues
                    // on this thread, so the UI update may appear after the MD5 work has started.
                    btn.Dispatcher.BeginInvoke(new Action(
                        () =>
                        {
                            WaitingProgress waitui = new WaitingProgress();
                            btn.stkpl.Children.Add(waitui);
                            btn.IsEnabled = false;
                        }
                        ));

                    // soft.md5value is not set in the shown catalog and must be filled in before
                    // the download completes; the comparison is ordinal, so both digests must use
                    // the same hex letter case.
                    if (!Md5Sign.Sign.GetMd5(_zipTmpDir + "\\" + soft.softFileName).Equals(soft.md5value))
                    {
                        // The bad archive is deleted so the next click downloads it again instead
                        // of reusing it.
                        File.Delete(_zipTmpDir + "\\" + soft.softFileName);
                        btn.Dispatcher.BeginInvoke(new Action(
                        () =>
                        {
                            btn.stkpl.Children.Clear();
                            btn.IsEnabled = true;
                        }
                        ));
                        DgUtil.showTip(null, "文件校验错！请点击按钮重新下载！", DgUtil._ERROR);
                        return;
                    }
                    // Target folder: "dll" unpacks into the working dir, where Assembly.Load and
                    // GetSoftDir look for it; "register" and "zip" unpack into working
                    // dir\softDir, e.g. qdzs.zip into C:\app\soft\sw\qdzs; any other softEx also
                    // uses the working dir.
                    String dir = Directory.GetCurrentDirectory();
                    if (!soft.softEx.Equals("dll"))
                    {
                        if (soft.softEx.Equals("register") || soft.softEx.Equals("zip"))
                        {
                            dir = dir + "\\" + soft.softDir;
                        }
                    }
                    // Unpacking runs on the caller's thread inside the lock, and UZipToPath
                    // deletes the archive afterwards.
                    UZipToPath(_zipTmpDir, soft.softFileName, dir);

                    btn.Dispatcher.BeginInvoke(new Action(
                    () =>
                    {
                        btn.stkpl.Children.Clear();
                        btn.IsEnabled = true;
                    }
                    ));
                    // The button is re-enabled before the install step runs, and the install step
                    // may open dialogs or start processes.
                    uZipInstall(btn, soft);

                }
                else if (obj.ToString().Equals("FROMUTIL"))
                {
                    // Matches any obj whose ToString returns "FROMUTIL", normally that string
                    // itself; a null obj throws here because of the ToString call.
                    Soft soft = _soft as Soft;
                    if (Md5Sign.Sign.GetMd5(_zipTmpDir + "\\" + soft.softFileName).Equals(soft.md5value))
                    {
                        String dir = Directory.GetCurrentDirectory();
                        if (!soft.softEx.Equals("dll"))
                        {
                            if (soft.softEx.Equals("register") || soft.softEx.Equals("zip"))
                            {
                                dir = dir + "\\" + soft.softDir;
                            }
                        }
                        // This path updates no button; after a successful check and unpack it
                        // hands off to U_sbtools.doUpdateProcess.
                        UZipToPath(_zipTmpDir, soft.softFileName, dir);
                        U_sbtools.doUpdateProcess();
                    }
                    else
                    {
                        File.Delete(_zipTmpDir + "\\" + soft.softFileName);
                        DgUtil.showTip(null, "文件校验错！请点击按钮重新下载！", DgUtil._ERROR);
                        return;
                    }
                }else if (obj is UC_DriverButton)
                {
                    // Mirrors the toolbox branch but only toggles IsEnabled, with no progress
                    // spinner.
                    UC_DriverButton btn = obj as UC_DriverButton;
                    Soft soft = _soft as Soft;
                    if (btn == null || soft == null)
                    {
                        DgUtil.showTip(null, "严重错误2000，请联系管理员", DgUtil._ERROR);
                        return;
                    }
                    btn.Dispatcher.BeginInvoke(new Action(
                        () =>
                        {
                            btn.IsEnabled = false;
                        }
                        ));

                    if (!Md5Sign.Sign.GetMd5(_zipTmpDir + "\\" + soft.softFileName).Equals(soft.md5value))
                    {
                        File.Delete(_zipTmpDir + "\\" + soft.softFileName);
                        btn.Dispatcher.BeginInvoke(new Action(
                        () =>
                        {
                            btn.IsEnabled = true;
                        }
                        ));
                        DgUtil.showTip(null, "文件校验错！请点击按钮重新下载！", DgUtil._ERROR);
                        return;
                    }
                    String dir = Directory.GetCurrentDirectory();
                    if (!soft.softEx.Equals("dll"))
                    {
                        if (soft.softEx.Equals("register") || soft.softEx.Equals("zip"))
                        {
                            dir = dir + "\\" + soft.softDir;
                        }
                    }
                    UZipToPath(_zipTmpDir, soft.softFileName, dir);

                    btn.Dispatcher.BeginInvoke(new Action(
                    () =>
                    {
                        btn.IsEnabled = true;
                    }
                    ));
                    // Calls the driver overload, which unlike the toolbox one also starts ordinary
                    // zip packages.
                    uZipInstall(btn, soft);
                }
            }
        }

        /// <summary>
        /// zip文件安装(开票软件/客户端认证)
        /// </summary>
        /// <param name="btn"></param>
        /// <param name="_soft"></param>
        private static void uZipInstall(UC_MY_BTN btn, Soft _soft)
        {
            // For zip packages only id 9 gets a follow-up, an info tip and then the remote-service
            // start; other zip packages are just left unpacked.
            if (_soft.softEx.Equals("zip"))
            {
                if (_soft.regpath.Equals(_YCFW.ToString()))
                {
                    //开启远程服务进程
                    DgUtil.showTip(null, "安装完成", DgUtil._INFO);
                    Web1800Util.openYcfw();
                }
            }
            else if (_soft.softEx.Equals("register"))
            {
                // Register-type packages with regpath "0", "1" or "4" start their installer from
                // softDir.
                if (_soft.regpath.Equals(_FWSK.ToString()) || _soft.regpath.Equals(_WSSB.ToString())
                    || _soft.regpath.Equals(_YJCZ.ToString()))
                {
                    DgUtil.showTip(null, "启动安装程序", DgUtil._INFO);
                    openSoftInstall(_soft);
                }
            }
            else if (_soft.softEx.Equals("dll"))
            {
                // openDll opens WPF dialogs, so it is queued to the UI dispatcher because
                // FileDownFinish may run on another thread.
                Application.Current.Dispatcher.BeginInvoke(new Action(
                    ()=>{
                        openDll(_soft);
                    }
                    ));
            }

        }


        private static void uZipInstall(UC_DriverButton btn, Soft _soft)
        {
            if (_soft.softEx.Equals("zip"))
            {
                if (_soft.regpath.Equals(_YCFW.ToString()))
                {
                    //开启远程服务进程
                    DgUtil.showTip(null, "安装完成", DgUtil._INFO);
                    Web1800Util.openYcfw();
                }
                else
                {
                    // Starts the unpacked program from the same folder FileDownFinish used for
                    // zip, e.g. C:\app\soft\jd\D800II\D800II.exe; a softDir of "" yields a doubled
                    // separator in the path.
                    Process.Start(Directory.GetCurrentDirectory() + "\\" +
                        _soft.softDir + "\\" + _soft.openfile);
                }
            }
            else if (_soft.softEx.Equals("register"))
            { 
                
            }
            else if (_soft.softEx.Equals("dll"))
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(
                    () =>
                    {
                        openDll(_soft);
                    }
                    ));
            }
        }

        /// <summary>
        /// 打开安装路径中的安装程序
        /// </summary>
        /// <param name="soft"></param>
        public static void openSoftInstall(Soft soft)
        {
           
            // A null record shows error 2006 instead of throwing.
            if (soft == null)
            {
                DgUtil.showTip(null, "打开安装程序错误，错误号：2006", DgUtil._ERROR);
                return;
            }
            Process p = new Process();
            // The installer runs from softDir under the working directory.
            p.StartInfo.WorkingDirectory = Directory.GetCurrentDirectory() + "\\" + soft.softDir;
            // openfile is a bare file name such as "MainExecute.exe", run with the folder above as
            // working directory.
            p.StartInfo.FileName = soft.openfile;
            p.EnableRaisingEvents = true;
            p.Start();
        }

        /// <summary>
        /// 打开指定的软件
        /// </summary>
        /// <param name="soft"></param>
        public static void openSoft(Soft soft)
        {
            // Writes the registry-resolved folder into KhPath of the shared Soft object, so the
            // entry must carry regvalue, regname and a numeric regoffset, and KhPath stays set for
            // later callers such as UZip.
            soft.KhPath = GetPathFromRegister(soft);
            if (soft.KhPath == null || soft.KhPath == String.Empty)
            {
                DgUtil.showTip(null, "你还未安装" + soft.softName, DgUtil._ERROR);
                return;
            }
            // Launching happens on a background thread so the caller is not blocked; being a
            // background thread, it does not keep the process alive at exit.
            Thread thread = new Thread(new ThreadStart(() =>
            {
                DoOpen(soft);
            }));
            thread.IsBackground = true;
            thread.Start();           
        }

        private static void DoOpen(Soft soft)
        {
            try
            {
                DgUtil.showTip(null, "环境监测完成启动程序中，请稍后!", DgUtil._INFO);
                Process p = new Process();
                p.EnableRaisingEvents = true;
                // The program runs from the install folder found in the registry.
                p.StartInfo.WorkingDirectory = soft.KhPath;
                p.StartInfo.FileName = soft.openfile;
                p.Start();
            }
            catch (Exception e)
            {
                // On failure the folder and file name are logged to help trace the failed start.
                LogUtil.wr(soft.KhPath);
                LogUtil.wr(soft.openfile);
                LogUtil.e(e);
                DgUtil.showTip(null, "启动错误！", DgUtil._INFO);
            }
        }


        /// <summary>
        /// 工具箱
        /// </summary>
        /// <returns></returns>
        public static List<String> GetTaxCodeList(String lx)
        {
            List<String> taxlist = new List<string>();

            // jsp and skp must both be non-null; each contributes its TaxCode only when Status is
            // "I".
            if (SysInfo.jspInfo.jsp.Status == "I")
            {
                taxlist.Add(SysInfo.jspInfo.jsp.TaxCode);
            }
            if (SysInfo.jspInfo.skp.Status == "I")
            {
                taxlist.Add(SysInfo.jspInfo.skp.TaxCode);
            }

            if (SysInfo.jspInfo.UserInfo != null)
            {
                if (!String.IsNullOrEmpty(SysInfo.jspInfo.UserInfo.taxcode))
                {
                    taxlist.Add(SysInfo.jspInfo.UserInfo.taxcode);
                }
            }

            // Debug builds also add a fixed tax code.
            if (SysInfo.isDebug)
            {
                taxlist.Add("910000000000000000");
            }

            if (lx == "wssb")
            {
                // Only for "wssb" the list is merged with the filing program's codes, and Union
                // also removes duplicates; for other lx values the same code from jsp, skp and
                // UserInfo can appear more than once.
                return taxlist.Union<String>(getTaxCodeFromWSSB()).ToList();
            }
          

            return taxlist;
        }

        /// <summary>
        /// openDll
        /// </summary>
        /// <param name="soft"></param>
        public static void openDll(Soft soft)
        {
            // Both branches list the tax codes registered with the invoicing program and show the
            // selection dialog modally; they differ only in which form the handler opens, and any
            // other regpath does nothing.
            if (soft.regpath.Equals(_FPGL.ToString()))
            {
                List<String> taxs = getTaxCode();

                // With no registered tax codes an error tip is shown instead of the dialog.
                if (taxs.Count >= 1)
                {
                    W_SELECT_TAXCODE select = new W_SELECT_TAXCODE(taxs, 1);
                    select.TaxValuesEvent += new W_SELECT_TAXCODE.TaxValuesHandler(Fpgl_TaxValuesEvent);
                    select.Owner = Application.Current.MainWindow;
                    select.ShowActivated = true;
                    select.ShowDialog();
                }
                else
                {
                    DgUtil.showTip(null, "尚未安装开票软件！", DgUtil._ERROR);
                }
            }
            else if (soft.regpath.Equals(_FPYJ.ToString()))
            {
                List<String> taxs = getTaxCode();
                if (taxs.Count >= 1)
                {
                    W_SELECT_TAXCODE select =
                        new W_SELECT_TAXCODE(taxs, 1);
                    select.TaxValuesEvent += new W_SELECT_TAXCODE.TaxValuesHandler(Fpyj_TaxValuesEvent);
                    select.Owner = Application.Current.MainWindow;
                    select.ShowActivated = true;
                    select.ShowDialog();
                }
                else
                {
                    DgUtil.showTip(null, "尚未安装开票软件！", DgUtil._ERROR);
                }
            }
        }

        private static void Fpyj_TaxValuesEvent(object sender, TaxValuesEventArgs e)
        {
            // The selection window closes first; a null taxcode means nothing was chosen, so no
            // form opens.
            W_SELECT_TAXCODE select = sender as W_SELECT_TAXCODE;
            select.Close();
            if (e.taxcode != null)
            {
                openFPYJ(e.taxcode);
            }
        }

        private static void Fpgl_TaxValuesEvent(object sender, TaxValuesEventArgs e)
        {
            // Same as the verification handler but opens the invoice management form for the
            // chosen code.
            W_SELECT_TAXCODE select = sender as W_SELECT_TAXCODE;
            select.Close();
            if (e.taxcode != null)
            {
                openFGPL(e.taxcode);
            }
        }

        /// <summary>
        /// 查询云平台客户端
        /// </summary>
        /// <returns></returns>
        public static List<String> getAllTaxcodes()
        {
            // Combines every tax code in the local t_user table with the filing program's codes;
            // Union drops duplicates, keeping first-seen order.
            List<String> taxcodes = new List<String>();
            //获取本机税号
            String ist = "select TAXCODE,name from t_user ";
            try
            {
                using (SQLiteDataReader reader = SQLiteHelper.ExecuteReader(SQLiteHelper.conn_str, ist, null))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            taxcodes.Add(reader[0].ToString());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failed query is only logged, so the result can still hold the filing program's
                // codes.
                LogUtil.e(e);
            }
            //获取网上申报税号
            List<String> wssbTaxcode = SoftUtil.getTaxCodeFromWSSB();
            //合并集合
            return taxcodes.Union<String>(wssbTaxcode).ToList();
        }

        /// <summary>
        /// 查询强登客户端
        /// </summary>
        /// <returns></returns>
        public static List<String> getAllTaxcodeOnline()
        {
            // Same as getAllTaxcodes, but merges with codes registered under the invoicing
            // program's registry key instead of the filing program's user.xml.
            List<String> taxcodes = new List<String>();
            //获取本机税号
            String ist = "select TAXCODE,name from t_user ";
            try
            {
                using (SQLiteDataReader reader = SQLiteHelper.ExecuteReader(SQLiteHelper.conn_str, ist, null))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            taxcodes.Add(reader[0].ToString());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogUtil.e(e);
            }
            // getTaxCode swallows its own errors, so registry problems just leave fewer codes in
            // the merged result.
            List<String> kpTaxcode = SoftUtil.getTaxCode();

            //合并集合
            return taxcodes.Union<String>(kpTaxcode).ToList();
        }
    }
}
