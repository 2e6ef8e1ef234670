namespace britenex.Content.pub.LoadDll
{
    /// <summary>
    /// 插件所需的盘: 金税盘、税控盘、任一、不需要
    /// </summary>
    public enum LX
    {
        JSP,
        Skp,
        All,
        None
    }

    /// <summary>
    /// 插件加载方式: LOAD 以窗口打开, RUN 调用 Method
    /// </summary>
    public enum PLX
    {
        LOAD,
        RUN
    }
}
