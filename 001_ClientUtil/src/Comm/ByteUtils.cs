/*
 * Converts between bytes and other forms: text in the platform default encoding, structs laid out
 * by the interop marshaler, and bit flags packed into ushort words. It also compresses and
 * decompresses raw Deflate data. The methods are static and independent, and they share no state.
 * Each marshaling method gets its own unmanaged buffer of Marshal.SizeOf bytes, copies through it,
 * and frees it in a finally block, so the buffer is released even when the copy throws.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.Compression;
using System.IO;
using System.Runtime.InteropServices;

namespace ClientUtil.Comm
{
    public class ByteUtils
    {
        public static byte[] StrToBytes(string str)
        {
            return Encoding.Default.GetBytes(str);
        }

        /// <summary>
        /// Decodes until the first zero byte or the end of the array. A byte from 0x81 to 0xF7 is
        /// taken as the lead byte of a two-byte character and decoded together with the next byte.
        /// Any other byte is cast straight to a char. A lone 0x20 is skipped, so the bytes 41 20 42
        /// 00 give "AB".
        /// </summary>
        public static string BytesToStr(byte[] datas)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < datas.Length; )
            {
                if (datas[i] == 0) break;
                // Only one space is skipped per pass, so with two spaces in a row the second one
                // is appended as a character.
                if (datas[i] == 0x20) i = i + 1;
                if (datas[i] >= 0x81 && datas[i] <= 0xF7)
                {
                    sb.Append(Encoding.Default.GetString(datas, i, 2));
                    i = i + 2;
                }
                else
                {
                    sb.Append((char)datas[i]);
                    i = i + 1;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 将byte[]数组转为C++中结构体
        /// </summary>
        public static object BytesToObject(byte[] bytes, Type t)
        {
            // The size comes from the type's marshaled layout, and only that many leading bytes
            // are read. A shorter array makes Marshal.Copy throw.
            int size = Marshal.SizeOf(t);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(bytes, 0, buffer, size);
                return Marshal.PtrToStructure(buffer, t);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// 将结构体转为byte[]数组
        /// </summary>
        public static byte[] ObjectToBytes(object o)
        {
            int size = Marshal.SizeOf(o);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                // fDeleteOld is false because the buffer is newly allocated and holds no earlier
                // structure to release.
                Marshal.StructureToPtr(o, buffer, false);
                byte[] bytes = new byte[size];
                Marshal.Copy(buffer, bytes, 0, size);
                return bytes;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// 将结构体数组转为byte[]数组
        /// </summary>
        public static byte[] ObjectArrayToBytes(object[] param)
        {
            // The first pass adds up the marshaled sizes so the output is allocated once. The
            // second pass writes each object at a running offset with no padding in between. For
            // example, a 4-byte struct followed by an 8-byte struct gives 12 bytes, with the
            // second struct starting at index 4.
            int size = 0;
            foreach (object o in param)
                size += Marshal.SizeOf(o);

            byte[] rebuf = new byte[size];
            int index = 0;
            foreach (object o in param)
            {
                int sz = Marshal.SizeOf(o);
                IntPtr buffer = Marshal.AllocHGlobal(sz);
                try
                {
                    Marshal.StructureToPtr(o, buffer, false);
                    Marshal.Copy(buffer, rebuf, index, sz);
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
                index += sz;
            }

            return rebuf;
        }

        /// <summary>
        /// 将结构体数组转为byte[]数组
        /// </summary>
        public static byte[] ObjectArrToBytes(params object[] param)
        {
            int size = 0;
            foreach (object o in param)
                size += Marshal.SizeOf(o);

            byte[] rebuf = new byte[size];
            int index = 0;
            foreach (object o in param)
            {
                int sz = Marshal.SizeOf(o);
                IntPtr buffer = Marshal.AllocHGlobal(sz);
                try
                {
                    Marshal.StructureToPtr(o, buffer, false);
                    Marshal.Copy(buffer, rebuf, index, sz);
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
                index += sz;
            }

            return rebuf;
        }

        /// <summary>
        /// Each ushort is boxed and marshaled as 2 bytes, so n words give 2n bytes in the machine's
        /// byte order.
        /// </summary>
        public static byte[] UInt16ArrayToBytes(ushort[] param)
        {
            int size = 0;
            foreach (object o in param)
                size += Marshal.SizeOf(o);

            byte[] rebuf = new byte[size];
            int index = 0;
            foreach (object o in param)
            {
                int sz = Marshal.SizeOf(o);
                IntPtr buffer = Marshal.AllocHGlobal(sz);
                try
                {
                    Marshal.StructureToPtr(o, buffer, false);
                    Marshal.Copy(buffer, rebuf, index, sz);
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
                index += sz;
            }

            return rebuf;
        }

        /// <summary>
        /// 改变字位
        /// wordindex从1开始，bitindex从1开始，1-16
        /// </summary>
        public static bool ChangeBit(ushort[] data, int wordindex, int bitindex, bool bitValue)
        {
            // Only the upper bound is checked. The caller must pass a wordindex of at least 1 and
            // a bitindex from 1 to 16. For example, wordindex 2 and bitindex 3 set or clear the
            // mask 0x0004 in data[1].
            if (wordindex > data.Length)
                return false;
            if (bitValue)
                data[wordindex - 1] = (ushort)(data[wordindex - 1] | (1 << (bitindex - 1)));
            else
                data[wordindex - 1] = (ushort)(data[wordindex - 1] & (~(1 << (bitindex - 1))));
            return true;
        }

        /// <summary>
        /// 改变字位
        /// index从1开始
        /// </summary>
        public static bool ChangeBit(ushort[] data, int index, bool bitValue)
        {
            // The 1-based flat bit number is split into a 0-based word and bit. Index 1 is word 0,
            // bit 0; index 16 is word 0, bit 15; index 17 is word 1, bit 0.
            ushort wordindex = (ushort)((index - 1) / 16);
            ushort bitindex = (ushort)((index - 1) % 16);
            if (wordindex >= data.Length)
                return false;
            if (bitValue)
                data[wordindex] = (ushort)(data[wordindex] | (1 << bitindex));
            else
                data[wordindex] = (ushort)(data[wordindex] & (~(1 << bitindex)));
            return true;
        }

        /// <summary> 
        /// 使用Deflate压缩文件二进制 
        /// </summary> 
        public static byte[] CompressData(byte[] sourceByte)
        {
            MemoryStream ms = new MemoryStream();
            // leaveOpen is true so that the MemoryStream can still be read after the DeflateStream
            // is closed. Closing it flushes the final compressed block, which is why Close comes
            // before ToArray. The output is raw Deflate, with no gzip or zlib header.
            DeflateStream gs = new DeflateStream(ms, CompressionMode.Compress, true);
            gs.Write(sourceByte, 0, sourceByte.Length);
            gs.Close();
            byte[] data = ms.ToArray();
            ms.Close();
            return data;
        }

        /// <summary> 
        /// 使用Deflate解压文件二进制 
        /// </summary> 
        public static byte[] DeCompressData(byte[] sourceByte)
        {
            // The input must be raw Deflate data, as CompressData produces.
            MemoryStream inStream = new MemoryStream(sourceByte);
            inStream.Position = 0;
            DeflateStream gzip = new DeflateStream(inStream, CompressionMode.Decompress);
            // The variable is reused: from here on it holds the decompressed output, not the
            // input.
            inStream = new MemoryStream();
            int read;
            byte[] gZipBuffer = new byte[512];
            while (true)
            {
                read = gzip.Read(gZipBuffer, 0, 512);
                inStream.Write(gZipBuffer, 0, read);
                // A read of 0 marks the end of the stream. The write just before it then adds
                // nothing.
                if (read <= 0)
                {
                    break;
                }
            }
            byte[] data = inStream.ToArray();
            inStream.Close();
            return data;
        }
    }
}
