/*
 * Creates the single line PLC from the "mainplc" communication settings and provides helpers that
 * read PLC data blocks and compare their bytes with the previous cycle. RefreshBlockDataList reads
 * the blocks. CheckBit and CheckUInt16 derive values and changes from Datas against prevDatas.
 * SyncBlockPriorData copies Datas into prevDatas, so a check sees a change only between two syncs.
 * The static PLC must exist before the check methods run, since they use it to parse addresses.
 */
using System;
using System.Collections.Generic;
using AppComm.Config;
using AppComm.PLC;
using AppData.Config;

namespace AppData.Line
{
    public class PLCMgr
    {
        public static BasePLC PLC;
        public static CommunicationItem PLCCfg;

        public static bool Init()
        {
            // The "mainplc" entry is kept in PLCCfg and decides which PLC class is created.
            PLCCfg = CommunicationConfig.Items["mainplc"];

            if (!CreatePLC(PLCCfg))
                return false;

            // Reached only after CreatePLC succeeded, so PLC is set; the handler attached here has
            // an empty body.
            PLC.OnConnect += new ConnectHandle(PLC_OnConnect);

            return true;
        }
        public static void Uninit()
        {

        }

        static void PLC_OnConnect()
        {

        }

        /// <summary>
        /// IsComm picks a serial or an Ethernet transport, and PLCType, compared ignoring case,
        /// picks MEL or Omron; any other type returns false before PLC is assigned, leaving any
        /// earlier instance in place.
        /// </summary>
        public static bool CreatePLC(CommunicationItem PLCCfg)
        {
            //创建基础PLC
            if (PLCCfg.IsComm)
            {
                if (PLCCfg.PLCType.Equals("MEL", StringComparison.OrdinalIgnoreCase))
                {
                    PLC = new MelComPLC("lineplc");
                }
                else if (PLCCfg.PLCType.Equals("Omron", StringComparison.OrdinalIgnoreCase))
                {
                    PLC = new OmronComPLC("lineplc");
                }
                else return false;
                PLC.InitCom(PLCCfg.ComName, PLCCfg.CommBaudRate, PLCCfg.ComParity, PLCCfg.ComDataBits, PLCCfg.ComStopBits);
            }
            else
            {
                if (PLCCfg.PLCType.Equals("MEL", StringComparison.OrdinalIgnoreCase))
                {
                    PLC = new MelEthPLC("lineplc");
                }
                else if (PLCCfg.PLCType.Equals("Omron", StringComparison.OrdinalIgnoreCase))
                {
                    PLC = new OmronEthPLC("lineplc");
                }
                else return false;
                PLC.InitIP(PLCCfg.IP, PLCCfg.Port);
            }

            return true;
        }



        //返回数据是否刷新
        public static bool RefreshBlockDataList(string name, List<PLCDataBlock> PLCData)
        {
            // An empty list reports true, the same result as a list whose data changed.
            if (PLCData.Count == 0)
                return true;

            bool changed = false;
            bool blockchange;
            foreach (PLCDataBlock item in PLCData)
            {
                // Blocks that CheckNeedRead declines are neither read nor counted as changed.
                if (!item.CheckNeedRead())
                    continue;

                blockchange = item.ReadPLC(true);

                // Stays true once any block changed, yet every remaining block is still read.
                changed = (changed ? true : blockchange);
            }
            return changed;
        }

