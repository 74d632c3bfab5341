using System;
using System.Collections.Generic;
using ClientUtil.LogUtil;
using System.Threading;
using ClientUtil.Comm;

namespace ClientUtil.Driver
{
    /// <summary>
    /// Serial-line driver. All public reads and writes hold _LockObj around the serial exchange, so
    /// only one frame is in flight at a time from those calls.
    /// </summary>
    public class FinsOmron : OmronBaseDriver
    {
        /// <summary>
        /// Counted in words: _ReadBytes throws when asked for more. Example: 1000 words is at most
        /// 500 UInt32 values or floats.
        /// </summary>
        public static UInt16 MAX_LEN_READ = 1000;
        /// <summary>
        /// Counted in bytes, i.e. 200 words per frame. WriteBytes splits larger data into pieces of
        /// this size. Both limits are static and shared by every instance.
        /// </summary>
        public static UInt16 MAX_LEN_WRITE = 400;
        public System.IO.Ports.SerialPort _com;
        protected Object _LockObj = new object();
        /// <summary>
        /// logcmd exists only when CreateCmdLog is set, so every command-log call checks it for
        /// null. Connect and the exchanges refuse to work until the licence check has passed.
        /// </summary>
        public FinsOmron(string name, OmronPLCInitParam args)
            : base(name, args)
        {
            LogFactory.StartLog(name, name + ".log");
            logger = LogFactory.GetLog(name, "FinsOmron");
            if (args.CreateCmdLog)
            {
                LogFactory.StartLog(name + "Cmd", name + "Cmd.log");
                logcmd = LogFactory.GetLog(name + "Cmd", "FinsOmron");
            }
            if (!PlatingLicence.HasCheck())
                PlatingLicence.CheckAuthCode("", false, "Plating");
        }
        /// <summary>
        /// Returns false without touching the port while the licence check has not passed. The port
        /// is built once from PLCParam and reused until Disconnect clears it.
        /// </summary>
        public override bool Connect()
        {
            if (!PlatingLicence.HasCheck())
                return false;
            if (_com == null)
            {
                _com = new System.IO.Ports.SerialPort(PLCParam.ComName,PLCParam.CommBaudRate, PLCParam.ComParity, PLCParam.ComDataBits, PLCParam.ComStopBits);
                _com.ReadTimeout = 3000;
                _com.WriteTimeout = 3000;
            }
            if (!_com.IsOpen)
            {
                // Open throws if the port cannot be opened, and that exception leaves Connect.
                // Both buffers are emptied so bytes from before the open are not taken as a reply.
                _com.Open();
                _com.DiscardOutBuffer();
                _com.DiscardInBuffer();
            }
            //获取PLC端状态
            CheckConnected();
            // This only reports that the port is open. Connected turns true only once
            // CheckConnected gets a terminated reply.
            return _com.IsOpen;
        }
        public override bool Disconnect()
        {
            if (!Connected)
                return true;
            // _com is set to null so the next Connect builds a new port from the current PLCParam.
            if (_com != null && _com.IsOpen)
            {
                _com.Close();
                _com = null;
            }
            SetConnected(false);
            return false;
        }

