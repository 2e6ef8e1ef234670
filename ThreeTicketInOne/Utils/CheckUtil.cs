using System;
using ThreeTicketInOne.Model;
using ThreeTicketInOne.pojo;
using GarmedexCommunication;

namespace ThreeTicketInOne.Utils
{
    using System.IO;
    using System.Xml;
    using Microsoft.Win32;
    using ThreeTicketInOne.Pojo;

    class CheckUtil
    {
        /// <summary>
        /// Returns 1 for level 743 and stores the old tax code. Returns 0 for any other level.
        /// Returns -999 when the reply code is not "0" or the reply cannot be parsed.
        /// </summary>
        public static int GetCustLevel(string taxcode)
        {
            int bRet = 0;

            #region 构造渲染Xml
            // The tax code is concatenated unescaped, so it must not contain XML markup
            // characters.
            var reqStr = "<taxcode>" + taxcode + "</taxcode>";
            #endregion

            #region 获取CRM标准Soap协议
            // WebService and Do.Ws run outside the try, so their exceptions reach the caller
            // instead of becoming -999.
            var soap = WsFunc.WebService("SCJS_GARMEDEX_CRM_THREE_TICKET", reqStr);
            #endregion

            #region 调取Ws接口
            var xml = Do.Ws(soap, WsFunc.IsDebug);
            #endregion

            try
            {
                var xmlDoc = new XmlDocument();
                // A missing node makes SelectSingleNode return null, and InnerText then throws
                // into the catch as -999.
                xmlDoc.LoadXml(xml);

                var jg = new UMessage
                {
                    code = xmlDoc.SelectSingleNode("SCJS/code").InnerText,
                    msg = xmlDoc.SelectSingleNode("SCJS/msg").InnerText
                };

                if ("0".Equals(jg.code))
                {
                    var custLevel = xmlDoc.SelectSingleNode("SCJS/body/cust_level").InnerText;
                    switch (custLevel)
                    {
                        case "743":
                            bRet = 1;
                            // DataTrans later needs OldTaxcode to locate the source install.
                            SysInfo.OldTaxcode = xmlDoc.SelectSingleNode("SCJS/body/old_taxcode").InnerText;
                            break;
                        default:
                            bRet = 0;
                            break;
                    }
                }
                else
                {
                    bRet = -999;
                }
            }
            catch (Exception)
            {
                bRet = -999;
            }

            return bRet;
        }

