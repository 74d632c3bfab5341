/*
 * Client side of a framed TCP protocol: every message is an 8-byte header followed by a body. The
 * header holds three marker chars L, D, C, a method code and a uint body length. Each operation
 * opens a new connection, sends header and body, reads the reply header and checks that its method
 * is the one expected. It then reads exactly the announced number of bytes and closes the socket.
 * Command replies are decoded as BizResponse XML and DataSet replies as DataSet XML; downloads
 * return a MemoryStream, and uploads send a text command line followed by the raw file bytes. Only
 * Run catches exceptions; the other operations let them reach the caller.
 */
using System;
using System.Runtime.InteropServices;
using System.Net.Sockets;
using System.IO;
using System.Data;
using System.Text;
using System.Collections.Generic;
using ClientUtil.Comm;
using ClientUtil.LogUtil;

namespace ClientUtil.Tcp
{
    /// <summary>
    /// Pack = 1 leaves no padding, and chars in a sequential struct marshal as one byte by default,
    /// so the header is 4 + 4 = 8 bytes, the size of every header buffer read below.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TCPHeader
    {
        /// <summary>
        /// The value is carried in the fourth header char, e.g. Cmd gives the marker L, D, C
        /// followed by 1.
        /// </summary>
        public enum Method
        {
            Empty        = 0,   //none
            Cmd          = 1,   //命令类型
            DataSetCmd   = 2, //结果是DataSet
            File         = 3,    //文件类型
            /// <summary>
            /// RecvFile marks both the upload request and the server's reply to it.
            /// </summary>
            RecvFile     = 4  //文件类型
}

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public char[] header;
        public uint length;

        public static TCPHeader CreateHeader(Method m, uint length)
        {
            TCPHeader h;
            h = new TCPHeader();
            h.header = new char[] { 'L', 'D', 'C', '\x00' };
            // The method code overwrites the zero placed at index 3.
            h.header[3] = (char)m;
            h.length = length;
            return h;
        }

        public static TCPHeader ToHeader(byte[] buf)
        {
            return (TCPHeader)ByteUtils.BytesToObject(buf, typeof(TCPHeader));
        }
        public byte[] ToBytes()
        {
            return ByteUtils.ObjectToBytes(this);
        }
        public bool IsValid()
        {
            return (header.Length == 4 && 'L' == header[0] && 'D' == header[1] && 'C' == header[2]);
        }
        public Method GetMethod()
        {
            return (Method)header[3];
        }
    }

    public class TCPFileItem
    {
        public String Name;//名称
        public String FullFile;//完整文件名(包含路径信息)
        public String File;//文件名，在客户端为完整文件名，在服务端为不含路径信息的文件名

        public byte[] Data;

        public override string ToString()
        {
            return string.Format("{0}:{1},Size[{2}]", Name, FullFile, Data == null ? 0 : Data.Length);
        }


    }

    /// <summary>
    /// TCP客户端
    /// </summary>
    public class TCPClient : IBizCommand
    {
        /// <summary>
        /// Both timeouts are static and in milliseconds, so a change applies to every TCPClient in
        /// the process.
        /// </summary>
        public static int TIMEOUT = 300000;          //超时时长，默认为300秒
        public static int TIMEOUT_CONN = 1000;       //Socket连接超时时长，默认为1秒
        protected String server;
        protected int port;
        public PlatingLog logger;

        public TCPClient(String server, int port)
        {
            this.server = server;
            this.port = port;

			// Each server and port gets its own log, e.g. server "srv" on port 9000 logs to
			// TCPClien_srv_9000.log.
			string loggername = string.Format("TCPClien_{0}_{1}", server, port);
            LogFactory.StartLog(loggername, loggername + ".log");
            logger = LogFactory.GetLog(loggername, typeof(TCPClient).ToString());
        }