        public event ConnectHandle OnConnect;
        /// <summary>
        /// The event fires only on a real change. Each handler call runs on its own new thread, so
        /// handlers must marshal to a UI thread themselves, and two quick changes may be seen in
        /// either order.
        /// </summary>
        protected void SetConnected(bool val)
        {
            if (_Connected == val)
                return;
            logger.Debug(string.Format("SetConnected({0})", val));
            _Connected = val;
            if (OnConnect != null)
            {
                ThreadStart start = delegate()
                {
                    OnConnect();
                };
                new Thread(start).Start();
            }
        }
        //检查连接状态
        public virtual bool CheckConnected()
        {
            // Sends one probe frame and waits for its reply. A timeout leaves Connected as it was.
            // A terminated reply shorter than 23 characters throws, and that exception also leaves
            // Connect.
            if (_com == null || !_com.IsOpen)
                return false;
            // Same frame layout as _ReadBytes: area code 130, address 0, one word.
            string cmd = "@00FA0000000000101" + ((byte)130).ToString("X2") + "0000000001";
            cmd = cmd + HostLinkOmron.FCS_Check(cmd) + "*\r";
            byte[] data;
            // Drains anything already waiting so it is not read as the reply to this frame.
            if (_com.BytesToRead > 0)
            {
                data = new byte[_com.BytesToRead];
                _com.Read(data, 0, data.Length);
            }
            _com.WriteLine(cmd);
            bool found = false;
            DateTime cur = DateTime.Now;
            List<char> buf = new List<char>();
            while (!found)
            {
                // The reply wait is capped at about one second, independent of the 3 s port
                // timeouts, polling every millisecond.
                if ((DateTime.Now - cur).TotalMilliseconds >= 1000)
                {
                    break;
                }
                try
                {
                    Thread.Sleep(1);
                    int num = _com.BytesToRead;
                    if (num > 0)
                    {
                        data = new byte[num];
                        _com.Read(data, 0, num);
                        foreach (byte bt in data)
                        {
                            buf.Add((char)bt);
                            // The reply ends at the first LF or '*'. Bytes after it in the same
                            // chunk are dropped.
                            if (bt == 0x0A || bt == 0x2A)
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    logger.Debug(e.ToString());
                    break;
                }
            }
            if (found)
            {
                if (buf.Count < 23)
                    throw new Exception("Invalid response command");
                SetConnected(true);
            }
            return true;
        }
        /// <summary>
        /// length is a word count. Returns null on failure; exceptions are logged, never thrown.
        /// With cmdLog set and no command log created, nothing is logged.
        /// </summary>
        public override UInt16[] ReadUInt16Array(String name, OmronMemoryType dt, UInt16 addr, int length, bool cmdLog)
        {
            byte[] data = null;
            UInt16[] output = null;
            try
            {
                bool result;
                lock (_LockObj)
                {
                    result = _ReadBytes(dt, addr, (UInt16)length, out data);
                }
                if (cmdLog)
                {
                    if (logcmd != null)
                        logcmd.Debug(string.Format("{0}:Read[{1}-{2}-{3}],rs:{4},data:{5}", name,
                            dt, addr, length, result, ClientUtil.Comm.CommUtils.FormatByteArray(data)));
                }
                else
                {
                    logger.Debug(string.Format("{0}:Read[{1}-{2}-{3}],rs:{4},data:{5}", name,
                            dt, addr, length, result, ClientUtil.Comm.CommUtils.FormatByteArray(data)));
                }
                if (!result)
                    return output;
                output = GetUInt16FromBytes(data, 1, length);
            }
            catch (Exception e)
            {
                if (cmdLog)
                {
                    if (logcmd != null)
                        logcmd.Debug(e.ToString());
                }
                else
                {
                    logger.Debug(e.ToString());
                }
            }
            return output;
        }
        /// <summary>
        /// length is in bytes and must be even; length/2 words are read. Returns an empty string on
        /// any failure, and the text ends at the first zero byte.
        /// </summary>
        public override string ReadString(String name, OmronMemoryType dt, UInt16 addr, int length, bool cmdLog)
        {
            byte[] data = null;
            string output;
            try
            {
                if ((length % 2) != 0)
                    throw new Exception("The data length must be even.");
                bool result;
                lock (_LockObj)
                {
                    result = _ReadBytes(dt, addr, (UInt16)(length / 2), out data);
                }
                if (cmdLog)
                {
                    if(logcmd != null)
                        logcmd.Debug(string.Format("{0}:Read[{1}-{2}-{3}],rs:{4},data:{5}", name,
                        dt, addr, length, result, ClientUtil.Comm.CommUtils.FormatByteArray(data)));
                }
                else
                {
                    logger.Debug(string.Format("{0}:Read[{1}-{2}-{3}],rs:{4},data:{5}", name,
                        dt, addr, length, result, ClientUtil.Comm.CommUtils.FormatByteArray(data)));
                }
                if (!result)
                    return "";
                output = GetStringFromBytes(data, 1, length);
            }
            catch (Exception e)
            {
                if (cmdLog)
                {
                    if (logcmd != null)
                    {
                        logcmd.Debug(e.ToString());
                    }
                }
                else
                {
                    logger.Debug(e.ToString());
                }
                return "";
            }
            return output;
        }
        /// <summary>
        /// Callers must tell failures apart by the array itself. It is null when the port is
        /// missing, the licence check has not passed, or the exchange throws. It is empty when not
        /// connected or when length is odd.
        /// </summary>
        public override byte[] ReadBytes(String name, OmronMemoryType dt, UInt16 addr, int length, bool cmdLog)
        {
            byte[] data = new byte[0];
            try
            {
                if ((length % 2) != 0)
                    throw new Exception("The data length must be even.");
                bool result;
                lock (_LockObj)
                {
                    result = _ReadBytes(dt, addr, (UInt16)(length / 2), out data);
                }
                if (cmdLog)
                {
                    if (logcmd != null)
                    {
                        logcmd.Debug(string.Format("{0}:Read[{1}-{2}-{3}],rs:{4},data:{5}", name,
                            dt, addr, length, result, ClientUtil.Comm.CommUtils.FormatByteArray(data)));
                    }
                }
                else
                {
                    logger.Debug(string.Format("{0}:Read[{1}-{2}-{3}],rs:{4},data:{5}", name,
                            dt, addr, length, result, ClientUtil.Comm.CommUtils.FormatByteArray(data)));
                }
                return data;
            }
            catch (Exception e)
            {
                if (cmdLog)
                {
                    if (logcmd != null)
                        logcmd.Debug(e.ToString());
                }
                else
                {
                    logger.Debug(e.ToString());
                }
            }
            return data;
        }
        /// <summary>
        /// length counts 32-bit values, so length*2 words are requested. At most 500 values fit the
        /// read limit.
        /// </summary>
        public override UInt32[] ReadUInt32Array(string  name, OmronMemoryType dt, UInt16 addr, int length, bool cmdLog)
        {
            byte[] data = null;
            UInt32[] output = null;
            try
            {
                bool result;
                lock (_LockObj)
                {
                    result = _ReadBytes(dt, addr, (UInt16)(length * 2), out data);
                }
                if (cmdLog)
                {
                    if (logcmd != null)
                        logcmd.Debug(string.Format("{0}:Read[{1}-{2}-{3}],rs:{4},data:{5}", name,
                            dt, addr, length, result, ClientUtil.Comm.CommUtils.FormatByteArray(data)));
                }
                else
                {
                    logger.Debug(string.Format("{0}:Read[{1}-{2}-{3}],rs:{4},data:{5}", name,
                            dt, addr, length, result, ClientUtil.Comm.CommUtils.FormatByteArray(data)));
                }
                if (!result)
                    return output;
                output = GetUInt32FromBytes(data, 1, length);
            }
            catch (Exception e)
            {
                if (cmdLog)
                {
                    if (logcmd != null)
                    {
                        logcmd.Debug(e.ToString());
                    }
                }
                else
                {
                    logger.Debug(e.ToString());
                }
            }
            return output;
        }
        /// <summary>
        /// length counts floats, two words each, so at most 500 floats fit the read limit.
        /// </summary>
        public override float[] ReadFloatArray(string name, OmronMemoryType dt, UInt16 addr, int length, bool cmdLog)
        {
            byte[] data = null;
            float[] output = null;
            try
            {
                bool result;
                lock (_LockObj)
                {
                    result = _ReadBytes(dt, addr, (UInt16)(length * 2), out data);
                }
                if (cmdLog)
                {
                    if (logcmd != null)
                        logcmd.Debug(string.Format("{0}:Read[{1}-{2}-{3}],rs:{4},data:{5}", name,
                            dt, addr, length, result, ClientUtil.Comm.CommUtils.FormatByteArray(data)));
                }
                else
                {
                    logger.Debug(string.Format("{0}:Read[{1}-{2}-{3}],rs:{4},data:{5}", name,
                           dt, addr, length, result, ClientUtil.Comm.CommUtils.FormatByteArray(data)));
                }
                if (!result)
                    return output;
                output = GetFloatFromBytes(data, 1, length);
            }
            catch (Exception e)
            {
                if (cmdLog)
                {
                    if (logcmd != null)
                    {
                        logcmd.Debug(e.ToString());
                    }
                }
                else
                {
                    logger.Debug(e.ToString());
                }
            }
            return output;
        }
        
        //重复读取直到读取到完整数据为止
        protected virtual bool _ReadBytes(OmronMemoryType dt, UInt16 addr, UInt16 length, out byte[] data)
        {
            // length is in words. On failure this returns false with data null (no port or licence
            // not checked) or empty (not connected). It throws on too large a length or a short
            // reply; the public readers catch this.
            data = null;
            if (_com == null || !PlatingLicence.HasCheck())
                return false;
            if (length > MAX_LEN_READ)
                throw new Exception("Length overflow.");
            if (!Connected)
            {
                data = new byte[0];
                return false;
            }
            // Address and count are sent as 4 hex digits each. Example: addr 100 gives "0064", and
            // 4096 gives "1000".
            string cmd = "@00FA0000000000101" + ((byte)dt).ToString("X2") + addr.ToString("X2").PadLeft(4, '0') + "00" + length.ToString("X2").PadLeft(4, '0');
            cmd = cmd + HostLinkOmron.FCS_Check(cmd) + "*\r";
            byte[] buffer;
            // Drains stale input so a late reply to an earlier frame is not parsed as this one.
            if (_com.BytesToRead > 0)
            {
                buffer = new byte[_com.BytesToRead];
                _com.Read(buffer, 0, buffer.Length);
            }
            _com.WriteLine(cmd);
            List<char> buf = new List<char>();
            bool found = false;
            DateTime cur = DateTime.Now;
            while (!found)
            {
                if ((DateTime.Now - cur).TotalMilliseconds >= 1000)
                {
                    break;
                }
                try
                {
                    Thread.Sleep(1);
                    int num = _com.BytesToRead;
                    if (num > 0)
                    {
                        buffer = new byte[num];
                        _com.Read(buffer, 0, num);
                        foreach (byte bt in buffer)
                        {
                            // Leading CR or LF bytes are skipped so a leftover line end cannot
                            // terminate this reply before it starts.
                            if (buf.Count == 0 && (bt == 0x0D || bt == 0x0A))
                            {
                                //不应该出来回车和换行，可能会影响响应字符串
                                logger.Debug("Error,Receive 0x0D From Fins,Ignore.");
                            }
                            else
                            {
                                buf.Add((char)bt);
                                if (bt == 0x0A || bt == 0x2A)
                                {
                                    //找到断续符，退出循环
                                    found = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    logger.Debug(e.ToString());
                    break;
                }
            }
            // The first 23 characters are skipped and each word then takes 4 characters. Example:
            // length 2 needs at least 23 + 8 characters.
            if (buf.Count < 23)
                throw new Exception("Invalid response length");
            string res = new string(buf.ToArray());
            res = res.Substring(23);
            if (res.Length < length * 4)
                throw new Exception("Invalid response length");
            // Cuts off the terminator and anything else after the requested words.
            res = res.Substring(0, length * 4);
            data = HostLinkOmron.ParseComResultStrToBytes(res);
            return true;
        }
        /// <summary>
        /// Not split into pieces: more than 200 words makes _WriteBytes throw, which is logged and
        /// returns false.
        /// </summary>
        public override bool WriteUInt16Array(string name, OmronMemoryType dt, UInt16 addr, UInt16[] data)
        {
            bool res = false;
            try
            {
                lock (_LockObj)
                {
                    byte[] sdata = GetUInt16Bytes(data);
                    res = _WriteBytes(name, dt, addr, sdata);
                }
            }
            catch (Exception e)
            {
                logger.Debug(e.ToString());
            }
            return res;
        }

        //最大字符串长度小于等于Length,不足在后面补空
        public override bool WriteString(string name, OmronMemoryType dt, UInt16 addr, string data, UInt16 length)
        {
            // The string is always sent as exactly length bytes. An odd length is refused by
            // _WriteBytes and returns false. Unlike WriteBytes, this is not split, so more than
            // MAX_LEN_WRITE bytes fails.
            bool res = false;
            try
            {
                lock (_LockObj)
                {
                    byte[] sdata = GetStringBytes(data, length);
                    res=_WriteBytes(name, dt, addr, sdata);
                }
            }
            catch (Exception e)
            {
                logger.Debug(e.ToString());
            }
            return res;
        }
        public override bool WriteUInt32Array(string name, OmronMemoryType dt, UInt16 addr, UInt32[] data)
        {
            bool res = false;
            // This check sits outside the try, so more than 100 values, or a null array, throws to
            // the caller instead of returning false.
            if ((data.Length * 4) > MAX_LEN_WRITE)
                throw new Exception("Length overflow.");
            try
            {
                lock (_LockObj)
                {
                    byte[] sdata = GetUInt32Bytes(data);
                    res = _WriteBytes(name, dt, addr, sdata);
                }
            }
            catch (Exception e)
            {
                logger.Debug(e.ToString());
            }
            return res;
        }
        /// <summary>
        /// Not split into pieces: more than 100 floats fails inside _WriteBytes and returns false.
        /// </summary>
        public override bool WriteFloatArray(string name, OmronMemoryType dt, UInt16 addr, float[] data)
        {
            bool res = false;
            try
            {
                lock (_LockObj)
                {
                    byte[] sdata = GetFloatBytes(data);
                    res = _WriteBytes(name, dt, addr, sdata);
                }
            }
            catch (Exception e)
            {
                logger.Debug(e.ToString());
            }
            return res;
        }
        public override bool WriteBytes(string name, OmronMemoryType dt, UInt16 addr, byte[] data)
        {
            bool res = false;
            // An odd length throws to the caller because this check sits outside the try.
            if ((data.Length % 2) != 0)
                throw new Exception("The data length mest be even.");
            try
            {
                lock (_LockObj) //分批次写入数据
                {
                    // Sends MAX_LEN_WRITE-byte pieces, moving the address by i/2 words. Example:
                    // 1000 bytes go as 400, 400 and 200 bytes at addr, addr+200 and addr+400. It
                    // stops at the first failed piece, and earlier pieces stay written. Empty data
                    // sends nothing and returns false.
                    for (int i = 0; i < data.Length; i += FinsOmron.MAX_LEN_WRITE)
                    {
                        if (i + MAX_LEN_WRITE < data.Length)
                        {
                            byte[] temp = new byte[MAX_LEN_WRITE];
                            Array.Copy(data, i, temp, 0, MAX_LEN_WRITE);
                            res = _WriteBytes(name, dt, (UInt16)(addr + i / 2), temp);
                        }
                        else
                        {
                            // i == 0 here means all the data fits in one frame, so it is sent
                            // without copying.
                            if (i == 0)
                                res = _WriteBytes(name, dt, addr, data);
                            else
                            {
                                byte[] temp = new byte[data.Length - i];
                                Array.Copy(data, i, temp, 0, data.Length - i);
                                res = _WriteBytes(name, dt, (UInt16)(addr + i / 2), temp);
                            }
                        }
                        if (!res)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.Debug(e.ToString());
            }
            return res;
        }
        //重复读取直到读取到完整数据为止
        protected virtual bool _WriteBytes(string name, OmronMemoryType dt, UInt16 addr, byte[] data)
        {
            // Logged before any check, so refused writes still appear in the log.
            logger.Debug(string.Format("{0}:Write[{1}-{2}]:{3}",name,dt,addr,ClientUtil.Comm.CommUtils.FormatByteArray(data)));
            // Returns false with no port, with the licence check not passed, when not connected,
            // or for an odd length. It throws above MAX_LEN_WRITE bytes.
            if (_com == null || !PlatingLicence.HasCheck())
                return false;
            if (!Connected)
                return false;
            if (data.Length > MAX_LEN_WRITE)
                throw new Exception("Length overflow.");
            if ((data.Length % 2) != 0)
            {
                logger.Debug("Write data length must be even");
                return false;
            }
            int cnt = data.Length / 2;
            string hexStr = "";
            // Each byte becomes two characters in array order, so word order and byte order come
            // from how data was built.
            for (int i = 0; i < cnt; ++i)
            {
                string hexStr1 = ClientUtil.Comm.CommUtils.GetHex16String((int)data[i * 2], 2);
                string hexStr2 = ClientUtil.Comm.CommUtils.GetHex16String((int)data[i * 2 + 1], 2);
                hexStr = hexStr + hexStr1 + hexStr2;
            }
            // The count is in words: 6 bytes give "0003".
            string cmd = "@00FA0000000000102" + ((byte)dt).ToString("X2") + addr.ToString("X2").PadLeft(4, '0') + "00" + cnt.ToString("X2").PadLeft(4, '0') + hexStr;
            cmd = cmd + HostLinkOmron.FCS_Check(cmd) + "*\r";
            byte[] buffer;
            if (_com.BytesToRead > 0)
            {
                buffer = new byte[_com.BytesToRead];
                _com.Read(buffer, 0, buffer.Length);
            }
            _com.WriteLine(cmd);
            List<char> buf = new List<char>();
            bool found = false;
            DateTime cur = DateTime.Now;
            while (!found)
            {
                if ((DateTime.Now - cur).TotalMilliseconds >= 1000)
                {
                    break;
                }
                try
                {
                    Thread.Sleep(1);
                    int num = _com.BytesToRead;
                    if (num > 0)
                    {
                        buffer = new byte[num];
                        _com.Read(buffer, 0, num);
                        foreach (byte bt in buffer)
                        {
                            buf.Add((char)bt);
                            if (bt == 0x0A || bt == 0x2A)
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    logger.Debug(e.ToString());
                    break;
                }
            }
            // Only the reply length is examined. A reply shorter than 19 characters, including
            // none at all after the timeout, throws, and the public writers catch this as false.
            if (buf.Count < 19)
                throw new Exception("Invalid response length.");
            return true;
        }
    }
}
