/*
 * Talks to a PLC over a serial port with ASCII-hex framed requests. Each read or write builds a
 * frame, sends it, and blocks until the port's receive handler signals a complete reply or TIMEOUT
 * passes. Init parses a comma-separated settings string into InitCom, which rebuilds the
 * SerialPort; Connect opens it and probes it with a two-word D read. Address strings go through
 * ParseAddr, and ReadBytes, WriteBytes and WriteBit pick the D, M, X or Y method from the register
 * letter. Every request holds v_lock and shares _IsRead, _ReceiveData, _Result and _event with the
 * handler, so each instance has only one request in flight at a time.
 */
using System;
using System.Threading;
using System.IO.Ports;
using ClientUtil;
using ClientUtil.Comm;
using ClientUtil.LogUtil;

namespace AppComm.PLC
{
    public class MelComPLC : BasePLC
    {
        /// <summary>
        /// Milliseconds each request waits for a reply. The field is static, so one change applies
        /// to every instance.
        /// </summary>
        public static int TIMEOUT = 2000;
        /// <summary>
        /// Created by CreateSerialPort and set to null by Disconnect; ReadDBytes returns false
        /// while it is null.
        /// </summary>
        SerialPort _serial;

        /// <summary>
        /// These settings reach the SerialPort only when CreateSerialPort runs, so changing them
        /// later has no effect until InitCom, or Connect after a Disconnect, rebuilds the port.
        /// </summary>
        public string ComName;
        public int BaudRate;
        public Parity ComParity = Parity.None;
        public int DataBits = 8;
        public StopBits ComStopBits = StopBits.Two;

        /// <summary>
        /// State shared with _serial_DataReceived. _IsRead picks the write-ack or framed-read path,
        /// _ReceiveData accumulates the reply, and _Result says whether the reply completed; Reset
        /// clears all three before each request.
        /// </summary>
        bool _IsRead = false;
        string _ReceiveData = "";
        bool _Result = false;
        /// <summary>
        /// Serializes request/reply pairs, because the shared fields above can hold only one
        /// pending reply.
        /// </summary>
        object v_lock = new object();
        /// <summary>
        /// AutoReset, so a successful WaitOne consumes the signal; the receive handler sets it once
        /// a reply is complete.
        /// </summary>
        protected EventWaitHandle _event = new EventWaitHandle(false, EventResetMode.AutoReset);

        public MelComPLC(string name) : base(name) { }

        protected override void Init(string args)
        {
            try
            {
                // args holds port, baud rate, parity, data bits and stop bits in that order. Any
                // parse error, including fewer than five fields, is logged at debug level and
                // swallowed. An error before InitCom leaves the previous settings and SerialPort
                // untouched.
                string[] strs = args.Split(',');
                string comname = strs[0];
                int baudrate = int.Parse(strs[1]);
                Parity parity = CommUtils.GetParity(strs[2]);
                int databits = int.Parse(strs[3]);
                StopBits stopbits = CommUtils.GetStopBits(strs[4]);

                InitCom(comname, baudrate, parity, databits, stopbits);
            }
            catch (Exception exp)
            {
                logger.Debug(exp.ToString());
            }
        }

        /// <summary>
        /// Stores the settings and immediately rebuilds the SerialPort, closing the old one if it
        /// is open. The new port is not opened here; Connect does that.
        /// </summary>
        public override void InitCom(string comname, int rate, Parity parity, int databits, StopBits stopbits)
        {
            this.ComName = comname;
            this.BaudRate = rate;
            this.ComParity = parity;
            this.DataBits = databits;
            this.ComStopBits = stopbits;
            CreateSerialPort();
        }

        public override string GetPLCParam()
        {
            // Emits the five settings in the same order that Init splits them.
            return string.Format("{0},{1},{2},{3},{4}", ComName, BaudRate, ComParity, DataBits, ComStopBits);
        }

        public override bool Connect()
        {
            // The licence check must pass before the port is touched.
            if (!PlatingLicence.HasCheck()) return false;
            // The port is created lazily after a Disconnect, reusing the stored settings.
            if (_serial == null) CreateSerialPort();
            if (!_serial.IsOpen)
                _serial.Open();

            byte[] bs;
            // The probe uses ReadDBytes because that method checks only _serial and not Connected,
            // so it can run before the link is marked connected. Its outcome goes to SetConnected,
            // while the method returns true once the port is open.
            bool ret = ReadDBytes(0, 2, out bs, true);
            SetConnected(ret);
            return true;
        }

