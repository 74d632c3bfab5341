/*
 * Request and response messages exchanged with the server, turned into XML strings by Encode and
 * read back by Decode. Encode fills a fixed template with string.Format, and Decode loads the text
 * with XmlDocument and reads each element by absolute XPath. Free text travels in CDATA sections.
 * The xml element carries raw child markup, which Decode reads with InnerXml so that nested
 * elements survive the round trip.
 */
using System;
using System.Xml;

namespace ClientUtil.Tcp
{
    /// <summary>
    /// 请求消息
    /// </summary>
    /// 
    [Serializable]
    public class BizRequest
    {
        /// <summary>
        /// Placeholders map in order to clnt, id, cmd, args, uid and xml; Args sits inside CDATA,
        /// so it must not contain "]]&gt;", which would end the section early.
        /// </summary>
        public String REQUEST = @"<req><clnt>{0}</clnt><id>{1}</id><cmd>{2}</cmd><args><![CDATA[{3}]]></args><uid>{4}</uid><xml>{5}</xml></req>";

        private String _ClientId;   //客户端标识
        private String _RemoteIP;
        private String _CmdName;    //命令名
        private String _EntityId;   //实体ID
        private String _Args;       //参数
        private String _UserId;
        private String _XmlData;    //XML格式数据

        /// <summary>
        /// 客户端标识
        /// </summary>
        public String ClientId { get { return _ClientId; } set { _ClientId = value; } }
        /// <summary>
        /// RemoteIP is neither written by Encode nor filled by Decode, so it never travels in the
        /// message.
        /// </summary>
        public String RemoteIP { get { return _RemoteIP; } set { _RemoteIP = value; } }
        /// <summary>
        /// 命令名
        /// </summary>
        public String CmdName { get { return _CmdName; } set { _CmdName = value; } }
        /// <summary>
        /// 实体ID
        /// </summary>
        public String EntityId { get { return _EntityId; } set { _EntityId = value; } }
        /// <summary>
        /// 参数
        /// </summary>
        public String Args { get { return _Args; } set { _Args = value; } }
        public String UserId { get { return _UserId; } set { _UserId = value; } }
        /// <summary>
        /// XML格式数据
        /// </summary>
        public String XmlData { get { return _XmlData; } set { _XmlData = value; } }


        public String Encode()
        {
            // SecurityElement.Escape turns characters such as & and < into entities, e.g. ClientId
            // "a&b" becomes "a&amp;b"; CmdName and XmlData are inserted unescaped, so they must
            // already be valid XML text.
            return string.Format(REQUEST, System.Security.SecurityElement.Escape(ClientId), System.Security.SecurityElement.Escape(EntityId), CmdName, Args, System.Security.SecurityElement.Escape(UserId), XmlData);
        }

        public static BizRequest Decode(string xml)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while the text is
            // parsed.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            // SelectSingleNode returns null for a missing element and InnerText on null throws, so
            // all six elements must be present.
            BizRequest req = new BizRequest() 
            {
                ClientId=doc.SelectSingleNode("/req/clnt").InnerText,
                EntityId=doc.SelectSingleNode("/req/id").InnerText,
                CmdName=doc.SelectSingleNode("/req/cmd").InnerText,
                Args=doc.SelectSingleNode("/req/args").InnerText,
                XmlData=doc.SelectSingleNode("/req/xml").InnerXml,
                UserId=doc.SelectSingleNode("/req/uid").InnerText
            };
            return req;
        }
    }

    /// <summary>
    /// 响应消息
    /// </summary>
    [Serializable]
    public class BizResponse
    {
        /// <summary>
        /// Nothing is escaped here: rc, ec and xml are written as given, and msg goes into a CDATA
        /// section.
        /// </summary>
        public String RESPONSE = @"<resp><rc>{0}</rc><ec>{1}</ec><msg><![CDATA[{2}]]></msg><xml>{3}</xml></resp>";

        private String _ReturnCode;        //返回码[OK,NOK,ERR]
        private String _ErrorCode;         //错误码
        private String _ReturnMessage;     //返回结果说明
        private String _ReturnXml;         //返回XML内容


        /// <summary>
        /// 返回码[OK,NOK,ERR]
        /// </summary>
        public String ReturnCode { get { return _ReturnCode; } set { _ReturnCode = value; } }
        /// <summary>
        /// 错误码
        /// </summary>
        public String ErrorCode { get { return _ErrorCode; } set { _ErrorCode = value; } }
        /// <summary>
        /// 返回结果说明
        /// </summary>
        public String ReturnMessage { get { return _ReturnMessage; } set { _ReturnMessage = value; } }
        /// <summary>
        /// 返回XML内容
        /// </summary>
        public String ReturnXml { get { return _ReturnXml; } set { _ReturnXml = value; } }


        public String Encode()
        {
            // Null properties format as empty text, e.g. RESP_OK encodes as
            // <resp><rc></rc><ec>OK</ec><msg><![CDATA[]]></msg><xml></xml></resp>, and decoding
            // that gives ReturnCode "" rather than null.
            return string.Format(RESPONSE, ReturnCode, ErrorCode, ReturnMessage, ReturnXml);
        }

        public static BizResponse Decode(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            BizResponse req = new BizResponse()
            {
                ReturnCode = doc.SelectSingleNode("/resp/rc").InnerText,
                ErrorCode = doc.SelectSingleNode("/resp/ec").InnerText,
                ReturnMessage = doc.SelectSingleNode("/resp/msg").InnerText,
                ReturnXml = doc.SelectSingleNode("/resp/xml").InnerXml
            };
            return req;
        }
    }
}
