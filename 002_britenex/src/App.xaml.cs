using System.Windows;

namespace britenex
{
    /// <summary>
    /// 程序入口
    /// </summary>
    public partial class App : Application
    {
    }
}