        public override bool Disconnect()
        {
            try
            {
                // SetConnected(false) runs first, so the state is cleared even if Close throws or
                // _serial is already null. Any exception is swallowed and true is returned.
                SetConnected(false);
                _serial.Close();
                _serial = null;
            }
            catch { }
            return true;
        }

        private void CreateSerialPort()
        {
            // An already-open old port is closed before the object is replaced, so the new object
            // can open the same port name. DTR and RTS are asserted, and the receive handler is
            // attached to each new instance.
            if (_serial != null && _serial.IsOpen) _serial.Close();
            _serial = new SerialPort();
            _serial.Parity = ComParity;
            _serial.PortName = ComName;
            _serial.BaudRate = BaudRate;

            _serial.DataBits = DataBits;
            _serial.StopBits = ComStopBits;
            _serial.DtrEnable = true;
            _serial.RtsEnable = true;
            _serial.DataReceived += new SerialDataReceivedEventHandler(_serial_DataReceived);
        }

        /// <summary>
        /// Runs on a SerialPort worker thread. For writes (_IsRead false) the buffer stays empty,
        /// so the first chunk, whatever it holds, marks success. For reads, a leading STX is
        /// dropped and chunks accumulate until the buffer's third-last character is ETX (0x03).
        /// </summary>
        void _serial_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Takes whatever has arrived so far as a string; one reply can be split across several
            // events, hence the accumulation below.
            string str = _serial.ReadExisting();

            if (!_IsRead && (string.IsNullOrEmpty(_ReceiveData) || _ReceiveData.Length == 1))
            {
                _Result = true;
                _event.Set();
            }
            else
            {
                // The STX test looks only at the first character of each chunk.
                if (str.Length > 0 && str[0] == 0x02)
                    _ReceiveData += str.Substring(1);
                else
                    _ReceiveData += str;

                // The reply is complete when ETX sits third from the end, with two characters
                // after it. For example, "0A1B\x03C4" has length 7 and ETX at index 4, so it
                // becomes "0A1B". Otherwise _Result stays false and the waiter keeps waiting for
                // the next chunk.
                if (_ReceiveData.Length >= 3 && _ReceiveData[_ReceiveData.Length - 3] == 0x03)
                {
                    _ReceiveData = _ReceiveData.Substring(0, _ReceiveData.Length - 3);
                    _Result = true;
                    _event.Set();
                }
                else
                    _Result = false;
            }
        }

        /// <summary>
        /// Called inside v_lock right before each write, after the caller drains stale input, so
        /// leftovers from an earlier reply cannot complete the new request.
        /// </summary>
        protected void Reset(bool isread)
        {
            _IsRead = isread;
            _ReceiveData = "";
            _Result = false;
        }

        public override bool ParseAddr(string addrstr, out string register, out int addr, out bool isWord)
        {
            // Delegates to MelCommon; the bit-aware overload and ParseBitAddr below both use
            // ParseMelBitAddr.
            return MelCommon.ParseMelAddr(addrstr, out register, out addr, out isWord);
        }

        public override bool ParseAddr(string addrstr, out string register, out int addr, out int bit, out bool isWord)
        {
            return MelCommon.ParseMelBitAddr(addrstr, out register, out addr, out bit, out isWord);
        }

        public override bool ParseBitAddr(string addrstr, out string register, out int byteIndex, out int bit, out bool isWord)
        {
            return MelCommon.ParseMelBitAddr(addrstr, out register, out byteIndex, out bit, out isWord);
        }


        public override bool ReadBytes(string name, string addrstr, int length, bool cmdLog, out byte[] result)
        {
            // Dispatches on the register: D is read as words through ReadDBytes, and M, X and Y as
            // bit areas through ReadBitBytes, each with its own base added to addr. length is
            // passed through unchanged, so its unit depends on the register. The result is logged
            // even on failure, shown as null. An unsupported register is logged to logger rather
            // than the command log.
            PlatingLog log = cmdLog ? logcmd : logger;
            result = null;

            string register;
            int addr;
            bool isWord;
            if (!ParseAddr(addrstr, out register, out addr, out isWord))
            {
                log.Debug(string.Format("Invalid Addr[{0}]", addrstr));
                return false;
            }

            bool ret;
            switch (register)
            {
                case "D":
                    ret = ReadDBytes(addr, length, out result, cmdLog);
                    break;
                case "M":
                    ret = ReadBitBytes(0x8800, addr, length, out result, cmdLog);
                    break;
                case "X":
                    ret = ReadBitBytes(0x8CA0, addr, length, out result, cmdLog);
                    break;
                case "Y":
                    ret = ReadBitBytes(0x8BC0, addr, length, out result, cmdLog);
                    break;
                default:
                    logger.Debug(string.Format("Not suport register[{0}]", register));
                    return false;
            }
            log.Debug(string.Format("Read[{0}]:{1}", addrstr, result == null ? "null" : CommUtils.FormatByteArray(result)));
            return ret;
        }

