/*
 * Modal waiting window that checks a DLL described in an XML string and downloads it when it is
 * missing or its version differs. The dictionary must hold an "xml" string and may hold "complete"
 * and "error" callbacks. The constructor shows the window modally, and the Loaded handler runs
 * Doit on a background thread. Doit reports through one of the callbacks and passes the window as
 * "win", so the caller can close it.
 */
using britenex.Model;
using britenex.Utils;
using ThreeTicketInOne.Utils.DownLoad;
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml;
using System.IO;
using System.Runtime;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;
using System.Runtime.CompilerServices;

namespace britenex.Content.pub
{
	public partial class W_wating 
	{
		/// <summary>
		/// Callbacks receive the keys "win", "msg" and "code", and they run on the worker thread,
		/// not the UI thread.
		/// </summary>
		public delegate void ComplateDelegate(Dictionary<string, object> obj);

		public delegate void ErrorDelegate(Dictionary<string, object> obj, Exception e);
		private Dictionary<string, object> _obj;

		public W_wating()
		{
		    this.InitializeComponent();
		    Owner = Application.Current.MainWindow;
			ShowDialog();
		}

		/// <summary>
		/// ShowDialog blocks, so this constructor returns only after the window closes; without an
		/// "xml" key it shows an error tip and closes instead.
		/// </summary>
		public W_wating(Dictionary<string, object> obj)
		{
			this._obj = obj;
			this.InitializeComponent();
			if (this._obj == null || !this._obj.ContainsKey("xml"))
			{
				DgUtil.showTip(null, "参数错误", DgUtil._ERROR);
				
				base.Close();        
			}
			else
			{
				Owner = Application.Current.MainWindow;
				ShowDialog();				
			}
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			new Thread(delegate()
			{
				this.Doit();
			})
			{
				IsBackground = true
			}.Start();
		}

		private void LoadDll()
		{
		}

		private void Doit()
		{
			string xml = this._obj["xml"] as string;
			// Strings shorter than 10 characters are rejected without parsing; the callback gets
			// code "-1", while the wrapped message carries "-9".
			if (xml.Length < 10)
			{
				if (this._obj.ContainsKey("error"))
				{
					ErrorDelegate errorDelegate = this._obj["error"] as ErrorDelegate;
					Dictionary<string, object> obj = new Dictionary<string, object>();
					obj.Add("win", this);
					obj.Add("msg", DownUtils.DoJG("-9", "xml参数错误"));
					obj.Add("code", "-1");
					errorDelegate(obj, new Exception("xml参数错"));
				}
			}
			else
			{
				string msg = String.Empty;
				string code = string.Empty;
				try
				{
					XmlDocument xmlDocument = new XmlDocument();
					// With no resolver, DTDs and external entities are not fetched during parsing.
					xmlDocument.XmlResolver = null;
				
					xmlDocument.LoadXml(xml);
					// A missing node makes SelectSingleNode return null, and the resulting
					// exception is handled by the catch below as an error.
					string filename = xmlDocument.SelectSingleNode("SCJS/dll/filename").InnerText;
					string version = xmlDocument.SelectSingleNode("SCJS/dll/version").InnerText;
					msg = filename;
					code = "0";
					bool needDownload = false;
					string dllPath = string.Format("{0}{1}.dll", AppDomain.CurrentDomain.BaseDirectory, filename);
					if (!File.Exists(dllPath))
					{
						needDownload = true;
						msg += "，文件不存在";
					}
					else
					{
						FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(dllPath);
						if (version != versionInfo.FileVersion)
						{
							needDownload = true;
							msg += "，文件版本不一致";
						}
					}
					if (needDownload)
					{
						string url = xmlDocument.SelectSingleNode("SCJS/dll/update/url").InnerText;
						string md5 = xmlDocument.SelectSingleNode("SCJS/dll/md5").InnerText;
						msg += ",下载";
						DownUtils.DoDown(url, AppDomain.CurrentDomain.BaseDirectory, md5, msg, code);
					}
					if (this._obj.ContainsKey("complete"))
					{
						ComplateDelegate complateDelegate = this._obj["complete"] as ComplateDelegate;
						Dictionary<string, object> obj = new Dictionary<string, object>();
						// This suffix is appended even when no download was needed, and code stays
						// "0".
						msg += "，下载解压完成";
						obj.Add("win", this);
						obj.Add("msg", DownUtils.DoJG(code, msg));
						obj.Add("code", code);
						complateDelegate(obj);
					}
				}
				catch (Exception e)
				{
					code = "-1";
					//弹出异常详情
					if (SysInfo.isDebug)
					{
						DgUtil.showTip(null, code + ":" + msg, DgUtil._INFO);
					}
					if (this._obj.ContainsKey("error"))
					{
						ErrorDelegate errorDelegate = this._obj["error"] as ErrorDelegate;
						Dictionary<string, object> obj = new Dictionary<string, object>();
						obj.Add("win", this);
						obj.Add("msg", e.Message);
						obj.Add("code", code);
						errorDelegate(obj, e);
					}
				}
			}
		}
	}
}
