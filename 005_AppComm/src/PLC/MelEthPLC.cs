/*
 * Talks to a PLC over one TCP socket using fixed binary request and response frames. Connect opens
 * the socket and wraps it in a BinaryReader and BinaryWriter that every transfer shares under
 * v_lock, so Connect must succeed before any read or write, since both are null until then. A read
 * parses an address string into a register letter and a number, then sends a 21-byte read frame
 * for D, M, X or Y and checks the reply. A write sends the same header with a write command
 * followed by the data. A single-bit write reads the word that holds the bit, changes that bit and
 * writes the whole word back. A socket failure during a transfer calls Disconnect, so the next
 * Connect builds a new socket.
 */
using System;
using System.Threading;
using System.Text;
using System.Net.Sockets;
using System.IO;

using LogUtil = ClientUtil.LogUtil;

namespace AppComm.PLC
{
    using Comm = ClientUtil.Comm;
    /// <summary>
    /// Holds the endpoint, the socket and its stream wrappers, plus the fixed routing bytes that go
    /// into every frame and are checked in every reply.
    /// </summary>
    public class MelEthPLC : BasePLC
    {
        /// <summary>
        /// These defaults stay in use until Init or InitIP replaces them.
        /// </summary>
        protected string _IP = "192.168.0.1";
        protected int _Port = 5002;

        /// <summary>
        /// Serializes Connect, Disconnect and each request/reply exchange, so a reply is always
        /// read by the thread that sent its request on the shared stream.
        /// </summary>
        protected object v_lock = new object();
        protected Socket sockMEL = null;
        protected BinaryReader reader = null;
        protected BinaryWriter writer = null;