        /// <summary>
        /// Read D registers
        /// </summary>
        /// <param name="length">word count</param>
        public virtual bool ReadDBytes(int addr, int length, out byte[] result, bool logCmd)
        {
            var log = logCmd ? logcmd : logger;
            // length arrives as a word count and is doubled into bytes for the frame; for example,
            // 2 words sends "04". The two hex characters cap the read at 127 words (254 = 0xFE).
            length *= 2;
            result = null;
            // Only the port object is checked, not Connected, which is what lets Connect use this
            // method as its probe.
            if (_serial == null) return false;

            lock (v_lock)
            {
                // The 11-byte frame has STX at index 0, fixed characters at 1 and 2, three hex
                // address characters and two hex length characters. The last three bytes are not
                // written by this method before MelCommon.FillMelCheck runs.
                byte[] send = new byte[11];
                send[0] = 0x02;
                send[1] = 0x30;

                // The byte address is addr*2 in uppercase hex, padded to three digits; for
                // example, D100 → 200 → "0C8". Anything past 0xFFF (addr above 2047) is rejected.
                string value = Convert.ToString(addr * 2, 16).ToUpper().PadLeft(3, '0');
                if (value.Length > 3)
                {
                    log.Debug(string.Format("Address[{0}]overflow", addr));
                    return false;
                }
                send[2] = 0x31;
                send[3] = (byte)value[0];
                send[4] = (byte)value[1];
                send[5] = (byte)value[2];

                value = Convert.ToString(length, 16).ToUpper();
                if (value.Length > 2)
                {
                    log.Debug(string.Format("Result length[{0}]overflow", length));
                    return false;
                }
                value = value.PadLeft(2, '0');
                send[6] = (byte)value[0];
                send[7] = (byte)value[1];
                MelCommon.FillMelCheck(send);

                // Order matters: drain stale input, clear the shared state, clear the event, then
                // write, so nothing from an earlier exchange can satisfy this wait.
                _serial.ReadExisting();
                Reset(true);
                _event.Reset();
                _serial.Write(send, 0, send.Length);
                // On timeout, result stays null and false is returned; leaving the lock block
                // releases v_lock.
                if (!_event.WaitOne(TIMEOUT))
                {
                    log.Error("Wait result timeout");
                    return false;
                }

                // Parsing happens only after the handler has set the event, so _ReceiveData holds
                // the payload with the STX and ETX tail already removed.
                result = ParseComResultStrToBytes(_ReceiveData, true);
            }
            return true;
        }

        /// <summary>
        /// Read bit registers (M, X, Y)
        /// </summary>
        public virtual bool ReadBitBytes(int startaddr, int addr, int length, out byte[] result, bool logCmd)
        {
            var log = logCmd ? logcmd : logger;
            result = null;

            // Unlike ReadDBytes, this requires Connected, so it fails until Connect's probe has
            // succeeded.
            if (!Connected) return false;

            lock (v_lock)
            {
                // The 13-byte frame carries a four-hex-digit address and a two-digit count. length
                // is not doubled here, so it may be up to 255 (0xFF).
                byte[] send = new byte[13];
                send[0] = 0x02;
                send[1] = 0x45;
                send[2] = 0x30;
                send[3] = 0x30;

                // The device address is startaddr plus addr in hex; for example, M with addr 16
                // gives 0x8800 + 16 = 0x8810 → "8810". A sum above 0xFFFF is rejected.
                string realaddr = Convert.ToString(startaddr + addr, 16).ToUpper().PadLeft(4, '0');
                if (realaddr.Length > 4)
                {
                    log.Debug(string.Format("Address[{0}]overflow", addr));
                    return false;
                }
                send[4] = (byte)realaddr[0];
                send[5] = (byte)realaddr[1];
                send[6] = (byte)realaddr[2];
                send[7] = (byte)realaddr[3];

                string value = Convert.ToString(length, 16).ToUpper();
                if (value.Length > 2)
                {
                    log.Debug(string.Format("Result length[{0}]overflow", length * 2));
                    return false;
                }
                value = value.PadLeft(2, '0');
                send[8] = (byte)value[0];
                send[9] = (byte)value[1];

                MelCommon.FillMelCheck(send);

                _serial.ReadExisting();
                Reset(true);
                _event.Reset();
                _serial.Write(send, 0, send.Length);
                if (!_event.WaitOne(TIMEOUT))
                {
                    log.Error("Wait result timeout");
                    return false;
                }
                result = ParseComResultStrToBytes(_ReceiveData, false);
            }
            return true;
        }

