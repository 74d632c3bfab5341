/*
 * Drives an Omron PLC over a serial port using ASCII Host Link frames. Each frame is "@00", a
 * command header looked up by memory type in ReadCmds or WriteCmds, a four-digit decimal address,
 * then a word count or hex data, a two-character XOR check from FCS_Check and a "*" terminator.
 * Connect opens the shared port _com and sends a fixed read through CheckConnected, which sets the
 * connected state and raises OnConnect. Typed reads go through ReadComData and _ReadComData and
 * then decode hex with the ParseComResultStrTo helpers, while typed writes build a hex payload for
 * DoWrite. Every method uses the one _com port and its receive buffer, and each assumes the reply
 * it reads belongs to the frame it just sent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.Threading;
using ClientUtil.Comm;
using ClientUtil.LogUtil;

namespace ClientUtil.Driver
{
    /// <summary>
    /// 欧姆龙HOSTLINK驱动
    /// </summary>
    public class HostLinkOmron : OmronBaseDriver
    {
        /// <summary>
        /// Created lazily by Connect and set back to null by Disconnect, so a reconnect always
        /// builds a new SerialPort from PLCParam.
        /// </summary>
        public SerialPort _com = null; //串口类

        public Dictionary<OmronMemoryType, string> ReadCmds = new Dictionary<OmronMemoryType, string>(){
            {OmronMemoryType.DM,"RD"},
            {OmronMemoryType.EM00,"RE00"},
            {OmronMemoryType.EM01,"RE01"},
            {OmronMemoryType.EM02,"RE02"},
            {OmronMemoryType.EM03,"RE03"},
            {OmronMemoryType.EM04,"RE04"},
            {OmronMemoryType.EM05,"RE05"},
            {OmronMemoryType.EM06,"RE06"},
            {OmronMemoryType.EM07,"RE07"},
            {OmronMemoryType.HR,"RH"},
            {OmronMemoryType.AR,"RJ"},
        };

        /// <summary>
        /// Write-side counterpart of ReadCmds, used by DoWrite. A missing type throws out of
        /// DoWrite, and each Write method catches it and returns false.
        /// </summary>
        public Dictionary<OmronMemoryType, string> WriteCmds = new Dictionary<OmronMemoryType, string>(){
            {OmronMemoryType.DM,"WD"},
            {OmronMemoryType.EM00,"WE00"},
            {OmronMemoryType.EM01,"WE01"},
            {OmronMemoryType.EM02,"WE02"},
            {OmronMemoryType.EM03,"WE03"},
            {OmronMemoryType.EM04,"WE04"},
            {OmronMemoryType.EM05,"WE05"},
            {OmronMemoryType.EM06,"WE06"},
            {OmronMemoryType.EM07,"WE07"},
            {OmronMemoryType.HR,"WH"},
            {OmronMemoryType.AR,"WJ"},
        };

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="args">参数</param>
        public HostLinkOmron(string name, OmronPLCInitParam args)
            : base(name, args)
        {
            // The main log is always started. The command log is started only when CreateCmdLog is
            // set, so logcmd can stay null and every use of it checks for that first.
            LogFactory.StartLog(name, name + ".log");
            logger = LogFactory.GetLog(name, "HostLinkOmron");
            if (args.CreateCmdLog) {
                LogFactory.StartLog(name + "Cmd", name + "Cmd.log");
                logcmd = LogFactory.GetLog(name + "Cmd", "HostLinkOmron");
            }
            // The licence check runs once here. Connect and every read and write call
            // PlatingLicence.HasCheck() again and refuse to work while it is false.
            if (!PlatingLicence.HasCheck())
                PlatingLicence.CheckAuthCode("", false, "Plating");
        }

        /// <summary>
        /// 连接方法
        /// </summary>
        /// <returns></returns>
        public override bool Connect()
        {
            if (!PlatingLicence.HasCheck()) return false;
            if (_com == null)
            {
                // The port settings are read only when the port is first built. Changes to
                // PLCParam take effect only after Disconnect has cleared _com.
                _com = new SerialPort(PLCParam.ComName, PLCParam.CommBaudRate, PLCParam.ComParity, PLCParam.ComDataBits, PLCParam.ComStopBits);
                _com.ReadTimeout = 3000;
                _com.WriteTimeout = 3000;
            }
            if (!_com.IsOpen)
            {
                // Both buffers are emptied right after opening so that bytes left from before the
                // open cannot be taken as the probe reply.
                _com.Open();
                _com.DiscardOutBuffer();
                _com.DiscardInBuffer();
            }
            CheckConnected();
            // The result reports only whether the port is open. Whether the PLC actually answered
            // the probe is recorded separately, through SetConnected inside CheckConnected.
            return _com.IsOpen;

        }

        /// <summary>
        /// 断开方法
        /// </summary>
        /// <returns></returns>
        public override bool Disconnect()
        {
            // When the driver is not marked connected, this returns at once and leaves _com
            // exactly as it is.
            if (!Connected) return true;
            if (_com != null && _com.IsOpen)
            {
                _com.Close();
                // Nulling the port makes the next Connect create and configure a fresh SerialPort.
                _com = null;
            }
            SetConnected(false);
            return false;
        }

        /// <summary>
        /// 连接事件委托
        /// </summary>
        public event ConnectHandle OnConnect;

        /// <summary>
        /// 设置连接状态
        /// </summary>
        /// <param name="val"></param>
        protected void SetConnected(bool val)
        {
            // OnConnect is raised only when the state actually changes, so repeated probes with
            // the same outcome stay silent.
            if (_Connected == val) return;
            logger.Debug(string.Format("SetConnected({0})", val));
            _Connected = val;

            // The handler runs on a new thread and is not awaited. By the time it runs, the state
            // may already have changed again.
            if (null != OnConnect)
                new Thread(delegate()
                {
                    OnConnect();
                }).Start();

        }

        /// <summary>
        /// 检查设置
        /// </summary>
        /// <returns></returns>
        public virtual bool CheckConnected()
        {
            // Sends a fixed two-word read at address 0000 as a liveness probe. Any reply longer
            // than ten characters counts as connected; its end code is not examined.
            if (_com == null || !_com.IsOpen) return false;
            string SendData = "@00RD00000002";
            SendData += FCS_Check(SendData);
            SendData += "*\r";
            _com.WriteLine(SendData);
            string result = "";
            // The one-second timeout stays on the port after this method returns and replaces the
            // 3000 ms value that Connect set.
            _com.ReadTimeout = 1000;
            // Counts empty polls taken before any data has arrived. Polls run every 50 ms, so with
            // no reply at all the loop gives up on the third empty poll, after about 150 ms.
            int Err_Time = 1;
            while (true)
            {
                Thread.Sleep(50);
                try
                {
                    int bytes_num = _com.BytesToRead;
                    if (bytes_num == 0)
                    {
                        // Once some data has arrived, a single empty poll ends the reply.
                        if (!string.IsNullOrEmpty(result))
                        {
                            break;
                        }
                        else if (Err_Time < 3)
                        {
                            Err_Time++;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        char ch = '\0';
                        for (int i = 0; i < bytes_num; i++)
                        {
                            ch = (char)_com.ReadByte();
                            result += ch;
                        }
                        // Only the last byte of each chunk is tested, so a line feed that arrives
                        // mid-chunk does not end the loop early.
                        if (ch == 0x0A)
                        {
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    logger.Debug(e.ToString());
                    break;
                }
            }
            // A bare error or an empty result, ten characters or fewer, marks the driver
            // disconnected.
            if (result.Length > 10)
            {
                SetConnected(true);
                return true;
            }
            else
            {
                SetConnected(false);
                return false;
            }

        }

        public static string FCS_Check(string data)
        {
            byte[] SendData_Byte = Encoding.Default.GetBytes(data);
            UInt16 FCS_UInt = CrcCheck_Omron_read_comm(SendData_Byte);
            // Only the low byte of the XOR is kept; the cast to sbyte keeps its bit pattern for
            // FCS_TRANS.
            sbyte FCS_Int = (sbyte)FCS_UInt;
            return FCS_TRANS(FCS_Int);
        }

        /// <summary>
        /// Always returns two uppercase hex digits. Values above 0x0F print directly, such as 0xA3
        /// giving "A3". Smaller values print one digit with a "0" in front, so 0x05 gives "05".
        /// </summary>
        public static string FCS_TRANS(System.SByte FCS)
        {
            System.String FCS_Re;
            if ((byte)FCS > 0x0F)
                return FCS_Re = string.Format("{0:X}", (byte)FCS);
            FCS_Re = string.Format("{0:X}", FCS);
            return FCS_Re = "0" + FCS_Re;
        }

        /// <summary>
        /// XORs every byte of the frame text together, starting from the first byte. The result
        /// never exceeds 0xFF even though it is held in a UInt16.
        /// </summary>
        private static UInt16 CrcCheck_Omron_read_comm(byte[] Data_Byte)
        {
            UInt16 Even_CrcData = Data_Byte[0];
            if (Data_Byte.Length > 0)
            {
                for (int i = 1; i < Data_Byte.Length; i++)
                {
                    Even_CrcData = (UInt16)(Data_Byte[i] ^ Even_CrcData);
                }
            }
            return Even_CrcData;
        }

        /// <summary>
        /// 读取 UInt16 数组
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="addr"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public override UInt16[] ReadUInt16Array(string name, OmronMemoryType dt, UInt16 addr, int length, bool cmdLog)
        {

            // An empty array, never null, is what callers get for every failure: no port, no
            // licence, or a failed read.
            UInt16[] array = new UInt16[0];

            if (_com == null || !PlatingLicence.HasCheck()) return array;
            string data = ReadComData(name, dt, addr, length, cmdLog);
            if (!string.IsNullOrEmpty(data))
            {
                array = ParseComResultStrToUInt16(data);
                return array;
            }
            return array;
        }

        /// <summary>
        /// 读取 UInt32 数组
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="addr"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public override UInt32[] ReadUInt32Array(string name, OmronMemoryType dt, UInt16 addr, int length, bool cmdLog)
        {
            UInt32[] array = new UInt32[0];
            if (_com == null || !PlatingLicence.HasCheck()) return array;
            // Each UInt32 spans two PLC words, so twice as many words are requested. Example:
            // length 3 reads 6 words.
            string data = ReadComData(name, dt, addr, length * 2, cmdLog);
            if (!string.IsNullOrEmpty(data))
            {
                array = ParseComResultStrToUInt32(data);
                return array;
            }
            return array;
        }

        /// <summary>
        /// 读取 Float 数组
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="addr"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public override float[] ReadFloatArray(string name, OmronMemoryType dt, UInt16 addr, int length, bool cmdLog)
        {
            float[] array = new float[0];
            if (_com == null || !PlatingLicence.HasCheck()) return array;
            // Each float also spans two words, so the word count is doubled the same way as for
            // UInt32.
            string data = ReadComData(name, dt, addr, length * 2, cmdLog);
            if (!string.IsNullOrEmpty(data))
            {
                array = ParseComResultStrToFloat(data);
                return array;
            }
            return array;
        }

        /// <summary>
        /// 读取 Byte 数组
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="addr"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public override byte[] ReadBytes(string name, OmronMemoryType dt, UInt16 addr, int length, bool cmdLog)
        {
            byte[] array = new byte[0];
            if (_com == null || !PlatingLicence.HasCheck()) return array;
            // The length here counts bytes and each word holds two, so the length is halved.
            // Example: length 10 reads 5 words; an odd length such as 5 reads only 2 words.
            string data = ReadComData(name, dt, addr, length / 2, cmdLog);
            if (!string.IsNullOrEmpty(data))
            {
                array = ParseComResultStrToBytes(data);
                return array;
            }
            return array;
        }
        /// <summary>
        /// 读取字符串
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="addr"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public override string ReadString(string name, OmronMemoryType dt, UInt16 addr, int length, bool cmdLog)
        {
            byte[] array = new byte[0];
            if (_com == null || !PlatingLicence.HasCheck()) return "";
            // Length counts characters, two per word, as in ReadBytes. ReadComData returns ""
            // rather than null, so a failed read simply skips the loop and yields "".
            string data = ReadComData(name, dt, addr, length / 2, cmdLog);
            string result = "";
            for (int i = 0; i < data.Length / 2; i++)
            {
                string key = data.Substring(i * 2, 2);
                // Decoding stops at the first zero byte. Each remaining pair of hex digits becomes
                // one character, so a word's high byte comes before its low byte.
                if (key == "00")
                    break;
                char ch = (char)CommUtils.GetHexStringValue(key.Substring(0, 2));
                result += ch;
            }
            return result;
        }
        /// <summary>
        /// 读取串口数据
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="addr"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private string ReadComData(string name, OmronMemoryType dt, UInt16 addr, int length, bool cmdLog)
        {
            // The blocks are concatenated in address order. Every decoder relies on each block
            // holding a whole number of four-character words.
            string result = "";
            if (_com == null || !_com.IsOpen) return "";
            while (length > 0)
            {
                // Requests are split into blocks of at most 30 words. Example: 70 words from
                // address 100 reads 30 at 100, 30 at 130 and 10 at 160, joined in that order. A
                // block that fails makes the whole read return "".
                string data = _ReadComData(name, dt, addr, (UInt16)(length > 30 ? 30 : length), cmdLog);
                if (string.IsNullOrEmpty(data)) return "";
                length = (UInt16)(length <= 30 ? 0 : length - 30);
                addr += 30;
                result += data;
            }
            return result;
        }
        /// <summary>
        /// 读取串口数据
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="addr"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private string _ReadComData(string name, OmronMemoryType dt, UInt16 addr, UInt16 length, bool cmdLog)
        {
            // 发送
            // @00RD00000002*\r
            try
            {
                // Drains leftovers before sending. Reading stops at "*", so the "\r" after it, or
                // any late reply, would otherwise be prepended to this reply.
                while (_com.BytesToRead > 0)//清空接收缓冲区
                {
                    _com.ReadByte();
                }
                int num = length;
                string strCmd = ReadCmds[dt];
                // Both the address and the count are written in decimal, padded to four digits.
                // Example: address 100 with 30 words gives "@00RD01000030" before the check
                // characters.
                string txStr = "@00" + strCmd + addr.ToString().PadLeft(4, '0') + num.ToString().PadLeft(4, '0');
                txStr += FCS_Check(txStr);
                txStr += "*\r";
                _com.WriteLine(txStr);
                string result = "";
                bool forEnd = false;
                DateTime DT = DateTime.Now;
                while (!forEnd)
                {
                    // Each block has one second to reply. On timeout, whatever has arrived so far
                    // is parsed below.
                    if ((DateTime.Now - DT).TotalMilliseconds >= 1000) break;
                    try
                    {
                        Thread.Sleep(1);
                        int bytes = _com.BytesToRead;
                        if (bytes > 0)
                        {
                            char rxChar = '\0';
                            for (int i = 0; i < bytes; i++)
                            {
                                rxChar = (char)_com.ReadByte();
                                // Every "?" byte is dropped and logged, and reading carries on
                                // with the rest of the reply.
                                if (rxChar == '?')
                                { // 问号表示响应错误 
                                    logger.Debug("Error,Receive 0x3F(63) From Hostlink,Ignore.");
                                    continue;
                                }
                                result += rxChar;
                                // Reading stops at either a line feed or "*". For a normal reply
                                // "*" comes first, so the stored reply ends with "*".
                                if (rxChar == 0x0a || rxChar == 0x2A) //检查结束位
                                {
                                    forEnd = true;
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
                // With cmdLog set, the trace goes to the command log only, and only if it was
                // created; otherwise it goes to the main log.
                if (cmdLog)
                {
                    if (logcmd != null)
                    {
                        logcmd.Debug(string.Format("{0}:Read[{1}-{2}],length[{3}] Result:{4}", name, dt, addr, length, result));
                    }
                }
                else
                {
                    logger.Debug(string.Format("{0}:Read[{1}-{2}],length[{3}] Result:{4}", name, dt, addr, length, result));
                }
                // 有效数据长度
                if (result.Length > 10)
                {
                    // Scans back from the end to the last letter or digit and steps two places
                    // before it, which drops the two check characters. Example: "@00RD000001FC*"
                    // has its last alphanumeric "C" at index 12, so pos becomes 10.
                    int pos = result.Length - 1;
                    for (int j = pos; j >= 2; j--)
                    {
                        char ch = result[j];
                        if ((ch >= '0' && ch <= '9') || (ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z'))
                        {
                            pos = j - 2;
                            break;
                        }
                    }
                    // RD1680CC00000B90559F05A40BC8015000000 RD0000
                    // RD1680CC00000B90559F05A40BC8015000000CC**
                    result = result.Substring(7, pos - 7 + 1);
                    // The substring skips the first seven characters: "@00", the two-letter header
                    // and the two-character end code. Continuing the example gives "0001". Only
                    // payloads made of whole four-digit words are returned; any other length falls
                    // through and "" is returned.
                    if (result.Length % 4 == 0)
                        return result;
                }
                // Only a completely empty reply disconnects the driver. Replies that are short or
                // malformed just return "" and leave the port open.
                if (string.IsNullOrEmpty(result))
                {
                    logger.Debug("Read result is null,disconnect driver.");
                    Disconnect();
                }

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
            // Reached on every failure path, including exceptions, which are logged to the same
            // log that cmdLog selects.
            return "";
        }

        /// <summary>
        /// 写入Bytes
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="addr"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public override bool WriteBytes(string name, OmronMemoryType dt, UInt16 addr, byte[] data)
        {
            try
            {
                // An odd byte count is rejected because bytes are sent in pairs, one PLC word per
                // pair.
                if (data.Length % 2 != 0 || _com == null || !PlatingLicence.HasCheck())
                {
                    logger.Debug(string.Format("{0}:Write[{1}-{2}] fault:{3}", name, dt, addr, CommUtils.FormatByteArray(data)));
                    return false;
                }
                string dataStr = "";
                for (int i = 0; i < data.Length / 2; i++)
                {
                    // The first byte of each pair becomes the high half of the word. Example:
                    // {0x12, 0x34} is sent as "1234".
                    string tempStr1 = CommUtils.GetHex16String(data[i * 2], 2);
                    string tempStr2 = CommUtils.GetHex16String(data[i * 2 + 1], 2);
                    dataStr = dataStr + tempStr1 + tempStr2; ;
                }
                // DoWrite throws when the reply is missing or its end code is not "00", so true
                // means the controller accepted the frame.
                DoWrite(name, dt, addr, dataStr, true);
                return true;
            }
            catch (Exception ex)
            {
                logger.Debug(ex.ToString());
            }
            return false;
        }

        public override bool WriteUInt16Array(string name, OmronMemoryType dt, UInt16 addr, UInt16[] data)
        {
            try
            {
                if (_com == null || !PlatingLicence.HasCheck())
                {
                    logger.Debug(string.Format("{0}:Write[{1}-{2}] fault:{3}", name, dt, addr, CommUtils.FormatArray(data)));
                    return false;
                }
                string dataStr = "";
                for (int i = 0; i < data.Length; i++)
                {
                    // Each value becomes one four-digit hex word, sent in array order starting at
                    // addr.
                    string tempStr = CommUtils.GetHex16String(data[i], 4);
                    dataStr += tempStr;
                }
                DoWrite(name, dt, addr, dataStr, true);
                return true;
            }
            catch (Exception ex)
            {
                logger.Debug(ex.ToString());
            }
            return false;
        }


        public override bool WriteString(string name, OmronMemoryType dt, UInt16 addr, string data, UInt16 length)
        {
            try
            {
                // Length is the number of bytes to fill and must be even, since two fill one word.
                if (length % 2 != 0 || _com == null || !PlatingLicence.HasCheck())
                {
                    logger.Debug(string.Format("{0}:Write[{1}-{2}] fault:{3}", name, dt, addr, data));
                    return false;
                }
                string dataStr = "";
                for (int i = 0; i < length; i++)
                {
                    string tempStr;
                    // Characters past length are dropped, and a shorter string is padded with
                    // "00". Example: "AB" with length 4 sends the two characters followed by
                    // "0000".
                    if (i < data.Length)
                    {
                        tempStr = CommUtils.GetHex16String(data[i], 2);
                    }
                    else
                    {
                        tempStr = "00";
                    }
                    dataStr += tempStr;

                }
                DoWrite(name, dt, addr, dataStr, true);
                return true;
            }
            catch (Exception ex)
            {
                logger.Debug(ex.ToString());
            }
            return false;
        }

        public override bool WriteUInt32Array(string name, OmronMemoryType dt, UInt16 addr, UInt32[] data)
        {
            try
            {
                if (_com == null || !PlatingLicence.HasCheck())
                {
                    logger.Debug(string.Format("{0}:Write[{1}-{2}] fault:{3}", name, dt, addr, CommUtils.FormatArray(data)));
                    return false;
                }
                string dataStr = "";
                for (int i = 0; i < data.Length; i++)
                {
                    // The low word is sent first, then the high word; ParseComResultStrToUInt32
                    // reads them back in the same order. Example: 0x56781234 is sent as "1234"
                    // followed by "5678".
                    UInt16 low = (UInt16)((data[i] & 0xFFFF));
                    UInt16 high = (UInt16)((data[i] & 0xFFFF0000) >> 16);
                    string tempStr = CommUtils.GetHex16String(low, 4) + CommUtils.GetHex16String(high, 4);
                    dataStr += tempStr;
                }
                DoWrite(name, dt, addr, dataStr, true);
                return true;
            }
            catch (Exception ex)
            {
                logger.Debug(ex.ToString());
            }
            return false;
        }

        public override bool WriteFloatArray(string name, OmronMemoryType dt, UInt16 addr, float[] data)
        {
            try
            {
                if (_com == null || !PlatingLicence.HasCheck())
                {
                    logger.Debug(string.Format("{0}:Write[{1}-{2}] fault:{3}", name, dt, addr, data));
                    return false;
                }
                string dataStr = "";
                for (int i = 0; i < data.Length; i++)
                {
                    byte[] bytetemp = ByteUtils.ObjectToBytes(data[i]);
                    // The four bytes from ByteUtils.ObjectToBytes are sent in the order 1, 0, 3,
                    // 2, which places the first two bytes in the first word and swaps the bytes
                    // within each word.
                    string tempStr = bytetemp[1].ToString("X2") + bytetemp[0].ToString("X2") + bytetemp[3].ToString("X2") + bytetemp[2].ToString("X2");
                    dataStr += tempStr;
                }
                DoWrite(name, dt, addr, dataStr, true);
                return true;
            }
            catch (Exception ex)
            {
                logger.Debug(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// 执行写入
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="addr"></param>
        /// <param name="datastr"></param>
        private void DoWrite(string name, OmronMemoryType dt, UInt16 addr, string datastr, bool waitresult)
        {
            // @00RD00000002*
            string strCmd = WriteCmds[dt];
            // No word count is sent. The PLC gets the amount to write from the length of datastr,
            // four hex digits per word.
            string txStr = "@00" + strCmd + addr.ToString().PadLeft(4, '0') + datastr;
            txStr += FCS_Check(txStr);
            txStr += "*";
            logger.Debug(string.Format("{0}:Write[{1}-{2}]:{3}", name, dt, addr, txStr));
            // SerialPort.WriteLine also appends the port's NewLine string after this "\r".
            txStr += "\r";
            _com.WriteLine(txStr);
            // 是否需要接收结果
            if (!waitresult) return;
            string result = "";
            bool forEnd = false;
            DateTime DT = DateTime.Now;
            while (!forEnd)
            {
                if ((DateTime.Now - DT).TotalMilliseconds >= 1000)
                    break;
                try
                {
                    Thread.Sleep(1);
                    int bytes = _com.BytesToRead;
                    // 0D @00WD6320C2  *
                    if (bytes > 0)
                    {
                        char rxChar = '\0';
                        for (int i = 0; i < bytes; i++)
                        {
                            rxChar = (char)_com.ReadByte();
                            result += rxChar;
                            if (rxChar == 0x0a || rxChar == 0x2A) //检查结束位
                            {
                                forEnd = true;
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
            // The reply is logged and its end code checked; a missing reply or a non-zero end code
            // throws. Exceptions from the WriteCmds lookup or the port are not
            // caught here and reach the calling Write method.
            logger.Debug(string.Format("Write result:{0}", result));
            int at = result.IndexOf('@');
            // The end code is the two characters that follow the five characters starting at "@".
            // Example: "@00WD0053*" gives "00" and passes. A missing "@" or a reply that is too
            // short also throws.
            if (at < 0 || result.Length < at + 7 || result.Substring(at + 5, 2) != "00")
                throw new InvalidOperationException(string.Format("Write end code error:{0}", result));

        }

        /// <summary>
        /// 解析返回结果到string
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private string ParseComResultStrToString(string result)
        {
            // Same decoding as the loop in ReadString: one character per pair of hex digits,
            // stopping at a zero byte.
            string data = "";
            for (int i = 0; i < result.Length / 2; i++)
            {
                string key = result.Substring(i * 2, 2);
                char ch = (char)CommUtils.GetHexStringValue(key.Substring(0, 2));
                if (ch == 0x00)
                    break;
                data += ch.ToString();
            }
            return data;

        }

        /// <summary>
        /// 解析返回结果到byte[]
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static byte[] ParseComResultStrToBytes(string result)
        {
            // The array is sized from the number of hex pairs but filled one four-digit word at a
            // time, high byte first. Example: "1234" gives {0x12, 0x34}.
            byte[] array = new byte[result.Length / 2];
            for (int i = 0; i < result.Length / 4; i++)
            {
                string key = result.Substring(i * 4, 4);
                array[i * 2] = (byte)CommUtils.GetHexStringValue(key.Substring(0, 2));
                array[i * 2 + 1] = (byte)CommUtils.GetHexStringValue(key.Substring(2, 2));
            }
            return array;

        }
        /// <summary>
        /// 解析返回结果到UInt16[]
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private UInt16[] ParseComResultStrToUInt16(string result)
        {
            // Each four hex digits become one word, with the first pair as the high byte. Example:
            // "1234" gives 0x1234.
            UInt16[] array = new UInt16[result.Length / 4];
            for (int i = 0; i < result.Length / 4; i++)
            {
                string key = result.Substring(i * 4, 4);
                byte byte1 = (byte)CommUtils.GetHexStringValue(key.Substring(0, 2));
                byte byte2 = (byte)CommUtils.GetHexStringValue(key.Substring(2, 2));
                array[i] = (UInt16)((byte1 << 8) + byte2);
            }
            return array;

        }
        /// <summary>
        /// 解析返回结果到UInt32[]
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private UInt32[] ParseComResultStrToUInt32(string result)
        {
            UInt32[] array = new UInt32[result.Length / 8];
            for (int i = 0; i < result.Length / 8; i++)
            {
                string key = result.Substring(i * 8, 8);
                byte byte1 = (byte)CommUtils.GetHexStringValue(key.Substring(0, 2));
                byte byte2 = (byte)CommUtils.GetHexStringValue(key.Substring(2, 2));
                byte byte3 = (byte)CommUtils.GetHexStringValue(key.Substring(4, 2));
                byte byte4 = (byte)CommUtils.GetHexStringValue(key.Substring(6, 2));
                // The first word is taken as the low half and the second as the high half.
                // Example: "12345678" gives 0x56781234.
                array[i] = (UInt32)((byte3 << 24) + (byte4 << 16) + (byte1 << 8) + byte2);
            }
            return array;

        }
        /// <summary>
        /// 解析返回结果到float[]
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private float[] ParseComResultStrToFloat(string result)
        {
            // Each float takes eight hex digits, two words. Characters left over at the end of the
            // string are ignored.
            float[] array = new float[result.Length / 8];
            for (int i = 0; i < result.Length / 8; i++)
            {
                string key = result.Substring(i * 8, 8);
                byte byte1 = (byte)CommUtils.GetHexStringValue(key.Substring(0, 2));
                byte byte2 = (byte)CommUtils.GetHexStringValue(key.Substring(2, 2));
                byte byte3 = (byte)CommUtils.GetHexStringValue(key.Substring(4, 2));
                byte byte4 = (byte)CommUtils.GetHexStringValue(key.Substring(6, 2));
                // The wire order 1, 0, 3, 2 used by WriteFloatArray is undone before BytesToObject.
                byte[] bytearray = new byte[4] { byte2, byte1, byte4, byte3 };
                array[i] = (float)ByteUtils.BytesToObject(bytearray, typeof(float));
            }
            return array;

        }

    }
}
