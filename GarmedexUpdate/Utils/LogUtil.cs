/*
 * Appends timestamped lines to update.log in the working directory through a lazily created shared
 * instance, opening and closing the file on every write.
 */
using System;
using System.IO;

namespace GarmedexUpdate.Utils {
  class LogUtil {

    static LogUtil logUtil;

    public static LogUtil newInstall() {
      if(logUtil==null) {
        logUtil=new LogUtil();
        return logUtil;
      }
      return logUtil;
    }

    public void wr(string obj) {

      string _filename=Directory.GetCurrentDirectory()+"\\update.log";

      if(!File.Exists(_filename)) {
        FileStream _fs=new FileStream(_filename, FileMode.CreateNew, FileAccess.Write);
        _fs.Close();
      }
      else {
        FileInfo _fi=new FileInfo(_filename);
        // Above 10485760 bytes (10 MiB) the log is deleted and started empty rather than trimmed.
        if(_fi.Length>10485760) {
          _fi.Delete();
          FileStream _fs=new FileStream(_filename, FileMode.CreateNew, FileAccess.Write);
          _fs.Close();
        }
      }

      FileStream fs=new FileStream(_filename, FileMode.Append, FileAccess.Write);
      StreamWriter sw=new StreamWriter(fs);
      // Each line is the local time, a colon and the message.
      sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH：mm：ss：ffff")+":"+obj);
      sw.Close();
      fs.Close();
    }
  }
}
