using System;
using System.Text;
using System.Runtime.InteropServices;
namespace britenex.Utils.Sys
{
    /// <summary>
    /// Finds a top-level window of one process by title and writes text into its edit controls by
    /// their order of enumeration.
    /// </summary>
    class WindowUtil
    {
        #region 枚举winform消息 ToMessage
        const int WM_CREATE = 0x0001;
        const int WM_DESTROY = 0x0002;
        const int WM_MOVE = 0x0003;
        const int WM_SIZE = 0x0005;
        const int WM_ACTIVATE = 0x0006;
        const int WM_SETFOCUS = 0x0007;
        const int WM_KILLFOCUS = 0x0008;
        const int WM_ENABLE = 0x000A;
        const int WM_SETREDRAW = 0x000B;
        const int WM_SETTEXT = 0x000C;
        const int WM_GETTEXT = 0x000D;
        const int WM_GETTEXTLENGTH = 0x000E;
        const int WM_PAINT = 0x000F;
        const int WM_CLOSE = 0x0010;
        const int WM_QUERYENDSESSION = 0x0011;
        const int WM_QUIT = 0x0012;
        const int WM_QUERYOPEN = 0x0013;
        const int WM_ERASEBKGND = 0x0014;
        const int WM_SYSCOLORCHANGE = 0x0015;
        const int WM_ENDSESSION = 0x0016;
        const int WM_SHOWWINDOW = 0x0018;
        const int WM_ACTIVATEAPP = 0x001C;
        const int WM_FONTCHANGE = 0x001D;
        const int WM_TIMECHANGE = 0x001E;
        const int WM_CANCELMODE = 0x001F;
        const int WM_SETCURSOR = 0x0020;
        const int WM_MOUSEACTIVATE = 0x0021;
        const int WM_CHILDACTIVATE = 0x0022;
        const int WM_QUEUESYNC = 0x0023;
        const int WM_GETMINMAXINFO = 0x0024;
        const int WM_PAINTICON = 0x0026;
        const int WM_ICONERASEBKGND = 0x0027;
        const int WM_NEXTDLGCTL = 0x0028;
        const int WM_SPOOLERSTATUS = 0x002A;
        const int WM_DRAWITEM = 0x002B;
        const int WM_MEASUREITEM = 0x002C;
        const int WM_VKEYTOITEM = 0x002E;
        const int WM_CHARTOITEM = 0x002F;
        const int WM_SETFONT = 0x0030;
        const int WM_GETFONT = 0x0031;
        const int WM_SETHOTKEY = 0x0032;
        const int WM_GETHOTKEY = 0x0033;
        const int WM_QUERYDRAGICON = 0x0037;
        const int WM_COMPAREITEM = 0x0039;
        const int WM_COMPACTING = 0x0041;
        const int WM_WINDOWPOSCHANGING = 0x0046;
        const int WM_WINDOWPOSCHANGED = 0x0047;
        const int WM_POWER = 0x0048;
        const int WM_COPYDATA = 0x004A;
        const int WM_CANCELJOURNA = 0x004B;
        const int WM_NOTIFY = 0x004E;
        const int WM_INPUTLANGCHANGEREQUEST = 0x0050;
        const int WM_INPUTLANGCHANGE = 0x0051;
        const int WM_TCARD = 0x0052;
        const int WM_HELP = 0x0053;
        const int WM_USERCHANGED = 0x0054;
        const int WM_NOTIFYFORMAT = 0x0055;
        const int WM_STYLECHANGING = 0x007C;
        const int WM_STYLECHANGED = 0x007D;
        const int WM_DISPLAYCHANGE = 0x007E;
        const int WM_GETICON = 0x007F;
        const int WM_SETICON = 0x0080;
        const int WM_NCCREATE = 0x0081;
        const int WM_NCDESTROY = 0x0082;
        const int WM_NCCALCSIZE = 0x0083;
        const int WM_NCHITTEST = 0x0084;
        const int WM_NCPAINT = 0x0085;
        const int WM_NCACTIVATE = 0x0086;
        const int WM_GETDLGCODE = 0x0087;
        const int WM_NCMOUSEMOVE = 0x00A0;
        const int WM_NCLBUTTONDOWN = 0x00A1;
        const int WM_NCLBUTTONUP = 0x00A2;
        const int WM_NCLBUTTONDBLCLK = 0x00A3;
        const int WM_NCRBUTTONDOWN = 0x00A4;
        const int WM_NCRBUTTONUP = 0x00A5;
        const int WM_NCRBUTTONDBLCLK = 0x00A6;
        const int WM_NCMBUTTONDOWN = 0x00A7;
        const int WM_NCMBUTTONUP = 0x00A8;
        const int WM_NCMBUTTONDBLCLK = 0x00A9;
        const int WM_KEYDOWN = 0x0100;
        const int WM_KEYUP = 0x0101;
        const int WM_CHAR = 0x0102;
        const int WM_DEADCHAR = 0x0103;
        const int WM_SYSKEYDOWN = 0x0104;
        const int WM_SYSKEYUP = 0x0105;
        const int WM_SYSCHAR = 0x0106;
        const int WM_SYSDEADCHAR = 0x0107;
        const int WM_INITDIALOG = 0x0110;
        const int WM_COMMAND = 0x0111;
        const int WM_SYSCOMMAND = 0x0112;
        const int WM_TIMER = 0x0113;
        const int WM_HSCROLL = 0x0114;
        const int WM_VSCROLL = 0x0115;
        const int WM_INITMENU = 0x0116;
        const int WM_INITMENUPOPUP = 0x0117;
        const int WM_MENUSELECT = 0x011F;
        const int WM_MENUCHAR = 0x0120;
        const int WM_ENTERIDLE = 0x0121;
        const int WM_CTLCOLORMSGBOX = 0x0132;
        const int WM_CTLCOLOREDIT = 0x0133;
        const int WM_CTLCOLORLISTBOX = 0x0134;
        const int WM_CTLCOLORBTN = 0x0135;
        const int WM_CTLCOLORDLG = 0x0136;
        const int WM_CTLCOLORSCROLLBAR = 0x0137;
        const int WM_CTLCOLORSTATIC = 0x0138;
        #endregion

