/*
 * Base for PLC drivers. A subclass supplies connecting, address parsing, raw byte reads and
 * writes, and bit access. The base builds 16- and 32-bit array reads and writes and string writes
 * on top of ReadBytes and WriteBytes. Each instance opens two logs named after it, one general and
 * one for commands, and SetConnected raises OnConnect on its own thread when the connection state
 * changes.
 */
using System;
using System.IO.Ports;
using ClientUtil.Comm;
using ClientUtil.LogUtil;
using System.Threading;

namespace AppComm.PLC
{
    /// <summary>
    /// 连接状态变化通知
    /// </summary>
    public delegate void ConnectHandle();

    public abstract class BasePLC
    {
        protected PlatingLog logger;
        protected PlatingLog logcmd;
        protected string _Name;
        /// <summary>
        /// Name names both log channels: for example, "PLC1" starts PLC1.log and PLC1Cmd.log.
        /// </summary>
        public BasePLC(string Name)
        {
            this._Name = Name;
            LogFactory.StartLog(Name, Name + ".log");
            logger = LogFactory.GetLog(Name, this.GetType().ToString());
            LogFactory.StartLog(Name + "Cmd", Name + "Cmd.log");
            logcmd = LogFactory.GetLog(Name + "Cmd", this.GetType().ToString());
        }
        public virtual string GetPLCParam()
        {
            return "";
        }
        /// <summary>
        /// The default does nothing; a driver overrides InitCom or InitIP to match its transport.
        /// </summary>
        public virtual void InitCom(string comname, int rate, Parity parity, int databits, StopBits stopbits)
        {

        }

        public virtual void InitIP(string ip, int port)
        {

        }

        protected abstract void Init(string args);
        public abstract bool Connect();
        public abstract bool Disconnect();

        public abstract bool ParseAddr(string addrstr, out string register, out int addr, out bool isWord);
        public abstract bool ParseAddr(string addrstr, out string register, out int addr, out int bit, out bool isWord);

        public abstract bool ParseBitAddr(string addrstr, out string register, out int byteIndex, out int bit, out bool isWord);
        public abstract bool ReadBytes(string name, string addr, int length, bool cmdLog, out byte[] data);
        /// <summary>
        /// Reads length words as 2*length bytes, each word high byte first: bytes 0x12, 0x34 give
        /// 0x1234.
        /// </summary>
        public virtual bool ReadUInt16Arr(string name, string addr, int length, bool logCmd, bool wordMode, out UInt16[] result)
        {
            result = null;
            byte[] data;
            if (!ReadBytes(name, addr, length * 2, logCmd, out data))
                return false;
            result = new UInt16[length];
            for (int idx = 0; idx < result.Length; idx++)
            {
                result[idx] = (UInt16)((data[idx * 2] << 8) + data[idx * 2 + 1]);
            }
            return true;
        }

        /// <summary>
        /// Reads 4*length bytes. Each value is low word first and each word high byte first, which
        /// matches GetUInt32Bytes: bytes 0x56, 0x78, 0x12, 0x34 give 0x12345678.
        /// </summary>
        public virtual bool ReadUInt32Arr(string name, string addr, int length, bool logCmd, bool wordMode, out UInt32[] result)
        {
            result = null;
            byte[] data;
            if (!ReadBytes(name, addr, length * 4, logCmd, out data))
                return false;
            result = new UInt32[length];
            for (int idx = 0; idx < result.Length; idx++)
            {
                result[idx] = (UInt32)(data[idx * 4] << 8) + (UInt32)data[idx * 4 + 1] + (UInt32)(data[idx * 4 + 2] << 24) + (UInt32)(data[idx * 4 + 3] << 16);
            }
            return true;
        }