        public MelEthPLC(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Expects args in the form "host,port". A missing comma or a non-numeric port throws
        /// inside the try, is only logged at debug level, and leaves the previous endpoint
        /// unchanged.
        /// </summary>
        protected override void Init(string args)
        {
            try
            {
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

        public override bool Connect()
        {
            // Nothing connects until the licence check has passed. The method then returns false
            // without touching the socket.
            if (!Comm.PlatingLicence.HasCheck())
            {
                return false;
            }

            if (Connected)
            {
                return true;
            }

            try
            {
                lock (v_lock)
                {
                    // The socket is reused while it is non-null. Disconnect sets it to null, so
                    // the next Connect after a disconnect creates a new one.
                    if (null == sockMEL)
                    {
                        sockMEL = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    }

                    if (logger.IsDebugEnabled)
                    {
                        logger.Debug(string.Format("Connect with MEL: name={0}; IP={1}; port={2}", _Name, _IP, _Port));
                    }

                    sockMEL.Connect(_IP, _Port);
                    // The 500 ms timeouts are set after the connect, so they limit only the sends
                    // and receives of later exchanges. A receive that times out surfaces from the
                    // stream as an IOException wrapping a SocketException, which the transfer
                    // methods treat as a lost connection.
                    sockMEL.SendTimeout = sockMEL.ReceiveTimeout = 500;
                    sockMEL.Blocking = true;

                    // The reader and writer wrap the same NetworkStream, so frames are written and
                    // replies read on one byte stream.
                    NetworkStream networkStream = new NetworkStream(sockMEL);
                    reader = new BinaryReader(networkStream);
                    writer = new BinaryWriter(networkStream);

                    SetConnected(true);
                    return true;
                }
            }
            catch (Exception)
            {
                // Any exception, including a refused connection, ends as false with the connected
                // flag left unset.
                return false;
            }
        }

        /// <summary>
        /// Returns true in every path. Exceptions while closing are swallowed, so a failed close
        /// can leave the connected flag unchanged.
        /// </summary>
        public override bool Disconnect()
        {
            if (!Connected)
            {
                return true;
            }

            try
            {
                lock (v_lock)
                {
                    if (null != sockMEL)
                    {
                        if (null != reader)
                        {
                            // Closing the reader also closes the NetworkStream it wraps, before
                            // the socket itself is closed.
                            reader.Close();
                            reader = null;
                        }

                        if (null != writer)
                        {
                            writer.Close();
                            writer = null;
                        }

                        sockMEL.Close();
                        sockMEL = null;
                        if (logger.IsDebugEnabled)
                        {
                            logger.Debug(string.Format("Disconnect with MEL: name={0}; IP={1}; port={2}", _Name, _IP, _Port));
                        }
                    }
                    SetConnected(false);
                }
            }
            catch { }
            return true;
        }

        public override bool ParseAddr(string addrstr, out string register, out int addr, out bool isWord)
        {
            // Address parsing is delegated to MelCommon. Every read and write path first turns its
            // address string into a register letter and a number here.
            return MelCommon.ParseMelAddr(addrstr, out register, out addr, out isWord);
        }

        public override bool ParseAddr(string addrstr, out string register, out int addr, out int bit, out bool isWord)
        {
            return MelCommon.ParseMelBitAddr(addrstr, out register, out addr, out bit, out isWord);
        }

        public override bool ParseBitAddr(string addrstr, out string register, out int byteIndex, out int bit, out bool isWord)
        {
            // The byte index is filled through the same helper as the bit form of ParseAddr.
            return MelCommon.ParseMelBitAddr(addrstr, out register, out byteIndex, out bit, out isWord);
        }

        /// <summary>
        /// Maps a register letter to the device-code byte sent at frame offset 18. Any other letter
        /// falls back to D's code 0xA8, so a write to an unknown register goes to D.
        /// </summary>
        private int GetRegister(string register)
        {
            switch (register)
            {
                case "D":
                    return 0xA8;
                case "M":
                    return 0x90;
                case "X":
                    return 0x9C;
                case "Y":
                    return 0x9D;
            }

            return 0xA8;
        }

        /// <summary>
        /// The unit of length depends on the register. For D it counts words, and ReadDBytes
        /// returns 2*length bytes. For M, X and Y it counts bytes, must be even, and length/2 words
        /// are requested.
        /// </summary>
        public override bool ReadBytes(string name, string addrstr, int length, Boolean cmdLog, out byte[] result)
        {
            LogUtil.PlatingLog mlog = cmdLog ? logcmd : logger;

            result = null;

            string register;
            int addr;
            Boolean isWord;

            if (!ParseAddr(addrstr, out register, out addr, out isWord))
            {
                mlog.Debug(string.Format("Invalid Addr[{0}]", addrstr));
                return false;
            }

            Boolean ret;
            switch (register)
            {
                case "D":
                    ret = ReadDBytes(addr, length, out result, cmdLog);
                    break;
                case "M":
                case "X":
                case "Y":
                    ret = ReadBitBytes(GetRegister(register), addr, length, out result, cmdLog);
                    break;
                default:
                    logger.Debug(string.Format("Not suport register[{0}]", register));
                    return false;
            }

            // Logged even when the read failed, in which case result is null and shown as "null".
            mlog.Debug(string.Format("Read[{0}]:{1}", addrstr, result == null ? "null" : Comm.CommUtils.FormatByteArray(result)));
            return ret;
        }

        /// <summary>
        /// Validates the first six bytes of a reply. The sub-header must be D0 00, and the network,
        /// pc and cpu bytes must echo what the request sent. cpu is compared low byte first, so
        /// 0x03FF expects br[4]=0xFF and br[5]=0x03.
        /// </summary>
        protected virtual void CheckHeader(byte[] br)
        {
            if (br[0] != 0xD0 || br[1] != 0x00)
            {
                throw new Exception("Incorrect sub-header code");
            }

            if (br[2] != network)
            {
                throw new Exception("Incorrect network number");
            }

            if (br[3] != pc)
            {
                throw new Exception("Incorrect PC number");
            }

            if (br[4] != (cpu & 0xff) || br[5] != ((cpu >> 8) & 0xff))
            {
                throw new Exception("Incorrect CPU number");
            }
        }

        #region about MEL PLC communcation may be 1 or 2 bytes.
        /// <summary>
        /// These four values fill bytes 2 to 6 of every request frame and are checked again by
        /// CheckHeader in every reply. Nothing in this class changes them.
        /// </summary>
        private byte station = 0x00;    /* CPU Number (always 0 for Q-series) */
        private byte network = 0x00;    /* PLC Network Number (start from 0) */
        private byte pc = 0xFF;         /* PLC Station Number (always 255 for a message to multiple PLC CPUs by broadcasting) */
        private ushort cpu = 0x03FF;    /* PLC Module I/O Number (must be 0x03FF for QnA Simple Moter Module) */
        /// <summary>
        /// Reads length words from the D register. For example, addr 1000 and length 3 give address
        /// bytes E8 03 00 at offsets 15 to 17, count bytes 03 00 at offsets 19 and 20, and an
        /// expected 6 data bytes.
        /// </summary>
        public virtual bool ReadDBytes(int addr, int length, out byte[] result, Boolean logCmd)
        {
            length = length * 2; // 한 워드는 2바이트이다.

            result = null;

            LogUtil.PlatingLog mlog = logCmd ? logcmd : logger;
            try
            {
                int datalen;
                byte[] sendbuf = new byte[21];
                // The value 12 counts the bytes from offset 9 to offset 20: timer 2 + command 2 +
                // sub command 2 + address 3 + device 1 + count 2.
                ushort mdataLen = (ushort)12; /* monitoring timer + ReadAddr + D register( 2 bytes) + Hex(2C) + Length */

                sendbuf[0] = 0x50;
                sendbuf[1] = 0x00; /* sub header(2bytes) */
                sendbuf[2] = network;     /* no relay (1 byte) */
                sendbuf[3] = pc;     /* direct connection for control station specification (1 byte) */
                sendbuf[4] = (byte)(cpu & 0xFF);         /* FE : Request destination module I/O number (2 bytes) */
                sendbuf[5] = (byte)((cpu >> 8) & 0xFF);  /* 03 : */
                sendbuf[6] = station;    /* const value */
                sendbuf[7] = (byte)(mdataLen & 0xFF);          /* a data length of request data (2 byte)*/
                sendbuf[8] = (byte)((mdataLen >> 8) & 0xFF);   /**/
                sendbuf[9] = 0x20;  /* monitoring timer (2byte) */
                sendbuf[10] = 0x00;
                sendbuf[11] = 0x01;   /* Command(2byte) | Read (0x0401) */

                sendbuf[12] = 0x04;
                sendbuf[13] = 0x00;

                sendbuf[14] = 0x00;   /* sub command(2byte) */

                sendbuf[15] = (byte)(addr & 0xFF);             /* RANDOM ACCESS MONITOR ADDRESS (3 bytes) */
                sendbuf[16] = (byte)((addr >> 8) & 0xFF);
                sendbuf[17] = (byte)((addr >> 16) & 0xFF);
                sendbuf[18] = 0xA8;                   /* device code (1 byte) */

                sendbuf[19] = (byte)((length / 2) & 0xFF);                 /* address data length (2 byte)*/
                sendbuf[20] = (byte)(((length / 2) >> 8) & 0xFF);

                byte[] buf;
                byte[] data;
                lock (v_lock)
                {
                    if (mlog.IsDebugEnabled)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(string.Format("Read Send: addr={0}, length:{1}, data:{2}", addr, sendbuf.Length, Comm.CommUtils.FormatByteArray(sendbuf)));
                        mlog.Debug(sb.ToString());
                    }

                    writer.Write(sendbuf);

                    // Every reply starts with an 11-byte header. Bytes 7 and 8, low byte first,
                    // give the length of the end code (2 bytes) plus the data, so 2 is subtracted.
                    // When 3 words are read, the length field is 8 and 6 data bytes follow.
                    buf = reader.ReadBytes(11);
                    datalen = ((buf[8] << 8) + buf[7]) - 2;
                    if (datalen > 0)
                    {
                        // The data bytes are read while still holding the lock, so the stream
                        // holds none of this reply when validation below throws.
                        data = reader.ReadBytes(datalen);
                    }
                    else
                        data = new byte[0];
                }

                CheckHeader(buf);

                // Bytes 9 and 10 hold the end code. Any nonzero value is reported as an abnormal
                // response.
                datalen = ((buf[10] << 8) + buf[9]);
                if (datalen != 0)
                {
                    throw new Exception("Abnormal response code <" + datalen + ">");
                }

                if (data.Length != length)
                {
                    throw new Exception("Invalid response data size");
                }

                result = new byte[length];
                Array.Copy(data, result, length);

                if (mlog.IsDebugEnabled)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(string.Format("Read: addr={0}, length:{1}, data:{2}", addr, length, Comm.CommUtils.FormatByteArray(result)));
                    mlog.Debug(sb.ToString());
                }
            }
            catch (Exception e)
            {
                // Only socket-level errors drop the connection. Header, end-code and size errors
                // leave it open, and the method returns false with result null.
                if (e is SocketException || e.InnerException is SocketException)
                {
                    Disconnect();
                }
                mlog.Error(string.Format("Read: addr={0}, length:{1}, {2}", addr, length, e.Message));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads bit-device registers as whole words, so length is a byte count that must be even.
        /// The register argument is the device code from GetRegister and is sent at offset 18.
        /// </summary>
        public virtual bool ReadBitBytes(int register, int addr, int length, out byte[] result, Boolean logCmd)
        {
            result = null;

            LogUtil.PlatingLog mlog = logCmd ? logcmd : logger;

            try
            {
                if (length % 2 != 0)
                {
                    throw new Exception("MEL just only write words.");
                }

                // Converts a byte address to a word address. Even byte 10 gives word 5, and odd
                // byte 11 gives (11+1)/2-1 = 5, so an odd address reads the word that contains
                // that byte. The log lines below show the converted word address.
                if (addr % 2 == 0)
                {
                    addr /= 2;
                }
                else
                {
                    addr = (addr + 1) / 2 - 1;
                }

                int datalen;
                byte[] sendbuf = new byte[21];
                ushort mdataLen = (ushort)12; /* monitoring timer + ReadAddr + D register( 2 bytes) + Hex(2C) + Length */

                sendbuf[0] = 0x50;
                sendbuf[1] = 0x00; /* sub header(2bytes) */
                sendbuf[2] = network;     /* no relay (1 byte) */
                sendbuf[3] = pc;     /* direct connection for control station specification (1 byte) */
                sendbuf[4] = (byte)(cpu & 0xFF);         /* FE : Request destination module I/O number (2 bytes) */
                sendbuf[5] = (byte)((cpu >> 8) & 0xFF);  /* 03 : */
                sendbuf[6] = station;    /* const value */
                sendbuf[7] = (byte)(mdataLen & 0xFF);          /* a data length of request data (2 byte)*/
                sendbuf[8] = (byte)((mdataLen >> 8) & 0xFF);   /**/
                sendbuf[9] = 0x20;  /* monitoring timer (2byte) */
                sendbuf[10] = 0x00;
                sendbuf[11] = 0x01;   /* Command(2byte) | Read (0x0401) */

                sendbuf[12] = 0x04;
                sendbuf[13] = 0x00;

                sendbuf[14] = 0x00;   /* sub command(2byte) */

                sendbuf[15] = (byte)(addr & 0xFF);             /* RANDOM ACCESS MONITOR ADDRESS (3 bytes) */
                sendbuf[16] = (byte)((addr >> 8) & 0xFF);
                sendbuf[17] = (byte)((addr >> 16) & 0xFF);
                sendbuf[18] = (byte)register;                   /* device code (1 byte) */

                // The count field is in words, while the reply is checked against length bytes.
                // ReadBytes("M20", 2) therefore requests 1 word at word 10 and expects 2 bytes.
                sendbuf[19] = (byte)(((length / 2)) & 0xFF);                 /* address data length (2 byte)*/
                sendbuf[20] = (byte)((((length / 2)) >> 8) & 0xFF);

                byte[] buf;
                byte[] data;

                lock (v_lock)
                {
                    if (mlog.IsDebugEnabled)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(string.Format("Read Send: addr={0}, length:{1}, data:{2}", addr, sendbuf.Length, Comm.CommUtils.FormatByteArray(sendbuf)));
                        mlog.Debug(sb.ToString());
                    }

                    writer.Write(sendbuf);


                    buf = reader.ReadBytes(11);
                    datalen = ((buf[8] << 8) + buf[7]) - 2;
                    if (datalen > 0)
                    {
                        data = reader.ReadBytes(datalen);
                    }
                    else
                        data = new byte[0];
                }

                CheckHeader(buf);

                datalen = ((buf[10] << 8) + buf[9]);
                if (datalen != 0)
                {
                    throw new Exception("Abnormal response code <" + datalen + ">");
                }

                if (data.Length != length)
                {
                    throw new Exception("Invalid response data size");
                }

                result = new byte[length];
                Array.Copy(data, result, length);

                if (mlog.IsDebugEnabled)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(string.Format("Read: addr={0}, length:{1}, data:{2}", addr, length, Comm.CommUtils.FormatByteArray(result)));
                    mlog.Debug(sb.ToString());
                }
            }
            catch (Exception e)
            {
                if (e is SocketException || e.InnerException is SocketException)
                {
                    Disconnect();
                }
                mlog.Error(string.Format("Read: addr={0}, length:{1}, {2}", addr, length, e.Message));
                return false;
            }

            return true;
        }
        #endregion

        public override bool WriteUInt16(string name, string addr, ushort value)
        {
            byte[] data = new byte[2];
            // Puts the high byte first, so 0x1234 becomes data 12 34. The private WriteBit reads a
            // D word back in the same order with buf[0]<<8 | buf[1].
            data[0] = (byte)((value >> 8) & 0xff);
            data[1] = (byte)(value & 0xff);

            return WriteBytes(name, addr, data);
        }

        public override bool WriteUInt32(string name, string addr, uint value)
        {
            byte[] data = new byte[4];
            // Builds the low 16-bit word first, then the high word, each with its high byte first
            // as in WriteUInt16. For example, 0x11223344 becomes 33 44 11 22, written as two
            // words.
            data[0] = (byte)((value >> 8) & 0xff);
            data[1] = (byte)(value & 0xff);
            data[2] = (byte)((value >> 24) & 0xff);
            data[3] = (byte)((value >> 16) & 0xff);
            return WriteBytes(name, addr, data);
        }

        /// <summary>
        /// The parsed number is sent unchanged as the device address, with the device code taken
        /// from GetRegister. An odd data length makes _WriteBytes throw, and that is caught here
        /// and returned as false.
        /// </summary>
        public override bool WriteBytes(string name, string addrstr, byte[] data)
        {
            if (logger.IsDebugEnabled)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(string.Format("Write: addr={0}, length:{1}, data:{2}", addrstr, data.Length, Comm.CommUtils.FormatByteArray(data)));
                logger.Debug(sb.ToString());
            }

            string register;
            int addr;
            Boolean isWord;

            if (!ParseAddr(addrstr, out register, out addr, out isWord))
            {
                logger.Debug(string.Format("Invalid Addr[{0}]", addrstr));
                return false;
            }

            try
            {
                _WriteBytes(name, GetRegister(register), addr, data);
            }
            catch (Exception e)
            {
                // As with reads, only socket errors close the connection. The next transfer then
                // needs a new Connect.
                if (e is SocketException || e.InnerException is SocketException)
                {
                    Disconnect();
                }
                logger.Error(string.Format("Write: addr={0}, length:{1}, {2}", addr, data.Length, e.Message));
                return false;
            }

            return true;
        }

