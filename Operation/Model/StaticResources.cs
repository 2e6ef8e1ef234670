/*
 * Holds fixed lists of bank names and third-party payment provider names as static, mutable
 * List<string> fields shared across the process. MineBankList and MineThirdList are separate,
 * shorter lists.
 */
using System;
using System.Collections.Generic;

namespace Operation.Model
{
    class StaticResources
    {
        public StaticResources()
        {
        }

        public static List<String> BankList = new List<string>() { "中国银行", "中国工商银行", "中国交通银行",
                "中国农业银行","中国建设银行","中国兴业银行","中国南充商业银行","中国招生银行","华夏银行","民生银行" };

        public static List<String> TheThirdList = new List<string>() {
            "银联商务", "通联支付","成都支付通","拉卡拉支付","杉德银卡通","现代金融控股","易宝支付","上海盛付通"
        };

        public static List<String> MineBankList = new List<string>()
        {
           "兴业银行","交通银行","南充市商业银行"

        };

        /// <summary>
        /// Starts empty; any entries must be added at runtime.
        /// </summary>
        public static List<String> MineThirdList = new List<string>()
        {

        };
    }
}
