/*
 * Sends print data to a network printer over TCP, opening a new connection for each DoPrint and
 * closing it when the write ends. Both classes read "host[:port]" in ParseParam, starting from
 * port 9100. Their Connect and IsConnected just return true, and Close does nothing. EthPrinter
 * waits for its connect callback through a shared event and status fields guarded by a lock.
 * EthPrinter2, the one PrinterFactory builds, waits on the connect operation's own handle with a
 * much longer shared timeout. Both constructors call CheckAuthCode only when HasCheck returns
 * false.
 */
using System;
using System.Text;
using ClientUtil.Comm;
using System.Net;
using System.Threading;
using System.Net.Sockets;

namespace ClientUtil.Printer
{
    /// <summary>
    /// 以太网打印机
    /// </summary> 
    class EthPrinter : Printer
    {
        private IPAddress IPAddr = null;//IP地址
        private int Port = 9100;//端口
        /// <summary>
        /// Set by CallBackMethod when the connect attempt ends, and reset before each attempt so an
        /// earlier signal cannot end the next wait.
        /// </summary>
        private ManualResetEvent TimeoutObj = new ManualResetEvent(false);//同步
        /// <summary>
        /// ConnSucc and connEx hold the outcome of the current attempt; CallBackMethod writes them
        /// on another thread, and DoPrint reads them after the event is set. printLock keeps two
        /// prints from sharing these fields.
        /// </summary>
        private bool ConnSucc = false;//是否连通
        private Exception connEx;//连接异常
        private int ConnTimeout = 1 * 1000;//连接超时毫秒
        private object printLock = new object();//打印同步对象

        /// <summary>
        /// 构造函数
        /// </summary>
        public EthPrinter()
        {
            if (!PlatingLicence.HasCheck())
                PlatingLicence.CheckAuthCode("", false, "Plating");
        }

        //解析参数
        public override bool ParseParam(string Parameter)
        {
            string[] p = Parameter.Split(':');
            try
            {
                string a = "";
                string s = "";
                // One part keeps the current port, two parts give host and port, and a third part
                // is ignored; four or more parts leave the address empty, so IPAddress.Parse
                // throws and false is returned.
                switch (p.Length)
                {
                    case 1:
                        a = p[0];
                        s = Port.ToString();
                        break;
                    case 2:
                        a = p[0];
                        s = p[1];
                        break;
                    case 3:
                        a = p[0];
                        s = p[1];
                        break;
                    default:

                        break;
                }
                this.IPAddr = System.Net.IPAddress.Parse(a);
                this.Port = Convert.ToInt32(s);
            }
            catch
            {
                return false;
            }
            return true;
        }

        //连接套接扣
        public override bool Connect()
        {
            return true;
        }

        //向套接扣写内容
        public override bool DoPrint(string content, Encoding coding)
        {

            lock (this.printLock)
            {
                TcpClient tcp = new TcpClient();
                try
                {
                    ConnSucc = false;
                    connEx = null;
                    TimeoutObj.Reset();
                    // tcp is passed as the state object so the callback can check and end this
                    // particular connection.
                    IAsyncResult ar = tcp.BeginConnect(this.IPAddr, this.Port, new AsyncCallback(CallBackMethod), tcp);
                    // Waits at most ConnTimeout (1000 ms); when signalled, ConnSucc or connEx
                    // tells how the attempt ended.
                    if (TimeoutObj.WaitOne(this.ConnTimeout, false))
                    {
                        if (ConnSucc)
                        {
                            // Each write may block for up to 1000 ms before failing.
                            tcp.SendTimeout = 1000;
                            NetworkStream stream = tcp.GetStream();
                            byte[] data = coding.GetBytes(content);
                            stream.Write(data, 0, data.Length);
                            stream.Flush();
                            return true;
                        }
                        else
                        {
                            //连接异常
                            if (connEx != null)
                                throw connEx;
                        }
                    }
                    else
                    {
                        throw new Exception(string.Format("Connect {0}:{1} timeout",IPAddr,Port));
                    }
                    // Reached only when the callback saw no success and recorded no exception.
                    return false;
                }
                finally
                {
                    // Closing in finally frees the socket on every path, including the timeout
                    // path where the connect may still be pending.
                    tcp.Close();
                }
            }
        }
        