        public override bool WriteBit(string name, string addrstr, bool value)
        {
            string register;
            int addr;
            Boolean isWord;

            if (!ParseAddr(addrstr, out register, out addr, out isWord))
            {
                logger.Debug(string.Format("Invalid Addr[{0}]", addrstr));
                return false;
            }

            // Only M and Y can take a single-bit write. X and D addresses, like any other
            // register, are logged as unsupported and return false.
            switch (register)
            {
                case "M":
                    return WriteMBit(name, addr, value);
                case "Y":
                    return WriteYBit(name, addr, value);
            }

            logger.Debug(string.Format("Not suport register[{0}]", register));
            return false;
        }

        /// <summary>
        /// Sets the bit, sleeps sleepInterval milliseconds, then clears it, and returns the result
        /// of the clear. If the set fails, the method returns at once without sleeping or clearing.
        /// </summary>
        public override bool TrigBit(string name, string addrstr, int bit, bool autoReset, int sleepInterval)
        {
            if (!WriteBit(name, addrstr, bit, true))
            {
                return false;
            }
            Thread.Sleep(sleepInterval);
            return WriteBit(name, addrstr, bit, false);
        }

        /// <summary>
        /// A D address gets bit 'bit' of its word changed (word read, changed and written back; bit 0
        /// is the low bit of the value WriteUInt16 writes). Other registers go to WriteBit.
        /// </summary>
        private bool WriteBit(string name, string addrstr, int bit, bool value)
        {
            byte[] buf;
            // For non-D addresses the bit argument is not used, and the whole address goes to the
            // two-argument WriteBit.
            if (!addrstr.StartsWith("D", StringComparison.OrdinalIgnoreCase)) return WriteBit(name, addrstr, value);
            if (!ReadBytes(name, addrstr, 1, true, out buf)) return false;
            int word = buf[0] << 8 | buf[1];
            // For example, word 0x0010 with bit 0 and value true becomes 0x0011, and with bit 4
            // and value false becomes 0x0000.
            word = value ? word | 1 << bit : word & ~(1 << bit);
            return WriteUInt16(name, addrstr, (ushort)word);
        }