        public override bool WriteBytes(string name, string addrstr, byte[] data)
        {
            // Only D registers can be written as bytes. data goes to WriteDBytes unchanged and is
            // logged after the attempt, whether or not it succeeded.
            string register;
            int addr;
            bool isWord;
            if (!ParseAddr(addrstr, out register, out addr, out isWord))
            {
                logger.Debug(string.Format("Invalid Addr[{0}]", addrstr));
                return false;
            }

            bool ret;
            switch (register)
            {
                case "D":
                    ret = this.WriteDBytes(name, addr, data);
                    break;
                default:
                    logger.Debug(string.Format("Not suport register[{0}]", register));
                    return false;
            }
            logger.Debug(string.Format("Write[{0}-{1}]:{2}", register, addr, CommUtils.FormatByteArray(data)));
            return ret;
        }

        public override bool WriteBit(string name, string addrstr, bool value)
        {
            // Only M and Y bits can be written here; X, D and any other register are refused with
            // a debug log.
            string register;
            int addr;
            bool isWord;
            if (!ParseAddr(addrstr, out register, out addr, out isWord))
            {
                logger.Debug(string.Format("Invalid Addr[{0}]", addrstr));
                return false;
            }

            bool ret;
            switch (register)
            {
                case "M":
                    ret = this.WriteMBit(name, addr, value);
                    break;
                case "Y":
                    ret = this.WriteYBit(name, addr, value);
                    break;
                default:
                    logger.Debug(string.Format("Not suport register[{0}]", register));
                    return false;
            }
            return ret;
        }
    
        public override bool TrigBit(string name, string addrstr, int bit, bool autoReset, int sleepInterval)
        {
            // Pulses the bit: writes on, sleeps sleepInterval milliseconds, then writes off. If
            // the first write fails, the bit is not touched again.
            if (!WriteBit(name, addrstr, true)) return false;
            System.Threading.Thread.Sleep(sleepInterval);
            return WriteBit(name, addrstr, false);
        }

        public virtual bool WriteDBytes(string name, int addr, byte[] d)
        {
            // Requires Connected, like the other write methods.
            if (!Connected) return false;

            lock (v_lock)
            {
                // The frame holds ten header bytes, two hex characters per data byte, and three
                // trailing bytes that this method leaves unset before MelCommon.FillMelCheck.
                byte[] send = new byte[13 + d.Length * 2];
                send[0] = 0x02;
                send[1] = 0x45;
                send[2] = 0x31;
                send[3] = 0x30;

                // The address is addr*2 in four hex digits, and the first character is then raised
                // by 4. For example, D100 → 200 → "00C8" is sent as "40C8".
                string value = Convert.ToString(addr * 2, 16).ToUpper().PadLeft(4, '0');
                if (value.Length > 4)
                {
                    logger.Debug(string.Format("Address[{0}]overflow", addr));
                    return false;
                }
                send[4] = (byte)(4 + value[0]);
                send[5] = (byte)value[1];
                send[6] = (byte)value[2];
                send[7] = (byte)value[3];

                // The count is d.Length in bytes, not words, and is limited to 255 by its two hex
                // characters.
                value = Convert.ToString(d.Length, 16).ToUpper();
                if (value.Length > 2)
                {
                    logger.Debug(string.Format("Result length[{0}]overflow", d.Length));
                    return false;
                }
                value = value.PadLeft(2, '0');
                send[8] = (byte)value[0];
                send[9] = (byte)value[1];

                int index = 9;
                // Each data byte becomes two uppercase hex characters starting at index 10; for
                // example, 0x1A → '1','A'.
                foreach (byte b in d)
                {
                    var hex = Convert.ToString(b, 16).ToUpper().PadLeft(2, '0');
                    send[index + 1] = (byte)hex[0];
                    send[index + 2] = (byte)hex[1];
                    index += 2;
                }
                MelCommon.FillMelCheck(send);

                _serial.ReadExisting();
                // Reset(false) puts the handler on its write path, so the first incoming chunk
                // completes the request.
                Reset(false);
                _event.Reset();
                _serial.Write(send, 0, send.Length);
                if (!_event.WaitOne(TIMEOUT))
                {
                    logger.Error("Wait result timeout");
                    return false;
                }
                // _Result is true once the handler's write path has fired; a timeout already
                // returned false above.
                return _Result;
            }
        }

