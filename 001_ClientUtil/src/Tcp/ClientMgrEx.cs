/*
 * Static registry of named servers, each entry a ClientMgrExItem holding its own TCPClient and
 * logger. Names are lower-cased on every store and lookup, and v_lock guards only the dictionary
 * access; the network calls run after the lock is released. The static methods find the entry by
 * name, build a BizRequest or load local files, and hand commands, uploads and downloads to the
 * item's client. An unknown name or a missing local file becomes a BizResponse with an error code
 * instead of an exception.
 */
using System;
using System.Collections.Generic;
using ClientUtil.Comm;
using ClientUtil.LogUtil;
using System.IO;

namespace ClientUtil.Tcp
{
    /// <summary>
    /// 可连接多个服务器的客户端管理类
    /// </summary>
    public class ClientMgrEx
    {
        /// <summary>
        /// Default user id that the RunCmd overload without a UID puts into requests.
        /// </summary>
        private static string _userId;

        public static string UserId
        {
            get { return ClientMgrEx._userId; }
            set { ClientMgrEx._userId = value; }
        }
        /// <summary>
        /// 服务端
        /// </summary>
        protected static DictionaryEx<string, ClientMgrExItem> _Clients = new DictionaryEx<string, ClientMgrExItem>();

        #region 服务端管理
        private static object v_lock = new object();
        /// <summary>
        /// 增加服务端
        /// </summary>
        /// <param name="name">服务端名称</param>
        /// <param name="ServerIP">服务端地址</param>
        /// <param name="ServerPort">服务端监听端口</param>
        public static void InitTCPServer(string name, string ServerIP, int ServerPort)
        {
            // The item, and with it the server's log, is created before taking the lock;
            // registering an existing name replaces the earlier item.
            ClientMgrExItem item = new ClientMgrExItem(ServerIP, ServerPort);
            lock (v_lock)
            {
                // Example: "Main" and "MAIN" both map to the key "main".
                _Clients[name.ToLower()] = item;
            }
        }

        public virtual void Uninit(string name)
        {
            lock (v_lock)
            {
                _Clients.Remove(name.ToLower());
            }
        }

        /// <summary>
        /// 发送文件到服务端
        /// </summary>
        /// <param name="name">服务端名称</param>
        /// <param name="Cmd">命令名中包含了存放目录，如:cim/6/attachment/put</param>
        /// <param name="localFiles">发送文件，Key为名称，值为本地文件名</param>
        /// <returns>返回信息</returns>
        
        public static BizResponse SendFileToRemote(string name, string Cmd, DictionaryEx<string, string> localFiles, string[] Args, DictionaryEx<string,object> sendParam)
        {
            ClientMgrExItem item = GetInstance(name);
            if (item == null)
                return new BizResponse() { ErrorCode = BizResponses.ServerIsNotExist, ReturnMessage = string.Format("Not find Server[{0}]", name) };
            // The fullpath parameter is a comma-separated list of localFiles keys; those files are
            // announced under their full local path, and all others under the bare file name.
            String strFullPath = (null == sendParam || !sendParam.ContainsKey("fullpath")) ? "" : sendParam["fullpath"].ToString(); //远端的文件名是否要用带全路径的文件名

            List<string> lisRemotFile = new List<string>();
            lisRemotFile.AddRange(strFullPath.Split(','));
            //local data
            List<TCPFileItem> files = new List<TCPFileItem>();

            foreach (string fileName in localFiles.Keys)
            {// 文件名
                String strLocalFile = localFiles[fileName];
                // The first missing file stops the whole batch with NOK before any connection is
                // opened.
                if (!File.Exists(strLocalFile))
                {
                    item.logger.Debug(string.Format("[{0}]not exists.",strLocalFile));
                    return new BizResponse() { ErrorCode = BizResponses.NOK, ReturnMessage = string.Format("[{0}]not exists", strLocalFile) };
                }
                // Example: key "pic" with local file C:\d\p.jpg is sent as "p.jpg", or as
                // "C:\d\p.jpg" when "pic" appears in fullpath.
                TCPFileItem curFile = new TCPFileItem() { Name = fileName, FullFile = strLocalFile, File = lisRemotFile.IndexOf(fileName) >= 0 ? strLocalFile : Path.GetFileName(strLocalFile) };
                FileStream fs = new FileStream(strLocalFile, FileMode.Open);
                try
                {
                    // Each file is read whole into memory, since TCPClient sends all sizes ahead
                    // of the data.
                    int intLen = (int)fs.Length;
                    curFile.Data = new byte[intLen];
                    int readed = fs.Read(curFile.Data, 0, intLen);
                    files.Add(curFile);
                }
                catch (Exception ex)
                {
                    item.logger.Debug(ex.ToString());
                    return new BizResponse() { ErrorCode = BizResponses.NOK, ReturnMessage = string.Format("Read[{0}]Exception:{1}", strLocalFile, ex.Message) };
                }
                finally
                {
                    // Runs on the early return from the catch as well, so the stream is closed on
                    // every path.
                    fs.Close();
                }
            }
            // TCPClient.SendFileToRemote does not catch, so connection and protocol errors reach
            // the caller as exceptions.
            return item.Biz.SendFileToRemote(Cmd, files, Args);
        }

