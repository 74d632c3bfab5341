using System;
using ClientUtil.LogUtil;

namespace ClientUtil.Driver
{
    /// <summary>
    /// Shared conversion helpers. Every index argument is a 1-based word number, so index n starts
    /// at byte (n-1)*2. A word is 2 bytes, and a 32-bit value or float takes two words.
    /// </summary>
    public abstract class OmronBaseDriver
    {
        public delegate void ConnectHandle();
        protected PlatingLog logger;
        protected PlatingLog logcmd;
        public OmronPLCInitParam PLCParam;
        public abstract bool Connect();
        public abstract bool Disconnect();
        public abstract UInt16[] ReadUInt16Array(String name, OmronMemoryType dt, UInt16 addr, int length, bool cmdLog);
        public abstract Byte[] ReadBytes(String name, OmronMemoryType dt, UInt16 addr, int length, bool cmdLog);
        public abstract string ReadString(String name, OmronMemoryType dt, UInt16 addr, int length, bool cmdLog);
        public abstract UInt32[] ReadUInt32Array(string  name, OmronMemoryType dt, UInt16 addr, int length, bool cmdLog);
        public abstract float[] ReadFloatArray(String name, OmronMemoryType dt, UInt16 addr, int length, bool cmdLog);
        public abstract bool WriteUInt16Array(String name, OmronMemoryType dt, UInt16 addr, UInt16[] data);
        public abstract bool WriteBytes(String name, OmronMemoryType dt, UInt16 addr, byte[] data);
        public abstract bool WriteString(String name, OmronMemoryType dt, UInt16 addr, string data, UInt16 length);
        public abstract bool WriteUInt32Array(String name, OmronMemoryType dt, UInt16 addr, UInt32[] data);
        public abstract bool WriteFloatArray(String name, OmronMemoryType dt, UInt16 addr, float[] data);

        //是否已经连接成功了，只有当成功获取过应答以后设置为true
        protected bool _Connected = false;
        public OmronBaseDriver(string name, OmronPLCInitParam args)
        {
            this.PLCParam = args;
        }
        public bool Connected { get { return _Connected; } }
        /// <summary>
        /// Maps a memory-area display name to its enum value. Any unlisted name, including null,
        /// falls back to DM.
        /// </summary>
        public static OmronMemoryType GetMemoryType(string Memory)
        {
            switch (Memory)
            {
                case "DM Word":
                    return OmronMemoryType.DM;
                case "HR":
                    return OmronMemoryType.HR;
                case "CIO Bit":
                    return OmronMemoryType.CIOBit;
                case "CIO Word":
                    return OmronMemoryType.CIOWord;
                case "EM00":
                    return OmronMemoryType.EM00;
                case "EM01":
                    return OmronMemoryType.EM01;
                case "EM02":
                    return OmronMemoryType.EM02;
                case "EM03":
                    return OmronMemoryType.EM03;
                case "EM04":
                    return OmronMemoryType.EM04;
                case "EM05":
                    return OmronMemoryType.EM05;
                case "EM06":
                    return OmronMemoryType.EM06;
                case "EM07":
                    return OmronMemoryType.EM07;
                case "TIM/CNT PV":
                    return OmronMemoryType.TC_PV;
                case "TIM/CNT Flag":
                    return OmronMemoryType.TC_Flag;
                default:
                    return OmronMemoryType.DM;
            }
        }
        /// <summary>
        /// Reads at most length bytes starting at word index, one char per byte. It stops at the
        /// first zero byte or at the end of data. Example: index 3 starts at byte 4.
        /// </summary>
        public virtual string GetStringFromBytes(byte[] data, int index, int length)
        {
            index = (index - 1) * 2;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            while (length > 0)
            {
                if (index >= data.Length) break;
                byte bt = data[index];
                if (bt == 0)
                    break;
                sb.Append((char)bt);
                ++index;
                length--;
            }
            return sb.ToString();
        }

        //最大字符串长度小于等于Length,不足在后面补空
        public virtual byte[] GetStringBytes(string value, int length)
        {
            // Each character is cut to its low 8 bits. The result is always exactly length bytes:
            // longer text is truncated and shorter text is followed by zeros.
            byte[] data = new byte[length];
            for (int i = 0; i < value.Length && i < length; ++i)
                data[i] = (byte)value[i];
            return data;
        }