        /// <summary>
        /// addr is a bit number within M. For example, addr 21 gives byte 2, bit 5; byte 2 is even,
        /// so it is word 1 and buf[0] is changed. addr 13 gives byte 1, bit 5; byte 1 is odd, so it
        /// is word 0 and buf[1] is changed.
        /// </summary>
        public virtual bool WriteMBit(string name, int addr, bool value)
        {
            int byteIndex = addr / 8;         // Convert bit address to byte address.
            int bit = addr - byteIndex * 8;
            int index = 0;

            if (byteIndex % 2 == 0)           // Convert byte address to words address.
            {
                byteIndex /= 2;
            }
            else
            {
                byteIndex = (byteIndex + 1) / 2 - 1;
                index = 1;
            }

            Byte[] buf;
            // The whole word is read (ReadBytes takes M as a byte address, so the word number is doubled), one bit is changed, and the word is written back. The other
            // 15 bits keep the values that were read.
            if (!ReadBytes(name, "M" + (byteIndex * 2).ToString(), 2, true, out buf))
            {
                return false;
            }

            if (value)
            {
                buf[index] = (byte)(buf[index] | (1 << bit));
            }
            else
            {
                buf[index] = (byte)(buf[index] & (~(1 << bit)));
            }

            // The write goes to the word address with M's device code 0x90. Exceptions from
            // _WriteBytes are not caught in this method, so they reach the caller.
            return _WriteBytes(name, 0x90, byteIndex, buf);
        }

