/*
 * EventArgs subclass that carries one UMessage in the public field _msg; the constructor stores it
 * without checking for null.
 */
using System;
using ThreeTicketInOne.Pojo;

namespace britenex.pojo
{
    /// <summary>
    /// 委托事件发送消息对象
    /// </summary>
	public class FinancialArgs : EventArgs
	{
		public UMessage _msg;
		public FinancialArgs(UMessage msg)
		{
			_msg = msg;
		}
	}
}
