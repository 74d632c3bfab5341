using System;

namespace AppComm.PLC
{
    /// <summary>
    /// 三菱PLC相关公共函数
    /// </summary>
    public class MelCommon
    {
        /// <summary>
        /// 取得三菱PLC通讯的地址
        /// </summary>
        /// <param name="addrstr"></param>
        /// <param name="register"></param>
        /// <param name="addr"></param>
        /// <param name="isWord"></param>
        public static bool ParseMelAddr(string addrstr, out string register, out int addr, out bool isWord)
        {
            // Outputs are set first so they have defined values on every false return.
            register = "";
            addr = 0;
            isWord = false;

            if (String.IsNullOrEmpty(addrstr))
            {
                return false;
            }

            // First character is the register letter and the rest a decimal number. Example:
            // "d100" gives "D" and 100. isWord is set for M, X and Y only.
            register = addrstr.Substring(0, 1).ToUpper();
            if (!Int32.TryParse(addrstr.Substring(1), out addr))
            {
                return false;
            }
            isWord = register == "M" || register == "X" || register == "Y";
            return true;
        }
        /// <summary>
        /// 取得三菱PLC通讯的Bit地址
        /// </summary>
        /// <param name="addrstr"></param>
        /// <param name="register"></param>
        /// <param name="byteIndex"></param>
        /// <param name="bit"></param>
        /// <param name="isWord"></param>
        /// <returns></returns>
        public static bool ParseMelBitAddr(string addrstr, out string register, out int byteIndex, out int bit, out bool isWord)
        {
            register = "";
            bit = 0;
            byteIndex = 0;
            isWord = false;

            if (String.IsNullOrEmpty(addrstr))
            {
                return false;
            }

            register = addrstr.Substring(0, 1).ToUpper();
            int addr = 0;
            if (!Int32.TryParse(addrstr.Substring(1), out addr))
            {
                return false;
            }
            // M numbers are decimal, X/Y numbers octal. Examples: "M17" gives byte 2, bit 1; "X17"
            // is 15, giving byte 1, bit 7. An X/Y number with digit 8 or 9 passes the decimal
            // check, but is then rejected as not octal and false is returned.
            if (register.Equals("M"))
            {
                byteIndex = addr / 8;
                bit = addr - byteIndex * 8;
            }
            else if (register.Equals("X") || register.Equals("Y"))
            {
                if (addrstr.Substring(1).IndexOfAny(new[] { '8', '9' }) >= 0)
                {
                    return false;
                }
                int tmp = System.Convert.ToInt32(addrstr.Substring(1), 8);
                byteIndex = tmp / 8;
                bit = tmp - byteIndex * 8;
            }
            else
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 重新填充校验和命令
        /// </summary>
        /// <param name="data"></param>
        public static void FillMelCheck(byte[] data)
        {
            // data needs at least three bytes. The last three bytes are summed before they are
            // overwritten with 0x03 and two uppercase hex ASCII digits of the low byte of (1 +
            // sum). Example: a total of 0x1A5 writes 'A','5'; a total of 0x0F writes '0','F'.
            int sum = 1;
            foreach (var b in data)
            {
                sum += b;
            }
            string str = Convert.ToString(sum, 16).ToUpper();
            if (str.Length > 2)
                str = str.Substring(str.Length - 2, 2);
            str = str.PadLeft(2, '0');
            data[data.Length - 3] = 3;//0x03                                                      //计算校验位
            data[data.Length - 2] = (byte)str[0];
            data[data.Length - 1] = (byte)str[1];
        }
    }
}