        /// <summary>
        /// 检查当前社会统一代码的正程序是否存在
        /// </summary>
        /// <param name="taxcode">将要转换的税号</param>
        /// <returns></returns>
        public static bool FindCurrentTaxcodeHasInstalledFwkp(string taxcode, string kpno)
        {
            bool isfind = false;

            try
            {
                // Each install is a subkey named "taxcode.kpno". A missing parent key means
                // nothing is installed.
                using (var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App paths\\fwkp.exe", false))
                {
                    if (key != null)
                    {
                        string[] subKeyName = key.GetSubKeyNames();
                        foreach (string item in subKeyName)
                        {
                            // Exact, case-sensitive match, although registry names themselves are
                            // case-insensitive.
                            if (item == taxcode + "." + kpno)
                            {
                                isfind = true;
                                break;
                            }
                        }
                    }
                }

                return isfind;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return isfind;
            }
        }

        /// <summary>
        /// 历史正程序数据迁移到新的统一社会信用代码的正程序中
        /// </summary>
        public static void DataTrans()
        {
            try
            {
                // Requires OldTaxcode, Taxcode and Kpno to be set and both installs to exist. A
                // null key throws, is logged and passed on.
                var oldKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\fwkp.exe\\" + SysInfo.OldTaxcode + "." + SysInfo.Kpno, true);

                var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\fwkp.exe\\" + SysInfo.Taxcode + "." + SysInfo.Kpno, true);
                // 新正程序的 Config.xml 已有 MakeConfigXml 写入的迁移成功标记：之前的运行已完成迁移
                var configXml = (key.GetValue("Path", "") as string) + "\\Config\\Common\\Config.xml";
                if (File.Exists(configXml) && File.ReadAllText(configXml).Contains("<SjqySuccess value=\"MQA=\" />"))
                {
                    SysInfo.IsThreeInOne = 1;
                    return;
                }
                var value1 = oldKey.GetSubKeyNames();
                var value = key.GetSubKeyNames();

                var oldPath = (oldKey.GetValue("Path", "") as string);
                // Drops the last segment, e.g. Path "C:\kp\X.1" gives "C:\kp", to which
                // "X.1\bin\cc3268.dll" is appended. A Path without a backslash makes Substring
                // throw.
                oldPath = oldPath.Substring(0, oldPath.LastIndexOf("\\"));
                var newPath = (key.GetValue("Path", "") as string);
                newPath = newPath.Substring(0, newPath.LastIndexOf("\\"));

                var path_old = oldPath + "\\" + SysInfo.OldTaxcode + "." + SysInfo.Kpno + "\\bin\\cc3268.dll";
                var path_new = newPath + "\\" + SysInfo.Taxcode + "." + SysInfo.Kpno + "\\bin\\cc3268.dll";

                LogUtil.Log(path_old);
                LogUtil.Log(path_new);

                // The new install's database is the target, and the old one is attached as AliasDB
                // with the same key.
                using (var connection = new System.Data.SQLite.SQLiteConnection("Data Source=" + path_new + ";Pooling=true;Password=YOUR_DB_PASSWORD;"))
                {
                    connection.Open();
                    // Single quotes are doubled so the path stays a valid SQL string literal.
                    var attach_sql = string.Format("attach database '{0}' AS AliasDB key 'YOUR_DB_PASSWORD';", path_old.Replace("'", "''"));
                    var detach_sql = "DETACH DATABASE 'AliasDB';";
                    // All statements run in one ExecuteNonQuery. ATTACH comes first, the target
                    // tables are emptied before copying, and DETACH comes last. Emptying and copying
                    // run in one transaction, so a failing statement leaves the tables as they were
                    // (ATTACH and DETACH can't run inside a transaction). Column lists must
                    // exist in both schemas. The QYBH update runs after the copy so the imported
                    // company row carries the new code.
                    var sql = attach_sql
                        + "begin;"
                        + "delete from BM_KH;"
                        + "delete from BM_SP;"
                        + "delete from QX_YHXX;"
                        + "delete from XTSWXX;"
                        + "delete from XXFP;"
                        + "delete from XXFP_MX;"
                        + "delete from XXFP_XHQD;"
                        + "insert into BM_KH(BM,MC,JM,SJBM,KJM,SH,DZDH,JWBZ,YHZH,YJDZ,BZ,YSKM,DQBM,DQMC,DQKM,SFZJY,WJ) select BM,MC,JM,SJBM,KJM,SH,DZDH,JWBZ,YHZH,YJDZ,BZ,YSKM,DQBM,DQMC,DQKM,SFZJY,WJ from AliasDB.BM_KH;"
                        + "insert into BM_SP(BM,MC,JM,SJBM,KJM,SLV,SPSM,GGXH,JLDW,DJ,HSJBZ,XSSRKM,YJZZSKM,XSTHKM,HYSY,SPZL,WJ,SPSX,XTHASH,ISHIDE,XTCODE) select BM,MC,JM,SJBM,KJM,SLV,SPSM,GGXH,JLDW,DJ,HSJBZ,XSSRKM,YJZZSKM,XSTHKM,HYSY,SPZL,WJ,SPSX,XTHASH,ISHIDE,XTCODE from AliasDB.BM_SP;"
                        + "insert into QX_YHXX(DM,MM,CJSJ,CJYH,ZSXM,LXDH,BZ,ISADMIN) select DM,MM,CJSJ,CJYH,ZSXM,LXDH,BZ,ISADMIN from AliasDB.QX_YHXX;"
                        + "insert into XTSWXX(QYBH,QYMC,ZCLX,KPXE,BSRQ,BSRPHF,YHZH,FRDB,YYDZ,DHHM,JYZS,KJZG) select QYBH,QYMC,ZCLX,KPXE,BSRQ,BSRPHF,YHZH,FRDB,YYDZ,DHHM,JYZS,KJZG from AliasDB.XTSWXX;"
                        + "insert into XXFP(FPZL,FPDM,FPHM,KPJH,XSDJBH,SLV,SPSM,GFMC,GFSH,GFDZDH,GFYHZH,XFMC,XFSH,XFDZDH,XFYHZH,XSBM,SPBH,YDXS,JMBBH,MW,KPRQ,SSYF,HJJE,HJSE,ZYSPMC,JZPZHM,BZ,KPR,SKR,FHR,DYBZ,QDBZ,GFBH,HZTZDH,ZFBZ,BSBZ,XFBZ,JYM,BSQ,XZBZ,PZLB,PZHM,PZYWH,PZZT,PZRQ,HXM,SYH,SBBZ,YYSBZ,WKBZ,DJBZ,CM,DLGRQ,KHYHMC,KHYHZH,TYDH,QYD,ZHD,XHD,MDD,YYZZH,HYBM,XFDZ,XFDH,JQBH,SCCJMC,YSHWXX,BSZT,SIGN,ZFRQ,WSPZHM,LZDMHM,BSCS,PZWLYWH,BSRZ,DZSYH,KPSXH) select FPZL,FPDM,FPHM,KPJH,XSDJBH,SLV,SPSM,GFMC,GFSH,GFDZDH,GFYHZH,XFMC,XFSH,XFDZDH,XFYHZH,XSBM,SPBH,YDXS,JMBBH,MW,KPRQ,SSYF,HJJE,HJSE,ZYSPMC,JZPZHM,BZ,KPR,SKR,FHR,DYBZ,QDBZ,GFBH,HZTZDH,ZFBZ,BSBZ,XFBZ,JYM,BSQ,XZBZ,PZLB,PZHM,PZYWH,PZZT,PZRQ,HXM,SYH,SBBZ,YYSBZ,WKBZ,DJBZ,CM,DLGRQ,KHYHMC,KHYHZH,TYDH,QYD,ZHD,XHD,MDD,YYZZH,HYBM,XFDZ,XFDH,JQBH,SCCJMC,YSHWXX,BSZT,SIGN,ZFRQ,WSPZHM,LZDMHM,BSCS,PZWLYWH,BSRZ,DZSYH,KPSXH from AliasDB.XXFP;"
                        + "insert into XXFP_MX(FPZL,FPDM,FPHM,FPMXXH,XSDJBH,FPHXZ,JE,SLV,SE,SPMC,SPSM,GGXH,JLDW,SL,DJ,HSJBZ,SPBH,DJMXXH) select FPZL,FPDM,FPHM,FPMXXH,XSDJBH,FPHXZ,JE,SLV,SE,SPMC,SPSM,GGXH,JLDW,SL,DJ,HSJBZ,SPBH,DJMXXH from AliasDB.XXFP_MX;"
                        + "insert into XXFP_XHQD(FPZL,FPDM,FPHM,FPMXXH,XSDJBH,FPHXZ,JE,SLV,SE,SPMC,SPSM,GGXH,JLDW,SL,DJ,HSJBZ,SPBH,DJMXXH,MXXH,MXYH) select FPZL,FPDM,FPHM,FPMXXH,XSDJBH,FPHXZ,JE,SLV,SE,SPMC,SPSM,GGXH,JLDW,SL,DJ,HSJBZ,SPBH,DJMXXH,MXXH,MXYH from AliasDB.XXFP_XHQD;"
                        + "insert into SYS_CONFIG(NAME,VALUE) values('DB_VER','161');"
                        + "update XTSWXX set QYBH=@newTaxcode where QYBH=@oldTaxcode;"
                        + "commit;"
                        + detach_sql;

                    var cmd = new System.Data.SQLite.SQLiteCommand(sql, connection);
                    // Null codes are bound as empty strings.
                    cmd.Parameters.AddWithValue("@newTaxcode", SysInfo.Taxcode ?? string.Empty);
                    cmd.Parameters.AddWithValue("@oldTaxcode", SysInfo.OldTaxcode ?? string.Empty);
                    cmd.ExecuteNonQuery();
                    connection.Close();

                    #region 生成config.xml
                    // Built from the new install's registry values. CopyConfigFile needs oldpath
                    // to find the printer settings. This runs only if the SQL succeeded.
                    ConfigUtil.MakeConfigXml(new JspInfo
                        {
                            path = key.GetValue("Path", "") as string,
                            taxcode = key.GetValue("code", "") as string,
                            dbversion = key.GetValue("DataBaseVersion", "") as string,
                            machine = key.GetValue("machine", "") as string,
                            orgcode = key.GetValue("orgcode", "") as string,
                            version = key.GetValue("Version", "") as string,
                            oldpath = oldKey.GetValue("Path", "") as string
                        });
                    #endregion
                }

                // Reached only on success, because an exception skips these lines.
                SysInfo.IsThreeInOne = 1;
                key.Close();
                oldKey.Close();
            }
            catch (Exception ex)
            {
                // Errors are logged and passed on to the caller.
                LogUtil.Log(ex.ToString());
                throw;
            }
        }
    }
}
