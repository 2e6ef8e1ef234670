using System;

namespace WsServer
{
    public partial class Server
    {
        /// <summary>The WSDL of the service at this address (filled in with the britenex operations).</summary>
        string Wsdl(Uri url)
        {
            return "";
        }
    }
}
