namespace Operation.Utils
{
    /// <summary>
    /// The request builder and reply readers of Onlinesb (BuildReqXml, GetRcvXmlStr, GetInfo, BuildPosInfo),
    /// under the name this plug-in calls them by.
    /// </summary>
    class XmlUtil : Onlinesb.Utils.XmlUtil
    {
    }
}