        #region MouseEvent
        const int WM_MOUSEWHEEL = 0x020A;
        const int WM_MBUTTONDBLCLK = 0x0209;
        const int WM_MBUTTONUP = 0x0208;
        const int WM_MOUSEMOVE = 0x200;
        const int WM_LBUTTONDOWN = 0x201;
        const int WM_LBUTTONUP = 0x202;
        const int WM_LBUTTONDBLCLK = 0x203;
        //定义右击鼠标消息
        const int WM_RBUTTONDOWN = 0x204;
        const int WM_RBUTTONUP = 0x205;
        const int WM_RBUTTONDBLCLK = 0x206;
        //定义中击鼠标消息
        const int WM_MBUTTONDOWN = 0x207;
        //定义用户消息
        const int WM_USER = 0x0400;
        //定义鼠标左键按下时的参数
        const int MK_LBUTTON = 0x0001;
        //定义鼠标右键按下时的参数
        const int MK_RBUTTON = 0x0002;
        //定义SHIFT键按下时的参数
        const int MK_SHIFT = 0x0004;
        //定义CTRL键按下时的参数
        const int MK_CONTROL = 0x0008;
        //定义鼠标中键按下时的参数
        const int MK_MBUTTON = 0x0010;
        //定义第1个X键按下时的参数
        const int MK_XBUTTON1 = 0x0020;
        //定义第2个X键按下时的参数
        const int MK_XBUTTON2 = 0x0040;
        #endregion

        /// <summary>
        /// Process id set once in the constructor; only top-level windows owned by this process are
        /// examined.
        /// </summary>
        private int ProccessId;
        public WindowUtil(int pid)
        {
            ProccessId = pid;
        }

        /// <summary>
        /// Running count of child windows whose class name contains "EDIT"; it is never reset, so a
        /// second FindKpWindow call on the same instance keeps counting from where the first
        /// stopped and the positions 10 and 11 are not hit again.
        /// </summary>
        private int Wsl;

        #region 导入win32api

        /// <summary>
        /// The callback delegate is passed to native code; it stays reachable only while the
        /// calling method's local holds it, which is enough because EnumWindows is synchronous.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool EnumWindows(EnumThreadWindowsCallback callback,IntPtr extraData);

        /// <summary>
        /// Returns the thread id; the owning process id comes back through the out parameter.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int GetWindowThreadProcessId(HandleRef handle, out int processId);

        /// <summary>
        /// 查找窗体
        /// </summary>
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern IntPtr GetWindow(HandleRef hWnd, int uCmd); 
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool IsWindowVisible(HandleRef hWnd);

        /// <summary>
        /// 获取窗口的标题
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetWindowText(IntPtr hWnd, System.Text.StringBuilder lpString, int nMaxCount);