        /// <summary>
        /// 连接回调
        /// </summary>
        /// <param name="asyncresult"></param>
        private void CallBackMethod(IAsyncResult asyncresult)
        {
            try
            {
                TcpClient tcpclient = asyncresult.AsyncState as TcpClient;
                // EndConnect is called only when the socket already reports Connected; otherwise a
                // plain "Connect fail" exception is recorded.
                if (tcpclient.Connected)
                {
                    tcpclient.EndConnect(asyncresult);
                    ConnSucc = true;
                }
                else
                {
                    connEx = new Exception("Connect fail");
                }
            }
            catch (Exception ex)
            {
                ConnSucc = false;
                connEx = ex;
            }
            finally
            {
                // Setting the event in finally makes DoPrint's wait end whenever the attempt
                // completes, whether it succeeded or not.
                TimeoutObj.Set();
            }
        }

        //关闭
        public override void Close()
        {
            
        }

        //返回是否已经连接
        public override bool IsConnected()
        {
            return true;
        }

    }

    /// <summary>
    /// 以太网打印机
    /// </summary>
    public class EthPrinter2 : Printer
    {        
        /// <summary>
        /// Static, so a change affects every EthPrinter2; it is used both as the connect wait (100
        /// s) and as the send timeout.
        /// </summary>
        public static int TIMEOUT = 100000;//连接超时毫秒

        /// <summary>
        /// 构造函数
        /// </summary>
        public EthPrinter2()
        {
            if (!PlatingLicence.HasCheck())
                PlatingLicence.CheckAuthCode("", false, "Plating");
        }

        private string _host = null;
        private int _Port = 9100;
        //解析参数
        public override bool ParseParam(string parameter)
        {
            string[] p = parameter.Split(':');
            try
            {
                string a = "";
                string s = "";
                switch (p.Length)
                {
                    case 1:
                        a = p[0];
                        s = _Port.ToString();
                        break;
                    case 2:
                        a = p[0];
                        s = p[1];
                        break;
                    case 3:
                        a = p[0];
                        s = p[1];
                        break;
                    default:

                        break;
                }
                // The host is kept as text, so it may be a name; TcpClient resolves it when
                // DoPrint connects.
                this._host = a;
                this._Port = Convert.ToInt32(s);
            }
            catch
            {
                return false;
            }
            return true;
        }

        //向套接扣写内容
        public override bool DoPrint(string content, Encoding coding)
        {
            TcpClient tcp = new TcpClient();
            tcp.SendTimeout = TIMEOUT;
            try
            {
                // No callback is given, because the wait below uses the operation's own handle.
                IAsyncResult ar = tcp.BeginConnect(this._host, this._Port, null, null);
                // The handle is signalled when the attempt ends in either outcome; after a failed
                // connect, GetStream throws because the socket is not connected, and that
                // exception goes to the caller.
                if (ar.AsyncWaitHandle.WaitOne(TIMEOUT))
                {
                    NetworkStream stream = tcp.GetStream();
                    byte[] data = coding.GetBytes(content);
                    stream.Write(data, 0, data.Length);
                    stream.Flush();
                }
                else
                {
                    throw new Exception(string.Format("Connect {0}:{1} timeout", _host, _Port));
                }
            }
            finally
            {
                // Closed on every path, including the timeout, so no socket outlives the call.
                tcp.Close();
            }
            return true;
        }

        #region 实现基类未使用

        //连接套接扣
        public override bool Connect()
        {
            return true;
        }

        //关闭
        public override void Close()
        {

        }

        //返回是否已经连接
        public override bool IsConnected()
        {
            // The connection is made inside DoPrint, so a caller that checks IsConnected first
            // always goes on to print.
            return true;
        }
        #endregion
    }
}