        public virtual bool WriteMBit(string name, int addr, bool value)
        {
            if (!Connected) return false;
            lock (v_lock)
            {
                // The 10-byte frame holds STX, a command character, an on/off character chosen by
                // value, and four address characters.
                byte[] send = new byte[10];
                send[0] = 0x02;
                send[1] = 0x45;
                send[2] = (byte)(value ? 0x37 : 0x38);


                // The M address is addr plus 16384 as four hex digits, sent low byte first. For
                // example, M10 → 16394 = 0x400A → "400A" is sent as "0A40". Values past 0xFFFF are
                // rejected.
                int raddr = addr + 16384;
                string realaddr = Convert.ToString(raddr, 16).ToUpper().PadLeft(4, '0');
                if (realaddr.Length > 4)
                {
                    logger.Debug(string.Format("Address[{0}]overflow", addr));
                    return false;
                }
                send[3] = (byte)realaddr[2];
                send[4] = (byte)realaddr[3];
                send[5] = (byte)realaddr[0];
                send[6] = (byte)realaddr[1];

                MelCommon.FillMelCheck(send);

                //write
                _serial.ReadExisting();
                Reset(false);
                _event.Reset();
                _serial.Write(send, 0, send.Length);
                if (!_event.WaitOne(TIMEOUT))
                {
                    logger.Error("Wait result timeout");
                    return false;
                }
                logger.Debug(string.Format("Write[M-{0}]{1}", addr, value ? "On" : "Off"));
                return _Result;
            }
        }

        public virtual bool WriteYBit(string name, int addr, bool value)
        {
            if (!Connected) return false;
            lock (v_lock)
            {
                byte[] send = new byte[10];
                send[0] = 0x02;
                send[1] = 0x45;
                send[2] = (byte)(value ? 0x37 : 0x38);

                // Y numbers are octal written with decimal digits: each digit must be 0–7 and is
                // weighted by powers of 8. For example, Y17 → 1*8 + 7 = 15, while Y18 is rejected.
                var tempaddr = addr.ToString();
                int t = 1;
                int raddr = 0;
                for (int i = tempaddr.Length - 1; i >= 0; i--)
                {
                    var ch = tempaddr[i];
                    if (ch < '0' || ch > '7')
                    {
                        logger.Debug(string.Format("Invalid Y Addr[{0}]", addr));
                        return false;
                    }
                    raddr += int.Parse(ch.ToString()) * t;
                    t *= 8;
                }
                // After the base is added, the same low-byte-first order as WriteMBit applies: 15
                // + 24064 = 24079 = 0x5E0F, sent as "0F5E".
                raddr += 24064;

                string realaddr = Convert.ToString(raddr, 16).ToUpper().PadLeft(4, '0');
                if (realaddr.Length > 4)
                {
                    logger.Debug(string.Format("Address[{0}]overflow", addr));
                    return false;
                }
                send[3] = (byte)realaddr[2];
                send[4] = (byte)realaddr[3];
                send[5] = (byte)realaddr[0];
                send[6] = (byte)realaddr[1];

                MelCommon.FillMelCheck(send);

                //write
                _serial.ReadExisting();
                Reset(false);
                _event.Reset();
                _serial.Write(send, 0, send.Length);
                if (!_event.WaitOne(TIMEOUT))
                {
                    logger.Error("Wait result timeout");
                    return false;
                }
                logger.Debug(string.Format("Write[Y-{0}]{1}", addr, value ? "On" : "Off"));
                return _Result;
            }
        }
    }
}