        /// <summary>
        /// Any failure along the way, whether connect, timeout, wrong header or unparseable XML,
        /// becomes a ServerUnreachable response carrying the exception message.
        /// </summary>
        public BizResponse Run(String cmd, BizRequest request)
        {
            logger.Debug("Run: " + cmd + "," + request.Encode());
            Socket sock= null;
            try
            {
                sock = Open();
                this.Send(sock, TCPHeader.Method.Cmd, request);
                BizResponse rs = this.ReceiveBiz(sock);
                logger.Debug("Run finish: " + rs.Encode());
                return rs;
            }
            catch (Exception e)
            {
                logger.Error(e.Message, e);
                return new BizResponse() { ErrorCode = BizResponses.ServerUnreachable, ReturnMessage = e.Message };
            }
            finally
            {
                if (null != sock) Close(sock);
            }
        }

        public void Send(Socket sock, TCPHeader.Method method, BizRequest request)
        {
            // The header length is the UTF-8 byte count of the body, e.g. "é" counts as 2.
            byte[] data = Encoding.UTF8.GetBytes(request.Encode());
            TCPHeader header = TCPHeader.CreateHeader(method, (uint)data.Length);
            _Send(sock, header.ToBytes());
            _Send(sock, data);
        }

        private void _Send(Socket sock, byte[] buf)
        {
            IAsyncResult asyncResult = sock.BeginSend(buf, 0, buf.Length, SocketFlags.None, null, null);
            // Waits on the operation's handle and throws once TIMEOUT ms pass without completion.
            if (!asyncResult.AsyncWaitHandle.WaitOne(TIMEOUT)) throw new Exception("Send timeout");
        }

        public BizResponse ReceiveBiz(Socket sock)
        {
            byte[] header = new byte[8];
            _Receive(sock, header);
            logger.Debug("Receive header:" + CommUtils.FormatByteArray(header));

            TCPHeader t = TCPHeader.ToHeader(header);
            // Only the method code is checked, and a reply of any other method type is rejected.
            if (TCPHeader.Method.Cmd != t.GetMethod()) throw new Exception("Invalid header.");

            // The buffer size comes straight from the length field sent by the server.
            byte[] data = new byte[t.length];
            _Receive(sock, data);
            String xml = Encoding.UTF8.GetString(data);
            logger.Debug("Receive response:" + xml);
            return BizResponse.Decode(xml);
        }

        //返回的结果是DataSet
        public DataSet RunDataSet(String cmd, BizRequest request)
        {
            logger.Debug("RunDataSet: " + cmd + "," + request.Encode());
            Socket sock = Open();
            try
            {
                this.Send(sock, TCPHeader.Method.DataSetCmd, request);
                DataSet ds = this.ReceiveDataSet(sock);
                logger.Debug("RunDataSet result: finish");
                return ds;
            }
            finally
            {
                Close(sock);
            }
        }

        public DataSet ReceiveDataSet(Socket sock)
        {
            byte[] header = new byte[8];
            _Receive(sock, header);
            logger.Debug("Receive header:" + CommUtils.FormatByteArray(header));

            TCPHeader t = TCPHeader.ToHeader(header);
            if (TCPHeader.Method.DataSetCmd != t.GetMethod()) throw new Exception("Invalid header.");

            byte[] data = new byte[t.length];
            _Receive(sock, data);
            String xml = Encoding.UTF8.GetString(data);
            logger.Debug("Receive response:" + xml);
            DataSet ds = new DataSet();
            // The body must be XML that DataSet.ReadXml accepts.
            ds.ReadXml(new StringReader(xml));
            return ds;
        }

        public Stream GetFileFromRemote(BizRequest request)
        {
            logger.Debug("RunFile: " + request.Encode());
            Socket sock = Open();
            try
            {
                this.Send(sock, TCPHeader.Method.File, request);
                Stream rs = this.ReceiveFile(sock);
                logger.Debug("RunFile result: finish");
                return rs;
            }
            finally
            {
                Close(sock);
            }
        }

        public Stream ReceiveFile(Socket sock)
        {
            byte[] header = new byte[8];
            _Receive(sock, header);
            logger.Debug("Receive header:" + CommUtils.FormatByteArray(header));

            TCPHeader t = TCPHeader.ToHeader(header);
            if (TCPHeader.Method.File != t.GetMethod()) throw new Exception("Invalid header.");
            // A zero-length body means no file, and null is returned without reading further.
            if (t.length == (uint)0) return null;

            byte[] data = new byte[t.length];
            _Receive(sock, data);

            return new MemoryStream(data);
        }