        public static BizResponse GetFileFromRemote(string name, string clientId, string remoteFile, string localFile, string UID)
        {
            ClientMgrExItem item = GetInstance(name);
            if (item == null)
                return new BizResponse() { ErrorCode = BizResponses.ServerIsNotExist, ReturnMessage = string.Format("Not find Server[{0}]", name) };

            // The remote file name travels in the EntityId slot; cmd, args and xml are empty.
            BizRequest req = item.CreateBizRequest(clientId, "", remoteFile, "", UID, "");
            Stream s = item.Biz.GetFileFromRemote(req);
            // A zero-length reply body yields null here, so it is reported as NOK.
            if (s == null)
            {
                return new BizResponse() { ErrorCode = BizResponses.NOK, ReturnMessage = string.Format("Get Remote File[{0}]Fail", remoteFile) };
            }

            // The stream is a MemoryStream over the received bytes, so its Length is known and one
            // Read fills the array.
            byte[] data = new byte[s.Length];
            s.Read(data, 0, data.Length);
            s.Close();
            // FileMode.Create overwrites an existing local file.
            FileStream fs = new FileStream(localFile, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);
            try
            {
                bw.Write(data);
            }
            finally
            {
                bw.Close();
                fs.Close();
            }
            return new BizResponse() { ErrorCode = BizResponses.OK, ReturnMessage = "" };
        }

        /// <summary>
        /// 获取服务端管理实例
        /// </summary>
        /// <param name="name">服务端名称</param>
        /// <returns>服务端管理实例</returns>
        public static ClientMgrExItem GetInstance(string name)
        {
            lock (v_lock)
            {
                // Only the lookup is locked; the item returned is used after the lock is released.
                return _Clients[name.ToLower()];
            }
        }

        /// <summary>
        /// 客户端向服务端发送请求
        /// </summary>
        /// <param name="name">服务端名称</param>
        /// <param name="clientId">客户端标识</param>
        /// <param name="cmd">命令名</param>
        /// <param name="entityId">实体ID</param>
        /// <param name="parameters">参数</param>
        /// <param name="xml">XML格式数据</param>
        /// <returns>返回信息</returns>
        public static BizResponse RunCmd(string name, string clientId, string cmd, string entityId, string parameters, string xml)
        {
            return RunCmd(name, clientId, cmd, entityId, parameters, ClientMgrEx.UserId, xml);
        }

        public static BizResponse RunCmd(string name, string clientId, string cmd, string entityId, string parameters, string UID, string xml)
        {
            ClientMgrExItem item = GetInstance(name);
            if (item == null)
                return new BizResponse() { ErrorCode = BizResponses.ServerIsNotExist, ReturnMessage = string.Format("Not find Server[{0}]", name) };

            BizRequest req = item.CreateBizRequest(clientId, cmd, entityId, parameters, UID, xml);
            // Run uses its cmd argument only for logging, and turns any exception into a
            // ServerUnreachable response.
            return item.Biz.Run(req.CmdName, req);
        }
        #endregion
    }

    public class ClientMgrExItem
    {
        public PlatingLog logger;
        protected IBizCommand _Biz;

        public ClientMgrExItem(string ServerIP, int ServerPort)
        {
            _Biz = new TCPClient(ServerIP, ServerPort);
            // The cast holds because _Biz was just created as a TCPClient; sharing its logger
            // sends ClientMgrEx messages into that server's log file.
            logger = ((TCPClient)_Biz).logger;
        }
        public IBizCommand Biz { get { return _Biz; } }

        /// <summary>
        /// 创建请求消息
        /// </summary>
        /// <param name="clientId">客户端标识</param>
        /// <param name="cmd">命令名</param>
        /// <param name="entityId">实体ID</param>
        /// <param name="parameters">参数</param>
        /// <param name="xml">XML格式数据</param>
        /// <returns>请求消息</returns>
        public BizRequest CreateBizRequest(string clientId, string cmd, string entityId, string parameters, string UserID, string xml)
        {
            return new BizRequest()
            {
                ClientId = clientId,
                EntityId = entityId,
                CmdName = cmd,
                Args = parameters,
                XmlData = xml,
                UserId = UserID
            };
        }
    }
}
