using System;

namespace britenex.pojo
{
    /// <summary>
    /// 选中税号
    /// </summary>
    public class TaxValuesEventArgs : EventArgs
    {
        public string taxcode;

        public TaxValuesEventArgs(string taxcode)
        {
            this.taxcode = taxcode;
        }
    }

    /// <summary>
    /// 选中用户
    /// </summary>
    public class UserValuesEventArgs : EventArgs
    {
        public User _user;

        public UserValuesEventArgs(User user)
        {
            this._user = user;
        }
    }

    /// <summary>
    /// 提交结果
    /// </summary>
    public class PassValuesEventArgs : EventArgs
    {
        public bool isOk;

        public PassValuesEventArgs(bool isOk)
        {
            this.isOk = isOk;
        }
    }
}