        //最大字符串长度小于等于Length,不足在后面补空
        public virtual void SetStringToBytes(byte[] data, int index, string value, int length)
        {
            // index 1 writes from byte 0. The other Set methods below use the same offset rule.
            byte[] newdata = GetStringBytes(value, length);
            if (((index - 1) * 2 + newdata.Length) > data.Length)
            {
                Array.Copy(newdata, 0, data, (index - 1) * 2, data.Length - 2 * (index - 1));
            }
            else
            {
                Array.Copy(newdata, 0, data, (index - 1) * 2, newdata.Length);
            }
        }
        /// <summary>
        /// Each word is read high byte first, e.g. bytes 0x12,0x34 give 0x1234. Words past the end
        /// of data stay 0, so the result always has count entries.
        /// </summary>
        public virtual UInt16[] GetUInt16FromBytes(byte[] data, int index, int count)
        {
            UInt16[] output = new UInt16[count];
            for (int i = 0; i < count; ++i)
            {
                int idx = (index - 1 + i) * 2;
                if (idx + 2 > data.Length)
                    break;
                output[i] = (UInt16)((data[idx] << 8) + data[idx + 1]);
            }
            return output;
        }
        public virtual byte[] GetUInt16Bytes(UInt16[] values)
        {
            // The two bytes of each value are swapped before UInt16ArrayToBytes, e.g. 0x1234
            // becomes 0x3412.
            UInt16[] buf = new UInt16[values.Length];
            for (int i = 0; i < values.Length; ++i)
                buf[i] = (UInt16)((values[i] >> 8 & 0xff) | ((values[i] & 0xFF) << 8));
            return ClientUtil.Comm.ByteUtils.UInt16ArrayToBytes(buf);
        }
        public virtual void SetUInt16ToBytes(byte[] data, int index, UInt16[] values)
        {
            byte[] newdata = GetUInt16Bytes(values);
            if ((index * 2 + newdata.Length) > data.Length)
            {
                Array.Copy(newdata, 0, data, (index - 1) * 2, data.Length - 2 * (index - 1));
            }
            else
            {
                Array.Copy(newdata, 0, data, (index - 1) * 2, newdata.Length);
            }
        }
        /// <summary>
        /// A 32-bit value spans two words: the low word comes first, and each word is high byte
        /// first. Example: bytes 00 01 00 02 give 0x00020001. Values not wholly inside data stay 0.
        /// </summary>
        public virtual UInt32[] GetUInt32FromBytes(byte[] data, int index, int count)
        {
            UInt32[] output = new UInt32[count];
            int start = (index - 1) * 2;
            for (int i = 0; i < count; ++i)
            {
                int idx = start + i * 4;
                if (idx + 4 > data.Length)
                    break;
                output[i] = ((UInt32)data[idx + 2] << 24) + ((UInt32)data[idx + 3] << 16) + ((UInt32)data[idx] << 8) + data[idx + 1];
            }
            return output;
        }
        /// <summary>
        /// Inverse of GetUInt32FromBytes: 0x00020001 becomes 00 01 00 02.
        /// </summary>
        protected virtual byte[] GetUInt32Bytes(UInt32[] values)
        {
            byte[] output = new byte[values.Length*4];
            for (int i = 0; i < values.Length; ++i)
            {
                byte b1 = (byte)(values[i] & 0xff);
                byte b2 = (byte)((values[i] & 0xFF00) >> 8);
                byte b3 = (byte)((values[i] & 0xFF0000) >> 16);
                byte b4 = (byte)((values[i] & 0xFF000000) >> 24);
                output[i * 4] = b2;
                output[i * 4 + 1] = b1;
                output[i * 4 + 2] = b4;
                output[i * 4 + 3] = b3;
            }
            return output;
        }
        public virtual void SetUInt32ToBytes(byte[] data, int index, UInt32[] values)
        {
            byte[] newdata = GetUInt32Bytes(values);
            if ((index*2+newdata.Length) > data.Length)
            {
                Array.Copy(newdata, 0, data, (index-1) * 2, data.Length - 2 * (index - 1));
            }
            else
            {
                Array.Copy(newdata, 0, data, (index - 1) * 2, newdata.Length);
            }
        }
        /// <summary>
        /// Uses the same word layout as GetUInt32FromBytes. The four bytes are reordered least
        /// significant first before BytesToObject. Floats not wholly inside data stay 0.
        /// </summary>
        public virtual float[] GetFloatFromBytes(byte[] data, int index, int count)
        {
            float[] output = new float[count];
            int start = (index - 1) * 2;
            for (int i = 0; i < count; ++i)
            {
                int idx = start + i * 4;
                if (idx + 4 > data.Length)
                    break;
                byte[] buf = new byte[] { data[idx + 1], data[idx], data[idx + 3], data[idx + 2] };
                output[i] = (float)ClientUtil.Comm.ByteUtils.BytesToObject(buf, typeof(float));
            }
            return output;
        }
        /// <summary>
        /// Swaps bytes 0/1 and 2/3 of each value. GetFloatFromBytes applies the same pair swap, so
        /// the two undo each other.
        /// </summary>
        protected virtual byte[] GetFloatBytes(float[] values)
        {
            object[] objs = new object[values.Length];
            for (int i = 0; i < values.Length; ++i)
            {
                byte[] buf = ClientUtil.Comm.ByteUtils.ObjectToBytes(values[i]);
                byte tmp = buf[0];
                buf[0] = buf[1];
                buf[1] = tmp;
                tmp = buf[2];
                buf[2] = buf[3];
                buf[3] = tmp;
                objs[i] = (float)ClientUtil.Comm.ByteUtils.BytesToObject(buf, typeof(float));
            }
            return ClientUtil.Comm.ByteUtils.ObjectArrayToBytes(objs);
        }
        public virtual void SetFloatToBytes(byte[] data, int index, float[] values)
        {
            byte[] newdata = GetFloatBytes(values);
            if ((index * 2 + newdata.Length) > data.Length)
            {
                Array.Copy(newdata, 0, data, (index - 1) * 2, data.Length - 2 * (index - 1));
            }
            else
            {
                Array.Copy(newdata, 0, data, (index - 1) * 2, newdata.Length);
            }
        }
    }
}
