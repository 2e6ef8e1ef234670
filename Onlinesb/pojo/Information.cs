/*
 * Plain holder for a tax code, phone number and password, each a string property over a private
 * field with no validation.
 */
using System;

namespace Onlinesb.pojo
{
    class Information
    {
        //纳税人识别号
        private String _taxcode;

        public String taxcode
        {
            get { return _taxcode; }
            set { _taxcode = value; }
        }
        //手机号
        private String _phone;

        public String phone
        {
            get { return _phone; }
            set { _phone = value; }
        }
        //密码
        private String _password;

        public String password
        {
            get { return _password; }
            set { _password = value; }
        }
    }
}
