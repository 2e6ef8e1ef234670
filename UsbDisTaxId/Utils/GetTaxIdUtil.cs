using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace UsbDisTaxId.Utils
{
    /// <summary>
    /// Reads the connected tax disk through ReadAreaCode.dll, as britenex's KpUtil does.
    /// </summary>
    public static class GetTaxIdUtil
    {
        [DllImport("ReadAreaCode.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetRealTaxCode(byte[] taxcode, byte[] path);

        [DllImport("ReadAreaCode.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetKpNo(byte[] machineno, byte[] path);

        /// <summary>
        /// Type 0 gives "tax.kpno", type 1 the tax code alone, any other type "未知指令"; any
        /// failure gives "".
        /// </summary>
        public static string GetConnectJSDiskParameter(int type)
        {
            string result = "";
            try
            {
                string path = Directory.GetCurrentDirectory() + "\\JSDiskDLL.dll";

                byte[] taxcodeBuffer = new byte[25];
                GetRealTaxCode(taxcodeBuffer, Encoding.GetEncoding("GBK").GetBytes(path));
                string taxcode = Encoding.GetEncoding("GBK").GetString(taxcodeBuffer).Trim('\0');

                byte[] kpnoBuffer = new byte[5];
                GetKpNo(kpnoBuffer, Encoding.GetEncoding("GBK").GetBytes(path));
                string machinno = Encoding.GetEncoding("GBK").GetString(kpnoBuffer).Trim('\0');

                switch (type)
                {
                    case 0:
                        result = taxcode + "." + machinno;
                        break;
                    case 1:
                        result = taxcode;
                        break;
                    default:
                        result = "未知指令";
                        break;
                }
            }
            catch
            {
                result = "";
            }
            return result;
        }
    }
}
