/*
 * Static helpers over the Windows registry that read and write string values, test whether a
 * subkey or a value exists, and create a subkey. The root hive is chosen by an int code matching
 * the TYPE_ fields: 0 is HKEY_LOCAL_MACHINE and 1 is HKEY_CURRENT_USER. CheckCreateReg combines
 * the existence test with creation, so that SetRegValue, which only opens subkeys that already
 * exist, has somewhere to write.
 */
using System;
using Microsoft.Win32;

namespace britenex.Utils
{
    class RegUtil
    {
        /// <summary>
        /// The switch-based methods match these codes as literal 0 and 1. TYPE_CLASSES_ROOT (2) has
        /// no case there, so reads with it return "" and writes with it do nothing.
        /// </summary>
        public static int TYPE_LOCALMACHINE = 0;
        public static int TYPE_CURRENTUSER = 1;
        public static int TYPE_CLASSES_ROOT = 2;

        public static string GetValueFromRegedit(int mainKey, string subKey, string keyName)
        {
            string keyValue = "";
            switch (mainKey)
            {
                case 0:
                    using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(subKey, false))
                    {
                        if (reg != null)
                        {
                            // GetValue falls back to "" for a missing value name, and a missing
                            // subkey also gives "", so callers get an empty string rather than
                            // null.
                            keyValue = reg.GetValue(keyName, "").ToString();
                        }
                        else
                            keyValue = "";
                    }
                    break;
                case 1:
                    using (RegistryKey reg = Registry.CurrentUser.OpenSubKey(subKey, false))
                    {
                        if (reg != null)
                        {
                            keyValue = reg.GetValue(keyName, "").ToString();
                        }
                        else
                            keyValue = "";
                    }
                    break;
            }
            return keyValue;
        }

        public static void SetValueToRegedit(int mainKey, string subKey, string keyName, string keyValue)
        {
            switch (mainKey)
            {
                case 0:
                    // The subkey is opened writable, and when it does not exist the write is
                    // skipped with no signal to the caller. SetRegValue returns false in that
                    // case.
                    using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(subKey, true))
                    {
                        if (reg != null)
                        {
                            reg.SetValue(keyName, keyValue);
                        }
                    }
                    break;
                case 1:
                    using (RegistryKey reg = Registry.CurrentUser.OpenSubKey(subKey, true))
                    {
                        if (reg != null)
                        {
                            reg.SetValue(keyName, keyValue);
                        }
                    }
                    break;
            }
        }

        public static Boolean IsRegeditExist(int mainKey, string subKey, string ikeyName)
        {
            RegistryKey reg;
            // Any mainKey other than TYPE_LOCALMACHINE, including 2, maps to HKEY_CURRENT_USER
            // here, unlike the switch-based methods.
            if (mainKey == TYPE_LOCALMACHINE)
            {
                reg = Registry.LocalMachine;
            }
            else
            {
                reg = Registry.CurrentUser;
            }
            RegistryKey regq = reg.OpenSubKey(subKey, false);
            if (regq == null)
            {
                return false;
            }
            String[] Keysnames = regq.GetValueNames();
            // Names are compared with ==, which is case-sensitive, so "Path" does not match a
            // value named "PATH".
            foreach (string key in Keysnames)
            {
                if (key == ikeyName)
                {
                    reg.Close();
                    return true;
                }
            }
            reg.Close();
            return false;
        }

        public static Boolean IsRegeditExist(int mainKey, string subKey)
        {
            Boolean isexist = false;
            RegistryKey reg;
            if (mainKey == TYPE_LOCALMACHINE)
            {
                reg = Registry.LocalMachine;
            }
            else
            {
                reg = Registry.CurrentUser;
            }
            // The subkey is opened read-only, so a subkey the process can read but not write still
            // counts as existing.
            using (RegistryKey regq = reg.OpenSubKey(subKey, false))
            {
                if (regq != null)
                {
                    isexist = true;
                }
            }
            return isexist;
        }

        public static Boolean CreateItem(int mainKey, string subKey)
        {
            Boolean isexist = false;
            RegistryKey reg;
            if (mainKey == TYPE_LOCALMACHINE)
            {
                reg = Registry.LocalMachine;
            }
            else
            {
                reg = Registry.CurrentUser;
            }
            try
            {
                // CreateSubKey opens the subkey if it already exists, so true is returned for
                // existing subkeys too. Any exception, such as missing rights under
                // HKEY_LOCAL_MACHINE, is printed and reported as false.
                reg.CreateSubKey(subKey);
                isexist = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return isexist;
        }


        /// <summary>
        /// 如果不存在则创建注册表项
        /// </summary>
        /// <param name="mainKey">根键</param>
        /// <param name="subKey">子键名称</param>
        public static Boolean CheckCreateReg(int mainKey, string subKey)
        {
            // The existence check comes first, so an existing subkey is accepted with read access
            // alone and CreateSubKey is not called.
            if (IsRegeditExist(mainKey, subKey))
            {
                return true;
            }
            return CreateItem(mainKey, subKey);
        }

        /// <summary>
        /// 设置注册表项值
        /// </summary>
        /// <param name="mainKey">根键</param>
        /// <param name="subKey">子键名称</param>
        /// <param name="keyName">键名</param>
        /// <param name="keyValue">键值</param>
        public static bool SetRegValue(int mainKey, string subKey, string keyName, string keyValue)
        {
            // The result is true only when the subkey opened for writing and SetValue returned. A
            // missing subkey or a mainKey other than 0 or 1 gives false, while exceptions from
            // OpenSubKey or SetValue propagate to the caller.
            bool result = false;
            switch (mainKey)
            {
                case 0:
                    using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(subKey, true))
                    {
                        if (reg != null)
                        {
                            reg.SetValue(keyName, keyValue);
                            result = true;

                        }
                    }
                    break;
                case 1:
                    using (RegistryKey reg = Registry.CurrentUser.OpenSubKey(subKey, true))
                    {
                        if (reg != null)
                        {
                            reg.SetValue(keyName, keyValue);
                            result = true;
                        }
                    }
                    break;
            }
            return result;
        }
    }
}
