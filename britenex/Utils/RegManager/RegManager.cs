/*
 * Writes the running assembly's version and the current working directory as the VERSION and PATH
 * values of a fixed subkey under HKEY_LOCAL_MACHINE, and creates that subkey first when it is
 * absent.
 */
using System;
using System.IO;
using System.Reflection;
using britenex.Utils;

namespace britenex.Utils.RegManager
{
    class RegManager
    {
        private static readonly string root = "SOFTWARE\\ExampleVendor";
        private static readonly string soft_garmedex = "\\服务云平台";
        private static readonly string version = "VERSION";
        private static readonly string path = "PATH";
        public static bool initReg()
        {
            bool result = false;
            if (!RegUtil.CheckCreateReg(RegUtil.TYPE_LOCALMACHINE, root + soft_garmedex))
            {
                return false;
            }
            result = RegUtil.SetRegValue(RegUtil.TYPE_LOCALMACHINE, root + soft_garmedex, version, Assembly.GetExecutingAssembly().GetName().Version.ToString());
            // With &= the result is true only if both writes succeed, and the PATH write is still
            // attempted when the VERSION write failed.
            result &= RegUtil.SetRegValue(RegUtil.TYPE_LOCALMACHINE, root + soft_garmedex, path, Directory.GetCurrentDirectory());
            return result;
        }
    }
}