        /// <summary>
        /// addr's decimal digits are read as an octal Y number. For example, 25 means 8*2+5 = 21,
        /// which gives byte 2, bit 5, and so word 1 with buf[0] changed.
        /// </summary>
        public virtual bool WriteYBit(string name, int addr, bool value)
        {
            // step 1: convert from 8 system to 10 system.
            string paddr = addr.ToString();
            int factor = 1;
            int addrNum = 0;

            for (int i = paddr.Length - 1; i >= 0; i--)
            {
                char ch = paddr[i];
                // Any digit 8 or 9, or a minus sign from a negative addr, fails this check and the
                // method returns false before any transfer.
                if (ch < '0' || ch > '7')
                {
                    logger.Debug(string.Format("Invalid Y Addr[{0}]", addr));
                    return false;
                }

                addrNum += int.Parse(ch.ToString()) * factor;
                factor *= 8;
            }

            // step 2:
            int byteIndex = addrNum / 8;
            int bit = addrNum - byteIndex * 8;
            int index = 0;

            if (byteIndex % 2 == 0)           // Convert byte address to words address.
            {
                byteIndex /= 2;
            }
            else
            {
                byteIndex = (byteIndex + 1) / 2 - 1;
                index = 1;
            }

            Byte[] buf;
            // ReadBytes takes Y as a byte address, so the word number is doubled, as for M.
            if (!ReadBytes(name, "Y" + (byteIndex * 2).ToString(), 2, true, out buf))
            {
                return false;
            }

            if (value)
            {
                buf[index] = (byte)(buf[index] | (1 << bit));
            }
            else
            {
                buf[index] = (byte)(buf[index] & (~(1 << bit)));
            }

            // Writes back through Y's device code 0x9D. As in WriteMBit, exceptions from
            // _WriteBytes propagate to the caller.
            return _WriteBytes(name, 0x9D, byteIndex, buf);
        }

