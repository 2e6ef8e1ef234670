/*
 * Polls a remote service on a background thread and, when it reports a version different from the
 * installed main program, obtains a request id and download address, downloads and checks the
 * package, unpacks it into a z folder, copies the files over the program directory, and restarts
 * the main program if it had been running. Check starts the loop, DoIt runs one pass, and download
 * drives the rest through callbacks that run on the same thread. isStart is shared state that
 * Clone sets and StartMainExE reads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using Md5Sign;
using GarmedexCommunication;
using GarmedexUpdate.Pojo;
using Microsoft.VisualBasic.Devices;

namespace GarmedexUpdate.Utils {
  class Run {

    /// <summary>
    /// 标记启动进程
    /// </summary>
    bool isStart;

    readonly string _sid="DALVARIA_GARMEDEX_UPDATE_INFO";

    readonly string _dir_z=Directory.GetCurrentDirectory()+@"\z";

    /// <summary>
    /// 统平台主程序
    /// </summary>
    readonly string GarmedexMainFilename="britenex";

    /// <summary>
    /// Seconds to sleep between passes; 1200 is 20 minutes, reduced to 20 seconds in debug mode.
    /// </summary>
    long refresh_time=1200;

    private readonly bool isDebug;

    private void DoMain() {

      if(isDebug) {
        refresh_time=20;
      }

      // An exception from a pass is logged and the loop continues, so one failure does not stop
      // later checks.
      while(true) {
        try {
          DoIt();
        }
        catch(Exception e) {
          LogUtil _log=LogUtil.newInstall();
          _log.wr(e.StackTrace);
          if(isDebug)
            DgUtil.showTip(null, "升级错误", DgUtil._INFO);
        }
        Thread.Sleep(TimeSpan.FromSeconds(refresh_time));
      }
    }

    public void Test() {
    }

    public void Check() {
      Thread thread=new Thread(new ThreadStart(
        () => {
          DoMain();
        }
        ));
      // A background thread does not keep the process alive, so the loop ends when the application
      // exits.
      thread.IsBackground=true;
      thread.Start();
    }

    private void DoIt() {

      //查询云平台主程序
      UpdateInfo updateInfo=FindUpdateInfo();

      if(updateInfo==null)
        return;

      // -1 means the main program file is missing or its version could not be read; nothing is
      // updated then.
      string _version=FindVersion(GarmedexMainFilename);

      if(_version=="-1") {
        return;
      }

      // Versions are compared as plain strings, so any difference, older or newer, starts an
      // update.
      if(updateInfo.version==_version) {
        if(isDebug)
          DgUtil.showTip(null, "版本一致无需升级", DgUtil._INFO);
        return;
      }

      DgUtil.showTip(null, "检测到新版本准备升级", DgUtil._INFO);

      GetRequestUpdate(updateInfo.id, updateInfo);//获取升级请求

      // A reqid of -1 holds off for 10 minutes (600000 ms) on top of the normal loop delay.
      if(updateInfo.reqid=="-1") {
        if(isDebug) {
          DgUtil.showTip(null, "未获取升级等列，等待10分钟", DgUtil._INFO);
        }
        Thread.Sleep(600000);
        return;
      }

      //开始下载
      download(updateInfo);
    }

    private UpdateInfo FindUpdateInfo() {
      try {
        // The query sends an empty body with the info sid; code 0 means success, and the mx
        // element then holds a second XML document describing the update.
        string _recvXml=Do.Ws(GetRequestXml(_sid,""), isDebug);
        XmlDocument _document=new XmlDocument();
        _document.LoadXml(_recvXml);
        string _code=_document.SelectSingleNode("DALVARIA/code").InnerText;
        if(_code=="0") {
          string updateinfoxml=_document.SelectSingleNode("DALVARIA/body/mx").InnerText;
          _document.LoadXml(updateinfoxml);

          UpdateInfo _info=new UpdateInfo();
          _info.version=_document.SelectSingleNode("update/version").InnerText;
          _info.id=_document.SelectSingleNode("update/id").InnerText;
          _info.md5value=_document.SelectSingleNode("update/md5").InnerText;
          _info.url=_document.SelectSingleNode("update/md5").InnerText;
          string ef=_document.SelectSingleNode("update/ef").InnerText;
          string nef=_document.SelectSingleNode("update/nef").InnerText;
          _info.mainExe=_document.SelectSingleNode("update/mainexe").InnerText;
          // Both texts are semicolon lists, so a.dll;b.dll becomes two names; an empty text gives
          // one empty name.
          _info.ef=ef.Split(';');
          _info.nef=nef.Split(';');

          return _info;
        }
        if(isDebug)
          DgUtil.showTip(null, _document.SelectSingleNode("DALVARIA/msg").InnerText, DgUtil._ERROR);

        return null;
      }
      catch(Exception e) {
        LogUtil _log=LogUtil.newInstall();
        _log.wr(e.StackTrace);

        if(isDebug) {
          Console.WriteLine(e);
          DgUtil.showTip(null, "获取服务器升级信息错误！", DgUtil._ERROR);
        }
        return null;
      }
    }

    private string FindVersion(string filename) {
      try {

        // The main program is looked up next to this executable, using BaseDirectory rather than
        // the working directory.
        string _filename=String.Format("{0}{1}.exe", AppDomain.CurrentDomain.BaseDirectory, filename);

        if(File.Exists(_filename)) {
          FileVersionInfo _info=FileVersionInfo.GetVersionInfo(_filename);
          return _info.FileVersion;
        }
        else {
          DgUtil.showTip(null, "未检测到云平台主程序", DgUtil._ERROR);
          return "-1";
        }
      }
      catch(Exception e) {
        if(isDebug) {
          Console.WriteLine(e);
          DgUtil.showTip(null, "检测云平台主程序错误", DgUtil._ERROR);
        }
        return "-1";
      }
    }

    /// <summary>
    /// Wraps a body fragment in the request envelope: the sid becomes an attribute, the head
    /// carries fixed client values, and body is inserted as given.
    /// </summary>
    private string GetRequestXml(string _sid, string body) {
      StringBuilder _request=new StringBuilder();
      _request.Append("<DALVARIA sid=\""+_sid+"\">");
      _request.Append("<head>");
      _request.Append("<khdid>");
      _request.Append("KHDUPDATE");
      _request.Append("</khdid>");
      _request.Append("<deviceid>")
              .Append("UPDATE")
              .Append("</deviceid>");
      _request.Append("<version>");
      _request.Append("0.0.0.0");
      _request.Append("</version>");
      _request.Append("<ipaddr>");
      _request.Append("0.0.0.0");
      _request.Append("</ipaddr>");
      _request.Append("</head>");
      _request.Append("<body>");
      _request.Append(body);
      _request.Append("</body>");
      _request.Append("</DALVARIA>");
      return _request.ToString();
    }

    private void GetRequestUpdate(string id, UpdateInfo updateInfo) {
      string _recvXml=Do.Ws(GetRequestXml("DALVARIA_GARMEDEX_UPDATE_REQ", "<id>"+id+"</id>"), isDebug);
      XmlDocument _document=new XmlDocument();
      _document.LoadXml(_recvXml);
      string _code=_document.SelectSingleNode("DALVARIA/code").InnerText;
      if(_code=="0") {
        string body=_document.SelectSingleNode("DALVARIA/body/mx").InnerText;
        _document.LoadXml(body);
        string reqtext=_document.SelectSingleNode("rs").InnerText;
        // A reply of -1,-1 leaves reqid and url unchanged; otherwise the text is split on
        // semicolons, so 12;x gives reqid 12 and url x.
        if(reqtext!="-1,-1") {
          string[] reqs=reqtext.Split(';');
          updateInfo.reqid=reqs[0];
          updateInfo.url=reqs[1];
        }
      }
    }

    private void download(UpdateInfo updateInfo) {

      StringBuilder _request=new StringBuilder();
      _request.Append("<DALVARIA>");
      _request.Append("<url>");
      _request.Append(updateInfo.url);
      _request.Append("</url>");
      _request.Append("</DALVARIA>");

      DownLoadUtil _download=new DownLoadUtil();
      Dictionary<string, object> _obj=new Dictionary<string, object>();
      _obj.Add("xml", _request.ToString());

      DownLoadUtil.ComplateDelegate complete=new DownLoadUtil.ComplateDelegate(
        (Dictionary<string, object> obj) => {
          // The request id is released before the file is checked, so it is freed whether or not
          // the package is usable.
          DoRemove(updateInfo.reqid);

          string _file=obj["downfile"] as string;
          if(!checkMd5(_file, updateInfo.md5value)) {
            File.Delete(_file);
            return;
          }

          if(!Directory.Exists(_dir_z))
            Directory.CreateDirectory(_dir_z);

          DirectoryInfo _dir=new DirectoryInfo(_dir_z);
          FileInfo[] _files=_dir.GetFiles();

          // The z folder is emptied so files from an earlier package are not copied again by
          // Clone.
          foreach(FileInfo _finfo in _files) {
            File.Delete(_finfo.FullName);
          }

          if(isDebug) {
            DgUtil.showTip(null, "下载完成", DgUtil._INFO);
          }
          // Files are copied only after a successful unpack; the archive itself is deleted either
          // way.
          bool _unzipped=UZip(_dir_z, _file);
          File.Delete(_file);
          if(!_unzipped)
            return;
          Clone(_dir_z, updateInfo);
          if(isDebug) {
            DgUtil.showTip(null, "升级完成", DgUtil._INFO);
          }

          StartMainExE(updateInfo);
        }
        );

      DownLoadUtil.ErrorDelegate error=new DownLoadUtil.ErrorDelegate(
        (Dictionary<string, object> obj, Exception e) => {
          // A failed download also releases the request id; the next loop pass starts again from
          // the version check.
          DoRemove(updateInfo.reqid);
        }
        );

      _obj.Add("complete", complete);
      _obj.Add("error", error);

      try {
        _download.DoDown(_obj);
      }
      catch(Exception e) {
        // Reached when DoDown throws before its own try, such as on a missing url element or a
        // failure opening the local file.
        DoRemove(updateInfo.reqid);
        if(isDebug) {
          Console.WriteLine(e);
          DgUtil.showTip(null, "下载错误，稍等重试", DgUtil._ERROR);
        }
      }
    }

    private bool checkMd5(string filename, string md5value) {
      if(!File.Exists(filename))
        return false;

      string _md5value=Sign.GetMd5(filename);
      // Compared with Equals, so the case and format of the server value must match what
      // Sign.GetMd5 returns.
      return _md5value.Equals(md5value);
    }

    private void DoRemove(string id) {
      Do.Ws(GetRequestXml("DALVARIA_GARMEDEX_UPDATE_FINISH", "<id>"+id+"</id>"), isDebug);
    }

    private bool UZip(string path, string locfile) {
      try {
        // The trailing separator makes the prefix test below match only paths inside the folder,
        // not a sibling such as z2.
        string _base=Path.GetFullPath(path+"\\");
        using(ZipInputStream zipstream=new ZipInputStream(File.OpenRead(locfile))) {
          ZipEntry entry;
          while((entry=zipstream.GetNextEntry())!=null) {
            if(entry.Name==String.Empty) {
              continue;
            }
            string _target=Path.GetFullPath(path+"\\"+entry.Name);
            // Entries whose resolved path leaves the folder, such as ..\x, are skipped instead of
            // written.
            if(!_target.StartsWith(_base, StringComparison.OrdinalIgnoreCase)) {
              continue;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(_target));
            if(entry.IsDirectory) {
              continue;
            }
            using(FileStream streamWriter=File.Create(_target)) {
              int size=2048;
              byte[] data=new byte[2048];
              while(true) {
                size=zipstream.Read(data, 0, data.Length);
                if(size>0) {
                  streamWriter.Write(data, 0, size);
                }
                else {
                  break;
                }
              }
            }
          }
        }
      }
      catch(Exception e) {
        if(isDebug) {
          Console.WriteLine(e);
          DgUtil.showTip(null, "解压缩错误", DgUtil._ERROR);
        }
        return false;
      }
      return true;
    }

    private void Clone(string path, UpdateInfo updateInfo) {

      DirectoryInfo _dir=new DirectoryInfo(path);
      // Files are installed into the parent of the z folder, which is the working directory.
      string parentpath=_dir.Parent.FullName;

      isStart=false;
      //关闭主进程
      foreach(Process proc in Process.GetProcessesByName(updateInfo.mainExe)) {
        proc.Kill();
        proc.WaitForExit();
        isStart=true;
      }

      Thread.Sleep(1000);

      LogUtil _log=LogUtil.newInstall();

      //更新运行中的文件
      foreach(string _file in updateInfo.ef) {
        // Each ef name present in the package is copied over the installed file and then removed
        // from the z folder; names absent from the package are skipped.
        if(File.Exists(path+@"\"+_file)) {
          Thread.Sleep(1000);
          _log.wr("更新文件："+_file);
          File.Copy(path+@"\"+_file, parentpath+@"\"+_file, true);
          Thread.Sleep(1000);
          File.Delete(path+@"\"+_file);
        }
      }
      Computer _computer=new Computer();
      string _tail=".q";
      //更新不能运行中的文件
      foreach(string _file in updateInfo.nef) {
        // For nef names the installed file is renamed to name.q instead of overwritten, and App
        // deletes .q files on its next start. If name.q already exists it is first renamed aside:
        // a.dll.q becomes a.dll plus a number from 0 to 999 plus .q, for example a.dll417.q.
        if(File.Exists(parentpath+@"\"+_file)) {
          if(File.Exists(parentpath+@"\"+_file+_tail)) {
            // RenameFile takes only the new file name, so the file stays in the same folder.
            _computer.FileSystem.RenameFile(parentpath+@"\"+_file+_tail, _file+new Random().Next(1000)+_tail);
          }
          _computer.FileSystem.RenameFile(parentpath+@"\"+_file, _file+_tail);
        }
        if(File.Exists(path+@"\"+_file)) {
          File.Copy(path+@"\"+_file, parentpath+@"\"+_file, true);
        }
      }
    }

    private void StartMainExE(UpdateInfo updateInfo) {
      // The main program is started only if Clone killed one, by a relative .exe name resolved
      // against the working directory.
      if(isStart) {
        DgUtil.showTip(null, "启动主程序", DgUtil._INFO);

        string filename=updateInfo.mainExe+".exe";
        ProcessStartInfo _start=new ProcessStartInfo();
        _start.WorkingDirectory=Directory.GetCurrentDirectory();
        _start.FileName=filename;
        Process.Start(_start);
      }
    }
  }
}
