/*
 * Reads hardware identifiers through WMI: the C: volume serial, the first processor's ID, and the
 * MAC of the first IP-enabled adapter. Each method returns a fixed string of zeros when its query
 * throws.
 */
using System;
using System.Management;
namespace britenex.Utils
{
    class MachineCode
    {
        /// <summary>
        /// 获取C盘序列号
        /// </summary>
        /// <returns></returns>
        public static string GetDiskVolumeSerialNumber()
        {
            // The result is the VolumeSerialNumber property of the logical disk whose deviceid is
            // c:. Any failure, including a missing drive, returns "00000000".
            string result = "";
            try
            {

                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"c:\"");
                disk.Get();
                result = disk.GetPropertyValue("VolumeSerialNumber").ToString();
            }
            catch
            {
                result = "00000000";
            }
            return result;
        }

        /// <summary>
        /// 获取CPUID
        /// </summary>
        /// <returns></returns>
        public static string getCpu()
        {
            // Takes the ProcessorId of the first instance only. With no instances it returns an
            // empty string, and a null property value throws and yields the zero string.
            string temp = "";
            try
            {
                ManagementClass mc = new ManagementClass("win32_Processor");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    temp = mo.Properties["Processorid"].Value.ToString();
                    break;
                }
                return temp;
            }
            catch
            {
                temp = "000000000000000";
            }
            return temp;
        }
        /// <summary>
        /// 获取MAC
        /// </summary>
        /// <returns></returns>
        public static string getMAC()
        {
            // Returns the MAC of the first adapter whose IPEnabled is true, with the colons
            // removed, so "00:1A:2B:3C:4D:5E" becomes "001A2B3C4D5E". With no such adapter it
            // returns an empty string, and any error yields a string of zeros.
            string result = "";
            try
            {
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        result = mo["MacAddress"].ToString();
                        break;
                    }
                }
                return result.Replace(":", "");
            }
            catch
            {
                result = "000000000000";
            }
            return result;
        }
    }
}
