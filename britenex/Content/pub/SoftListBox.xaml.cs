/*
 * Shows a list of Soft items and drives each one through download, install and open, keyed by the
 * integer value of its regpath. Setting SourcesIn rebuilds the softs dictionary and binds the
 * list, and each row's StackPanel holds a hidden "regpath" TextBlock, a "pb" progress bar and a
 * button. A button press dispatches on isExists: "D" queues a download through FileQueue, "I"
 * installs and "E" opens. FileQueue.OnComplate then sets the row to "I", and a finished install
 * sets it to "E" and stores the install path in KhPath.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using britenex.pojo;
using britenex.Utils;
using ThreeTicketInOne.Pojo;
using ThreeTicketInOne.Utils.DownLoad;

namespace britenex.Content.pub
{
    /// <summary>
    /// SoftListBox.xaml 的交互逻辑
    /// </summary>
    public partial class SoftListBox : UserControl
    {
        public SoftListBox()
        {
            // softs is created before the event subscription because the completion handler reads
            // it.
            InitializeComponent();
            softs = new Dictionary<int, Soft>();
            // The event is reached through the FileQueue type, so every SoftListBox instance
            // receives each completion, including downloads started by other lists.
            FileQueue.OnComplate += FileQueue_OnComplate;
        }

        /// <summary>
        /// 列表中的下载完成(obj 为该项的 StackPanel): 该软件可安装(I)
        /// </summary>
        private void FileQueue_OnComplate(FileInfo fi, string url, object obj, object wp, object soft)
        {
            var sp = obj as StackPanel;
            // Completions whose object is not a row panel are ignored here.
            if (sp == null)
            {
                return;
            }
            // Reading and changing the row's controls is queued on the panel's dispatcher, the
            // thread that owns them.
            sp.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The hidden TextBlock holds the same regpath text that keys softs, so a
                // non-numeric value throws FormatException here.
                int key = Int32.Parse(ControlsSearchHelper.GetChildObject<TextBlock>(sp, "regpath").Text);
                // 每个列表都收到完成事件，只处理本列表中的项
                if (!softs.ContainsKey(key))
                {
                    return;
                }
                softs[key].isExists = "I";
                ControlsSearchHelper.GetChildObject<ProgressBar>(sp, "pb").Visibility = Visibility.Collapsed;
                // The row's button is looked up by an empty name, as it is elsewhere in this
                // class.
                var btn = ControlsSearchHelper.GetChildObject<Button>(sp, "");
                btn.Content = "安装";
                btn.IsEnabled = true;
            }));
        }
        /// <summary>
        /// Maps the parsed regpath to its Soft, is rebuilt on every SourcesIn change, and its
        /// isExists and KhPath values record each item's progress.
        /// </summary>
        private Dictionary<int, Soft> softs;

        public List<Soft> SourcesIn
        {
            get { return (List<Soft>)GetValue(SourceInProperty); }
            set { SetValue(SourceInProperty, value); }
        }

        /// <summary>
        /// Although registered with RegisterAttached, it is used as this control's own property,
        /// and its change callback rebuilds the lookup.
        /// </summary>
        public static readonly DependencyProperty SourceInProperty =
            DependencyProperty.RegisterAttached("SourcesIn", typeof(List<Soft>), typeof(SoftListBox),
                                                new PropertyMetadata(OnSourceIn));

        private static void OnSourceIn(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var obj1 = obj as SoftListBox;

            var ss = e.NewValue as List<Soft>;
            // Entries are cleared and then re-added, so a duplicate regpath makes Dictionary.Add
            // throw ArgumentException and a null new value makes the loop throw.
            obj1.softs.Clear();
            foreach (var soft in ss)
            {
                obj1.softs.Add(Int32.Parse(soft.regpath), soft);
            }
            // The list shows the same List instance whose items are indexed in softs.
            obj1.qbxx.ItemsSource = ss;
        }

        /// <summary>
        /// Returns the live dictionary, so callers see later state changes.
        /// </summary>
        public Dictionary<int, Soft> GetSofts()
        {
            return softs;
        }

        private void qbxx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marking the event handled stops it from reaching SelectionChanged handlers further
            // up the tree.
            e.Handled = true;
        }

        private void Button_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var btn = sender as Button;
            var sp = btn.Parent as StackPanel;
            string regpath = ControlsSearchHelper.GetChildObject<TextBlock>(sp, "regpath").Text;

            // The row's regpath must be in softs, or the lookup throws KeyNotFoundException.
            var soft = softs[Int32.Parse(regpath)];
            var pb = ControlsSearchHelper.GetChildObject<ProgressBar>(sp, "pb");

            // The bar is set to determinate with a 0–100 range before the download starts.
            if (soft.isExists.Equals("D"))//下载
            {
                SoftUtil.doLog(regpath,SoftUtil._DOWNLOAD);

                if (pb != null)
                {
                    pb.Visibility = Visibility.Visible;
                    pb.IsIndeterminate = false;
                    pb.Maximum = 100;
                    pb.Minimum = 0;
                }

                btn.Content = "下载中";
                btn.IsEnabled = false;
                // The file is saved as softDir\softFileName, and the URL is FileUrl + "/garmedex"
                // + softUrl + "/" + softFileName, so softUrl "/a" with "x.exe" gives
                // FileUrl/garmedex/a/x.exe. The row panel and bar are passed to the queue along
                // with the file.
                FileQueue.Queue(new FileInfo(soft.softDir + "\\" + soft.softFileName),
                                         StaticUrl.FileUrl + "/garmedex" + soft.softUrl + "/" + soft.softFileName, null, sp, pb, null);
            }
            else if (soft.isExists.Equals("I") || soft.isExists.Equals("E"))//安装或打开
            {
                openSoft(soft, sp);
            }
        }

        /// <summary>
        /// Installs when isExists is "I" and opens when it is "E", choosing the method by softEx:
        /// "register" runs a process and "dll" works on an archive.
        /// </summary>
        private void openSoft(Soft soft, Object spl)
        {
            // The process is only started in the "register" branches.
            var p = new Process();
            // Needed for the Exited handler below to be raised.
            p.EnableRaisingEvents = true;
            if (soft.isExists.Equals("I"))
            {
                SoftUtil.doLog(soft.regpath, SoftUtil._INSTALL);
                if (soft.softEx.Equals("register"))//如果是exe安装文件
                {
                    p.StartInfo.WorkingDirectory = soft.softDir;
                    p.StartInfo.FileName = soft.softFileName;
                    //绑定process的exited事件
                    p.Exited += (object sender, EventArgs e) =>
                    {
                        LogUtil.wr(soft.regvalue);
                        LogUtil.wr(soft.regoffset);
                        LogUtil.wr(soft.regname);
                        // After the installer exits, the install path is read back through the
                        // registry, and when it is null the row keeps its "I" state.
                        string _path = SoftUtil.GetPathFromRegister(soft);
                        if (_path != null)
                        {
                            // Exited is raised off the UI thread, so the window and row updates go
                            // through the dispatcher.
                            Dispatcher.BeginInvoke(new Action(() =>
                                                                  {
                                                                      var wr = new W_refresh();
                                                                      wr.ShowActivated = true;
                                                                      wr.Owner = Application.Current.MainWindow;
                                                                      wr.Show();
                                                                      wr.Doit();
                                                                      var sp = spl as StackPanel;
                                                                      ControlsSearchHelper.GetChildObject<Button>(sp, "")
                                                                          .Content = "打开";
                                                                      var key = soft.regpath;
                                                                      int _key = int.Parse(key);
                                                                      // The entry becomes "E" with the registry path, so
                                                                      // the next press opens the program from there.
                                                                      Soft _soft = softs[_key];
                                                                      _soft.isExists = "E";
                                                                      _soft.KhPath = _path;
                                                                      softs.Remove(_key);
                                                                      softs.Add(_key, _soft);
                                                                  }));
                        }

                    };
                    p.Start();
                    // Leaves before the "dll" handling.
                    return;
                }
                else if (soft.softEx.Equals("dll"))//如果时文件类型的
                {
                    //定义开票软件安装路径
                    soft.KhPath = Directory.GetCurrentDirectory() + "\\" + soft.softDir;
                    //解压到该级目录下
                    SoftUtil.UZip(soft);
                    //删除压缩包
                    File.Delete(soft.KhPath + "\\" + soft.softFileName);
                    //把目录下的文件，都复制到根目录，并删除源文件
                    var r = new DirectoryInfo(soft.KhPath);
                    // Each extracted file is copied flat into the working directory, overwriting
                    // existing ones. A failed copy is ignored, and the source file is deleted
                    // either way.
                    FileInfo[] fs = r.GetFiles();
                    foreach (var fi in fs)
                    {
                        try
                        {
                            try
                            {
                                File.Copy(soft.KhPath + "\\" + fi, Directory.GetCurrentDirectory() + "\\" + fi, true);
                            }
                            catch
                            {

                            }
                        }
                        finally
                        {
                            File.Delete(soft.KhPath + "\\" + fi);
                        }
                    }

                    //改变容器针对该软件的属性
                    var sp = spl as StackPanel;
                    ControlsSearchHelper.GetChildObject<Button>(sp, "").Content = "打开";
                    var _key = soft.regpath;
                    int key = int.Parse(_key);
                    Soft _soft = softs[key];
                    _soft.isExists = "E";
                    // The files now live in the working directory, so that is where later opens
                    // look.
                    _soft.KhPath = Directory.GetCurrentDirectory();
                    //重新添加该类到字典
                    softs.Remove(key);
                    softs.Add(key, _soft);
                }
            }
            else if (soft.isExists.Equals("E"))
            {
                //记录日志
                SoftUtil.doLog(soft.regpath, SoftUtil._OPEN);
                if (soft.softEx.Equals("register"))
                {
                    try
                    {
                        // Runs openfile from KhPath, and any failure to start shows a dialog
                        // asking for a new download.
                        p.StartInfo.WorkingDirectory = soft.KhPath;
                        p.StartInfo.FileName = soft.openfile;
                        p.Start();
                    }
                    catch
                    {
                        DgUtil.showDg("出错啦！", "没有找到该软件，请重新下载！");
                        return;
                    }
                }
                else if (soft.softEx.Equals("dll") && int.Parse(soft.regpath) == SoftUtil._FPGL)
                {
                    SoftUtil.openDll(soft);

                }
            }

        }

        private static void checkFile(ListBox lb)
        {
        }

    }
}
