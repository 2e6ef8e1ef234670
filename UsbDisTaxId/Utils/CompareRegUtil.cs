using System;
using Microsoft.Win32;

namespace UsbDisTaxId.Utils
{
    /// <summary>
    /// Reads the invoicing software's installs: HKLM App Paths\fwkp.exe, one subkey a
    /// "taxcode.kpno", its name compared as the registry does, without case. A missing key or a
    /// read error counts as not installed.
    /// </summary>
    public static class CompareRegUtil
    {
        private const string FwkpKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\fwkp.exe";

        public static bool IsExistFWKP()
        {
            return SubKeyNames() != null;
        }

        /// <summary>Any install of the tax code, whatever its kpno.</summary>
        public static bool IsExistTaxId(string tax)
        {
            var names = SubKeyNames();
            return !string.IsNullOrEmpty(tax) && names != null
                && Array.Exists(names, name => Same(name, tax) || name.StartsWith(tax + ".", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The install of this tax code and machine (kpno).</summary>
        public static bool SearchItemRegEdit(string tax, string machine)
        {
            var names = SubKeyNames();
            return names != null && Array.Exists(names, name => Same(name, tax + "." + machine));
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static string[] SubKeyNames()
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(FwkpKey, false))
                {
                    return key == null ? null : key.GetSubKeyNames();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return null;
            }
        }
    }
}
