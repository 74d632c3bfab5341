/*
 * Sends print data to a serial-port printer. ParseParam fills the port settings from text such as
 * "COM3:19200,E,8,One", Connect opens a SerialPort with them, DoPrint writes encoded bytes to the
 * open port, and Close releases it. Settings missing from the text keep their current values,
 * which start as COM1, 9600 baud, no parity, 8 data bits and two stop bits.
 */
using System;
using System.IO.Ports;
using System.Text;

namespace ClientUtil.Printer
{
    /// <summary>
    /// 串口打印机
    /// </summary>
    public class ComPrinter : Printer
    {
        /// <summary>
        /// This field is null until Connect succeeds, and null again after Close or a failed
        /// Connect; IsConnected and DoPrint both rely on that.
        /// </summary>
        private SerialPort printerPort;//串口对象
        private string _PortName = "COM1";
        private int _BaudRate = 9600;
        private Parity _Parity = Parity.None;
        private int _DataBits = 8;
        private StopBits _StopBits = StopBits.Two;

        /// <summary>
        /// 解析参数
        /// </summary>
        public override bool ParseParam(string param)
        {
            // Only the first two colon-separated parts are used: "COM3:19200,E" gives port COM3,
            // 19200 baud and even parity, and any further parts are ignored.
            string[] sa = param.Split(':');
            if (sa.Length == 0)
                return false;
            _PortName = sa[0];
            if (sa.Length > 1)
            {
                string[] ba = sa[1].Split(',');
                if (ba.Length >= 1 && !int.TryParse(ba[0], out _BaudRate))
                    _BaudRate = 9600;
                if (ba.Length >= 2)
                {
                    _Parity = Parity.None;
                    // Only O, E, M and S, trimmed and in any case, change the parity; N or any
                    // other letter leaves None.
                    switch (ba[1].Trim().ToUpper())
                    {
                        case "O":
                            _Parity = Parity.Odd;
                            break;
                        case "E":
                            _Parity = Parity.Even;
                            break;
                        case "M":
                            _Parity = Parity.Mark;
                            break;
                        case "S":
                            _Parity = Parity.Space;
                            break;
                        default:
                            break;
                    }
                }
                // A non-numeric data-bit field falls back to 8; numbers are not range-checked
                // here, so the SerialPort constructor rejects bad values when Connect runs.
                if (ba.Length >= 3 && !int.TryParse(ba[2], out _DataBits))
                    _DataBits = 8;
                if (ba.Length >= 4)
                {
                    try
                    {
                        // Enum.Parse accepts a StopBits name such as One or OnePointFive, or its
                        // number; text that fails to parse falls back to Two.
                        _StopBits = (StopBits)(Enum.Parse(typeof(StopBits),ba[3]));
                    }
                    catch
                    {
                        _StopBits = StopBits.Two;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 输出打印
        /// </summary>
        public override bool DoPrint(string content, Encoding coding)
        {
            if (!IsConnected())
                throw new Exception("Print not connected");
            // A null encoding falls back to the port's own Encoding.
            byte[] data = (coding ?? printerPort.Encoding).GetBytes(content);
            printerPort.Write(data, 0, data.Length);
            return true;
        }
        /// <summary>
        /// 连接打印机
        /// </summary>
        public override bool Connect()
        {
            try
            {
                printerPort = new SerialPort(_PortName, _BaudRate, _Parity, _DataBits, _StopBits);
                printerPort.Open();
                return true;
            }
            catch (Exception ex)
            {
                // Clears the field so IsConnected reports false before the exception reaches the
                // caller.
                printerPort = null;
                throw ex;
            }
        }
        /// <summary>
        /// 关闭连接
        /// </summary>
        public override void Close()
        {
            try
            {
                if (null != printerPort)
                {
                    printerPort.Close();
                    printerPort.Dispose();
                }
            }
            catch { }
            // Always cleared, even when Close or Dispose threw, so the next Connect builds a new
            // SerialPort.
            printerPort = null;
        }
        /// <summary>
        /// 返回是否连接
        /// </summary>
        public override bool IsConnected()
        {
            return (null != printerPort && printerPort.IsOpen);
        }
    }
}
