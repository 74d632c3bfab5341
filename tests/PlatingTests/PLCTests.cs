/*
 * Exercises the PLC driver classes directly against the line's link. RoundTrip writes and reads
 * back 16-bit words, a 32-bit value and raw bytes at one address, then pulses a bit. Each test
 * adds checks of bit addressing for its PLC family. One test builds data blocks from inline XML
 * through the private ReadPLCBlockConfig and checks their sizing, prior data and BCD encoding. The
 * Omron test rewrites Communication.xml and reinitialises the PLC manager. Its finally restores
 * the file and the saved PLC object, so later tests keep the Mitsubishi link.
 */
using System;
using System.Reflection;
using AppComm.Config;
using AppComm.PLC;
using AppData.Config;
using AppData.Line;
using Xunit;

namespace PlatingTests
{
    [Collection("line")]
    public class PLCTests
    {
        static void RoundTrip(BasePLC plc, string wordAddr, string bitAddr)
        {
            // Waits up to about three seconds for the scan thread's connection, then tries one
            // Connect of its own.
            for (int i = 0; i < 30 && !plc.Connected; i++) System.Threading.Thread.Sleep(100);
            Assert.True(plc.Connected || plc.Connect());
            Assert.True(plc.WriteUInt16Array("t", wordAddr, new ushort[] { 0x1234, 0xABCD }));
            byte[] data;
            Assert.True(plc.ReadBytes("t", wordAddr, 4, false, out data));
            // 0x1234 and 0xABCD come back as 12 34 AB CD, so each word is read high byte first.
            Assert.Equal(new byte[] { 0x12, 0x34, 0xAB, 0xCD }, new[] { data[0], data[1], data[2], data[3] });
            Assert.True(plc.WriteUInt32("t", wordAddr, 0x12345678));
            uint[] v;
            Assert.True(plc.ReadUInt32Arr("t", wordAddr, 1, false, true, out v));
            Assert.Equal(0x12345678u, v[0]);
            // Raw bytes 1, 2, 3, 4 must round-trip unchanged over the words just written.
            Assert.True(plc.WriteBytes("t", wordAddr, new byte[] { 1, 2, 3, 4 }));
            Assert.True(plc.ReadBytes("t", wordAddr, 4, false, out data));
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, new[] { data[0], data[1], data[2], data[3] });
            Assert.True(plc.TrigBit("t", bitAddr, 0, true, 10));
        }

        [Fact]
        public void MitsubishiLinkWritesReadsAndPulsesThroughStandIn()
        {
            Assert.IsType<MelEthPLC>(PLCMgr.PLC);
            RoundTrip(PLCMgr.PLC, "D5000", "M21");
            // M3 stays set while M21 of the next word is pulsed.
            Assert.True(PLCMgr.PLC.WriteBytes("t", "M0", new byte[4]));
            Assert.True(PLCMgr.PLC.WriteBit("t", "M3", true));
            Assert.True(PLCMgr.PLC.TrigBit("t", "M21", 0, true, 10));
            byte[] m;
            Assert.True(PLCMgr.PLC.ReadBytes("t", "M0", 4, false, out m));
            // 0x08 in byte 0 is M3. Byte 2 is 0, so M21 was cleared again after its pulse.
            Assert.Equal(new byte[] { 0x08, 0, 0, 0 }, m);
            // Y numbers are octal: Y20 and Y21 are the first two bits of the second word, and setting Y21 keeps Y20.
            Assert.True(PLCMgr.PLC.WriteBytes("t", "Y0", new byte[4]));
            Assert.True(PLCMgr.PLC.WriteBit("t", "Y20", true));
            Assert.True(PLCMgr.PLC.WriteBit("t", "Y21", true));
            Assert.True(PLCMgr.PLC.ReadBytes("t", "Y0", 4, false, out m));
            // Octal Y20 and Y21 are decimal 16 and 17, bits 0 and 1 of the second word, so byte 2
            // reads 0x03.
            Assert.Equal(new byte[] { 0, 0, 0x03, 0 }, m);
        }

