/*
 * Models a PLC data block as numbered items and their sub-items. It works out each sub-item's
 * register address text and its byte offset in the block buffer. It decodes raw block bytes into
 * 16-bit, 32-bit or BCD values and converts between decimal-scaled doubles and raw register
 * values. WarningConfig loads warning definitions from Cfg\PLCWarningConfig.xml in two passes.
 * Device types come first, each bound to a named sub-item of ExpMgr.Block_Exp.Items[0], and then
 * error codes are linked to those types, their devices and tanks. SaveToXml rewrites only the
 * error-code section. ErrorDeviceType.ReceiveDatas reports rising and falling bits as 1-based
 * word/bit pairs, the same coordinates ErrorCodeConfig stores.
 */
using System;
using System.Collections.Generic;
using ClientUtil.Comm;
using System.Xml;
using AppComm.Comm;
using AppComm.Config;
using ClientUtil.LogUtil;
using System.IO;
using AppData.Line;
using AppData.Dev;

namespace AppData.Config
{
    /// <summary>
    /// One 1-based row of a PLCDataBlock. The constructor derives the row's start address and
    /// builds one sub-item per config entry, in config order.
    /// </summary>
    public class PLCDataBlockItem
    {
        /// <summary>
        /// 父Block
        /// </summary>
        public PLCDataBlock Parent;
        /// <summary>
        /// 起始地址
        /// </summary>
        public string Addr;
        /// <summary>
        /// 起始地址值
        /// </summary>
        public int AddrValItem;
        /// <summary>
        /// Holds the list passed to the constructor by reference, so rows built from the same list
        /// share its config objects.
        /// </summary>
        public List<PLCDataBlockSubItemConfig> SubCfgs;
        /// <summary>
        /// 内容值
        /// </summary>
        public List<PLCDataBlockSubItem> SubItems = new List<PLCDataBlockSubItem>();
        /// <summary>
        /// Keyed by the lowercased sub-item name, which lets lookups such as WarningConfig's
        /// plcblockitem ignore case. When two names collide, the later sub-item wins here but both
        /// stay in SubItems.
        /// </summary>
        public DictionaryEx<string, PLCDataBlockSubItem> SubItemDict = new DictionaryEx<string, PLCDataBlockSubItem>();
        public int Index;
        /// <summary>
        /// 内容ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Shows the zero-based row position: Index 1 of a block prints as "<block>[0]".
            return string.Format("{0}[{1}]", Parent.ToString(), Index - 1);
        }
        /// <summary>
        /// Block指定行数据
        /// </summary>
        /// <param name="block"></param>
        /// <param name="cfgs"></param>
        /// <param name="idx"></param>
        public PLCDataBlockItem(PLCDataBlock block, List<PLCDataBlockSubItemConfig> cfgs, int idx)
        {
            Parent = block;
            SubCfgs = cfgs;
            Index = idx;
            // In word mode each row spans ItemBytes/2 registers, otherwise ItemBytes. For example,
            // with AddrValBlock 100, ItemBytes 20 and idx 3, word mode gives 100 + 2*10 = 120 and
            // byte mode gives 100 + 2*20 = 140.
            if (Parent.WordMode)
                AddrValItem = Parent.AddrValBlock + (idx - 1) * (Parent.ItemBytes / 2);
            else
                AddrValItem = Parent.AddrValBlock + (idx - 1) * Parent.ItemBytes;
            // Builds the address text by replacing the digits of the block's start value inside
            // StartAddr, e.g. "D100" becomes "D120". String.Replace substitutes every occurrence
            // of that digit string.
            Addr = Parent.StartAddr.Replace(Parent.AddrValBlock.ToString(), AddrValItem.ToString());
            PLCDataBlockSubItem aSubItem;
            foreach (PLCDataBlockSubItemConfig aCfg in SubCfgs)
            {
                aSubItem = new PLCDataBlockSubItem(this, aCfg);
                // The sub-item's register is the row start plus its 1-based config Index minus
                // one: Index 1 gives 120 and Index 5 gives 124.
                aSubItem.AddrValSub = AddrValItem + aCfg.Index - 1;
                aSubItem.Addr = Addr.Replace(AddrValItem.ToString(), aSubItem.AddrValSub.ToString());

                // Add must happen before the next sub-item is constructed, because the
                // PLCDataBlockSubItem constructor sums the ByteLength of sub-items already in
                // SubItems to find its own byte offset.
                SubItems.Add(aSubItem);
                SubItemDict[aSubItem.Config.Name.ToLower()] = aSubItem;
            }
        }
        /// <summary>
        /// 设置内容值
        /// </summary>
        /// <param name="Datas"></param>
        public void SetValue(byte[] Datas)
        {
            // Datas is the whole block buffer. Each sub-item copies its own slice from its
            // ByteIndex and skips itself if the buffer is too short.
            foreach (PLCDataBlockSubItem aSubItem in SubItems)
            {
                aSubItem.SetByteValue(Datas);
            }
        }
    }

    /// <summary>
    /// Describes one named field inside a block row: its type, register offset, element count and
    /// decimal scaling.
    /// </summary>
    public class PLCDataBlockSubItemConfig
    {
        /// <summary>
        /// 子项名称
        /// </summary>
        public string Name;

        public string Desc;
        /// <summary>
        /// 数据类型
        /// </summary>
        public PLCDataType DataType;
        /// <summary>
        /// 子项索引， 比如位寄存器   M1001 ：索引对应 1
        /// </summary>
        public int Index;
        /// <summary>
        /// 数值长度，
        /// </summary>
        public int Length;

        public double Min;
        public double Max;
        /// <summary>
        /// 点数（除以10之后的次方）
        /// </summary>
        public int Point;

        /// <summary>
        /// Block配置子项信息
        /// </summary>
        public PLCDataBlockSubItemConfig()
        {
        }
        /// <summary>
        /// PLC子项信息名称
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0}-{1}:{2}", Name, Desc, Index);
        }
        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public PLCDataBlockSubItemConfig Clone()
        {
            // Copies the eight fields one by one into a new instance, so changing the copy leaves
            // the original config untouched.
            return new PLCDataBlockSubItemConfig()
            {
                Name = this.Name,
                Desc = this.Desc,
                DataType = this.DataType,
                Index = this.Index,
                Length = this.Length,
                Min = this.Min,
                Max = this.Max,
                Point = this.Point
            };
        }
    }

    
    /// <summary>
    /// One field of one row. It keeps the raw bytes last copied from the block buffer, the previous
    /// raw bytes, and decoded values in Values16 (UInt16, BCD) or Values32 (UInt32). Other types
    /// keep only Datas.
    /// </summary>
    public class PLCDataBlockSubItem
    {
        /// <summary>
        /// 配置
        /// </summary>
        public PLCDataBlockSubItemConfig Config;
        /// <summary>
        /// 父项
        /// </summary>
        public PLCDataBlockItem Parent;
        /// <summary>
        /// 子项PLC起始地址
        /// </summary>
        public string Addr;
        /// <summary>
        /// 子项PLC起始地址大小
        /// </summary>
        public int AddrValSub;
        /// <summary>
        /// 存储32位数据用的值集合
        /// </summary>
        public uint[] Values32;
        /// <summary>
        /// 存储16位数据用的值集合
        /// </summary>
        public ushort[] Values16;
        /// <summary>
        /// 原始数据
        /// </summary>
        public Byte[] Datas;
        /// <summary>
        ///  上次PLC的原始数据
        /// </summary>
        public Byte[] PriorDatas;
        /// <summary>
        /// 索引
        /// </summary>
        public int ByteIndex;
        /// <summary>
        /// 字节长度
        /// </summary>
        public int ByteLength;
        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Config.ToString();
        }
        /// <summary>
        /// 单项数据构造函数
        /// </summary>
        /// <param name="item"></param>
        /// <param name="cfg"></param>
        public PLCDataBlockSubItem(PLCDataBlockItem item, PLCDataBlockSubItemConfig cfg)
        {
            Config = cfg;
            Parent = item;

            // At most one value array is allocated. For any other type both stay null, and the
            // value methods fall through to Datas.
            if (cfg.DataType == PLCDataType.UInt16 || cfg.DataType == PLCDataType.BCD)
                Values16 = new ushort[cfg.Length];
            else if (cfg.DataType == PLCDataType.UInt32)
                Values32 = new uint[cfg.Length];

            ByteLength = PLCConfig.GetByteSize(cfg.DataType, cfg.Length);

            // Both buffers start zero-filled at the computed byte length.
            Datas = new byte[ByteLength];
            PriorDatas = new byte[ByteLength];

            // Offset = ItemBytes*(row-1) plus the byte lengths of sub-items already added to this
            // row. For example, with ItemBytes 20, row 2 and earlier sub-items of 2 and 4 bytes,
            // the offset is 20 + 6 = 26.
            int byteIndex = item.Parent.ItemBytes * (Parent.Index - 1);
            foreach (PLCDataBlockSubItem sub in item.SubItems)
            {
                byteIndex += sub.ByteLength;
            }
            ByteIndex = byteIndex;
        }
        /// <summary>
        /// 获取寄存器地址D+X
        /// </summary>
        /// <returns></returns>
        public string GetAddr()
        {
            return Addr;
        }
        /// <summary>
        /// 获取寄存器地址D+X（SubItem对应的起始地址+index-1）
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string GetAddr(int index)
        {
            // index is 1-based within this sub-item, e.g. Addr "D124" with index 3 gives "D126".
            return Addr.Replace(AddrValSub.ToString(), (AddrValSub + index - 1).ToString());
        }
        /// <summary>
        /// 获取寄存器地址M+X+bit（SubItem对应的起始地址+(index-1)/16）
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool GetBitAddr(int index, out string addr, out int bit)
        {
            // Packs 16 bits per register. For example, index 18 gives register offset 1 and bit 1,
            // so "D124" becomes "D125" bit 1. The method always returns true.
            int tempadd = (index - 1) / 16;
            bit = (index - 1) % 16;
            addr = Addr.Replace(AddrValSub.ToString(), (AddrValSub + tempadd).ToString());
            return true;
        }

      
        /// <summary>
        /// 设置字节的原始数据
        /// </summary>
        /// <param name="buff"></param>
        public void SetByteValue(Byte[] buff)
        {
            // A buffer that does not reach this sub-item's slice is ignored, and the previous
            // values stay as they were.
            if (ByteIndex + ByteLength > buff.Length) return;
            // The old array becomes PriorDatas and a new one is allocated, so the two never alias
            // and a caller can compare them after each read.
            PriorDatas = Datas;
            Datas = new byte[ByteLength];

            Array.Copy(buff, ByteIndex, Datas, 0, ByteLength);
            // Types not listed here only refresh Datas.
            switch (Config.DataType)
            {
                case PLCDataType.UInt16:
                    for (int i = 0; i < Values16.Length; i++)
                    {
                        // Each word is high byte first, so bytes 0x01, 0x02 decode to 0x0102 =
                        // 258.
                        Values16[i] = (ushort)(Datas[i * 2 + 1] + (Datas[i * 2] << 8));
                    }
                    break;
                case PLCDataType.BCD:
                    for (int i = 0; i < Values16.Length; i++)
                    {
                        // The word is turned into a 4-character string by CommUtils.GetHex16String
                        // and parsed as a decimal number. When the string does not parse, the
                        // undecoded word is stored instead.
                        ushort tempV = (ushort)(Datas[i * 2 + 1] + (Datas[i * 2] << 8));
                        string shex = CommUtils.GetHex16String(tempV, 4);
                        if (!ushort.TryParse(shex, out Values16[i]))
                            Values16[i] = tempV;
                    }
                    break;
                case PLCDataType.UInt32:
                    for (int i = 0; i < Values32.Length; i++)
                    {
                        // Two high-byte-first words with the low word first. For example, bytes 00
                        // 05 00 01 give 0x0001 << 16 | 0x0005 = 65541.
                        Values32[i] = (uint)(Datas[i * 4 + 1] + (Datas[i * 4] << 8) + (Datas[i * 4 + 3] << 16) + (Datas[i * 4 + 2] << 24));
                    }
                    break;

            }

        }
        /// <summary>
        /// 获取位值(Bit/Byte专用)
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool GetBitValue(int index, out bool value)
        {
            // index is 1-based with 16 bits per word. Bits 0–7 come from the second byte of the
            // word and bits 8–15 from the first, matching the high-byte-first layout. For example,
            // index 10 reads bit 1 of Datas[0]. Returns false when the word lies past Datas.
            int tempadd = (index - 1) / 16;
            int bit = (index - 1) % 16;
            value = false;
            if (tempadd * 2 >= Datas.Length) return false;

            byte temp = bit >= 8 ? Datas[tempadd * 2] : Datas[tempadd * 2 + 1];
            if (bit >= 8) bit -= 8;
            value = ((temp & (1 << bit)) != 0);
            return true;
        }
        /// <summary>
        /// Treats byte0 as the low byte, the reverse of the order SetByteValue uses when decoding.
        /// </summary>
        private ushort GetUInt16Value(Byte byte0, Byte byte1)
        {
            return (ushort)(byte0 + (byte1 << 8));
        }
        /// <summary>
        /// 获取单精度值
        /// </summary>
        /// <returns></returns>
        public double GetLocalDoubleValue()
        {
            return GetLocalDoubleValue(1);
        }
        /// <summary>
        /// 获取指定编号值
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public double GetLocalDoubleValue(int index)
        {
            return GetLocalDoubleValue(index, Config.Point);
        }
        /// <summary>
        /// 获取指定值
        /// </summary>
        /// <param name="index"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public double GetLocalDoubleValue(int index, int point)
        {
            // index is 1-based. An index outside the array yields 0 rather than an error.
            index--;
            double tempDValue = 0;
            switch (Config.DataType)
            {
                case PLCDataType.UInt16:
                    tempDValue = (index < 0 || index >= Values16.Length) ? 0 : Values16[index];
                    break;
                case PLCDataType.BCD:
                    tempDValue = (index < 0 || index >= Values16.Length) ? 0 : Values16[index];
                    break;
                case PLCDataType.UInt32:
                    tempDValue = (index < 0 || index >= Values32.Length) ? 0 : Values32[index];
                    break;
                default:
                    // Types without a value array read one raw byte per index from Datas.
                    tempDValue = (index < 0 || index >= Datas.Length) ? 0 : Datas[index];
                    break;
            }

            // The value is cut to an integer before scaling, then divided by 10 once per point:
            // raw 1234 with point 2 returns 12.34.
            tempDValue = (int)tempDValue;
            for (int i = 0; i < point; i++)
            {
                tempDValue = tempDValue /10;
            }

            return tempDValue;
        }
        /// <summary>
        ///  设置正常精度值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SetLocalDoubleValue(double value)
        {
            return SetLocalDoubleValue(1, value);
        }
        /// <summary>
        /// 设置正常精度值(index从1开始)
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SetLocalDoubleValue(int index, double value)
        {
            return SetLocalDoubleValue(index, value, Config.Point);
        }
        /// <summary>
        /// 设置特定精度值
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public bool SetLocalDoubleValue(int index, double value, int point)
        {
            // Reverses GetLocalDoubleValue: value is multiplied by 10 per point, and the casts
            // below truncate toward zero. Only Values16/Values32 and Datas in memory change here.
            index--;
            for (int i = 0; i < point; i++)
            {
                value *= 10;
            }

            switch (Config.DataType)
            {
                case PLCDataType.UInt16:
                    if (index < 0 || index >= Values16.Length) return false;
                    Values16[index] = (ushort)value;
                    // The block's PLC object writes the 16-bit value into the two bytes of this
                    // element in Datas.
                    Parent.Parent.PLC.GetUInt16Bytes(Values16[index], ref Datas[index * 2], ref Datas[index * 2 + 1]);
                    break;
                case PLCDataType.BCD:
                    if (index < 0 || index >= Values16.Length) return false;
                    // BCD encoding passes the decimal digits as text to
                    // CommUtils.GetHexStringValue, the counterpart of the decode in SetByteValue.
                    string sValue = ((ushort)value).ToString();
                    value = (ushort)CommUtils.GetHexStringValue(sValue);

                    Values16[index] = (ushort)value;
                    Parent.Parent.PLC.GetUInt16Bytes(Values16[index], ref Datas[index * 2], ref Datas[index * 2 + 1]);
                    break;
                case PLCDataType.UInt32:
                    if (index < 0 || index >= Values32.Length) return false;
                    Values32[index] = (uint)value;
                    Parent.Parent.PLC.GetUInt32Bytes(Values32[index], ref Datas[index * 4], ref Datas[index * 4 + 1], ref Datas[index * 4 + 2], ref Datas[index * 4 + 3]);
                    break;
                default:
                    // Other types store one byte per index, so value is cast to byte.
                    if (index < 0 || index >= Datas.Length) return false;
                    Datas[index] = (byte)value;
                    break;
            }
            return true;
        }
        /// <summary>
        /// 获取PLC设置值(根据设置点数转换)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ushort GetPLCValue(double value)
        {
            // Works on a copy of the value and changes no state. Math.Round uses
            // round-half-to-even, so 23.45 with Point 1 becomes 234.5 and then 234. The result is
            // always 16-bit, whatever the config type.
            for (int i = 0; i < Config.Point; i++) value *= 10;
            ushort tempValue = (ushort)Math.Round(value);
            if (Config.DataType == PLCDataType.BCD)//转化成16进制值设置
            {
                string sValue = tempValue.ToString();
                tempValue = (ushort)CommUtils.GetHexStringValue(sValue);
            }

            return tempValue;
        }
        /// <summary>
        /// 获取字符串(Byte专用)
        /// </summary>
        /// <returns></returns>
        public string GetString()
        {
            // Only Byte sub-items have text. Every other type returns an empty string.
            if (Config.DataType != PLCDataType.Byte) return "";
            return ByteUtils.BytesToStr(Datas);
        }

    }
    /// <summary>
    /// 警告配置类
    /// </summary>
    public class WarningConfig
    {
        /// <summary>
        /// Assigned in LoadPLCWarningCfg and also used by SaveToXml's error path.
        /// </summary>
        private static PlatingLog logger;

        /// <summary>
        /// 警告设备类型列表
        /// </summary>
        public static List<ErrorDeviceType> ErrorDevTypes = new List<ErrorDeviceType>();
        /// <summary>
        /// 警告设备类型列表
        /// </summary>
        public static DictionaryEx<string, ErrorDeviceType> ErrDevTypeDict = new DictionaryEx<string, ErrorDeviceType>();

        /// <summary>
        /// 总警告列表
        /// </summary>
        public static List<ErrorCodeConfig> ErrorCodes = new List<ErrorCodeConfig>();

        /// <summary>
        /// Keyed by ErrCode exactly as read, not lowercased like ErrDevTypeDict.
        /// </summary>
        private static DictionaryEx<string, ErrorCodeConfig> ErrCodeDict = new DictionaryEx<string, ErrorCodeConfig>();

        /// <summary>
        /// 增加错误代码
        /// </summary>
        /// <param name="code"></param>
        public static void AddErrorCode(ErrorCodeConfig code)
        {
            // Keeps three views in step: the global list, the code lookup and the owning device
            // type's list. ErrDevType must already be set.
            ErrorCodes.Add(code);
            ErrCodeDict[code.ErrCode] = code;
            code.ErrDevType.ErrorCodes.Add(code);
        }
        /// <summary>
        /// 移除错误代码
        /// </summary>
        /// <param name="code"></param>
        public static void RemoveErrorCode(ErrorCodeConfig code)
        {
            // Undoes AddErrorCode in the same three places.
            ErrorCodes.Remove(code);
            ErrCodeDict.Remove(code.ErrCode);
            code.ErrDevType.ErrorCodes.Remove(code);
        }
        /// <summary>
        /// 获取警告配置（编号）
        /// </summary>
        /// <param name="code">警告配置编号</param>
        /// <returns>警告配置</returns>
        public static ErrorCodeConfig GetErrorCode(string code)
        {
            return ErrCodeDict[code];
        }

        /// <summary>
        /// 读取PLC错误代码配置
        /// </summary>
        public static void LoadPLCWarningCfg()
        {
            // Device types are loaded first and error codes second, since each code resolves its
            // type through ErrDevTypeDict.
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "DeviceConfig");
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cfg\\PLCWarningConfig.xml");
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(filePath);
                XmlNode nodeConfig = doc.SelectSingleNode("/config");
                // Device types are rebuilt from scratch on each load.
                ErrorDevTypes.Clear(); ErrDevTypeDict.Clear();
                XmlNode nodeErrorDevType = nodeConfig.SelectSingleNode("errordevtype");
                foreach (XmlNode node in nodeErrorDevType.SelectNodes("item"))
                {
                    ErrorDeviceType aErrDevType = new ErrorDeviceType();
                    // Seq is the 1-based position in the file and serves as the primary key when
                    // ErrorCodes is sorted below.
                    aErrDevType.Seq = ErrorDevTypes.Count + 1;
                    aErrDevType.Name = CommUtils.GetNodeAttr(node, "name");
                    aErrDevType.Desc = CommUtils.GetNodeAttr(node, "desc");
                    string pItemNam = CommUtils.GetNodeAttr(node, "plcblockitem");
                    // Binds the type to the named sub-item of the first row of ExpMgr.Block_Exp,
                    // so that block must be loaded first. A null result aborts the whole load
                    // through the outer catch.
                    aErrDevType.PLCItem = ExpMgr.Block_Exp.Items[0].SubItemDict[pItemNam.ToLower()];
                    if (aErrDevType.PLCItem == null)
                    {
                        throw new Exception(string.Format("异常设备类型[{0}]PLC块[{1}]不存在", aErrDevType.Name, pItemNam));
                    }

                    // DevType can remain null; the error-code pass checks it before resolving
                    // devices.
                    aErrDevType.DevTypeName = CommUtils.GetNodeAttr(node, "device").ToLower();
                    aErrDevType.DevType = DevMgr.GetDevType(aErrDevType.DevTypeName);
                    aErrDevType.IsKeyExp = CommUtils.GetNodeAttr(node, "keyexp") == "1";
                    ErrorDevTypes.Add(aErrDevType);

                    ErrDevTypeDict[aErrDevType.Name.ToLower()] = aErrDevType;
                }
                
                XmlNode nodeErrorCodes = nodeConfig.SelectSingleNode("errorcode");
                ErrorCodes.Clear();
                foreach (XmlNode node in nodeErrorCodes.SelectNodes("item"))
                {
                    ErrorCodeConfig aErrorCode = new ErrorCodeConfig();
                    aErrorCode.ErrCode = CommUtils.GetNodeAttr(node, "code");
                    aErrorCode.ErrName = CommUtils.GetNodeAttr(node, "name");
                    try
                    {
                        string devTypeName = CommUtils.GetNodeAttr(node, "devtype");
                        // A code whose devtype is not among the loaded types is logged and
                        // skipped. continue also bypasses AddErrorCode below.
                        aErrorCode.ErrDevType = ErrDevTypeDict[devTypeName.ToLower()];
                        if (aErrorCode.ErrDevType == null)
                        {
                            
                            logger.Debug(string.Format("ErrorCode[{0}]DevType[{1}]Invalide", aErrorCode.ErrCode, devTypeName));
                            continue;
                        }
                        aErrorCode.ErrorDev = CommUtils.GetNodeAttr(node, "errordev");

                        // devindex 0 means no index. In that case a non-empty errordev name is
                        // looked up in the device type.
                        aErrorCode.DevIndex = CommUtils.GetIntNodeAttr(node, "devindex", 0);
                        if (aErrorCode.DevIndex == 0 && !string.IsNullOrEmpty(aErrorCode.ErrorDev))
                        {
                            if (aErrorCode.ErrDevType.DevType != null)
                            {
                                aErrorCode.Device = aErrorCode.ErrDevType.DevType.GetDevByName(aErrorCode.ErrorDev);
                            }
                        }
                         // Otherwise a 1-based devindex within range selects from DevType.Devs,
                         // e.g. devindex 2 gives Devs[1].
                         if (aErrorCode.ErrDevType.DevType != null && aErrorCode.Device == null && aErrorCode.DevIndex > 0 && aErrorCode.DevIndex <= aErrorCode.ErrDevType.DevType.Devs.Count)
                         {
                             aErrorCode.Device = aErrorCode.ErrDevType.DevType.Devs[aErrorCode.DevIndex - 1];
                         }

                        // When errordev is blank, it is filled from the resolved device's title.
                        if (string.IsNullOrEmpty(aErrorCode.ErrorDev) && aErrorCode.Device != null) aErrorCode.ErrorDev = aErrorCode.Device.Title;
                        aErrorCode.TankID = CommUtils.GetIntNodeAttr(node, "tankid", 0);
                        aErrorCode.TankName = CommUtils.GetNodeAttr(node, "tankname");
                        
                        // tankid 0 means the tank comes from the device's first tank. SaveToXml
                        // omits tankid only when no tank is set.
                        if (aErrorCode.TankID == 0 && aErrorCode.Device != null && aErrorCode.Device.Tanks.Count > 0)
                        {
                            aErrorCode.TankID = aErrorCode.Device.Tanks[0].Index;
                            aErrorCode.TankName = aErrorCode.Device.Tanks[0].Name;
                        }
                        // 1-based word and bit positions, the same coordinates ReceiveDatas
                        // reports and Key combines.
                        aErrorCode.WordIndex = CommUtils.GetIntNodeAttr(node, "wordindex");
                        aErrorCode.BitIndex = CommUtils.GetIntNodeAttr(node, "bitindex");
                        aErrorCode.Serious = CommUtils.GetNodeAttr(node, "serious") == "1";
                        // Inner text holds the description, which SaveToXml writes as CDATA.
                        aErrorCode.Description = node.InnerText;
                    }
                    catch (Exception ex)
                    {
                        // Any failure on one code aborts the whole load, with the code and name
                        // added to the message.
                        logger.Debug(ex.ToString());
                        throw (new Exception(string.Format("Read ErrorCode[{0}-{1}]Fail:{2}", aErrorCode.ErrCode, aErrorCode.ErrName, ex.Message)));
                    }
                    AddErrorCode(aErrorCode);
                }

                // Orders codes by device type Seq, then WordIndex, then BitIndex, all ascending.
                ErrorCodes.Sort(delegate(ErrorCodeConfig left, ErrorCodeConfig right) 
                {
                    if (left.ErrDevType.Seq > right.ErrDevType.Seq) return 1;
                    else if (left.ErrDevType.Seq == right.ErrDevType.Seq)
                    {
                        if (left.WordIndex > right.WordIndex) return 1;
                        else if (left.WordIndex == right.WordIndex)
                        {
                            if (left.BitIndex > right.BitIndex) return 1;
                            else if (left.BitIndex == right.BitIndex) return 0;
                            return -1;
                        }
                        return -1;
                    }
                    return -1;
                });
            }
            catch (Exception ex)
            {
                logger.Error(ex.ToString());
                throw (new Exception(string.Format("读取错误码配置文件失败:{0}", ex.Message)));
            }
        }
        /// <summary>
        /// 保存警告配置至xml文档
        /// </summary>
        public static void SaveToXml()
        {
            // Reloads the existing file so the errordevtype section and anything else outside
            // errorcode is kept.
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cfg\\PLCWarningConfig.xml");
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(filePath);
                XmlElement nodeErrorCodes = doc.SelectSingleNode("/config/errorcode") as XmlElement;
                // XmlElement.RemoveAll drops the errorcode element's attributes as well as every
                // item, and the items are then rebuilt from ErrorCodes in list order.
                nodeErrorCodes.RemoveAll();
                foreach (ErrorCodeConfig aErrCode in ErrorCodes)
                {
                    XmlElement nodeErrorCode = doc.CreateElement("item");
                    nodeErrorCodes.AppendChild(nodeErrorCode);
                    nodeErrorCode.SetAttribute("code", aErrCode.ErrCode);
                    nodeErrorCode.SetAttribute("name", aErrCode.ErrName);
                    nodeErrorCode.SetAttribute("devtype", aErrCode.ErrDevType.Name);

                    if (aErrCode.Device != null)
                    {
                        // devindex is written only when a device is linked, while errordev is
                        // always written.
                        nodeErrorCode.SetAttribute("devindex", aErrCode.Device.Index.ToString());
                    }
                    nodeErrorCode.SetAttribute("errordev", aErrCode.ErrorDev);

                    // Tank attributes are omitted when TankID is 0, which the loader reads back as
                    // 0.
                    if (aErrCode.TankID > 0)
                    {    
                        nodeErrorCode.SetAttribute("tankid", aErrCode.TankID.ToString());
                        nodeErrorCode.SetAttribute("tankname", aErrCode.TankName);
                    }
                    nodeErrorCode.SetAttribute("wordindex", aErrCode.WordIndex.ToString());
                    nodeErrorCode.SetAttribute("bitindex", aErrCode.BitIndex.ToString());
                    nodeErrorCode.SetAttribute("serious", aErrCode.Serious ? "1" : "0");
                    // CDATA keeps markup characters in the description from being parsed as XML.
                    nodeErrorCode.InnerXml = string.Format("<![CDATA[{0}]]>", aErrCode.Description);
                }
                PlatingComm.SaveXmlDocument(doc, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cfg\\PLCWarningConfig.xml"));
            }
            catch (Exception ex)
            {
                // Logged and passed on to the caller.
                logger.Debug(ex.Message);
                throw ex;
            }
        }
    }
    /// <summary>
    /// 异常设备配置
    /// </summary>
    public class ErrorDeviceType
    {
        /// <summary>
        /// 1-based file order, set by LoadPLCWarningCfg and used for sorting codes.
        /// </summary>
        public int Seq;
        public string Name;
        public string Desc;
        public PLCDataBlockSubItem PLCItem;
        public string DevTypeName;
        public BaseDeviceType DevType;
        public bool IsKeyExp;
        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(Desc)) return Desc;
            return Name;
        }
        /// <summary>
        /// Filled and emptied through WarningConfig.AddErrorCode and RemoveErrorCode.
        /// </summary>
        public List<ErrorCodeConfig> ErrorCodes = new List<ErrorCodeConfig>();

        /// <summary>
        /// Compares each word with the previous call's array and reports each bit that changed as
        /// 1-based word/bit positions. A 0→1 change is a raise and 1→0 is a finish. On the first
        /// call the baseline is all zero, so every set bit is raised. For example, word 1 going
        /// from 0x0001 to 0x0004 finishes bit 1 and raises bit 3.
        /// </summary>
        public void ReceiveDatas(ushort[] datas, out List<ErrorBits> raiseErrs, out List<ErrorBits> finishErrs)
        {
            raiseErrs = new List<ErrorBits>();
            finishErrs = new List<ErrorBits>();
            if (predatas == null) predatas = new ushort[datas.Length];
            for (int i = 0; i < datas.Length; i++)
            {
                if (predatas[i] == datas[i]) continue;
                for (int j = 1; j <= 16; j++)
                {
                    int temppre = predatas[i] & (1 << (j - 1));
                    int tempvalue = datas[i] & (1 << (j - 1));
                    if (temppre == tempvalue) continue;

                    ErrorBits aErr = new ErrorBits();
                    aErr.WordIndex = i + 1;
                    aErr.BitIndex = j;
                    if (temppre == 0 && tempvalue > 0) raiseErrs.Add(aErr);
                    else if (temppre > 0 && tempvalue == 0) finishErrs.Add(aErr);
                }
            }
            // Keeps the caller's array itself as the next baseline. Changing its contents between
            // calls therefore hides those changes, and a later array must not be longer than this
            // one.
            predatas = datas;
        }
        /// <summary>
        /// Position of one changed bit, in the same 1-based form as ErrorCodeConfig.WordIndex and
        /// BitIndex.
        /// </summary>
        public class ErrorBits
        {
            public int WordIndex;
            public int BitIndex;
        }
        ushort[] predatas = null;
    }
    /// <summary>
    /// 警告代码配置
    /// </summary>
    public class ErrorCodeConfig
    {
        /// <summary>
        /// 内容值
        /// </summary>
        public string ErrCode = "";

        /// <summary>
        /// 名称
        /// </summary>
        public string ErrName = "";        
        /// <summary>
        /// 错误警告的设备类型
        /// </summary>
        public ErrorDeviceType ErrDevType;

        /// <summary>
        ///  错误警告的设备
        /// </summary>
        public BaseDev Device;

        /// <summary>
        /// 文件中存储错误警告的设备类型设备索引
        /// </summary>
        public int DevIndex;

        /// <summary>
        /// 文件中存储错误警告的设备名
        /// </summary>
        public string ErrorDev = "";

        /// <summary>
        /// 文件中存储错误警告的槽
        /// </summary>
        public int TankID;

        /// <summary>
        /// 文件中存储错误警告的槽名
        /// </summary>
        public string TankName = "";

        /// <summary>
        /// 文件中存储错误警告的Word位置
        /// </summary>
        public int WordIndex;
        /// <summary>
        /// 文件中存储错误警告的Bit位置
        /// </summary>
        public int BitIndex;
        /// <summary>
        /// 是否是重要错误
        /// </summary>
        public bool Serious = false;
        /// <summary>
        /// 描述
        /// </summary>
        public string Description = "";

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0}-{1}", ErrCode, ErrName);
        }
        /// <summary>
        /// Identifies a warning by device type name plus position, e.g. type "Pump", word 2, bit 5
        /// gives "Pump_2_5". Two codes at the same position share a key.
        /// </summary>
        public string Key
        {
            get
            {
                return string.Format("{0}_{1}_{2}", ErrDevType.Name, WordIndex, BitIndex);
            }
        }
        /// <summary>
        /// Copy
        /// </summary>
        /// <returns></returns>
        public ErrorCodeConfig Clone()
        {
            // Copies the fields one by one, but ErrDevType and Device remain shared references.
            // The copy is not registered anywhere until it is passed to
            // WarningConfig.AddErrorCode.
            return new ErrorCodeConfig()
            {
                ErrName = this.ErrName,
                ErrCode = this.ErrCode,
                ErrDevType = this.ErrDevType,
                Device = this.Device,
                DevIndex = this.DevIndex,
                ErrorDev = this.ErrorDev,
                TankID = this.TankID,
                TankName = this.TankName,
                WordIndex = this.WordIndex,
                BitIndex = this.BitIndex,
                Serious = this.Serious,
                Description = this.Description
            };
        }
    }
}