        #region about MEL PLC communcation may be 1 or 2 bytes.
        /// <summary>
        /// Sends d as d.Length/2 words starting at word address addr. It reports failure by
        /// throwing, not by returning false, so callers must catch. For example, a 4-byte d gives a
        /// 25-byte frame with a length field of 16.
        /// </summary>
        protected virtual bool _WriteBytes(string name, int register, int addr, byte[] d)
        {
            if (d.Length % 2 != 0)
            {
                throw new Exception("MEL just only write words.");
            }

            int datalen;
            byte[] buf = new byte[d.Length + 21];

            byte[] headerBuf, recvBuf;
    
            // Counts the same 12 bytes from offset 9 to offset 20 as a read frame, plus the data
            // that follows them.
            ushort mdataLen = (ushort)(d.Length + 12); /* monitoring timer + ReadAddr + D register( 2 bytes) + Hex(2C) + Length */
            buf[0] = 0x50;    /* sub header (2byte) */
            buf[1] = 0x00;
            buf[2] = network;      /* no relay (1 byte) */
            buf[3] = pc;      /* direct connection for control station specification (1 byte) */
            buf[4] = (byte)(cpu & 0xFF);          /* request destination module I/O number (2 bytes) */
            buf[5] = (byte)((cpu >> 8) & 0xFF);
            buf[6] = station;     /* const value */
            buf[7] = (byte)(mdataLen & 0xFF);          /* a data length of request data (2 byte)*/
            buf[8] = (byte)((mdataLen >> 8) & 0xFF);
            buf[9] = 0x20;   /* monitoring timer (2byte) */
            buf[10] = 0x00;
            buf[11] = 0x01;  /* Command(2byte) | Write (0x1401) */

            buf[12] = 0x14;
            buf[13] = 0x00;

            buf[14] = 0x00;  /* sub command(2byte) */

            buf[15] = (byte)(addr & 0xFF);         /* RANDOM ACCESS MONITOR ADDRESS (3 bytes) */
            buf[16] = (byte)((addr >> 8) & 0xFF);
            buf[17] = (byte)((addr >> 16) & 0xFF);
            buf[18] = (byte)register;               /* device code (1 byte) */

            buf[19] = (byte)((d.Length / 2) & 0xFF);              /* address data length (2 byte)*/
            buf[20] = (byte)(((d.Length / 2) >> 8) & 0xFF);

            Array.Copy(d, 0, buf, 21, d.Length);

            lock (v_lock)
            {
                writer.Write(buf);

                // The reply is read under the lock just as for reads, and any bytes after the
                // header are consumed but not used. This keeps the stream ready for the next
                // exchange.
                headerBuf = reader.ReadBytes(11);
                datalen = ((headerBuf[8] << 8) + headerBuf[7]) - 2;
                if (datalen > 0)
                {
                    recvBuf = reader.ReadBytes(datalen);
                }
            }

            CheckHeader(headerBuf);

            // A nonzero end code throws. With a zero end code the method returns true, because
            // every failure has already been thrown.
            datalen = ((headerBuf[10] << 8) + headerBuf[9]);
            if (datalen != 0)
            {
                throw new Exception("Abnormal response code <" + datalen + ">");
            }

            return true;
        }
        #endregion
    }
}
