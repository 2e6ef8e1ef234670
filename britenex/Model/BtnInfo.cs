/*
 * Builds, once at type initialization, a shared catalogue that maps string keys taken from
 * SoftUtil constants (some converted with ToString()) to Soft descriptors for the app's feature
 * buttons. Each descriptor carries a code, a display name, a description, a pack-relative icon
 * path and a kind in softLx. Every local-kind entry leaves softUrl and softMethod unset. Every
 * dialog-kind and DLL-kind entry names a type by its full name in softUrl and a method on it in
 * softMethod, and DLL entries add dllname. BtnObjMap starts empty and is left for other code to
 * fill.
 */
using System.Collections.Generic;
using britenex.pojo;
using britenex.Utils;
using ThreeTicketInOne.Pojo;

namespace britenex.Model
{
    /// <summary>
    /// Both dictionaries are static and mutable, so every caller sees the same instances, and an
    /// entry changed or added at run time is visible everywhere. The collection initializer calls
    /// Add for each pair, so a repeated key throws while the type initializes, and BtnInfo then
    /// becomes unusable for the rest of the process. The keys JD_KFGL1 and JD_KFGL2 store softBM =
    /// JD_KFGL rather than their own key, so code that reads softBM sees all three as one code.
    /// softUrl and softMethod are plain strings, so the compiler does not check them when a target
    /// type or method is renamed.
    /// </summary>
    public static class BtnInfo
    {
        //可用的软件类型
        public static readonly int _LX_SOFT_LOCAL = 0;
        /// <summary>
        /// These kinds are static readonly rather than const, so they cannot be used as case labels
        /// in a switch and must be compared with if or ==. Each dialog entry below points softUrl
        /// at a type such as U_helper, U_sbtools, S_Helper or C_helper. The two _DISABLE entries
        /// reuse this kind to route to FUN_ASKFORLOGIN instead of to the feature itself.
        /// </summary>
        public static readonly int _LX_SOFT_DIALOG = 1;
        /// <summary>
        /// A DLL entry also sets dllname, and here softUrl and softMethod point at the runner type
        /// and its entry method rather than at the feature itself. Only the ServiceEstimate and
        /// ServiceRate entries use this kind.
        /// </summary>
        public static readonly int _LX_SOFT_DLL = 2;

        //通用动态方法描述池
        public static Dictionary<string, object> BtnObjMap = new Dictionary<string, object>();