        [Fact]
        public void BlockConfigSkipsCommentsKeepsTheReadAsPriorAndSetsBcdDigits()
        {
            var doc = new System.Xml.XmlDocument();
            // The XML comment between the items must be skipped, leaving two uint16 items.
            doc.LoadXml("<block name=\"t\" addr=\"D5100\" datatype=\"uint16\"><!-- 两项 --><item name=\"a\" index=\"1\"/><item name=\"b\" index=\"2\"/></block>");
            MethodInfo read = typeof(PLCConfig).GetMethod("ReadPLCBlockConfig", BindingFlags.NonPublic | BindingFlags.Static);
            var block = (PLCDataBlock)read.Invoke(null, new object[] { null, doc.DocumentElement });
            block.Init(1);
            // Two uint16 items of 2 bytes each make 4 bytes.
            Assert.Equal(4, block.ItemBytes);
            LineTest.WaitFor(() => PLCMgr.PLC.Connected, pump: false);
            Assert.True(PLCMgr.PLC.WriteUInt16Array("t", "D5100", new ushort[] { 7, 9 }));
            Assert.True(block.ReadPLC(false));
            block.FinishProcess();
            // After a read, FinishProcess leaves prevDatas equal to the data just read.
            Assert.Equal(block.Datas, block.prevDatas);

            // A BCD value is set from its whole scaled digits: 12.34 at point 1 is 0x123, cut as for UInt16.
            doc.LoadXml("<block name=\"b\" addr=\"D5110\" datatype=\"bcd\" point=\"1\"/>");
            var bcd = (PLCDataBlock)read.Invoke(null, new object[] { null, doc.DocumentElement });
            bcd.Init(1);
            Assert.True(bcd.ReadPLC(false));
            // 12.34 at point 1 scales to 123.4, and only its whole part, 123, is encoded.
            Assert.True(bcd.Items[0].SubItems[0].SetLocalDoubleValue(12.34));
            Assert.Equal(0x123, bcd.Items[0].SubItems[0].Values16[0]);
        }

        [Fact]
        public void OmronLinksFromCommunicationXmlWriteReadAndSetBits()
        {
            BasePLC line = PLCMgr.PLC;
            string cfg = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cfg", "Communication.xml");
            string shipped = System.IO.File.ReadAllText(cfg);
            try
            {
                // The two plctype values differ only in case, and both must produce Omron classes.
                System.IO.File.WriteAllText(cfg, "<config><devices>"
                    + "<item name=\"mainplc\" plctype=\"Omron\"><param ip=\"127.0.0.1\" port=\"9600\"/></item>"
                    + "<item name=\"compl\" plctype=\"omron\"><param name=\"COM9\" rate=\"9600\" parity=\"E\" databit=\"7\" stopbit=\"2\"/></item>"
                    + "</devices></config>");
                CommunicationConfig.Init();
                PLCMgr.Init();
                Assert.IsType<OmronEthPLC>(PLCMgr.PLC);
                // DM words and WR bit addresses take the place of D and M on this family.
                RoundTrip(PLCMgr.PLC, "DM100", "WR3.10");
                byte[] w;
                Assert.True(PLCMgr.PLC.WriteBit("t", "WR3.10", true));
                Assert.True(PLCMgr.PLC.ReadBytes("t", "WR3", 2, false, out w));
                // WR3.10 is bit 10 of WR3, value 0x0400, which reads high byte first as 04 00.
                Assert.Equal(new byte[] { 0x04, 0x00 }, w);
                // A bit suffix on a DM word is refused with false rather than an exception.
                Assert.False(PLCMgr.PLC.WriteBit("t", "DM100.1", true));

                // The serial item becomes an OmronComPLC with the file's settings; with no such port it stays unconnected.
                Assert.True(PLCMgr.CreatePLC(CommunicationConfig.Items["compl"]));
                Assert.IsType<OmronComPLC>(PLCMgr.PLC);
                // The serial settings come back in order as port, rate, parity, data bits and stop
                // bits, with E and 2 given as Even and Two.
                Assert.Equal("COM9,9600,Even,7,Two", PLCMgr.PLC.GetPLCParam());
                Assert.False(PLCMgr.PLC.Connect());
                Assert.False(PLCMgr.PLC.ReadBytes("t", "DM100", 2, false, out w));
            }
            finally
            {
                // The shipped file is put back and reloaded so later tests read the original
                // device list.
                System.IO.File.WriteAllText(cfg, shipped);
                CommunicationConfig.Init();
                // The saved object is restored rather than running Init again, so the existing
                // connection is kept.
                PLCMgr.PLC = line;
            }
        }
    }
}
