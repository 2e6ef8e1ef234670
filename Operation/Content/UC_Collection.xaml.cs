/*
 * Gathers a customer survey (three product names, start and end of the working day, IT service
 * arrangement, POS usage and five kinds of business software) and turns it into one XML string.
 * Each control's handler copies its current value into the shared ColAttributes as soon as the
 * user acts, and some choices open a modal dialog whose callback writes extra detail back into
 * ColAttributes and into the combo's Tag. SendCollectionModular later reads only ColAttributes, so
 * a field carries whatever its handler last stored. A button handler reads the stored COLLECT
 * blobs from SQLite and shows each one in a message box.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Operation.Utils;
using Operation.pojo;
using System.Data.SQLite;
using System.Security;
using MakeResource;

namespace Operation.Content
{
    public partial class UC_Collection : UserControl
    {
        private int Number;

        public UC_Collection()
        {
            this.InitializeComponent();
        }
        #region 上班时间修改及下班时间修改
        private void stackpanel_InfoCollection_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region 其他品牌输入框事件
        /// <summary>
        ///  用户输入的内容信息
        /// </summary>
        /// <param name="_inputtext"></param>
        void Wt_InputEvent(string _inputtext,Object sender)
        {
            // The `as` cast gives null for a sender that is not a ComboBox, and reading Name would
            // then throw, so W_Tips must hand back the brand combo it was built with.
            ComboBox combobox = (sender as ComboBox);
            // Routes the typed brand to the matching Other...Brand value by control name; a name
            // not listed here is ignored and nothing is stored.
            switch (combobox.Name)
            {
                case "combobox_FinancialSoft_Brand":
                    ColAttributes.OtherFinancialSoftBrand = _inputtext;
                    break;
                case "combobox_OAOfficeSoft_Brand":
                    ColAttributes.OtherOAOfficeSoftBrand = _inputtext;
                    break;
                case "combobox_TheHumanreSourcesOS_Brand":
                    ColAttributes.OtherTheHumanreSourcesOSBrand = _inputtext;
                    break;
                case "combobox_ERPOS_Brand":
                    ColAttributes.OtherERPOSBrand = _inputtext;
                    break;
                case "combobox_CRMOS_Brand":
                    ColAttributes.OtherCRMOSBrand = _inputtext;
                    break;
            }
            
        }
        #endregion

        #region POS机信息调用及拼接xml
        /// <summary>
        ///  POS机辅助下拉列表
        /// </summary>
        private void combobox_isPosUser_MouseLeave(object sender, MouseEventArgs e)
        {

        }
        /// <summary>
        ///  客户是否使用POS机
        /// </summary>
        private void combobox_isExistPos_DropDownClosed(object sender, EventArgs e)
        {
            // The text is stored before any dialog opens, so IsMyPos reflects the choice even if
            // the dialog returns no detail.
            ColAttributes.IsExistPOS = combobox_isExistPos.Text;

            // Only indexes 1 and 2 open the detail dialog, each with its own label; any other
            // index, including -1 with nothing selected, leaves the earlier IsExistPOSTag in
            // place.
            if (combobox_isExistPos.SelectedIndex == 1)
            {
                W_ColInfo wc = new W_ColInfo("有我公司POS机");
                // The handler is attached before ShowDialog, which blocks until the dialog closes,
                // so detail raised while it is open reaches wc_POSInfoEvent.
                wc.POSInfoEvent += new W_ColInfo.POSInfoHandler(wc_POSInfoEvent);
                wc.ShowDialog();
                
            }
            else if (combobox_isExistPos.SelectedIndex == 2)
            {
                W_ColInfo wc = new W_ColInfo("无我公司POS机");
                wc.POSInfoEvent += new W_ColInfo.POSInfoHandler(wc_POSInfoEvent);
                wc.ShowDialog();
            }

        }
        /// <summary>
        /// POS机信息拼接字符
        /// </summary>
        /// <param name="_POSInfo"></param>
        void wc_POSInfoEvent(string _POSInfo)
        {
            // The same detail string goes to the combo's Tag and to ColAttributes; only the
            // ColAttributes copy reaches the XML in SendPosInfoModular.
            combobox_isExistPos.Tag = _POSInfo;
            ColAttributes.IsExistPOSTag = _POSInfo;
        }
        /// <summary>
        ///  POS机信息
        /// </summary>
        string SendPosInfoModular()
        {
            // Builds the PosInfo block from ColAttributes alone; the placeholder "请选择" in either
            // choice is sent as -1.
            StringBuilder sbr_SendPosInfoModular = new StringBuilder();

            sbr_SendPosInfoModular.Append("<PosInfo>");
            // Example: IsPOSUser "是" gives <IsPosUser>是</IsPosUser>, while an untouched "请选择"
            // gives <IsPosUser>-1</IsPosUser>.
            sbr_SendPosInfoModular.Append("<IsPosUser>").Append(ColAttributes.IsPOSUser == "请选择" ? "-1" : ColAttributes.IsPOSUser).Append("</IsPosUser>");
            sbr_SendPosInfoModular.Append("<IsMyPos>").Append(ColAttributes.IsExistPOS == "请选择" ? "-1" : ColAttributes.IsExistPOS).Append("</IsMyPos>");
            // Detail text comes as XML from W_ColInfo (XmlUtil.BuildPosInfo) and is appended as is.
            sbr_SendPosInfoModular.Append("<PosContent>").Append(ColAttributes.IsExistPOSTag).Append("</PosContent>");
            sbr_SendPosInfoModular.Append("</PosInfo>");

            return sbr_SendPosInfoModular.ToString();
        }
        #endregion

        #region IT服务方式
        /// <summary>
        ///  服务方式
        /// </summary>
        private void combobox_ItSericeWay_DropDownClosed(object sender, EventArgs e)
        {
            // ITSericeWay is set here for every choice; for "外包服务" the tips dialog then adds its
            // answer to it and to the combo's Tag.
            ColAttributes.ITSericeWay = combobox_ItSericeWay.Text;

            // Only the three listed texts change the Tag; any other text, such as the placeholder,
            // leaves the Tag from an earlier choice untouched.
            switch (combobox_ItSericeWay.Text)
            {
                case "外包服务":
                    // For outsourcing, the answer typed in W_Tips arrives through wt_JudgeEvent
                    // and replaces the plain label stored just above.
                    W_Tips w_outsource = new W_Tips(1);
                    w_outsource.JudgeEvent+=new W_Tips.JudgementHandler(wt_JudgeEvent);
                    w_outsource.ShowDialog();
                    break;
                case "信息部门":
                    combobox_ItSericeWay.Tag = "信息部门";
                    break;
                case "专职网管":
                    combobox_ItSericeWay.Tag = "专职网管";
                    break;
            }
        }

        void wt_JudgeEvent(string str)
        {
            // Example: an answer "X" gives "外包服务：X" with a full-width colon; if the dialog never
            // raises JudgeEvent, ITSericeWay stays "外包服务".
            ColAttributes.ITSericeWay = "外包服务：" + str;
            // Tag and ITSericeWay both get the outsourcing detail prefixed by the label.
            combobox_ItSericeWay.Tag = ColAttributes.ITSericeWay;
        }
        #endregion

        #region 其他信息
        void w_else_ElseSoftEvent(string _ElseSoftXml)
        {
            // The string from W_ElseSoft is kept whole and later written into <ElseOSBrand>.
            combobox_ElseOS.Tag = _ElseSoftXml;
            ColAttributes.OtherElseOS = _ElseSoftXml;
        }
        #endregion

        #region 软件信息调用及拼接xml
        /// <summary>
        ///  其他辅助控件
        /// </summary>
        private void combobox_ElseOS_DropDownClosed(object sender, EventArgs e)
        {
            ColAttributes.ElseOS = combobox_ElseOS.Text;

            // Only index 1 opens W_ElseSoft; other indexes store the text in ElseOS but keep any
            // OtherElseOS from an earlier dialog.
            if (combobox_ElseOS.SelectedIndex == 1)
            {
                W_ElseSoft wes = new W_ElseSoft();
                wes.ElseSoftEvent += new W_ElseSoft.ElseSoftHandler(w_else_ElseSoftEvent);
                wes.ShowDialog();
            }
        }
        /// <summary>
        ///  软件信息拼接字符
        /// </summary>
        string SendSoftInfoModular()
        {
            // Writes five categories in a fixed order, each with an Is...Exist flag, a brand
            // (placeholder mapped to -1) and the free-text Other...Brand from Wt_InputEvent,
            // followed by the ElseOS block.
            StringBuilder sbr_SendSoftInfoModular = new StringBuilder();

            sbr_SendSoftInfoModular.Append("<SoftWare>");

            sbr_SendSoftInfoModular.Append("<FinancialSoft>");
            // Example: FinancialSoft "请选择" and brand "请选择" give -1 in both tags, while a chosen
            // brand is written as its combo text.
            sbr_SendSoftInfoModular.Append("<IsFinancialSoftExist>").Append(ColAttributes.FinancialSoft == "请选择" ? "-1" : ColAttributes.FinancialSoft).Append("</IsFinancialSoftExist>");
            sbr_SendSoftInfoModular.Append("<FinancialSoftBrand>").Append(ColAttributes.FinancialSoftBrand == "请选择" ? "-1" : ColAttributes.FinancialSoftBrand).Append("</FinancialSoftBrand>");
            // The Other...Brand values are written as stored; if no W_Tips input was given, this
            // carries whatever ColAttributes holds for it.
            sbr_SendSoftInfoModular.Append("<OtherFinancialSoftBrand>").Append(ColAttributes.OtherFinancialSoftBrand).Append("</OtherFinancialSoftBrand>");
            sbr_SendSoftInfoModular.Append("</FinancialSoft>");

            sbr_SendSoftInfoModular.Append("<OAOfficeSoft>");
            sbr_SendSoftInfoModular.Append("<IsOAOfficeSoftExist>").Append(ColAttributes.OAOfficeSoft == "请选择" ? "-1" : ColAttributes.OAOfficeSoft).Append("</IsOAOfficeSoftExist>");
            sbr_SendSoftInfoModular.Append("<OAOfficeSoftBrand>").Append(ColAttributes.OAOfficeSoftBrand == "请选择" ? "-1" : ColAttributes.OAOfficeSoftBrand).Append("</OAOfficeSoftBrand>");
            sbr_SendSoftInfoModular.Append("<OtherOAOfficeSoftBrand>").Append(ColAttributes.OtherOAOfficeSoftBrand).Append("</OtherOAOfficeSoftBrand>");
            sbr_SendSoftInfoModular.Append("</OAOfficeSoft>");

            sbr_SendSoftInfoModular.Append("<TheHumanreSourcesOS>");
            sbr_SendSoftInfoModular.Append("<IsTheHumanreSourcesOSExist>").Append(ColAttributes.TheHumanreSourcesOS == "请选择" ? "-1" : ColAttributes.TheHumanreSourcesOS).Append("</IsTheHumanreSourcesOSExist>");
            sbr_SendSoftInfoModular.Append("<TheHumanreSourcesOSBrand>").Append(ColAttributes.TheHumanreSourcesOSBrand == "请选择" ? "-1" : ColAttributes.TheHumanreSourcesOSBrand).Append("</TheHumanreSourcesOSBrand>");
            sbr_SendSoftInfoModular.Append("<OtherTheHumanreSourcesOSBrand>").Append(ColAttributes.OtherTheHumanreSourcesOSBrand).Append("</OtherTheHumanreSourcesOSBrand>");
            sbr_SendSoftInfoModular.Append("</TheHumanreSourcesOS>");

            sbr_SendSoftInfoModular.Append("<ERPOS>");
            sbr_SendSoftInfoModular.Append("<IsERPOSExist>").Append(ColAttributes.ERPOS == "请选择" ? "-1" : ColAttributes.ERPOS).Append("</IsERPOSExist>");
            sbr_SendSoftInfoModular.Append("<ERPOSBrand>").Append(ColAttributes.ERPOSBrand == "请选择" ? "-1" : ColAttributes.ERPOSBrand).Append("</ERPOSBrand>");
            sbr_SendSoftInfoModular.Append("<OtherERPOSBrand>").Append(ColAttributes.OtherERPOSBrand).Append("</OtherERPOSBrand>");
            sbr_SendSoftInfoModular.Append("</ERPOS>");

            sbr_SendSoftInfoModular.Append("<CRMOS>");
            sbr_SendSoftInfoModular.Append("<IsCRMOSExist>").Append(ColAttributes.CRMOS == "请选择" ? "-1" : ColAttributes.CRMOS).Append("</IsCRMOSExist>");
            sbr_SendSoftInfoModular.Append("<CRMOSBrand>").Append(ColAttributes.CRMOSBrand == "请选择" ? "-1" : ColAttributes.CRMOSBrand).Append("</CRMOSBrand>");
            sbr_SendSoftInfoModular.Append("<OtherCRMOSBrand>").Append(ColAttributes.OtherCRMOSBrand).Append("</OtherCRMOSBrand>");
            sbr_SendSoftInfoModular.Append("</CRMOS>");

            sbr_SendSoftInfoModular.Append("<ElseOS>");
            sbr_SendSoftInfoModular.Append("<IsElseOSExist>").Append(ColAttributes.ElseOS == "请选择" ? "-1" : ColAttributes.ElseOS).Append("</IsElseOSExist>");
            // Unlike the other categories, the brand slot here carries the W_ElseSoft string from
            // w_else_ElseSoftEvent rather than combo text.
            sbr_SendSoftInfoModular.Append("<ElseOSBrand>").Append(ColAttributes.OtherElseOS).Append("</ElseOSBrand>");
            sbr_SendSoftInfoModular.Append("</ElseOS>");

            sbr_SendSoftInfoModular.Append("</SoftWare>");

            return sbr_SendSoftInfoModular.ToString();
        }

       

        #endregion

        #region POS机用户事件联动
        /// <summary>
        ///  客户是否使用POS机
        /// </summary>
        private void combobox_isPosUser_DropDownClosed(object sender, EventArgs e)
        {
            // "是" enables the my-POS combo and "否" disables it and resets its text; any other text
            // leaves its enabled state as it was.
            ColAttributes.IsPOSUser = combobox_isPosUser.Text;

            if (combobox_isPosUser.Text == "是")
            {
                combobox_isExistPos.IsEnabled = true;
            }
            else if (combobox_isPosUser.Text == "否")
            {
                combobox_isExistPos.IsEnabled = false;
                // Only the isExistPos handlers write IsExistPOS and IsExistPOSTag, so this reset
                // of the combo text leaves both ColAttributes values unchanged.
                combobox_isExistPos.Text = "请选择";
            }
        }
        #endregion

        #region 软件品牌联动默认选择
        /// <summary>
        ///  财务软件品牌
        /// </summary>
        private void combobox_FinancialSoft_DropDownClosed(object sender, EventArgs e)
        {
                      
            ColAttributes.FinancialSoft = combobox_FinancialSoft.Text;

            // Only index 1 of the presence combo enables the brand combo; disabling it leaves
            // FinancialSoftBrand holding its last stored value.
            if (combobox_FinancialSoft.SelectedIndex == 1)
            {
                combobox_FinancialSoft_Brand.IsEnabled = true;
            }
            else
            {
                combobox_FinancialSoft_Brand.IsEnabled = false;
            }
        }
        private void combobox_FinancialSoft_Brand_DropDownClosed(object sender,EventArgs e)
        {
            ColAttributes.FinancialSoftBrand = combobox_FinancialSoft_Brand.Text;
            // Index 18 opens W_Tips with this combo as sender, so Wt_InputEvent can route the
            // typed text to OtherFinancialSoftBrand by control name.
            if (combobox_FinancialSoft_Brand.SelectedIndex == 18)
            {

                W_Tips tips = new W_Tips(sender);
                tips.InputEvent += new W_Tips.InputHandler(Wt_InputEvent);
                tips.ShowDialog();
            }
        }
        /// <summary>
        ///  OA办公软件
        /// </summary>
        private void combobox_OAOfficeSoft_DropDownClosed(object sender, EventArgs e)
        {
            ColAttributes.OAOfficeSoft = combobox_OAOfficeSoft.Text;

            // Same pattern as the financial combo: index 1 enables the OA brand combo, every other
            // index disables it.
            if (combobox_OAOfficeSoft.SelectedIndex == 1)
            {
                combobox_OAOfficeSoft_Brand.IsEnabled = true;
            }
            else
            {
                combobox_OAOfficeSoft_Brand.IsEnabled = false;
            }
        }
        private void combobox_OAOfficeSoft_Brand_DropDownClosed(object sender, EventArgs e)
        {
            ColAttributes.OAOfficeSoftBrand = combobox_OAOfficeSoft_Brand.Text;
            // Index 18 sends the typed OA brand through Wt_InputEvent into OtherOAOfficeSoftBrand.
            if (combobox_OAOfficeSoft_Brand.SelectedIndex == 18)
            {

                W_Tips tips = new W_Tips(sender);
                tips.InputEvent += new W_Tips.InputHandler(Wt_InputEvent);
                tips.ShowDialog();
            }
        }
        /// <summary>
        ///  人力资源系统
        /// </summary>
        private void combobox_TheHumanreSourcesOS_DropDownClosed(object sender, EventArgs e)
        {
            ColAttributes.TheHumanreSourcesOS = combobox_TheHumanreSourcesOS.Text;

            // Index 1 enables the HR brand combo; disabling keeps TheHumanreSourcesOSBrand as last
            // stored.
            if (combobox_TheHumanreSourcesOS.SelectedIndex == 1)
            {
                combobox_TheHumanreSourcesOS_Brand.IsEnabled = true;
            }
            else
            {
                combobox_TheHumanreSourcesOS_Brand.IsEnabled = false;
            }
        }
        private void combobox_TheHumanreSourcesOS_Brand_DropDownClosed(object sender, EventArgs e)
        {
            ColAttributes.TheHumanreSourcesOSBrand = combobox_TheHumanreSourcesOS_Brand.Text;

            // Index 18 routes the typed HR brand to OtherTheHumanreSourcesOSBrand.
            if (combobox_TheHumanreSourcesOS_Brand.SelectedIndex == 18)
            {

                W_Tips tips = new W_Tips(sender);
                tips.InputEvent += new W_Tips.InputHandler(Wt_InputEvent);
                tips.ShowDialog();
            }
        }
        /// <summary>
        ///  ERP系统
        /// </summary>
        private void combobox_ERPOS_Brand_DropDownClosed(object sender, EventArgs e)
        {
            ColAttributes.ERPOSBrand = combobox_ERPOS_Brand.Text;
            // Index 18 routes the typed ERP brand to OtherERPOSBrand; the ERP presence combo's
            // handler is further down.
            if (combobox_ERPOS_Brand.SelectedIndex == 18)
            {

                W_Tips tips = new W_Tips(sender);
                tips.InputEvent += new W_Tips.InputHandler(Wt_InputEvent);
                tips.ShowDialog();
            }
        }
        /// <summary>
        ///  CRM系统
        /// </summary>
        private void combobox_CRMOS_DropDownClosed(object sender, EventArgs e)
        {
            ColAttributes.CRMOS = combobox_CRMOS.Text;

            // Index 1 enables the CRM brand combo, every other index disables it.
            if (combobox_CRMOS.SelectedIndex == 1)
            {
                combobox_CRMOS_Brand.IsEnabled = true;
            }
            else
            {
                combobox_CRMOS_Brand.IsEnabled = false;
            }
        }
        private void combobox_CRMOS_Brand_DropDownClosed(object sender, EventArgs e)
        {
            ColAttributes.CRMOSBrand = combobox_CRMOS_Brand.Text;
            // Index 18 routes the typed CRM brand to OtherCRMOSBrand.
            if (combobox_CRMOS_Brand.SelectedIndex == 18)
            {

                W_Tips tips = new W_Tips(sender);
                tips.InputEvent += new W_Tips.InputHandler(Wt_InputEvent);
                tips.ShowDialog();
            }
        }
        #endregion

        #region 读库
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Reads the COLLECT column of every row; the using block disposes the reader, but an
            // exception from ExecuteReader itself is thrown before the try below.
            using (SQLiteDataReader dr = OperationSQLiteHelper.ExecuteReader(OperationSQLiteHelper.conn_str, "select COLLECT from " + OperationSQLiteHelper.ENGINEROPERATION_TABLE_NAME))
            {
                try
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // GetBytes with a null buffer returns the field's length, which sizes
                            // the array; the second call copies the bytes. Example: a 120-byte
                            // blob gives a 120-byte buffer filled in one read.
                            byte[] blobsbuffer = new byte[dr.GetBytes(0, 0, null, 0, int.MaxValue)];
                            dr.GetBytes(0, 0, blobsbuffer, 0, blobsbuffer.Length);
                            // Each row is decoded as UTF-8 and shown in its own message box, one
                            // after another.
                            var get_one = Encoding.UTF8.GetString(blobsbuffer);
                            MessageBox.Show(get_one);
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Any failure while reading rows is written to the console and the remaining
                    // rows are skipped.
                    Console.WriteLine(exc.Message);
                }
            }

        }

        #endregion

        #region 服务器发送采集信息
        /// <summary>
        ///  基础信息
        /// </summary>
        /// <returns></returns>
        string SendBasicInformaitionModular()
        {
            // The three product names pass through SecurityElement.Escape, so "A&B" becomes
            // "A&amp;B"; the two times and the service way are written as stored.
            StringBuilder str_SendBasicInformaitionModular = new StringBuilder();

            str_SendBasicInformaitionModular.Append("<Basicinformation>");
            str_SendBasicInformaitionModular.Append("<Productone>").Append(SecurityElement.Escape(ColAttributes.ProductOne)).Append("</Productone>");
            str_SendBasicInformaitionModular.Append("<Producttwo>").Append(SecurityElement.Escape(ColAttributes.ProductTwo)).Append("</Producttwo>");
            str_SendBasicInformaitionModular.Append("<Productthree>").Append(SecurityElement.Escape(ColAttributes.ProductThree)).Append("</Productthree>");
            str_SendBasicInformaitionModular.Append("<GotoworkTime>").Append(ColAttributes.GotoWork).Append("</GotoworkTime>");
            str_SendBasicInformaitionModular.Append("<GobackTime>").Append(ColAttributes.AfterWork).Append("</GobackTime>");
            // ITSericeWay may be a plain label, the outsourcing text from wt_JudgeEvent, or -1 for
            // the placeholder.
            str_SendBasicInformaitionModular.Append("<JudgeOutSource>").Append(ColAttributes.ITSericeWay == "请选择" ? "-1" : ColAttributes.ITSericeWay).Append("</JudgeOutSource>");//默认为-1
            str_SendBasicInformaitionModular.Append("</Basicinformation>");

            return str_SendBasicInformaitionModular.ToString();
        }


        /// <summary>
        /// Joins the basic, POS and software blocks in that order inside &lt;COLLECT&gt;; each
        /// block reads ColAttributes at call time.
        /// </summary>
        public string SendCollectionModular()
        {
            //StringBuilder:动态字符串，效率比字符串快
            StringBuilder str_Modular = new StringBuilder();
            // SendInfo.collect is reset to an empty string; the built XML is only returned and is
            // not stored there.
            SendInfo.collect = string.Empty;
            str_Modular.Append("<COLLECT>");
            str_Modular.Append(SendBasicInformaitionModular());
            str_Modular.Append(SendPosInfoModular());
            str_Modular.Append(SendSoftInfoModular());
            str_Modular.Append("</COLLECT>");
            return str_Modular.ToString();
        }
        #endregion

        private void combobox_ERPOS_DropDownClosed(object sender, EventArgs e)
        {
            // Index 1 enables the ERP brand combo, every other index disables it.
            ColAttributes.ERPOS = combobox_ERPOS.Text;

            if (combobox_ERPOS.SelectedIndex == 1)
            {
                combobox_ERPOS_Brand.IsEnabled = true;
            }
            else
            {
                combobox_ERPOS_Brand.IsEnabled = false;
            }
        }

        private void TextBox_product1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs on every text change, so ColAttributes always holds the box's current text; the
            // same holds for the two product boxes below.
            ColAttributes.ProductOne = TextBox_product1.Text;
        }

        private void TextBox_product2_TextChanged(object sender, TextChangedEventArgs e)
        {
            ColAttributes.ProductTwo = TextBox_product2.Text;
        }

        private void TextBox_product3_TextChanged(object sender, TextChangedEventArgs e)
        {
            ColAttributes.ProductThree = TextBox_product3.Text;
        }

        private void datetimepicker_Gotowork_ValueChanged(object sender, EventArgs e)
        {
            // ToShortTimeString follows the current culture's short time pattern; under en-US,
            // 8:30 in the morning becomes "8:30 AM", and this text is written as is into
            // <GotoworkTime>.
            ColAttributes.GotoWork = datetimepicker_Gotowork.Value.ToShortTimeString();
        }

        private void datetimepicker_work_ValueChanged(object sender, EventArgs e)
        {
            // Same culture-dependent short time format as the start time, stored for <GobackTime>.
            ColAttributes.AfterWork = datetimepicker_work.Value.ToShortTimeString();
        }
    }
}