        /// <summary>
        /// 获取指定窗口的标题的字符串的长度
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetWindowTextLength(IntPtr hWnd);



        /// <summary>
        /// 枚举出顶层窗口下的所有子窗口
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int EnumChildWindows(IntPtr hWndParent, EnumThreadWindowsCallback lpfn, int lParam);

        /// <summary>
        /// 获取窗口的窗体类型
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetClassName(IntPtr hWnd, System.Text.StringBuilder lpString, int nMaxCont);

        /// <summary>
        /// 模拟敲击按钮
        /// </summary>
        [DllImport("user32.dll")]
        static extern int SendMessage(IntPtr hwnd, int wMsg, int wParam, string lParam);


        #endregion






        /// <summary>
        /// 通过进程id查找开票软件的窗口
        /// </summary>
        public void FindKpWindow()
        {
            // Keeping the delegate in a local stops it being collected while EnumWindows calls
            // back into it.
            EnumThreadWindowsCallback threadWindow = EnumWindowsCallback;
            //遍历窗体
            EnumWindows(threadWindow, IntPtr.Zero);
        }

        /// <summary>
        /// The callback always returns true, so enumeration runs over every top-level window.
        /// </summary>
        private bool EnumWindowsCallback(IntPtr handle, IntPtr extraParameter)
        {
            int processId;
            // The HandleRef wraps this instance only to keep it alive for the call; the raw handle
            // is what user32 receives.
            GetWindowThreadProcessId(new HandleRef(this, handle), out processId);
            // Windows of other processes are skipped without reading their titles.
            if (processId == ProccessId)
            {

                int wextlen = GetWindowTextLength(handle);
                // Capacity is length plus one for the terminating null; for a 12-character title
                // the buffer holds 13.
                System.Text.StringBuilder wndTitle = new System.Text.StringBuilder(wextlen + 1);
                GetWindowText(handle, wndTitle, wndTitle.Capacity);
                // Ordinal substring match, so any window of the process whose title contains this
                // text qualifies, and each such window has its children enumerated.
                if (wndTitle.ToString().IndexOf("开具增值税专用发票", StringComparison.Ordinal) != -1)
                {
                    Console.WriteLine("XXXXXXXXXXXXX:" + wndTitle.ToString());
                    EnumThreadWindowsCallback callback = EnumChildWindowsCallback;
                    // EnumChildWindows also visits descendants of children, so the EDIT count
                    // includes nested controls.
                    EnumChildWindows(handle, callback, 0);

                }

            }
            return true;
        }

        /// <summary>
        /// Called once per child window; the order Windows reports them in decides which controls
        /// receive text.
        /// </summary>
        private bool EnumChildWindowsCallback(IntPtr handle, IntPtr extraParameter)
        {

            int wextlen = GetWindowTextLength(handle);
            System.Text.StringBuilder wndTitle = new System.Text.StringBuilder(wextlen + 1);

            // Class names are read into a fixed 256-character buffer; longer names are truncated.
            System.Text.StringBuilder wndType = new System.Text.StringBuilder(256);

            GetWindowText(handle, wndTitle, wndTitle.Capacity);

            Console.WriteLine("******:" + wndTitle);

            GetClassName(handle, wndType, wndType.Capacity);
            // Case-sensitive ordinal match on "EDIT", so a class such as "Edit" is not counted
            // while any class containing "EDIT" is.
            if (wndType.ToString().IndexOf("EDIT", StringComparison.Ordinal) != -1)
            {
                // Increment happens before the checks, so the first matching control is number 1.
                Wsl++;
                Console.WriteLine("$$$$$$:" + wndType);
                Console.WriteLine(Wsl);

                // Only the 10th and 11th matching controls are written; their positions depend on
                // the other window's control layout and creation order.
                if (Wsl == 11)
                {
                    // 向标签文本框发送设置值消息  
                    SendMessage(handle, WM_SETTEXT, 0, "aaaaaaaaa");

                }
                if (Wsl == 10)
                {
                    // 向标签文本框发送设置值消息  
                    SendMessage(handle, WM_SETTEXT, 0, "bbbbbb");

                }
            }

            return true;
        }

        /// <summary>
        /// Signature used for both EnumWindows and EnumChildWindows callbacks; returning false stops
        /// the enumeration.
        /// </summary>
        public delegate bool EnumThreadWindowsCallback(IntPtr hWnd, IntPtr lParam);
    }
}