        public abstract bool WriteBytes(string name, string addr, byte[] data);
        public virtual bool WriteUInt16Array(string name, string addr, UInt16[] values)
        {
            // An empty array returns true without calling WriteBytes.
            if (values.Length == 0)
                return true;
            byte[] arr = new byte[2 * values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                GetUInt16Bytes(values[i], ref arr[i * 2], ref arr[i * 2 + 1]);
            }
            return WriteBytes(name, addr, arr);
        }
        public virtual bool WriteUInt16(string name, string addr, UInt16 value)
        {
            byte[] arr = new byte[2];
            GetUInt16Bytes(value, ref arr[0], ref arr[1]);
            return WriteBytes(name, addr, arr);
        }
        /// <summary>
        /// High byte first: 0x1234 gives byte0 0x12 and byte1 0x34. It is virtual, so a driver can
        /// change the order used by the write helpers.
        /// </summary>
        public virtual void GetUInt16Bytes(UInt16 value, ref byte byte0, ref byte byte1)
        {
            byte1 = (byte)(value & 0xFF);
            byte0 = (byte)((value >> 8) & 0xFF);
        }
        /// <summary>
        /// Low word first, each word high byte first: 0x12345678 gives 0x56, 0x78, 0x12, 0x34.
        /// </summary>
        public virtual void GetUInt32Bytes(UInt32 value, ref byte byte0, ref byte byte1, ref byte byte2, ref byte byte3)
        {
            byte1 = (byte)(value & 0xFF);
            byte0 = (byte)((value >> 8) & 0xFF);
            byte3 = (byte)((value >> 16) & 0xFF);
            byte2 = (byte)((value >> 24) & 0xFF);
        }
        public virtual bool WriteUInt32Array(string name, string addr, UInt32[] values)
        {
            byte[] arr = new byte[4 * values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                GetUInt32Bytes(values[i], ref arr[i * 4], ref arr[i * 4 + 1], ref arr[i * 4 + 2], ref arr[i * 4 + 3]);
            }
            return WriteBytes(name, addr, arr);
        }
        public virtual bool WriteUInt32(string name, string addr, UInt32 value)
        {
            byte[] arr = new byte[4];
            GetUInt32Bytes(value, ref arr[0], ref arr[1], ref arr[2], ref arr[3]);
            return WriteBytes(name, addr, arr);
        }

        /// <summary>
        /// Rounds length up to even, for example 5 to 6, so whole words are written. Each char
        /// keeps only its low 8 bits, longer text is cut off, and any remaining bytes stay zero.
        /// </summary>
        public virtual bool WriteString(string name, string addrstr, string value, int length)
        {
            if (length % 2 != 0) length++;
            bool ret = false;
            byte[] arr = new byte[length];
            for (int i = 0; i < value.Length && i < length; i++) arr[i] = (byte)value[i];
            ret = WriteBytes(name, addrstr, arr);
            return ret;
        }
        public abstract bool WriteBit(string name, string addrstr, bool value);
        public abstract bool TrigBit(string name, string addrstr, int bit, bool autoReset, int sleepInterval);

        protected bool _Connected = false;
        public bool Connected
        {
            get { return _Connected; }
        }

        public event ConnectHandle OnConnect;
        /// <summary>
        /// Only a real change is logged and announced. OnConnect runs on a new thread, so the
        /// caller is not blocked and handlers run off the caller's thread; their exceptions are
        /// logged instead of escaping.
        /// </summary>
        protected void SetConnected(bool val)
        {
            if (_Connected == val)
                return;
            if (logger.IsDebugEnabled)
            {
                logger.Debug(string.Format("Connected state change: Name={0}, State={1}", this._Name, val));
            }
            _Connected = val;
            if (null != OnConnect)
            {
                Thread callThread = new Thread(
                    () =>
                    {
                        try
                        {
                            OnConnect();
                        }
                        catch (Exception e)
                        {
                            logger.Error("OnConnect", e);
                        }
                    });
                callThread.Name = string.Format("[{0}]SetConnected Thread.", this._Name);
                callThread.Start();
            }
        }

        /// <summary>
        /// Turns a hex string of 4-digit groups into bytes, two per group, and TransBit swaps each
        /// pair: "12AB" gives 0x12, 0xAB, or 0xAB, 0x12 with TransBit. When the length is not a
        /// multiple of 4, the extra bytes, if any, stay zero.
        /// </summary>
        public static byte[] ParseComResultStrToBytes(string result, bool TransBit)
        {
            byte[] arr = new byte[result.Length / 2];
            for (int i = 0; i < result.Length / 4; i++)
            {
                string cur = result.Substring(i * 4, 4);
                if (TransBit)
                {
                    arr[i * 2 + 1] = (byte)ClientUtil.Comm.CommUtils.GetHexStringValue(cur.Substring(0, 2));
                    arr[i * 2] = (byte)ClientUtil.Comm.CommUtils.GetHexStringValue(cur.Substring(2, 2));
                }
                else
                {
                    arr[i * 2] = (byte)ClientUtil.Comm.CommUtils.GetHexStringValue(cur.Substring(0, 2));
                    arr[i * 2 + 1] = (byte)ClientUtil.Comm.CommUtils.GetHexStringValue(cur.Substring(2, 2));
                }
            }
            return arr;
        }
    }
}
