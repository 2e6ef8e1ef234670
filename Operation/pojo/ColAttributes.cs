/*
 * Keeps a set of string values as static properties, each null until set and shared by every
 * caller in the process. Every value is a string, so flags and names alike hold whatever text the
 * caller stores.
 */
using System;

namespace Operation.pojo
{
    /// <summary>
    /// 消除调用Dispathcservice时出错
    /// </summary>
    class ColAttributes
    {
        public static String ProductOne { set; get; }
        public static String ProductTwo { set; get; }
        public static String ProductThree { set; get; }
        public static String GotoWork { set; get; }

        public static String AfterWork { set; get; }
        public static String ITSericeWay { set; get; }

        /// <summary>
        /// IsPOSUser, IsExistPOS and IsExistPOSTag are strings, not booleans, so any text can be
        /// stored in them.
        /// </summary>
        public static String IsPOSUser { set; get; }

        public static String IsExistPOS { set; get; }
        public static String IsExistPOSTag { set; get; }

        public static String FinancialSoft { set; get; }
        public static String OAOfficeSoft { set; get; }
        public static String TheHumanreSourcesOS { set; get; }
        public static String ERPOS { set; get; }
        public static String CRMOS { set; get; }
        public static String ElseOS { set; get; }

        public static String FinancialSoftBrand { set; get; }

        public static String OAOfficeSoftBrand { set; get; }

        public static String TheHumanreSourcesOSBrand { set; get; }

        public static String ERPOSBrand { set; get; }

        public static String CRMOSBrand { set; get; }

        /// <summary>
        /// The Other properties form a second set next to the brand properties above, one for each
        /// brand property, and OtherElseOS pairs with ElseOS.
        /// </summary>
        public static String OtherFinancialSoftBrand { set; get; }
        public static String OtherOAOfficeSoftBrand { set; get; }
        public static String OtherTheHumanreSourcesOSBrand { set; get; }
        public static String OtherERPOSBrand { set; get; }
        public static String OtherCRMOSBrand { set; get; }

        public static String OtherElseOS { set; get; }
    }
}
