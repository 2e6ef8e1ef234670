/*
 * Plain data record for one dispatch entry. XmlUtil.GetRcvXml fills No plus six fields from each
 * DISPATCH_INFO element, and XmlUtil.BuildSupplementXml writes every field except No and
 * question_answer back into a request body.
 */
using System;

namespace Onlinesb.pojo
{
    public class Details
    {
        /**
         * 列表
         */
        //编号
        private String no;
        /// <summary>
        /// A zero-based index string set by GetRcvXml, not a value from the server.
        /// </summary>
        public String No
        {
            get { return no; }
            set { no = value; }
        }
        private String _dispatch_id;
        public String dispatch_id
        {
            get { return _dispatch_id; }
            set { _dispatch_id = value; }
        }
        private String _taxcode;
        //纳税人识别号
        public String taxcode
        {
            get { return _taxcode; }
            set { _taxcode = value; }
        }
        private String _cust_name;
        //纳税人名称
        public String cust_name
        {
            get { return _cust_name; }
            set { _cust_name = value; }
        }
        private String _product_name;
        //处理的业务
        public String product_name
        {
            get { return _product_name; }
            set { _product_name = value; }
        }
        private String _question_content;
        //问题描述
        public String question_content
        {
            get { return _question_content; }
            set { _question_content = value; }
        }
        /**
         * 不列表
         */
        private String _question_answer;
        //解决方法
        public String question_answer
        {
            get { return _question_answer; }
            set { _question_answer = value; }
        }
        /// <summary>
        /// Never filled by GetRcvXml. It has to be set before BuildSupplementXml, or that element
        /// comes out empty.
        /// </summary>
        private String _question_supplement;
        //补充内容
        public String question_supplement
        {
            get { return _question_supplement; }
            set { _question_supplement = value; }
        }
    }
}