        public static void SyncBlockPriorData(List<PLCDataBlock> PLCData)
        {
            foreach (PLCDataBlock item in PLCData)
            {
                // Blocks whose last read failed keep their previous snapshot.
                if (!item.ReadSucc)
                    continue;

                //处理变化
                if (item.prevDatas == null)
                    item.prevDatas = new byte[item.Datas.Length];
                // prevDatas is allocated once at the current length, then overwritten on each
                // call.
                Array.Copy(item.Datas, item.prevDatas, item.Datas.Length);

                foreach (PLCDataBlockItem subitem in item.Items)
                {
                    foreach (PLCDataBlockSubItem bitem in subitem.SubItems)
                    {
                        // Each sub item gets the same one-time buffer and per-call copy into
                        // PriorDatas.
                        if (bitem.PriorDatas == null)
                            bitem.PriorDatas = new byte[bitem.Datas.Length];
                        Array.Copy(bitem.Datas, bitem.PriorDatas, bitem.Datas.Length);
                    }
                }

            }
        }
        /// <summary>
        /// 判断变化
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="addr"></param>
        /// <returns></returns>
        public static bool CheckBit(List<PLCDataBlock> datas, string addr, out bool isOn, out bool isFirstOn, out bool isFirstOff)
        {
            isOn = false;
            isFirstOn = false;
            isFirstOff = false;

            if (string.IsNullOrEmpty(addr))
                return false;

            string reg;
            int mapaddr, bitno;
            bool bit16;
            foreach (PLCDataBlock item in datas)
            {
                //没有读取成功的块，跳过
                if (!item.ReadSucc || item.prevDatas == null || item.Datas.Length != item.prevDatas.Length)
                    continue;

                // Blocks without a successful read, without a snapshot, or whose length changed
                // are skipped first; the address is then parsed per remaining block, and a parse
                // failure moves on to the next block.
                if (!PLC.ParseBitAddr(addr, out reg, out mapaddr, out bitno, out bit16))
                    continue;

                // The register name must match exactly; the first matching block whose range
                // covers the address answers.
                if (!item.Register.Equals(reg))
                    continue;

                //如果是16位，需要两倍
                if (bit16)
                    mapaddr -= item.AddrValBlock * 2;
                else
                    mapaddr -= item.AddrValBlock;
                // For 16-bit addressing the block start is doubled before subtracting:
                // AddrValBlock 100 and mapaddr 205 give byte 5; otherwise 100 and 105 give byte 5.
                // Offsets outside Datas move on to the next block.
                if (mapaddr < 0 || mapaddr >= item.Datas.Length)
                    continue;
                // bitno selects a bit within that one byte; isOn reflects current data, and the
                // edge flags compare it with prevDatas, so 0 then 1 sets isFirstOn and 1 then 0
                // sets isFirstOff.
                isOn = ((item.Datas[mapaddr] & (1 << bitno)) > 0);
                bool prevOn = ((item.prevDatas[mapaddr] & (1 << bitno)) > 0);

                if (isOn && !prevOn)
                    isFirstOn = true;
                if (!isOn && prevOn)
                    isFirstOff = true;
                // Returns at the first block covering the address; a false result means no block
                // could answer, and all outputs stay false.
                return true;
            }
            return false;
        }

        public static bool CheckUInt16(List<PLCDataBlock> datas, string addrStr, out UInt16 PriorNum, out UInt16 CurrNum)
        {
            PriorNum = 0;
            CurrNum = 0;
            if (string.IsNullOrEmpty(addrStr))
                return false;

            string reg;
            int mapaddr;
            bool bit16;
            foreach (PLCDataBlock item in datas)
            {
                //没有读取成功的块，跳过
                if (!item.ReadSucc || item.prevDatas == null || item.Datas.Length != item.prevDatas.Length)
                    continue;
                if (!PLC.ParseAddr(addrStr, out reg, out mapaddr, out bit16))
                    continue;
                if (!item.Register.Equals(reg))
                    continue;
                // Word offsets become byte offsets by doubling: AddrValBlock 100 and address 103
                // give index 6. The index must stay below Datas.Length - 1 so that byte index + 1
                // exists.
                int index = (mapaddr - item.AddrValBlock) * 2;
                if (index < 0 || index >= item.Datas.Length - 1)
                    continue;

                // Bytes are combined low byte first: 0x34 at index and 0x12 at index + 1 give
                // 0x1234, which is 4660.
                PriorNum = (UInt16)((item.prevDatas[index + 1] << 8) + item.prevDatas[index]);
                CurrNum = (UInt16)((item.Datas[index + 1] << 8) + item.Datas[index]);
                return true;
            }
            // False leaves both numbers at 0; true with equal numbers means the value is unchanged
            // since the last sync.
            return false;
        }
    }
}
