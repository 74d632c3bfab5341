using System.IO.Ports;

namespace ClientUtil.Driver
{
    /// <summary>
    /// 欧姆龙PLC内存区，值为FINS命令的内存区代码(与AppComm.PLC.OmronCommon一致)
    /// </summary>
    public enum OmronMemoryType : byte
    {
        CIOBit = 0x30,
        CIOWord = 0xB0,
        DM = 0x82,
        HR = 0xB2,
        AR = 0xB3,
        TC_Flag = 0x09,
        TC_PV = 0x89,
        EM00 = 0x90,
        EM01 = 0x91,
        EM02 = 0x92,
        EM03 = 0x93,
        EM04 = 0x94,
        EM05 = 0x95,
        EM06 = 0x96,
        EM07 = 0x97
    }

    /// <summary>
    /// 欧姆龙串口驱动的初始化参数
    /// </summary>
    public class OmronPLCInitParam
    {
        public string ComName;
        public int CommBaudRate;
        public Parity ComParity;
        public int ComDataBits;
        public StopBits ComStopBits;
        /// <summary>
        /// 是否建立命令日志(名称Cmd.log)
        /// </summary>
        public bool CreateCmdLog;
    }
}
