// PlcStub: a stand-in for the plating line's PLC, for development and tests. It speaks Mitsubishi MC
// protocol 3E binary frames over TCP (what AppComm.PLC.MelEthPLC sends) and Omron FINS over UDP, both on
// 127.0.0.1 only. It keeps a plain memory per device / area code: writes are stored, reads are answered
// from it. Run: mono PlcStub.exe [mcPort=5002] [finsPort=9600]; Ctrl+C or kill ends it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PlcStub
{
    /// <summary>
    /// MC memory: per device code (D A8, M 90, X 9C, Y 9D) 2 bytes per word, kept exactly as they arrive.
    /// Word n is bytes 2n..2n+1 (the client sends word numbers as the head, for M/X/Y too); bit k (bit
    /// units) is bit k%8 of byte k/8, so a word read shows bits 16n..16n+7 in its first byte.
    /// FINS memory: per word area code, 2 bytes per word, high byte first; bit areas share the word memory.
    /// </summary>
    internal static class Program
    {
        const int Words = 65536;
        static readonly Dictionary<byte, byte[]> mel = new Dictionary<byte, byte[]>();
        static readonly Dictionary<byte, byte[]> fins = new Dictionary<byte, byte[]>();

        static void Main(string[] args)
        {
            int mcPort = args.Length > 0 ? int.Parse(args[0]) : 5002;
            int finsPort = args.Length > 1 ? int.Parse(args[1]) : 9600;
            TcpListener listener = new TcpListener(IPAddress.Loopback, mcPort);
            listener.Start();
            UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, finsPort));
            Console.WriteLine("PlcStub: MC 3E binary on tcp 127.0.0.1:{0}, FINS on udp 127.0.0.1:{1}", mcPort, finsPort);
            new Thread(() => FinsLoop(udp)) { IsBackground = true }.Start();
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => MelClient(client)) { IsBackground = true }.Start();
            }
        }

        static byte[] Mem(Dictionary<byte, byte[]> store, byte code)
        {
            lock (store)
            {
                byte[] mem;
                if (!store.TryGetValue(code, out mem))
                {
                    store[code] = mem = new byte[Words * 2];
                }
                return mem;
            }
        }

        static bool ReadFull(Stream s, byte[] buf)
        {
            for (int got = 0, n; got < buf.Length; got += n)
            {
                if ((n = s.Read(buf, got, buf.Length - got)) <= 0) return false;
            }
            return true;
        }

        /// <summary>
        /// One persistent connection: 9-byte header (50 00, net, pc, io(2), station, len(2)), then len bytes.
        /// Reply: D0 00, net/pc/io/station echoed, len = 2 + data, end code (2, low byte first), data. On an
        /// error end code the data is the 9 bytes of error information (net, pc, io, station, cmd, sub).
        /// </summary>
        static void MelClient(TcpClient client)
        {
            try
            {
                using (client)
                using (NetworkStream s = client.GetStream())
                {
                    byte[] head = new byte[9];
                    while (ReadFull(s, head))
                    {
                        byte[] body = new byte[head[7] | head[8] << 8];
                        if (!ReadFull(s, body)) break;
                        byte[] data;
                        int end = Mel(head, body, out data);
                        if (end != 0)
                        {
                            data = new byte[9];
                            Array.Copy(head, 2, data, 0, 5);
                            if (body.Length > 2) Array.Copy(body, 2, data, 5, Math.Min(4, body.Length - 2));
                        }
                        byte[] reply = new byte[11 + data.Length];
                        reply[0] = 0xD0;
                        Array.Copy(head, 2, reply, 2, 5);
                        reply[7] = (byte)(data.Length + 2);
                        reply[8] = (byte)((data.Length + 2) >> 8);
                        reply[9] = (byte)end;
                        reply[10] = (byte)(end >> 8);
                        data.CopyTo(reply, 11);
                        s.Write(reply, 0, reply.Length);
                    }
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
        }

        /// <summary>
        /// Request body: timer(2), cmd(2), sub(2), head(3), device(1), points(2), data; all little-endian.
        /// Batch read 0401 / write 1401; sub 0000 = word units (2 bytes per point, stored as they arrive),
        /// sub 0001 = bit units (one nibble per point, high nibble first, 1 = on) on M/X/Y.
        /// </summary>
        static int Mel(byte[] h, byte[] b, out byte[] data)
        {
            data = new byte[0];
            if (h[0] != 0x50 || h[1] != 0x00 || b.Length < 12) return 0xC059;
            int cmd = b[2] | b[3] << 8, sub = b[4] | b[5] << 8;
            int addr = b[6] | b[7] << 8 | b[8] << 16, points = b[10] | b[11] << 8;
            byte dev = b[9];
            bool bits = sub == 1, write = cmd == 0x1401;
            if ((cmd != 0x0401 && !write) || (sub != 0 && !bits)) return 0xC059;
            if (dev != 0xA8 && dev != 0x90 && dev != 0x9C && dev != 0x9D) return 0xC05C;
            if (bits && dev == 0xA8) return 0xC05C;
            int n = bits ? (points + 1) / 2 : points * 2;
            if (points == 0 || addr + points > (bits ? Words * 16 : Words)) return 0xC056;
            if (b.Length != 12 + (write ? n : 0)) return 0xC061;
            byte[] mem = Mem(mel, dev);
            lock (mem)
            {
                if (!bits)
                {
                    if (write) Array.Copy(b, 12, mem, addr * 2, n);
                    else Array.Copy(mem, addr * 2, data = new byte[n], 0, n);
                    return 0;
                }
                if (!write) data = new byte[n];
                for (int i = 0; i < points; i++)
                {
                    int k = addr + i, shift = i % 2 == 0 ? 4 : 0;
                    byte mask = (byte)(1 << (k & 7));
                    if (!write)
                    {
                        if ((mem[k >> 3] & mask) != 0) data[i / 2] |= (byte)(1 << shift);
                    }
                    else if ((b[12 + i / 2] >> shift & 0x0F) != 0) mem[k >> 3] |= mask;
                    else mem[k >> 3] &= (byte)~mask;
                }
            }
            return 0;
        }

        /// <summary>
        /// FINS over UDP: header ICF RSV GCT DNA DA1 DA2 SNA SA1 SA2 SID, then MRC SRC and parameters.
        /// The reply swaps destination and source, sets ICF C0, echoes SID and MRC SRC, adds the end code
        /// (2 bytes, 0000 = ok) and the read data.
        /// </summary>
        static void FinsLoop(UdpClient udp)
        {
            while (true)
            {
                try
                {
                    IPEndPoint from = null;
                    byte[] q = udp.Receive(ref from);
                    if (q.Length < 10) continue;
                    byte[] data;
                    int end = Fins(q, out data);
                    byte[] r = new byte[14 + data.Length];
                    r[0] = 0xC0;
                    r[2] = q[2];
                    Array.Copy(q, 6, r, 3, 3);
                    Array.Copy(q, 3, r, 6, 3);
                    r[9] = q[9];
                    if (q.Length > 11) Array.Copy(q, 10, r, 10, 2);
                    r[12] = (byte)(end >> 8);
                    r[13] = (byte)end;
                    data.CopyTo(r, 14);
                    udp.Send(r, r.Length, from);
                }
                catch (SocketException) { }
            }
        }

        /// <summary>
        /// 0101 memory area read / 0102 write: area(1), word address(2, high byte first), bit(1), count(2).
        /// Word areas DM 82, CIO B0, WR B1, HR B2, AR B3, EM A0-AF and 90-97: 2 bytes per word, high byte first.
        /// Bit areas DM 02, CIO 30, WR 31, HR 32, AR 33: one byte (00/01) per bit, on the word area 0x80 above.
        /// </summary>
        static int Fins(byte[] q, out byte[] data)
        {
            data = new byte[0];
            if (q.Length < 12) return 0x1002;
            int cmd = q[10] << 8 | q[11];
            if (cmd != 0x0101 && cmd != 0x0102) return 0x0401;
            if (q.Length < 18) return 0x1002;
            byte area = q[12];
            int addr = q[13] << 8 | q[14], bit = q[15], count = q[16] << 8 | q[17];
            bool bits = area == 0x02 || (area >= 0x30 && area <= 0x33), write = cmd == 0x0102;
            byte word = bits ? (byte)(area + 0x80) : area;
            if (!(word == 0x82 || (word >= 0xB0 && word <= 0xB3) || (word >= 0xA0 && word <= 0xAF) || (word >= 0x90 && word <= 0x97))) return 0x1101;
            int n = bits ? count : count * 2;
            if (count == 0 || (bits ? bit > 15 || addr * 16 + bit + count > Words * 16 : bit != 0 || addr + count > Words)) return 0x1103;
            int len = 18 + (write ? n : 0);
            if (q.Length != len) return q.Length < len ? 0x1002 : 0x1001;
            byte[] mem = Mem(fins, word);
            lock (mem)
            {
                if (!bits)
                {
                    if (write) Array.Copy(q, 18, mem, addr * 2, n);
                    else Array.Copy(mem, addr * 2, data = new byte[n], 0, n);
                    return 0;
                }
                if (!write) data = new byte[n];
                for (int i = 0; i < count; i++)
                {
                    int k = addr * 16 + bit + i, at = (k >> 4) * 2 + ((k & 15) < 8 ? 1 : 0);
                    byte mask = (byte)(1 << (k & 7));
                    if (!write) data[i] = (byte)((mem[at] & mask) != 0 ? 1 : 0);
                    else if (q[18 + i] != 0) mem[at] |= mask;
                    else mem[at] &= (byte)~mask;
                }
            }
            return 0;
        }
    }
}
