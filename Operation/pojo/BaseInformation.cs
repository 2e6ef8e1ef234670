/*
 * Stores one taxpayer's base details as static properties, so every part of the process reads and
 * writes the same single set of values and no instance state exists. The string properties are
 * null and cheked is 0 until assigned.
 */
using System;

namespace Operation.pojo
{
    /// <summary>
    /// Has only static members, so creating an instance adds nothing.
    /// </summary>
    public class BaseInformation
    {
        //纳税人识别码
        public static  String taxcode { set; get; }

        //纳税人名称
        public static  String mc { set; get; }

        //开户银行名称
        public static  String bankName { set; get; }

        //基本开户银行支行代码
        public static  String bankCode { set; get; }

        //法人代表
        public static  String fzrMc { set; get; }

        //法定代表人移动电话
        public static  String fzrPhone { set; get; }

        //联系人
        public static  String lxr { set; get; }

        //单位联系电话
        public static  String tel { set; get; }

        //单位移动电话
        public static  String mobile { set; get; }

        //生产经营地址
        public static  String smAddr { set; get; }

        //财务负责人
        public static  String cwFzr { set; get; }

        //财务电话
        public static  String cwMobile { set; get; }

        //行业编码
        public static  String hydm { set; get; }

        //基本开户银行账号
        public static  String khhjzh { set; get; }

        //客户等级
        public static  int cheked { set; get; }
    }
}
