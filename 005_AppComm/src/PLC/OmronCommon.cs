/*
 * Helpers for Omron PLC framing: lookup tables from memory-area names to command bytes, a frame
 * check built by XOR-ing a frame's bytes, and parsers for address strings such as "DM100",
 * "EM01_100" or "CIO20.5". The parsers split an address into a register name, word address and
 * bit. They return the register text as typed, and the lookups upper-case their key, so the two
 * can be chained regardless of case. Everything is static and keeps no per-call state.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace AppComm.PLC
{
    public class OmronCommon
    {
        /// <summary>
        /// Word-area command bytes keyed by uppercase area name; each EM bank is keyed with its
        /// two-digit bank number.
        /// </summary>
        public static Dictionary<string, byte> OmronWordCmds = new Dictionary<string, byte>
            {
                {"DM",0x82},
                {"CIO",0xB0},
                {"WR",0xB1},
                {"HR",0xB2},
                {"EM00",0x90},
                {"EM01",0x91},
                {"EM02",0x92},
                {"EM03",0x93},
                {"EM04",0x94},
                {"EM05",0x95},
                {"EM06",0x96},
                {"EM07",0x97},
            };

        /// <summary>
        /// Bit-area command bytes; only CIO, WR and HR are present, the same prefixes
        /// ParseOmronBitAddr accepts.
        /// </summary>
        public static Dictionary<string, byte> OmronBitCmds = new Dictionary<string, byte>
            {
                {"CIO",0x30},
                {"WR",0x31},
                {"HR",0x32},
            };

        /// <summary>
        /// Both lookups hold this lock across their check-then-read pair.
        /// </summary>
        private static object v_OmronCmdLock = new object();
        public static bool GetOmronWordCmd(string memory, out byte Cmd)
        {
            lock (v_OmronCmdLock)
            {
                // An unknown area returns false with Cmd set to 0.
                if (!OmronWordCmds.ContainsKey(memory.ToUpper())) { Cmd = 0; return false; }
                Cmd = OmronWordCmds[memory.ToUpper()]; return true;
            }
        }

        public static bool GetOmronBitCmd(string memory, out byte Cmd)
        {
            lock (v_OmronCmdLock)
            {
                if (!OmronBitCmds.ContainsKey(memory.ToUpper())) { Cmd = 0; return false; }
                Cmd = OmronBitCmds[memory.ToUpper()]; return true;
            }
        }

        /// <summary>
        /// Compute the FCS for the given data
        /// </summary>
        public static string FCS_Check(string data)
        {
            // The data is encoded with Encoding.Default, every byte is XOR-ed, and the low 8 bits
            // are formatted as two uppercase hex digits. For example, "AB" → 0x41 ^ 0x42 = 0x03 →
            // "03".
            byte[] Data_Byte = Encoding.Default.GetBytes(data);

            ushort CRC_Data = CrcCheck_Omron_read_comm(Data_Byte);

            sbyte FCS_String = (sbyte)CRC_Data;

            string Out_FCS_Str = FCS_TRANS(FCS_String);

            return Out_FCS_Str;
        }

        /// <summary>
        /// Format the result of FCS
        /// </summary>
        public static String FCS_TRANS(sbyte FCS)
        {
            string Ret;
            // Casting back to byte undoes the sbyte sign, so values from 16 to 255, negative
            // sbytes included, print as two digits; for example, 0xC5 (-59) → "C5". Values 0 to 15
            // go to the else branch and get a leading zero, so 7 → "07".
            if ((byte)FCS > 15) return Ret = string.Format("{0:X}", (byte)FCS); else
            { Ret = string.Format("{0:X}", FCS); return Ret = "0" + Ret; }
        }

        /// <summary>
        /// Compute the CRC of the command data
        /// </summary>
        static ushort CrcCheck_Omron_read_comm(byte[] Data_Byte)
        {
            // Empty input yields 0. Otherwise the first byte seeds the XOR chain, so the result
            // never exceeds 0xFF.
            ushort result = Data_Byte.Length > 0 ? Data_Byte[0] : (ushort)0;
            if (Data_Byte.Length > 0)
            {
                for (int i = 1; i < Data_Byte.Length; i++)
                {
                    result = (ushort)(Data_Byte[i] ^ result);
                }
            }
            return result;
        }

        public static bool ParseAddr(string addrstr, out string register, out int addr, out bool isWord)
        {
            // isWord is always true. The register is taken by prefix: "CIO" is three characters,
            // "EM" takes four including the bank, and anything else takes two. For example,
            // "EM01_100" → register "EM01", address "100" after the optional underscore is
            // dropped.
            isWord = true;
            string adrstr;

            if (addrstr.StartsWith("CIO", StringComparison.OrdinalIgnoreCase))
            {
                register = addrstr.Substring(0, 3);
                adrstr = addrstr.Substring(3);
            }
            else if (addrstr.StartsWith("EM", StringComparison.OrdinalIgnoreCase))
            {
                register = addrstr.Substring(0, 4);
                adrstr = addrstr.Substring(4);
                if (adrstr[0] == '_') adrstr = adrstr.Substring(1);
            }
            else
            {
                //至少应该有3个字母
                if (string.IsNullOrEmpty(addrstr) || addrstr.Length <= 2)
                {
                    register = ""; addr = 0;
                    return false;
                }
                register = addrstr.Substring(0, 2);
                adrstr = addrstr.Substring(2);
            }

            string[] strs = adrstr.Split('.');
            // Only the part before '.' is parsed, so "DM100.3" gives addr 100. A non-number
            // returns false, with addr 0 but register already set.
            if (!int.TryParse(strs[0], out addr)) return false;
            return true;
        }

        public static bool ParseAddr(string addrstr, out string register, out int addr, out int bit, out bool isWord)
        {
            isWord = true;
            bit = 0;
            string adrstr;

            if (addrstr.StartsWith("CIO", StringComparison.OrdinalIgnoreCase))
            {
                register = addrstr.Substring(0, 3);
                adrstr = addrstr.Substring(3);
            }
            else if (addrstr.StartsWith("EM", StringComparison.OrdinalIgnoreCase))
            {
                register = addrstr.Substring(0, 4);
                adrstr = addrstr.Substring(4);
                if (adrstr[0] == '_') adrstr = adrstr.Substring(1);
            }
            else
            {
                //至少应该有3个字母
                if (string.IsNullOrEmpty(addrstr) || addrstr.Length <= 2)
                {
                    register = ""; addr = 0;
                    return false;
                }
                register = addrstr.Substring(0, 2);
                adrstr = addrstr.Substring(2);
            }

            string[] strs = adrstr.Split('.');
            if (!int.TryParse(strs[0], out addr)) return false;
            // This overload also parses the bit, so "CIO20.5" → addr 20, bit 5. Without a '.', bit
            // stays 0.
            if (strs.Length > 1)
            {
                if (!int.TryParse(strs[1], out bit)) return false;
            }
            return true;
        }

        /// <summary>
        /// Maps a word.bit address onto a byte index for two-byte words stored high byte first.
        /// Only the CIO, WR and HR prefixes are accepted.
        /// </summary>
        public static bool ParseOmronBitAddr(string addrstr, out string register, out int byteIndex, out int bit, out bool isWord)
        {
            register = "";
            byteIndex = 0;
            bit = 0;
            isWord = true;
            string adrstr;

            if (addrstr.StartsWith("CIO", StringComparison.OrdinalIgnoreCase))
            {
                register = addrstr.Substring(0, 3);
                adrstr = addrstr.Substring(3);
            }
            else if (addrstr.StartsWith("WR", StringComparison.OrdinalIgnoreCase) || addrstr.StartsWith("HR", StringComparison.OrdinalIgnoreCase))
            {
                register = addrstr.Substring(0, 2);
                adrstr = addrstr.Substring(2);
            }
            else
            {
                return false;
            }
            string[] strs = adrstr.Split('.');
            bit = 0;
            if (!int.TryParse(strs[0], out byteIndex)) return false;
            if (strs.Length > 1)
            {
                if (!int.TryParse(strs[1], out bit)) return false;
            }
            // Bits 8–15 go to byte 2*word with the bit reduced by 8, and bits 0–7 go to byte
            // 2*word+1. For example, "WR10.12" → byteIndex 20, bit 4, and "WR10.3" → byteIndex 21,
            // bit 3.
            if (bit >= 8)
            {
                bit -= 8;
                byteIndex = 2 * byteIndex;
            }
            else
            {
                byteIndex = 2 * byteIndex + 1;
            }
            return true;
        }
    }
}
