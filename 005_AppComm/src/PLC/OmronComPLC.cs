using System;
using System.Threading;
using System.IO.Ports;
using ClientUtil.Comm;
using ClientUtil.Driver;
using ClientUtil.LogUtil;

namespace AppComm.PLC
{
    /// <summary>
    /// 欧姆龙PLC串口通讯: Host Link FINS through ClientUtil.Driver.FinsOmron. Addresses are parsed
    /// by OmronCommon and mapped to FinsOmron's area code (OmronMemoryType) and word address.
    /// FinsOmron gives and takes each word high byte first, as the program expects, so bytes pass
    /// through unchanged.
    /// </summary>
    public class OmronComPLC : BasePLC
    {
        public string ComName;
        public int BaudRate;
        public Parity ComParity = Parity.None;
        public int DataBits = 8;
        public StopBits ComStopBits = StopBits.Two;

        /// <summary>
        /// Built by Connect once the licence check has passed, from the current serial settings.
        /// </summary>
        FinsOmron _fins = null;

        public OmronComPLC(string name) : base(name) { }

        /// <summary>
        /// args is "port,baud,parity,databits,stopbits", as for MelComPLC.
        /// </summary>
        protected override void Init(string args)
        {
            try
            {
                string[] strs = args.Split(',');
                InitCom(strs[0], int.Parse(strs[1]), CommUtils.GetParity(strs[2]), int.Parse(strs[3]), CommUtils.GetStopBits(strs[4]));
            }
            catch (Exception exp)
            {
                logger.Debug(exp.ToString());
            }
        }

        public override void InitCom(string comname, int rate, Parity parity, int databits, StopBits stopbits)
        {
            this.ComName = comname;
            this.BaudRate = rate;
            this.ComParity = parity;
            this.DataBits = databits;
            this.ComStopBits = stopbits;
            // New settings take effect at the next Connect.
            Disconnect();
            _fins = null;
        }

        public override string GetPLCParam()
        {
            return string.Format("{0},{1},{2},{3},{4}", ComName, BaudRate, ComParity, DataBits, ComStopBits);
        }

        /// <summary>
        /// Returns false while the licence check has not passed. Otherwise FinsOmron opens the port
        /// and sends one probe (DM0); Connected, and the return value, say whether the PLC
        /// answered. A port that cannot be opened is logged and gives false.
        /// </summary>
        public override bool Connect()
        {
            if (!PlatingLicence.HasCheck()) return false;
            try
            {
                if (_fins == null)
                {
                    OmronPLCInitParam param = new OmronPLCInitParam();
                    param.ComName = ComName;
                    param.CommBaudRate = BaudRate;
                    param.ComParity = ComParity;
                    param.ComDataBits = DataBits;
                    param.ComStopBits = ComStopBits;
                    param.CreateCmdLog = true;
                    _fins = new FinsOmron(_Name, param);
                }
                _fins.Connect();
            }
            catch (Exception e)
            {
                logger.Debug(string.Format("Connect with Omron failed: {0}; {1}", GetPLCParam(), e.Message));
            }
            SetConnected(_fins != null && _fins.Connected);
            return Connected;
        }

        /// <summary>
        /// Closes the port; the next Connect opens it again. Always returns true.
        /// </summary>
        public override bool Disconnect()
        {
            try
            {
                if (_fins != null) _fins.Disconnect();
            }
            catch { }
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
        /// Maps an address to FinsOmron's memory type (the FINS word area code from OmronWordCmds;
        /// WR, 0xB1, has no OmronMemoryType name but is cast the same way) and word address.
        /// bitArea also requires a bit-addressable area (CIO, WR, HR).
        /// </summary>
        protected bool GetArea(string addrstr, bool bitArea, out OmronMemoryType dt, out ushort addr, out int bit)
        {
            string register;
            bool isWord;
            int waddr;
            byte code;
            dt = OmronMemoryType.DM;
            addr = 0;
            bit = 0;
            try
            {
                // OmronCommon throws on a short EM name such as "EM1".
                if (!ParseAddr(addrstr, out register, out waddr, out bit, out isWord)) return false;
            }
            catch (Exception) { return false; }
            if (waddr < 0 || waddr > 0xFFFF || bit < 0 || bit > 15) return false;
            if (bitArea && !OmronCommon.GetOmronBitCmd(register, out code)) return false;
            if (!OmronCommon.GetOmronWordCmd(register, out code)) return false;
            dt = (OmronMemoryType)code;
            addr = (ushort)waddr;
            return true;
        }

        /// <summary>
        /// length counts bytes; an odd length reads one more word. FinsOmron keeps Connected after
        /// a failed exchange, so a failure drops the link here and the next Connect probes again.
        /// </summary>
        public override bool ReadBytes(string name, string addrstr, int length, bool cmdLog, out byte[] result)
        {
            PlatingLog log = cmdLog ? logcmd : logger;
            result = null;

            OmronMemoryType dt;
            ushort addr;
            int bit;
            if (!GetArea(addrstr, false, out dt, out addr, out bit))
            {
                log.Debug(string.Format("Invalid Addr[{0}]", addrstr));
                return false;
            }
            if (_fins == null || !Connected) return false;

            byte[] data = _fins.ReadBytes(name, dt, addr, (length + 1) / 2 * 2, cmdLog);
            if (data == null || data.Length < length)
            {
                log.Debug(string.Format("Read[{0}] failed", addrstr));
                Disconnect();
                return false;
            }
            result = new byte[length];
            Array.Copy(data, result, length);
            log.Debug(string.Format("Read[{0}]:{1}", addrstr, CommUtils.FormatByteArray(result)));
            return true;
        }

        /// <summary>
        /// data is whole words, high byte first, sent unchanged. An odd length is refused and
        /// empty data sends nothing (FinsOmron would report it as a failure).
        /// </summary>
        public override bool WriteBytes(string name, string addrstr, byte[] data)
        {
            OmronMemoryType dt;
            ushort addr;
            int bit;
            if (!GetArea(addrstr, false, out dt, out addr, out bit) || data.Length % 2 != 0)
            {
                logger.Debug(string.Format("Invalid Addr[{0}] or odd length", addrstr));
                return false;
            }
            if (data.Length == 0) return true;
            if (_fins == null || !Connected) return false;

            if (!_fins.WriteBytes(name, dt, addr, data))
            {
                Disconnect();
                return false;
            }
            return true;
        }

        /// <summary>
        /// FinsOmron has no bit write, so the word is read, the bit changed and the word written
        /// back (not atomic against the PLC program). Bits 8-15 sit in the first byte.
        /// </summary>
        public override bool WriteBit(string name, string addrstr, bool value)
        {
            OmronMemoryType dt;
            ushort addr;
            int bit;
            if (!GetArea(addrstr, true, out dt, out addr, out bit))
            {
                logger.Debug(string.Format("Invalid Bit Addr[{0}]", addrstr));
                return false;
            }

            byte[] buf;
            if (!ReadBytes(name, addrstr, 2, true, out buf)) return false;
            int index = bit >= 8 ? 0 : 1;
            int mask = 1 << (bit % 8);
            buf[index] = (byte)(value ? (buf[index] | mask) : (buf[index] & ~mask));
            return WriteBytes(name, addrstr, buf);
        }

        /// <summary>
        /// Same as OmronEthPLC.TrigBit: set, and with autoReset wait sleepInterval ms and clear.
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
