/*
 * Keeps one process-wide client manager: the constructor stores the first instance in a static
 * field that Instance returns, and Init gives it a TCPClient for one server. CreateBizRequest
 * builds requests stamped with the current UserId, and Uninit clears the static field so a new
 * manager can be constructed.
 */
using System;

namespace ClientUtil.Tcp
{
    public class ClientMgr
    {
        protected static ClientMgr _Client;
        protected IBizCommand _Biz;
        
        private string _UserId;        

        /// <summary>
        /// 获取客户端管理的单实例对象
        /// </summary>
        public static ClientMgr Instance { get { return _Client; } }

        public string UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }

        public IBizCommand Biz { get { return _Biz; } }


        /// <summary>
        /// 客户端管理类构造方法
        /// </summary>
        public ClientMgr()
        {
            // A second construction throws while the first is registered; Instance stays null
            // until one is built.
            if (null != _Client) throw new Exception("Client has created.");
            _Client = this;
        }

        /// <summary>
        /// 初始化客户端连接信息
        /// </summary>
        /// <param name="ServerIP">服务端地址</param>
        /// <param name="ServerPort">服务端端口</param>
        public virtual void Init(string ServerIP, int ServerPort)
        {
            // Calling Init again replaces the client, and any earlier Biz reference keeps pointing
            // at the old one.
            _Biz = new TCPClient(ServerIP, ServerPort);
        }

        public virtual void Uninit()
        {
            if (null == _Client) return;
            _Client = null;
        }

        /// <summary>
        /// 创建请求消息
        /// </summary>
        /// <param name="clientId">客户端标识</param>
        /// <param name="cmd">命令名</param>
        /// <param name="entityId">实体ID</param>
        /// <param name="parameters">参数</param>
        /// <param name="xml">XML格式数据</param>
        /// <returns>请求消息</returns>
        public BizRequest CreateBizRequest(string clientId, string cmd, string entityId, string parameters, string xml)
        {
            // UserId is read at call time, so a later change affects only requests built
            // afterwards.
            return new BizRequest()
            {
                ClientId = clientId,
                EntityId = entityId,
                CmdName = cmd,
                Args = parameters,
                XmlData = xml,
                UserId = UserId
            };
        }
    }
}
