/*
 * Tests whether a server's TCP port accepts a connection and records the outcome on the passed
 * ServerInfo as S or F.
 */
using System;
using System.Windows;
using britenex.Utils;
using System.Windows.Forms;
using System.Windows.Threading;
using britenex.Model;
using System.Management;
using System.Net.Sockets;
using System.Net;




namespace britenex.Utils.system
{
    class NetUtil
    {
        public void CheckNet(ServerInfo serviceInfo)
        {
            // Parsing happens before the try, so an invalid ip string throws to the caller instead
            // of setting F.
            IPAddress ipAddress = IPAddress.Parse(serviceInfo.ip);
            IPEndPoint ipEndpoint = new IPEndPoint(ipAddress, serviceInfo.port);

            try
            {
                //new一个TcpClient类，这个类有个成员变量Client， 用Client调用connect，连接指定IP和端口，网络不正常，就会抛出异常，  
                //然后catch到这个异常，就说明连接失败。  
                using (TcpClient tcpClient = new TcpClient())
                    tcpClient.Connect(ipEndpoint);
            }
            catch (Exception)
            {
                serviceInfo.status = "F";
                return;
            }


            serviceInfo.status = "S";
        }




    }
}
