using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using LogUtil = ClientUtil.LogUtil;

namespace AppComm.PLC
{
    // Inside the namespace, so that it wins over the AppComm.Comm namespace.
    using Comm = ClientUtil.Comm;
    /// <summary>
    /// 欧姆龙PLC以太网通讯: FINS/UDP, 命令0101读内存区, 0102写内存区. One UdpClient is shared by
    /// every caller, and v_lock makes each request and its reply a single exchange. Addresses are
    /// parsed by OmronCommon (DM100, CIO10, WR3.04, HR5, EM01_100 ...); data are words, high byte
    /// first, as FINS carries them.
    /// </summary>
    public class OmronEthPLC : BasePLC
    {
        protected string _IP = "127.0.0.1";
        protected int _Port = 9600;
        /// <summary>
        /// FINS目标节点号(DA1)与本机节点号(SA1)
        /// </summary>
        protected byte DestNode = 0, SrcNode = 1;

        protected object v_lock = new object();
        protected UdpClient udp = null;
        private byte sid = 0;

        public OmronEthPLC(string name) : base(name) { }

        protected override void Init(string args)
        {
            try
            {
                // args is "ip,port", as for MelEthPLC.
                string[] ipinfo = args.Split(',');
                InitIP(ipinfo[0], int.Parse(ipinfo[1]));
            }
            catch (Exception e)
            {
                logger.Debug(e.ToString());
            }
        }

        public override void InitIP(string ip, int port)
        {
            _IP = ip;
            _Port = port;
        }

        public override string GetPLCParam()
        {
            return string.Format("{0}:{1}", _IP, _Port);
        }

        /// <summary>
        /// UDP has no connection, so Connected turns true only once a probe read of DM0 is
        /// answered (500 ms timeout).
        /// </summary>
        public override bool Connect()
        {
            // No socket is opened unless the licence check passes.
            if (!Comm.PlatingLicence.HasCheck())
            {
                return false;
            }
            if (Connected) return true;

            try
            {
                lock (v_lock)
                {
                    if (null == udp)
                    {
                        udp = new UdpClient();
                        udp.Client.SendTimeout = udp.Client.ReceiveTimeout = 500;
                        udp.Connect(_IP, _Port);
                    }
                    logger.Debug(string.Format("Connect with Omron: name={0}; IP={1}; port={2}", _Name, _IP, _Port));
                }
                Exchange(0x0101, 0x82, 0, 0, 1, null);
                SetConnected(true);
                return true;
            }
            catch (Exception e)
            {
                logger.Debug(string.Format("Connect with Omron failed: name={0}; {1}", _Name, e.Message));
                Disconnect();
                return false;
            }
        }

        /// <summary>
        /// Always returns true; the next Connect builds a new socket.
        /// </summary>
        public override bool Disconnect()
        {
            lock (v_lock)
            {
                if (null != udp) udp.Close();
                udp = null;
            }
            SetConnected(false);
            return true;
        }

        public override bool ParseAddr(string addrstr, out string register, out int addr, out bool isWord)
        {
            return OmronCommon.ParseAddr(addrstr, out register, out addr, out isWord);
        }

        public override bool ParseAddr(string addrstr, out string register, out int addr, out int bit, out bool isWord)
        {
            return OmronCommon.ParseAddr(addrstr, out register, out addr, out bit, out isWord);
        }

        public override bool ParseBitAddr(string addrstr, out string register, out int byteIndex, out int bit, out bool isWord)
        {
            return OmronCommon.ParseOmronBitAddr(addrstr, out register, out byteIndex, out bit, out isWord);
        }

        /// <summary>
        /// 取得地址的FINS区域代码: word codes (OmronWordCmds) or, for bitArea, bit codes
        /// (OmronBitCmds: CIO, WR, HR only). The word must fit 0-65535 and the bit 0-15.
        /// </summary>
        protected bool GetArea(string addrstr, bool bitArea, out byte area, out int addr, out int bit)
        {
            string register;
            bool isWord;
            area = 0;
            addr = bit = 0;
            try
            {
                // OmronCommon throws on a short EM name such as "EM1".
                if (!ParseAddr(addrstr, out register, out addr, out bit, out isWord)) return false;
            }
            catch (Exception) { return false; }
            if (addr < 0 || addr > 0xFFFF || bit < 0 || bit > 15) return false;
            return bitArea ? OmronCommon.GetOmronBitCmd(register, out area) : OmronCommon.GetOmronWordCmd(register, out area);
        }

