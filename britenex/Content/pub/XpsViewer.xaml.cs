/*
 * Shows an XPS document in a draggable, resizable window, taking it from a local cache path when
 * the file exists and otherwise handing a download to FileQueue. Every constructor except the
 * parameterless one builds a local path and a URL and passes both to downFileThen; the (id, lx)
 * constructor does this on a background thread. downFileThen opens the file through the window's
 * Dispatcher, and a file that fails to open is deleted and downloaded again. The static handlers
 * take the DocumentViewer given to FileQueue.Queue and walk up to its Grid and window, then either
 * show the downloaded file or close the window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Xps.Packaging;
using britenex.Utils;
using System.Threading;
using ThreeTicketInOne.Utils.DownLoad;

namespace britenex.Content.pub
{
    /// <summary>
    /// XpsViewer.xaml 的交互逻辑
    /// </summary>
    public partial class XpsViewer : Window
    {
        private Thread wsThread = null;
        private string id;
        private string lx;
        // The shown document; the viewer reads its pages as needed, so it is closed only when the
        // window closes or another document replaces it.
        private XpsDocument xpsDoc;

        public XpsViewer()
        {
            InitializeComponent();
        }

        public XpsViewer(string id,string lx)
        {
            InitializeComponent(); 
		    this.id = id;
		    this.lx = lx;    
            // Runs getFileInfo off the UI thread, and IsBackground lets the process exit without
            // waiting for it.
            wsThread = new Thread(new ThreadStart(this.getFileInfo));
            wsThread.IsBackground = true;
            wsThread.Start();
        }

        public XpsViewer(string dir, string name,string url,bool fullUrl)
        {
            InitializeComponent();
            // The path is relative to the working directory: dir "doc" and name "a.xps" give
            // "<cwd>\doc\a.xps".
            string bb_path = Directory.GetCurrentDirectory() + "\\" + dir + "\\" + name;
            // 记录文档查看日志  
            SoftUtil.doLog(SoftUtil._XPS, name);
            
		    // Here url is passed on as given, with no base prefix added.
		    this.downFileThen(bb_path, url);
        }

        public XpsViewer(string dir, string name, string url)
        {
            InitializeComponent();
            string bb_path = Directory.GetCurrentDirectory() + "\\" + dir + "\\" + name;
            // 记录文档查看日志  
            SoftUtil.doLog(SoftUtil._XPS, name);

            // url needs a leading slash: "/file/a.xps" becomes FileUrl + "/garmedex/file/a.xps".
            this.downFileThen(bb_path, StaticUrl.FileUrl + "/garmedex" + url);
        }

        private void getFileInfo()
        {
            string biaodan_path = Directory.GetCurrentDirectory () + "\\doc\\manual.xps";
		    // 现在xps文件已经放在制作平台服务器上
		    string url = StaticUrl.FileUrl + "/garmedex/file/xx/manual.xps";

		    downFileThen(biaodan_path, url);
        }

        private void downFileThen(String file, String url)
	    {	
		    // A missing file is queued for download with XpsViewerx as the object handed along,
		    // which is the DocumentViewer the static handlers below expect as obj. Nothing is
		    // opened until then.
		    if(!File.Exists(file)) {
                FileQueue.Queue(new FileInfo(file),url, null, XpsViewerx);
			    return;
		    }
		    // Dispatcher.Invoke runs the opening on the UI thread whether the caller is that
		    // thread or the background one. It rethrows any exception here, so the catch below
		    // sees it.
		    try
		    {
			    //XPS文档					
			    Dispatcher.Invoke(new Action(() =>
			    {
                    xpsDoc = new XpsDocument(file, FileAccess.Read);
                    wp.Stop();
                    XpsViewerx.Document = xpsDoc.GetFixedDocumentSequence();
                    this.XpsViewerx.FitToWidth();
			    }));
		    }
		    catch 
		    {
			    // A file that cannot be opened is discarded. The half-open document is closed and
			    // the file deleted, so the recursive call finds the file missing and queues a
			    // fresh download.
			    if (xpsDoc != null)
			    {
				    xpsDoc.Close();
				    xpsDoc = null;
			    }
			    File.Delete(file);
			    downFileThen(file, url);					
		    }
	    }

        /// <summary>
        /// obj must be a DocumentViewer whose direct parent is a Grid, the root of an XpsViewer.
        /// Otherwise viewer, g or v is null and the following lines throw.
        /// </summary>
        public static void FileQueue_OnXpsComplate(FileInfo fi, string url, Object obj, Object _wp)
        {
            DocumentViewer viewer = obj as DocumentViewer;
            Grid g = viewer.Parent as Grid;
            // Invoke lets FileQueue pass a failure to open the file on to OnXpsError.
            viewer.Dispatcher.Invoke(new Action(() =>
            {
                // stop wait progress
                WaitingProgress cp = ControlsSearchHelper.GetChildObject<WaitingProgress>(g, "");
                cp.Stop();
                // bring it in 
                XpsViewer v = g.Parent as XpsViewer;
                // Closes the document already shown, so its file is released before the new one
                // replaces it.
                if (v.xpsDoc != null)
                {
                    v.xpsDoc.Close();
                }
                v.xpsDoc = new XpsDocument(fi.FullName, FileAccess.Read);
                viewer.Document = v.xpsDoc.GetFixedDocumentSequence();
                viewer.FitToWidth();
            }));
        }

        public static void FileQueue_OnXpsError(Object obj, Exception e)
        {
            DocumentViewer viewer = obj as DocumentViewer;
            Grid g = viewer.Parent as Grid;
            // BeginInvoke queues the close and the error tip without blocking the calling thread.
            g.Dispatcher.BeginInvoke(new Action(() =>
            {
                XpsViewer v = g.Parent as XpsViewer;
                v.Close();
                DgUtil.showTip(null, "获取信息失败，请检查网络环境！", DgUtil._ERROR);
            }));
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so the press is checked first.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                this.DragMove();
        }

        private void xpsviewSizechanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the page width matched to the viewer after each resize.
            XpsViewerx.FitToWidth();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (xpsDoc != null)
            {
                xpsDoc.Close();
            }
        }

        private void DazzleButton_Click(object sender, RoutedEventArgs e)
        {
            // Any state other than Normal, including Minimized, goes back to Normal.
            if (WindowState == System.Windows.WindowState.Normal)
            {
                WindowState = System.Windows.WindowState.Maximized;
            }
            else
            {
                WindowState = System.Windows.WindowState.Normal;
            }
        }
    }
}
