using System.IO;
using Microsoft.Win32;
using ThreeTicketInOne.Pojo;

namespace UsbDisTaxId.Utils
{
    public static class MainUtil
    {
        /// <summary>
        /// A "zip" package exists when its openfile is in softDir under the working directory, a
        /// "register" package when HKLM regvalue holds regname. Any other softEx does not.
        /// </summary>
        public static bool IsSoftExists(Soft soft)
        {
            if ("zip".Equals(soft.softEx))
            {
                return File.Exists(Directory.GetCurrentDirectory() + "\\" + soft.softDir + "\\" + soft.openfile);
            }
            if ("register".Equals(soft.softEx))
            {
                using (var key = Registry.LocalMachine.OpenSubKey(soft.regvalue, false))
                {
                    return key != null && key.GetValue(soft.regname) != null;
                }
            }
            return false;
        }
    }
}