        /// <summary>
        /// Sends one FINS frame and returns the reply data after the end code. Frame: ICF 80, RSV
        /// 00, GCT 02, DNA 00, DA1, DA2 00, SNA 00, SA1, SA2 00, SID, then MRC SRC, area, word
        /// address (2 bytes, high first), bit, count (2 bytes, high first) and the write data.
        /// Replies with another SID (late answers to a timed-out request) are skipped. Throws on a
        /// timeout, a wrong command or a non-zero end code.
        /// </summary>
        protected byte[] Exchange(int cmd, byte area, int addr, int bit, int count, byte[] data)
        {
            int dlen = data == null ? 0 : data.Length;
            byte[] send = new byte[18 + dlen];
            byte[] recv;
            lock (v_lock)
            {
                if (null == udp) throw new Exception("Not connected");
                sid++;
                send[0] = 0x80;
                send[2] = 0x02;
                send[4] = DestNode;
                send[7] = SrcNode;
                send[9] = sid;
                send[10] = (byte)(cmd >> 8);
                send[11] = (byte)cmd;
                send[12] = area;
                send[13] = (byte)(addr >> 8);
                send[14] = (byte)addr;
                send[15] = (byte)bit;
                send[16] = (byte)(count >> 8);
                send[17] = (byte)count;
                if (dlen > 0) Array.Copy(data, 0, send, 18, dlen);
                logcmd.Debug(string.Format("Send:{0}", Comm.CommUtils.FormatByteArray(send)));

                udp.Send(send, send.Length);
                IPEndPoint ep = null;
                do
                {
                    recv = udp.Receive(ref ep);
                } while (recv.Length >= 10 && recv[9] != sid);
            }

            if (recv.Length < 14 || recv[10] != send[10] || recv[11] != send[11]) throw new Exception("Invalid response");
            // End code 0000 is normal. Bit 15 (relay error) and bits 6-7 (CPU unit error flags)
            // are warnings only, so they are masked.
            int endCode = ((recv[12] << 8) + recv[13]) & 0x7F3F;
            if (endCode != 0) throw new Exception(string.Format("Abnormal end code <{0:X4}>", endCode));
            byte[] result = new byte[recv.Length - 14];
            Array.Copy(recv, 14, result, 0, result.Length);
            return result;
        }

        /// <summary>
        /// A socket error or timeout drops the link, so Connected turns false and the next Connect
        /// probes again. Other errors keep it.
        /// </summary>
        private void OnError(LogUtil.PlatingLog mlog, string op, string addrstr, Exception e)
        {
            if (e is SocketException || e.InnerException is SocketException || e is ObjectDisposedException)
            {
                Disconnect();
            }
            mlog.Error(string.Format("{0}: addr={1}, {2}", op, addrstr, e.Message));
        }

        /// <summary>
        /// length counts bytes (callers pass ByteLength or words*2); an odd length reads one more
        /// word. result has exactly length bytes, each word high byte first.
        /// </summary>
        public override bool ReadBytes(string name, string addrstr, int length, bool cmdLog, out byte[] result)
        {
            LogUtil.PlatingLog mlog = cmdLog ? logcmd : logger;
            result = null;

            byte area;
            int addr, bit;
            if (!GetArea(addrstr, false, out area, out addr, out bit))
            {
                mlog.Debug(string.Format("Invalid Addr[{0}]", addrstr));
                return false;
            }

            try
            {
                byte[] data = Exchange(0x0101, area, addr, 0, (length + 1) / 2, null);
                if (data.Length < length) throw new Exception("Invalid response data size");
                result = new byte[length];
                Array.Copy(data, result, length);
            }
            catch (Exception e)
            {
                OnError(mlog, "Read", addrstr, e);
                return false;
            }

            mlog.Debug(string.Format("Read[{0}]:{1}", addrstr, Comm.CommUtils.FormatByteArray(result)));
            return true;
        }

        /// <summary>
        /// data is whole words, high byte first, sent unchanged. An odd length is refused and
        /// empty data sends nothing.
        /// </summary>
        public override bool WriteBytes(string name, string addrstr, byte[] data)
        {
            logger.Debug(string.Format("Write: addr={0}, length:{1}, data:{2}", addrstr, data.Length, Comm.CommUtils.FormatByteArray(data)));

            byte area;
            int addr, bit;
            if (!GetArea(addrstr, false, out area, out addr, out bit) || data.Length % 2 != 0)
            {
                logger.Debug(string.Format("Invalid Addr[{0}] or odd length", addrstr));
                return false;
            }
            if (data.Length == 0) return true;

            try
            {
                Exchange(0x0102, area, addr, 0, data.Length / 2, data);
            }
            catch (Exception e)
            {
                OnError(logger, "Write", addrstr, e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes one bit with the bit area code: "CIO10.03", "WR3.4", "HR5.12". A missing bit
        /// number means bit 0. DM and EM have no bit area here.
        /// </summary>
        public override bool WriteBit(string name, string addrstr, bool value)
        {
            byte area;
            int addr, bit;
            if (!GetArea(addrstr, true, out area, out addr, out bit))
            {
                logger.Debug(string.Format("Invalid Bit Addr[{0}]", addrstr));
                return false;
            }

            try
            {
                Exchange(0x0102, area, addr, bit, 1, new byte[] { (byte)(value ? 1 : 0) });
            }
            catch (Exception e)
            {
                OnError(logger, "WriteBit", addrstr, e);
                return false;
            }
            logger.Debug(string.Format("WriteBit[{0}]:{1}", addrstr, value));
            return true;
        }

        /// <summary>
        /// Sets the bit; with autoReset it waits sleepInterval ms and clears it. An address
        /// without ".bit" (as PLCDataBlock.GetBitAddr gives) takes the bit argument.
        /// </summary>
        public override bool TrigBit(string name, string addrstr, int bit, bool autoReset, int sleepInterval)
        {
            if (addrstr != null && addrstr.IndexOf('.') < 0)
            {
                addrstr = addrstr + "." + bit;
            }
            if (!WriteBit(name, addrstr, true)) return false;
            if (!autoReset) return true;
            Thread.Sleep(sleepInterval);
            return WriteBit(name, addrstr, false);
        }
    }
}
