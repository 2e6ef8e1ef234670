/*
 * Manages a local license file for a separately installed program. openQDZS checks that the
 * program is installed and that the license and version files exist under d:\qdzs. It then reads
 * the tax code and registration date packed into the license, asks a web service for the
 * authorization end date, and rewrites the license, starts the program, or both. downQDZS
 * registers a seven-day term with a CRM service and, on success, writes a fresh license through
 * sqQDZS. getRegCode packs the license text and getTaxCode and getRegTime unpack it, so all three
 * must keep the same layout: fixed prefix, 7-character keyword, interleaved characters,
 * 10-character machine suffix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.IO;
using britenex.pojo;
using System.Diagnostics;
using ThreeTicketInOne.Pojo;

namespace britenex.Utils
{
    class QDZSUtil
    {
        

        public static void openQDZS(Soft soft)
        {
            // KhPath is stored on the passed Soft and is later either launched or, when a check
            // fails, deleted as a file; a null or empty result means the program is not installed.
            soft.KhPath = SoftUtil.GetSoftDir(soft);
            if (soft.KhPath == null || soft.KhPath == "")
            {
                DgUtil.showTip(null, "你还未安装" + soft.softName, DgUtil._ERROR);
                return;
            }

            if (!Directory.Exists("d:\\xml"))
            {
                Directory.CreateDirectory("d:\\xml");
            }
            // Each failed check below shows a tip, deletes the file at KhPath so the user has to
            // download again, and stops without launching.
            if (!File.Exists("d:\\qdzs\\qdzssq.rfhx"))
            {
                DgUtil.showTip(null, "软件打开失败，请重新点击下载", DgUtil._ERROR);
                FileInfo df = new FileInfo(soft.KhPath);
                df.Delete();
                return;
            }


            if (!File.Exists("d:\\qdzs\\qdzsversion.txt"))
            {
                DgUtil.showTip(null, "软件已更新，请重新点击下载", DgUtil._ERROR);
                FileInfo df = new FileInfo(soft.KhPath);
                df.Delete();
                return;
            }

            string version = "V1.0.0";

            FileStream fs1 = new FileStream("d:\\qdzs\\qdzsversion.txt", FileMode.Open);
            StreamReader sr1 = new StreamReader(fs1, System.Text.Encoding.Default);
            string strand = sr1.ReadToEnd();
            sr1.Close();
            fs1.Close();

            // The whole file contents are compared, so the version file must hold exactly the
            // expected text, with no trailing newline or spaces.
            if (!version.Equals(strand))
            {
                DgUtil.showTip(null, "软件已更新，请重新点击下载", DgUtil._ERROR);
                FileInfo df = new FileInfo(soft.KhPath);
                df.Delete();
                return;
            }

            
            // Expiry is judged against the server's time, cut down to a date so the time of day
            // cannot affect the comparisons below.
            SystemTime timenow = XmlUtil.GetSyncTime(NetUtil.DoWs("DALVARIA_GARMEDEX_SYNCTIME", ""));
            DateTime timenowd = new DateTime(timenow.wYear, timenow.wMonth, timenow.wDay);

            //读软件授权码文件
            FileStream fs = new FileStream("d:\\qdzs\\qdzssq.rfhx", FileMode.Open);
            StreamReader sr = new StreamReader(fs, System.Text.Encoding.Default);
            string str = sr.ReadToEnd();
            sr.Close();
            fs.Close();

            // Both values come from the same license text. If its inner length is not one of the
            // accepted ones, getRegTime returns an empty string and ParseExact throws.
            string taxcode = getTaxCode(str);

            string strregtime = getRegTime(str);
            DateTime regtime = DateTime.ParseExact(strregtime, "yyyyMMdd", null);


            
            StringBuilder stb = new StringBuilder();
            stb.Append("<tcs>");
            stb.Append("<tc>");
            stb.Append("<taxcode>").Append(taxcode).Append("</taxcode>");
            stb.Append("<productId>").Append("37").Append("</productId>");
            stb.Append("</tc>");
            stb.Append("</tcs>");
            string para = stb.ToString();
            // The request carries the decoded tax code; the reply is parsed into a list and only
            // the first entry's end time is used.
            string fwfstr = NetUtil.DoWs("DALVARIA_GARMEDEX_FWF", para);



            List<Fwf> fwflist = XmlUtil.GetFwf(fwfstr);

            if (fwflist.Count == 0)
            {
                DgUtil.showTip(null, "软件打开失败，请重新点击下载", DgUtil._ERROR);
                FileInfo df = new FileInfo(soft.KhPath);
                df.Delete();
                return;
            }
            string stime = fwflist[0].endtime;


            DateTime etime = DateTime.Parse(stime);



            // There are four outcomes. An end date before today stops with an expiry tip. A
            // license date after the end date rewrites the license to the end date without
            // launching. Equal dates launch directly. An earlier license date rewrites the license
            // to the end date and then launches. Launch failures are logged, not shown.
            if (DateTime.Compare(etime, timenowd) < 0)
            {
                DgUtil.showTip(null, "您的授权已过期！请进入缴费界面缴费", DgUtil._ERROR);

                return;
            }
            else if (DateTime.Compare(regtime, etime) > 0)
            {
                sqQDZS(taxcode, etime.ToString("yyyyMMdd"));
            }
            else if(DateTime.Compare(regtime, etime) == 0)
            {
                try
                {
                    Process.Start(soft.KhPath);
                }
                catch (Exception er)
                {
                    LogUtil.wr(soft.KhPath);
                    LogUtil.e(er);
                }
            }else if (DateTime.Compare(regtime, etime) < 0)
            {
                sqQDZS(taxcode, etime.ToString("yyyyMMdd"));
                
                try
                {
                    Process.Start(soft.KhPath);
                }
                catch (Exception er)
                {
                    LogUtil.wr(soft.KhPath);
                    LogUtil.e(er);
                }
            }
        }

        public static void createRegisterCode(Soft soft)
        {
        }


        /// <summary>
        /// Registers the tax code for a product with a charge end date seven days ahead and, when
        /// the reply is S or E2, writes a local license running to the same offset.
        /// </summary>
        public static void downQDZS(string taxcode, Object sender)
        {
            // Any occurrence of ".0" cuts the last two characters, e.g. "123456.0" becomes
            // "123456".
            if (taxcode.Contains(".0"))
            {
                taxcode = taxcode.Substring(0, taxcode.Length - 2);
            }

            Soft soft = new Soft();
            soft.regpath = "4";
            soft.softUrl = "/soft/sw";
            soft.softFileName = "qdzs.zip";

            //创建发送消息
            
            string strsssx = "";
            StringBuilder resStr = new StringBuilder();
            resStr.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?><RES xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
            resStr.Append("<LIST>");
            resStr.Append("<SID>").Append("import_Cus_Product").Append("</SID>");
            resStr.Append("<BODY>");
            resStr.Append("<CUST_TAX_CODE>").Append(taxcode).Append("</CUST_TAX_CODE>");
            resStr.Append("<PRODUCT_ID>").Append("10959").Append("</PRODUCT_ID>");
            DateTime time = DateTime.Now;
            time = time.AddDays(7);
            // ToShortDateString follows the current culture's date format, unlike the fixed
            // yyyyMMdd format used for the license below.
            resStr.Append("<CHARGE_END_DATE>").Append(time.ToShortDateString()).Append("</CHARGE_END_DATE>");
            resStr.Append("</BODY>");
            resStr.Append("</LIST></RES>");
            strsssx = resStr.ToString(); 

            string zczt = WsUtil.doWs(strsssx,WsUtil.doCrmPro);

            if(zczt == "S" || zczt == "E2")
            {
                string enddate = "";
                DateTime tim = DateTime.Now;
                enddate = tim.AddDays(7).ToString("yyyyMMdd");

                sqQDZS(taxcode, enddate);
            }else if(zczt != "S" && zczt != "E2")
            {
                DgUtil.showTip(null, "自动注册开票助手失败！", DgUtil._ERROR);
            }

            
        }



        /// <summary>
        /// Builds the license text from the tax code, a yyyyMMdd date and this machine's MAC, and
        /// overwrites d:\qdzs\qdzssq.rfhx with it, creating the folder if needed.
        /// </summary>
        private static void sqQDZS(string taxcode, string date)
        {
            string macCode = MachineCode.getMAC();

            macCode = macCode.Replace("-", "");
            // getTaxCode and getRegTime strip exactly 10 trailing characters, so this suffix
            // length must stay 10; a MAC string shorter than ten characters after removing dashes
            // makes Substring throw.
            macCode = macCode.Substring(0, 10);

            string regtime = date;
            string keyword = "2278126";
            
            // getRegCode returns null for an unsupported tax code length, and writing null leaves
            // the file empty.
            string regCode = getRegCode(keyword, taxcode, regtime, macCode);

            //读软件授权码文件

            if (!Directory.Exists("d:\\qdzs"))
            {
                Directory.CreateDirectory("d:\\qdzs");
            }
                FileStream fs = new FileStream("d:\\qdzs\\qdzssq.rfhx", FileMode.Create);
                StreamWriter sr = new StreamWriter(fs, System.Text.Encoding.Default);
                sr.Write(regCode);
                sr.Close();
                fs.Close();


        }

        /// <summary>
        /// Reverses the tax code part of getRegCode. It strips the fixed prefix and the 7-character
        /// keyword at the front and the 10-character MAC part at the end, leaving 30, 33 or 35
        /// characters of interleaved data; any other length yields an empty string.
        /// </summary>
        public static string getTaxCode(string regCode)
        {
            string taxcode = "";
            regCode = regCode.Replace("2015scjs2501", "").Substring(7);
            regCode = regCode.Substring(0, regCode.Length - 10);

            if (regCode.Length == 30)
            {
                // Even positions 0..28 hold the 15 paired tax code characters; the odd positions
                // hold the date characters read by getRegTime.
                for (int i = 0; i < 30; i += 2)
                {
                    taxcode += regCode.Substring(i, 1);
                }

                // Undoes the swap in getRegCode: there, characters 0..5 were moved behind 6..13,
                // so here characters 8..13 go back in front of 0..7, and the tail from 14 is
                // unchanged.
                string str = taxcode.Substring(8, 6) + taxcode.Substring(0, 8) + taxcode.Substring(14);


                return str;
            }
            else if (regCode.Length == 33)
            {
                for (int i = 0; i < 30; i += 2)
                {
                    taxcode += regCode.Substring(i, 1);
                }
                // Longer codes had 3 (33 total) or 5 (35 total) characters beyond the 15 pairs,
                // stored unpaired at the end, so they are appended as they are.
                taxcode += regCode.Substring(30);
                string str = taxcode.Substring(8, 6) + taxcode.Substring(0, 8) + taxcode.Substring(14);
                return str;
            }
            else if (regCode.Length == 35)
            {
                for (int i = 0; i < 30; i += 2)
                {
                    taxcode += regCode.Substring(i, 1);
                }
                taxcode += regCode.Substring(30);
                string str = taxcode.Substring(8, 6) + taxcode.Substring(0, 8) + taxcode.Substring(14);
                return str;
            }
            else
            {
                return "";
            }


        }
        /// <summary>
        /// Reads the odd positions 1..29 of the same inner text, giving the 15-character date field
        /// that getRegCode built as the keyword followed by the date minus the keyword.
        /// </summary>
        public static string getRegTime(string regCode)
        {
            string regTime = "";
            regCode = regCode.Replace("2015scjs2501", "").Substring(7);
            regCode = regCode.Substring(0, regCode.Length - 10);
            if (regCode.Length == 30)
            {
                for (int i = 0; i < 30; i += 2)
                {
                    regTime += regCode.Substring(i + 1, 1);
                }

                string a = regTime.Substring(0, 7);
                string b = regTime.Replace(a, "");
                // a is the 7-character keyword and b the remaining digits, so their sum restores
                // the yyyyMMdd number; e.g. a=2278126 and b=17721874 give 20000000.
                string str = (int.Parse(b) + int.Parse(a)).ToString();

                return str;
            }
            else if (regCode.Length == 33)
            {
                for (int i = 0; i < 30; i += 2)
                {
                    regTime += regCode.Substring(i + 1, 1);
                }

                string a = regTime.Substring(0, 7);
                string b = regTime.Replace(a, "");
                string str = (int.Parse(b) + int.Parse(a)).ToString();

                return str;
            }
            else if (regCode.Length == 35)
            {
                for (int i = 0; i < 30; i += 2)
                {
                    regTime += regCode.Substring(i + 1, 1);
                }

                string a = regTime.Substring(0, 7);
                string b = regTime.Replace(a, "");
                string str = (int.Parse(b) + int.Parse(a)).ToString();

                return str;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Packs a tax code and a yyyyMMdd date into the license text that getTaxCode and
        /// getRegTime read back.
        /// </summary>
        public static string getRegCode(string keyWord, string taxCode, string regTime, string macAddr)
        {
            // Moves characters 0..5 behind 6..13 without changing the length; the tax code needs
            // at least 14 characters or Substring throws.
            string taxCode1 = taxCode.Substring(6, 8) + taxCode.Substring(0, 6) + taxCode.Substring(14);
            // The date becomes the 7-digit keyword followed by date minus keyword; when the
            // difference has 8 digits this is 15 characters, one for each of the first 15 tax code
            // characters it is paired with.
            string regTime1 = keyWord + (int.Parse(regTime) - int.Parse(keyWord));
            string keyWord1 = keyWord;
            string macAddr1 = macAddr;


            if (taxCode1.Length == 15 || taxCode1.Length == 18 || taxCode1.Length == 20)
            {
                string taxCode2 = "";
                string regTime2 = "";
                string str2 = "";
                string taxCodeAll = "";
                // Interleaves one tax code character with one date character, and once the date
                // field runs out the remaining tax code characters are added alone. For an
                // 18-character tax code, 15 pairs give 30 characters plus 3 unpaired ones, 33 in
                // total, which is a length getTaxCode accepts.
                for (int i = 0; i < taxCode1.Length; i++)
                {
                    taxCode2 = taxCode1.Substring(i, 1);

                    if (i >= regTime1.Length)
                    {
                        regTime2 = "";

                    }
                    else
                    {
                        regTime2 = regTime1.Substring(i, 1);

                    }

                    str2 = taxCode2 + regTime2;
                    taxCodeAll += str2;

                }

                // The final layout is the fixed prefix, the keyword, the interleaved data and then
                // the 10-character MAC part.
                return "2015scjs2501" + keyWord1 + taxCodeAll + macAddr1;

            }
            else
            {
                return null;
            }
            
        }


    }
}
