using britenex.Utils;
using System.Web.Services.Protocols;

namespace britenex.Model
{
    /// <summary>
    /// Describes one server endpoint.
    /// </summary>
    class ServerInfo
    {
        public string protocol { get; set; }
        public string ip { get; set; }
        public int port { get; set; }

        public string status { get; set; }

        public string GetInfo()
        {
            return this.protocol + "://" + this.ip + ":" + this.port;
        }
    }
}
