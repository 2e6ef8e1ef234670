/********************************************************************
 *日    期：2014-6-23
 *描    述: 数据库更新处理
  *         1、启动时注册表升级判断处理（防伪税控增值税空白发票）
 *******************************************************************/

using System;
using System.Windows;
using Microsoft.Win32;
using britenex.Model;
using britenex.Utils;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using System.Drawing;
using Size = System.Drawing.Size;
using Color = System.Drawing.Color;
using MahApps.Metro.Controls;

namespace britenex.Utils
{
    class DbUpdateSlove
    {
        /// <summary>
        /// Sets DataBaseVersion equal to Version in the HKEY_LOCAL_MACHINE key named by
        /// SoftUtil.softMap[SoftUtil._FWSK], and then in each of its direct subkeys. Returns true
        /// if any DataBaseVersion was rewritten.
        /// </summary>
        public static bool doRegisterFwsk()
        {
            bool updateFlag = false;
            // The key is opened with write access because DataBaseVersion may be changed. If the
            // key is absent, null comes back and the method returns false.
            using (RegistryKey fwsk_key = Registry.LocalMachine.OpenSubKey(SoftUtil.softMap[SoftUtil._FWSK], true))
            {
                if (fwsk_key != null)
                {
                    var version = fwsk_key.GetValue("Version");
                    if (version != null)
                    {
                        string version_str = version.ToString();
                        var db_version = fwsk_key.GetValue("DataBaseVersion");
                        // Subkeys are visited only when the parent key has both Version and
                        // DataBaseVersion. If either value is missing, the whole subkey pass is
                        // skipped.
                        if (db_version != null)
                        {
                            string db_version_str = db_version.ToString();
                            // The values are compared as strings. For example, Version 3.1 with
                            // DataBaseVersion 3.0 rewrites DataBaseVersion to 3.1 and sets the
                            // flag, while equal strings leave it unchanged.
                            if (!version_str.Equals(db_version_str))
                            {
                                fwsk_key.SetValue("DataBaseVersion", version_str);
                                updateFlag = true;
                            }
                            string[] subkeys = fwsk_key.GetSubKeyNames();
                            foreach (string ver_key in subkeys)
                            {
                                string _fwsk = SoftUtil.softMap[SoftUtil._FWSK] + "\\" + ver_key;
                                // Each subkey path is built from the parent path so that the
                                // subkey can be opened for writing.
                                RegistryKey subKey = Registry.LocalMachine.OpenSubKey(_fwsk, true);
                                using (subKey)
                                {
                                    version = null;
                                    version = subKey.GetValue("Version");
                                    // A subkey that lacks either value is left as it is, and the
                                    // loop moves on to the next subkey.
                                    if (version != null)
                                    {
                                        version_str = version.ToString();
                                        db_version = null;
                                        db_version = subKey.GetValue("DataBaseVersion");
                                        if (db_version != null)
                                        {
                                            db_version_str = db_version.ToString();
                                            if (!version_str.Equals(db_version_str))
                                            {
                                                subKey.SetValue("DataBaseVersion", version_str);
                                                updateFlag = true;
                                            }
                                        }
                                    }
                                    subKey.Close();
                                }
                            }
                        }
                    }
                    fwsk_key.Close();
                }
            }
            // True if at least one key, either the parent or a subkey, was updated.
            return updateFlag;
        }
    }
}