        //  已定义好的软件对象
        public static Dictionary<string, Soft> BtnMap = new Dictionary<string, Soft>
        {
            {
                SoftUtil._FWSK.ToString(),
                new Soft
                    { softBM = SoftUtil._FWSK.ToString(), softDesc = "开票软件", softName = "开票软件", softIco = "/britenex;component/Skin/Icon/ico_fwkp.png",
                        softLx=_LX_SOFT_LOCAL
                        }
            },
            {
                SoftUtil._YJCZ.ToString(),
                new Soft
                    { softBM = SoftUtil._YJCZ.ToString(), softDesc = "一键重装开票软件", softName = "重装开票", softIco = "/britenex;component/Skin/Icon/ico_fwkp.png",
                         softLx=_LX_SOFT_LOCAL}
            },
            //手动更新
            {
                SoftUtil._WSSBUPDATE.ToString(),
                new Soft
                {
                    softBM = SoftUtil._WSSBUPDATE.ToString(),
                    softDesc = "手动测试升级",
                    softName = "手动测试升级",
                    softIco = "/britenex;component/Skin/Icon/ico_fwkp.png",
                    softLx = _LX_SOFT_DIALOG,
                    softUrl = "britenex.Content.tax.sb.U_sbtools",
                    softMethod = "UpdateWssb"
                }
            },
            {
                SoftUtil._WSSB.ToString(),
                new Soft
                    { softBM = SoftUtil._WSSB.ToString(), softDesc = "网上申报认证软件", softName = "申报认证", softIco = "/britenex;component/Skin/Icon/ico_wssb.png",
                         softLx=_LX_SOFT_LOCAL}
            },
            {
                SoftUtil._FPGL.ToString(),
                new Soft
                    { softBM = SoftUtil._FPGL.ToString(), softDesc = "发票管理软件", softName = "发票管理", softIco = "/britenex;component/Skin/Icon/ico_fpgl.png",
                        softLx=_LX_SOFT_LOCAL}
            },
            {
                SoftUtil._FPYJ.ToString(),
                new Soft
                    { softBM = SoftUtil._FPYJ.ToString(), softDesc = "小规模纳税人发票验旧工具", softName = "发票验旧"
                        , softIco = "/britenex;component/Skin/Icon/ico_fpgl.png",
                          softLx=_LX_SOFT_LOCAL}
            },
            {
                SoftUtil._BACK,
                new Soft
                    { softBM = SoftUtil._BACK, softDesc = "备份你的开票数据，可在电脑中病毒或系统重新安装后恢复，确保开票数据不丢失", softName = "开票备份"
                        , softIco = "/britenex;component/Skin/Icon/ico_back.png",
                          softLx = _LX_SOFT_DIALOG, softUrl = "britenex.Content.tax.U_helper", softMethod = "KpBackup" }
            },
            {
                SoftUtil._RESOTRE,
                new Soft
                    { softBM = SoftUtil._RESOTRE, softDesc = "从服务器恢复您上次备份的开票数据", softName = "数据恢复"
                        , softIco = "/britenex;component/Skin/Icon/ico_restore.png",
                         softLx = _LX_SOFT_DIALOG, softUrl = "britenex.Content.tax.U_helper", softMethod = "KpRestore" }
            },
            {
                SoftUtil._ONEKEYCONFIG,
                new Soft
                    { softBM = SoftUtil._ONEKEYCONFIG, softDesc = "配置发票打印机参数", softName = "打印定位"
                        , softIco = "/britenex;component/Skin/Icon/ico_onkeyweb.png"
                        ,
                         softLx = _LX_SOFT_DIALOG, softUrl = "britenex.Content.tax.U_helper"
                     , softMethod = "PrinterOneKeyConfig"}
            },
            {
                SoftUtil._AUTOFIX,
                new Soft
                    { softBM = SoftUtil._AUTOFIX, softDesc = "修复记录查询", softName = "自动修复"
                        , softIco = "/britenex;component/Skin/Icon/ico_fx.png"
                        ,
                         softLx = _LX_SOFT_DIALOG, softUrl = "britenex.Content.tax.U_helper"
                     , softMethod = "DoFix"}
            },
            {
                SoftUtil._YCFW.ToString(),
                new Soft
                    { softBM = SoftUtil._YCFW.ToString(), softDesc = "发起远程控制请求", softName = "一键求助", softIco = "/britenex;component/Skin/Icon/ico_yjqz.png",
                        softLx=_LX_SOFT_LOCAL}
            },
            {
                SoftUtil._FWF,
                new Soft
                    { softBM = SoftUtil._FWF, softDesc = "缴费", softName = "缴费", softIco = "/britenex;component/Skin/Icon/ico_fwf.png",
                        softLx = _LX_SOFT_DIALOG, softUrl = "britenex.Content.tax.U_helper", softMethod = "DoFWF" }
            },
            {
                SoftUtil._JFJL,
                new Soft
                { softBM = SoftUtil._JFJL, softDesc = "查询缴费成功后，发票寄送情况", softName = "缴费发票"
                , softIco = "/britenex;component/Skin/Icon/ico_jfjl.png",
                         softLx = _LX_SOFT_DIALOG, softUrl = "britenex.Content.tax.U_helper", softMethod = "DoJFJL" }
            },
            {
                SoftUtil._WSSB_CZMM,
                new Soft
                    { softBM = SoftUtil._WSSB_CZMM, softDesc = "重置网上申报密码", softName = "重置申报密码", softIco = "/britenex;component/Skin/Icon/ico_cz.png",
                        softLx = _LX_SOFT_DIALOG, softUrl = "britenex.Content.tax.sb.U_sbtools", softMethod = "ResetWssbPassword" }
            },
            {
                SoftUtil._SERVICE,
                new Soft
                    { softBM = SoftUtil._SERVICE, softDesc = "电话服务", softName = "电话服务", softIco = "/britenex;component/Skin/Icon/ico_tel.png",
                        softLx = _LX_SOFT_DIALOG, softUrl = "britenex.Content.tax.U_helper", softMethod = "DoTel" }
            },
            {
                SoftUtil._ZCM,
                new Soft
                    { softBM = SoftUtil._ZCM, softDesc = "查询申报认证注册码", softName = "注册码查询", softIco = "/britenex;component/Skin/Icon/ico_zcm.png",
                        softLx = _LX_SOFT_DIALOG, softUrl = "britenex.Content.tax.sb.U_sbtools", softMethod = "SearchZcm" }
            },
           {
                SoftUtil._YJJY,
                new Soft
                    { softBM = SoftUtil._YJJY, softDesc = "意见及建议", softName = "意见及建议", softIco = "/britenex;component/Skin/Icon/ico_yjjy.png",
                         softLx = _LX_SOFT_DIALOG, softUrl = "britenex.Content.tax.U_helper", softMethod = "DoSuggest" }
            },
           {
                SoftUtil._CPWB,
                new Soft
                    { softBM = SoftUtil._CPWB, softDesc = "票据打印机", softName = "票据打印机", softIco = "/britenex;component/Skin/Icon/ico_cpwb.png",
                         softLx = _LX_SOFT_DIALOG, softUrl = "britenex.Content.Service.S_Helper", softMethod = "ShoppingPrinter" }
            },
           {
                SoftUtil._YJSB,
                new Soft
                    { softBM = SoftUtil._YJSB, softDesc = "税控电脑", softName = "税控电脑", softIco = "/britenex;component/Skin/Icon/ico_yjsb.png",
                        softLx = _LX_SOFT_DIALOG, softUrl = "britenex.Content.Service.S_Helper", softMethod = "ShoppingComputer" }
            },
            {
                SoftUtil._SJKWB,
                new Soft
                    { softBM = SoftUtil._SJKWB, softDesc = "数据库外包", softName = "数据库外包", softIco = "/britenex;component/Skin/Icon/ico_sjkwb.png",
                         softLx = _LX_SOFT_DIALOG, softUrl = "britenex.Content.tax.U_helper", softMethod = "DoSuggest" }
            },
            {
                SoftUtil._WZJS,
                new Soft
                    { softBM = SoftUtil._WZJS, softDesc = "网站建设", softName = "网站建设", softIco = "/britenex;component/Skin/Icon/ico_wzjs.png",
                         softLx = _LX_SOFT_DIALOG, softUrl = "britenex.Content.tax.U_helper", softMethod = "DoSuggest" }
            },
           {
                SoftUtil._FWF_FWSK,
                new Soft
                    { softBM = SoftUtil._FWF_FWSK, softDesc =  "防伪税控服务费", softName = "防伪税控"
                        , softIco = "/britenex;component/Skin/Icon/ico_fwkp.png"
                        ,softLx= _LX_SOFT_DIALOG, softUrl = "britenex.Content.tax.U_helper"
                        , softMethod = "DoFwf_FWKP" }
            },
            {
                SoftUtil._FWF_WSSB,
                new Soft
                    { softBM = SoftUtil._FWF_WSSB, softDesc =  "网上申报服务费", softName = "网上申报"
                        , softIco = "/britenex;component/Skin/Icon/ico_wssb.png"
                        ,softLx= _LX_SOFT_DIALOG, softUrl = "britenex.Content.tax.U_helper"
                        , softMethod = "DoFwf_WSSB" }
            },
            {
                //开票助手
                SoftUtil._QDZS.ToString(),
                    new Soft
                    { softBM = SoftUtil._QDZS.ToString(), softDesc = "1、云端软件，按年租用，租金1元/天，试用7天\n2、票据清单，一键导入，轻松开票", softName = "开票助手"
                        , softIco = "/britenex;component/Skin/Icon/ico_qdzs.png"
                        ,softLx= _LX_SOFT_LOCAL
                        }
            },
            {
                //开票助手服务费
                SoftUtil._FWF_QDZS,
                    new Soft
                    { softBM = SoftUtil._FWF_QDZS, softDesc = "开票助手服务费", softName = "开票助手"
                        , softIco = "/britenex;component/Skin/Icon/ico_qdzs.png"
                        ,softLx= _LX_SOFT_DIALOG, softUrl = "britenex.Content.tax.U_helper"
                        , softMethod = "DoFwf_QDZS" }
            },
            {
                SoftUtil._YHPJ,
                    new Soft
                    { softBM = SoftUtil._YHPJ, softDesc = "客户评价", softName = "客户评价演示", softIco = "/britenex;component/Skin/Icon/ico_bubbles.png",
                    softLx= _LX_SOFT_DLL
                     , softUrl = "britenex.SoftManger.SoftRun", softMethod = "Open", dllname = "ServiceEstimate" }
               
            },
            {
                SoftUtil._KPPX,
                new Soft
                    { softBM = SoftUtil._KPPX, softDesc = "开票培训", softName = "开票培训", softIco = "/britenex;component/Skin/Icon/ico_graph.png",
                        softLx = _LX_SOFT_DIALOG, softUrl = "britenex.Content.tax.U_helper", softMethod = "Do_Kppx" }
            },
            {
                SoftUtil._SPCART,
                new Soft
                    { softBM = SoftUtil._SPCART, softDesc ="选择采购", softName = "选择采购", softIco = "/britenex;component/Skin/Icon/package.png",
                        softLx = _LX_SOFT_DIALOG, softUrl = "britenex.Content.tax.U_helper", softMethod = "Do_ShoppingCart" }
            },
            {
                SoftUtil._FWPJ,
                new Soft
                    { softBM = SoftUtil._FWPJ, softDesc ="服务评价", softName = "服务评价", softIco = "/britenex;component/Skin/Icon/ico_ServiceEvaluation.png",
                        softLx = _LX_SOFT_DLL, softUrl = "britenex.SoftManger.SoftRun", softMethod = "Open", dllname = "ServiceRate" }
            },
            {
                SoftUtil.JD_KFGL,
                    new Soft
                    { softBM = SoftUtil.JD_KFGL, softDesc = "旅客登记可以上传治安信息", softName = "旅客登记", softIco = "/britenex;component/Skin/Icon/ico_addbyweb.png",
                    softLx= _LX_SOFT_LOCAL
                     }
               
            },{
                SoftUtil.JD_KFGL1,
                    new Soft
                    { softBM = SoftUtil.JD_KFGL, softDesc = "上传治安信息", softName = "旅馆治安系统", softIco = "/britenex;component/Skin/Icon/ico_addbyweb.png",
                    softLx= _LX_SOFT_LOCAL
                     }
            },{
                SoftUtil.JD_KFGL2,
                    new Soft
                    { softBM = SoftUtil.JD_KFGL, softDesc = "上传治安信息", softName = "住宿登记系统", softIco = "/britenex;component/Skin/Icon/ico_xlg.png",
                    softLx= _LX_SOFT_LOCAL
                     }
            },
            {
                SoftUtil.JD_JCXF,
                    new Soft
                    { softBM = SoftUtil.JD_JCXF, softDesc = "检测与修复", softName = "检测与修复", softIco = "/britenex;component/Skin/Icon/ico_set.png",
                    softLx= _LX_SOFT_DIALOG
                     , softUrl = "britenex.Content.jindun.C_helper", softMethod = "FUN_JCXF" }
               
            },
            {
                SoftUtil.JD_SMYPZ,
                    new Soft
                    { softBM = SoftUtil.JD_SMYPZ, softDesc = "环境安装", softName = "基础配置", softIco = "/britenex;component/Skin/Icon/ico_scan.png",
                    softLx= _LX_SOFT_DIALOG
                     , softUrl = "britenex.Content.jindun.C_helper", softMethod = "FUN_InstallScannerDriver" }
               
            },
            {
                SoftUtil.JD_DKQPZ,
                    new Soft
                    { softBM = SoftUtil.JD_DKQPZ, softDesc = "一键配置扫描仪和读卡器", softName = "扫描/读卡", softIco = "/britenex;component/Skin/Icon/ico_card.png",
                    softLx= _LX_SOFT_DIALOG
                     , softUrl = "britenex.Content.jindun.C_helper", softMethod = "FUN_InstallReaderDriver" }
               
            },
            {
                SoftUtil.JD_KFGL_DISABLE,
                    new Soft
                    { softBM = SoftUtil.JD_KFGL_DISABLE, softDesc = "金盾用户请登录后使用", softName = "旅客登记", softIco = "/britenex;component/Skin/Icon/ico_addbyweb_disable.png",
                    softLx= _LX_SOFT_DIALOG
                    , softUrl = "britenex.Content.jindun.C_helper", softMethod = "FUN_ASKFORLOGIN" }
               
            },
            {
                SoftUtil.JD_JCXF_DISABLE,
                    new Soft
                    { softBM = SoftUtil.JD_JCXF_DISABLE, softDesc = "金盾用户请登录后使用", softName = "检测与修复", softIco = "/britenex;component/Skin/Icon/ico_set_disable.png",
                    softLx= _LX_SOFT_DIALOG
                    , softUrl = "britenex.Content.jindun.C_helper", softMethod = "FUN_ASKFORLOGIN" }
               
            }
        };
    }
}
