/*
 * Holds fixed bank data as public static fields: two string codes and three lists of Bank entries,
 * each pairing an ID, a display name and a WPF pack URI to an image resource inside the
 * application. The personal list has 18 entries and the enterprise list 15, every one of which
 * also appears in the personal list with the same ID and image path, but in a different order, so
 * list positions don't correspond. The third list holds a single entry whose image lives in its
 * own resource folder and is a PNG rather than a GIF. The fields are neither const nor readonly,
 * so any code in the assembly can replace or change them, and every reader sees the change.
 */
using britenex.pojo;
using System.Collections.Generic;

namespace britenex.Model
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal and only this assembly can
    /// reach these lists.
    /// </summary>
    class BankInfo
    {
        //条码类银行固定值
        public static string PINGAN = "0001";
        /// <summary>
        /// These two codes are plain static strings, so comparisons against them use whatever value
        /// they hold at that moment; the lists below are initialized once, when the class is first
        /// used.
        /// </summary>
        public static string MINSHENG = "0002";

        //个人账户业务银行信息
        public static List<Bank> BANKMAP_PERSONAL = new List<Bank>{
            new Bank{ BankID="ABC",BankName="农业银行",ImgUri="pack://application:,,,/Skin/image/perBank/ABC.gif"},
            new Bank{ BankID="BCCB",BankName="北京银行",ImgUri="pack://application:,,,/Skin/image/perBank/BCCB.gif"},
            new Bank{ BankID="BCM",BankName="交通银行",ImgUri="pack://application:,,,/Skin/image/perBank/BCM.gif"},
            new Bank{ BankID="BJRCB",BankName="北京农商银行",ImgUri="pack://application:,,,/Skin/image/perBank/BJRCB.gif"},
            new Bank{ BankID="BOC",BankName="中国银行",ImgUri="pack://application:,,,/Skin/image/perBank/BOC.gif"},
            new Bank{ BankID="BOS",BankName="上海银行",ImgUri="pack://application:,,,/Skin/image/perBank/BOS.gif"},
            new Bank{ BankID="CCB",BankName="建设银行",ImgUri="pack://application:,,,/Skin/image/perBank/CCB.gif"},
            new Bank{ BankID="CEB",BankName="光大银行",ImgUri="pack://application:,,,/Skin/image/perBank/CEB.gif"},
            new Bank{ BankID="CIB",BankName="兴业银行",ImgUri="pack://application:,,,/Skin/image/perBank/CIB.gif"},
            new Bank{ BankID="CITIC",BankName="中信银行",ImgUri="pack://application:,,,/Skin/image/perBank/CITIC.gif"},
            new Bank{ BankID="CMB",BankName="招商银行",ImgUri="pack://application:,,,/Skin/image/perBank/CMB.gif"},
            new Bank{ BankID="CMBC",BankName="民生银行",ImgUri="pack://application:,,,/Skin/image/perBank/CMBC.gif"},
            new Bank{ BankID="GDB",BankName="广发银行",ImgUri="pack://application:,,,/Skin/image/perBank/GDB.gif"},
            new Bank{ BankID="HXB",BankName="华夏银行",ImgUri="pack://application:,,,/Skin/image/perBank/HXB.gif"},
            new Bank{ BankID="ICBC",BankName="工商银行",ImgUri="pack://application:,,,/Skin/image/perBank/ICBC.gif"},
            new Bank{ BankID="PAB",BankName="平安银行",ImgUri="pack://application:,,,/Skin/image/perBank/PAB.gif"},
            new Bank{ BankID="PSBC",BankName="邮政储蓄",ImgUri="pack://application:,,,/Skin/image/perBank/PSBC.gif"},
            new Bank{ BankID="SPDB",BankName="浦发银行",ImgUri="pack://application:,,,/Skin/image/perBank/SPDB.gif"}
        };

        //公司账户业务银行信息
        public static List<Bank> BANKMAP_ENTERPRISE = new List<Bank>
        {
            new Bank{ BankID="BOC",BankName="中国银行" ,ImgUri="pack://application:,,,/Skin/image/perBank/BOC.gif"},
            new Bank{ BankID="CCB",BankName="建设银行" ,ImgUri="pack://application:,,,/Skin/image/perBank/CCB.gif"},
            new Bank{ BankID="CEB",BankName="光大银行" ,ImgUri="pack://application:,,,/Skin/image/perBank/CEB.gif"},
            new Bank{ BankID="CMB",BankName="招商银行" ,ImgUri="pack://application:,,,/Skin/image/perBank/CMB.gif"},
            new Bank{ BankID="ICBC",BankName="工商银行" ,ImgUri="pack://application:,,,/Skin/image/perBank/ICBC.gif"},
            new Bank{ BankID="ABC",BankName="农业银行" ,ImgUri="pack://application:,,,/Skin/image/perBank/ABC.gif"},
            new Bank{ BankID="CMBC",BankName="民生银行" ,ImgUri="pack://application:,,,/Skin/image/perBank/CMBC.gif"},
            new Bank{ BankID="BCM",BankName="交通银行" ,ImgUri="pack://application:,,,/Skin/image/perBank/BCM.gif"},
            new Bank{ BankID="CIB",BankName="兴业银行" ,ImgUri="pack://application:,,,/Skin/image/perBank/CIB.gif"},
            new Bank{ BankID="CITIC",BankName="中信银行" ,ImgUri="pack://application:,,,/Skin/image/perBank/CITIC.gif"},
            new Bank{ BankID="GDB",BankName="广发银行" ,ImgUri="pack://application:,,,/Skin/image/perBank/GDB.gif"},
            new Bank{ BankID="HXB",BankName="华夏银行" ,ImgUri="pack://application:,,,/Skin/image/perBank/HXB.gif"},
            new Bank{ BankID="PAB",BankName="平安银行" ,ImgUri="pack://application:,,,/Skin/image/perBank/PAB.gif"},
            new Bank{ BankID="SPDB",BankName="浦发银行" ,ImgUri="pack://application:,,,/Skin/image/perBank/SPDB.gif"},
			 new Bank{ BankID="PSBC",BankName="邮政储蓄" ,ImgUri="pack://application:,,,/Skin/image/perBank/PSBC.gif"}
        };
		
         //支付宝信息
        public static List<Bank> BANKMAP_ZFB = new List<Bank>
        {
            new Bank{  BankID="ZFB",BankName="支付宝",ImgUri="pack://application:,,,/Skin/image/zfb/ZFB.png"}
        };
       
    }
}
