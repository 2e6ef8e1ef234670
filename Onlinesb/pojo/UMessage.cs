/*
 * Carries the code and msg texts from a reply's SCJS root, as filled by XmlUtil.GetRequestInfo.
 */
using System;

namespace Onlinesb.pojo
{
    public class UMessage
    {
        private String _code;
        public String code
        {
            get { return _code; }
            set { _code = value; }
        }
        private String _msg;
        public String msg
        {
            get { return _msg; }
            set { _msg = value; }
        }

    }
}
