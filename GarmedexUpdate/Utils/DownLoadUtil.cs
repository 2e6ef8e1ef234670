/*
 * Downloads the file named by the url element of an XML string into a down folder under the
 * working directory, writing first to a .z file and then copying it to the final name. Input and
 * results travel in one dictionary: xml goes in, downfile is added on success, and optional
 * complete and error delegates are called from inside the method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace GarmedexUpdate.Utils {
  /// <summary>
  /// 断点续传下载类,实现对指定url资源进行下载
  /// </summary>
  class DownLoadUtil {

    public delegate void ComplateDelegate(Dictionary<string, object> obj);

    public delegate void ErrorDelegate(Dictionary<string, object> obj, Exception e);

    private string _temp_dir=Directory.GetCurrentDirectory()+@"\down";

    /// <summary>
    /// 开始下载过程
    /// </summary>
    public void DoDown(Dictionary<string, object> obj) {

      if(!obj.ContainsKey("xml"))
        return;

      string _xml=obj["xml"] as string;

      initDir();

      System.Xml.XmlDocument xm=new System.Xml.XmlDocument();

      xm.LoadXml(_xml);

      string url=xm.SelectSingleNode("DALVARIA/url").InnerText;

      // The random query value changes the URL on each call; Segments excludes the query, so the
      // local name is only the last path segment.
      url=url+"?time="+new Random().NextDouble();

      Uri _uri=new Uri(url);

      string _locfile=_temp_dir+@"\"+_uri.Segments.Last()+".z";
      string _filename=_temp_dir+@"\"+_uri.Segments.Last();
      FileStream _fstream;
      if(File.Exists(_locfile)) {
        _fstream=new FileStream(_locfile, FileMode.Append, FileAccess.Write, FileShare.Write);
      }
      else {
        _fstream=new FileStream(_locfile, FileMode.Create);
      }

      try {

        LogUtil _log=LogUtil.newInstall();

        HttpWebRequest _hrq=WebRequest.Create(url) as HttpWebRequest;
        // A first request reads only the total size; when the partial file is at least that long,
        // no body is fetched and the file is used as is.
        long filesize=_hrq.GetResponse().ContentLength;
        _hrq.Abort();

        _log.wr("文件："+_uri.Segments.Last()+"；文件大小："+filesize);

        if(_fstream.Length<filesize) {
          _hrq=WebRequest.Create(url) as HttpWebRequest;
          // With bytes already on disk, a range request resumes from there: 40000 bytes of 100000
          // gives AddRange(40000) and a ContentLength of 60000.
          if(_fstream.Length>0) {
            _hrq.AddRange((int)_fstream.Length);
            _log.wr("文件："+_uri.Segments.Last()+"；启动断点续传！");
          }
          var webResponse=_hrq.GetResponse();
          var count=webResponse.ContentLength;

          _log.wr("文件："+_uri.Segments.Last()+"；需下载文件大小："+count);

          byte[] bytes=new byte[1024*50];
          using(var stream=webResponse.GetResponseStream()) {
            int bytesRead;
            while((bytesRead=stream.Read(bytes, 0, bytes.Length))>0) {
              _fstream.Write(bytes, 0, bytesRead);
              stream.Flush();
            }
          }
          webResponse.Close();
        }

        _fstream.Close();
        _hrq.Abort();

        File.Copy(_locfile, _filename, true);
        File.Delete(_locfile);

        obj.Add("downfile", _filename);

        // The complete delegate runs inside the try, so an exception it throws is caught below and
        // reported through the error delegate.
        if(obj.ContainsKey("complete")) {
          ComplateDelegate _comp=obj["complete"] as ComplateDelegate;
          if(_comp!=null)
            _comp(obj);
        }

      }
      catch(Exception e) {
        _fstream.Close();
        Console.WriteLine(e.Message);
        Console.WriteLine(e.StackTrace);

        if(obj.ContainsKey("error")) {
          ErrorDelegate _err=obj["error"] as ErrorDelegate;
          if(_err!=null)
            _err(obj, new Exception("网络异常，下载失败"));
        }
      }
    }

    private void initDir() {

      if(!Directory.Exists(_temp_dir))
        Directory.CreateDirectory(_temp_dir);

      DirectoryInfo _dir=new DirectoryInfo(_temp_dir);
      FileInfo[] _files=_dir.GetFiles();

      foreach(FileInfo _file in _files) {
        File.Delete(_file.FullName);
      }
    }
  }
}