        //发送文件到服务端
        public BizResponse SendFileToRemote(string Cmd, List<TCPFileItem> Files, string[] Args)
        {
            Socket sock = Open();
            try
            {
                // Upload and reply share one connection, and the reply is read only after all file
                // bytes have been sent.
                SendFile(sock, Cmd, Files, Args);

                byte[] header = new byte[8];
                _Receive(sock, header);
                logger.Debug("Receive header:" + CommUtils.FormatByteArray(header));

                TCPHeader t = TCPHeader.ToHeader(header);
                // The reply must come back with RecvFile, and its body is BizResponse XML.
                if (TCPHeader.Method.RecvFile != t.GetMethod()) throw new Exception("Invalid header.");

                byte[] data = new byte[t.length];
                _Receive(sock, data);
                String xml = Encoding.UTF8.GetString(data);
                logger.Debug("Receive response:" + xml);
                return BizResponse.Decode(xml);
            }
            finally
            {
                Close(sock);
            }
        }

        #region send
        public void SendFile(Socket sock, string cmd, List<TCPFileItem> Files, string[] remotArgs)
        {
            // Built only for the log line below.
            string sfile = "";
            foreach (TCPFileItem file in Files)
                sfile += file.ToString()+ ";";
            logger.Debug(string.Format("Send[{0}]To[{1}:{2}]", sfile, server, port));

            //ByteArray
            int ipacketLen =0;
            foreach (TCPFileItem file in Files)
                ipacketLen += file.Data.Length;
            // Command text is "cmd;count;total;", then "name,size,file;" for each file, then the
            // args joined by ';'. Example: cmd "up" with one 3-byte file named "a" sent as
            // "a.txt", and args x and y, gives "up;1;3;a,3,a.txt;x;y". Names and args therefore
            // must not contain ',' or ';'.
            string strCmd = string.Format("{0};{1};{2};", cmd,Files.Count,ipacketLen);
            foreach (TCPFileItem file in Files)
                strCmd += string.Format("{0},{1},{2};", file.Name, file.Data.Length, file.File);
            if (remotArgs!=null && remotArgs.Length > 0)
            {
                for (int i = 0; i < remotArgs.Length; i++)
                {
                    strCmd += remotArgs[i] ;
                    if (i!=remotArgs.Length-1)
                        strCmd += ';';
                }
            }
            byte[] cmdData = Encoding.UTF8.GetBytes(strCmd);

            // The header length covers only the command text; the file bytes follow it in list
            // order, and the receiver splits them using the sizes listed in that text.
            TCPHeader header = TCPHeader.CreateHeader(TCPHeader.Method.RecvFile, (uint)cmdData.Length);

            byte[] headerBuf = header.ToBytes();
            // Blocking Socket.Send is used here, so TIMEOUT does not apply to the upload.
            sock.Send(headerBuf);

            sock.Send(cmdData);

            //ByteArray
            foreach (TCPFileItem file in Files)
                sock.Send(file.Data);
        }
        #endregion


        public Socket Open()
        {
            // InterNetwork limits the socket to IPv4.
            Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            IAsyncResult conn = sock.BeginConnect(server, port, null, null);
            // The connect wait is limited to TIMEOUT_CONN ms; on expiry the socket is closed
            // before the exception is thrown.
            if (!conn.AsyncWaitHandle.WaitOne(TIMEOUT_CONN))
            {
                sock.Close();
                throw new Exception("Socket connect failed.");
            }
            return sock;
        }

        private void _Receive(Socket sock, byte[] buf)
        {
            int offset = 0;
            // A receive may deliver fewer bytes than asked for, so the loop keeps reading until
            // buf is full.
            while (offset < buf.Length)
            {
                IAsyncResult ars = sock.BeginReceive(buf, offset, buf.Length - offset, SocketFlags.None, null, null);
                if (!ars.AsyncWaitHandle.WaitOne(TIMEOUT)) throw new Exception("Receive timeout");
                int recv = sock.EndReceive(ars);
                // A zero-byte read means the peer closed the connection; without this check the
                // loop would never end.
                if (recv == 0) throw new Exception("Connection closed before all data was received.");
                offset += recv;
            }
        }
        public void Close(Socket sock)
        {
            sock.Close();
        }
    }
}
