/*
 * String codes placed in BizResponse.ErrorCode, plus two prebuilt responses.
 */
namespace ClientUtil.Tcp
{
    /// <summary>
    /// 错误码定义，请使用BizResponse.ErrorCode得到具体的错误码
    /// </summary>
    public class BizResponses
    {
        public static string OK = "OK";
        public static string NOK = "NOK";
        public static string ERR = "ERR";
        /// <summary>
        /// The SYS- codes are set on the client side: TCPClient.Run sets ServerUnreachable when a
        /// call throws, and ClientMgrEx sets ServerIsNotExist for an unregistered server name.
        /// </summary>
        public static string ServerUnreachable = "SYS-00001";
        public static string ServerIsNotExist = "SYS-00002";
        public static string ServerIsNotStart = "SYS-00003";
        public static string CmdIsNotExist = "SYS-00004";

        /// <summary>
        /// These are single shared instances, so a change to one of their properties is seen by
        /// every caller that uses them.
        /// </summary>
        public static BizResponse RESP_OK = new BizResponse() { ErrorCode = BizResponses.OK };
        public static BizResponse RESP_CMDISNOTEXIST = new BizResponse() { ErrorCode = BizResponses.CmdIsNotExist };
    }
}
