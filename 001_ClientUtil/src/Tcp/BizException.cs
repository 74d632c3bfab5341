/*
 * Exception that carries a business return code beside its message; the one-argument constructor
 * builds the message as "BIZ: " followed by the code.
 */
using System;

namespace ClientUtil.Tcp
{
    public class BizException : Exception
    {
        private string _ReturnCode;
        public BizException(string BizReturnCode) : base("BIZ: " + BizReturnCode) { _ReturnCode = BizReturnCode; }
        public BizException(string BizReturnCode, string Message) : base(Message) { _ReturnCode = BizReturnCode; }
        public BizException(string BizReturnCode, string Message, Exception ex) : base(Message, ex) { _ReturnCode = BizReturnCode; }

        public String ReturnCode { get { return _ReturnCode; } }
    }
}
