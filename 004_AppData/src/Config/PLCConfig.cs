/*
 * Loads the PLC data block layout from Cfg\PLCConfig.xml under the application base directory into
 * a static registry. Every loaded block is keyed by its lowercased name, and blocks not flagged
 * write-only are also listed in ReadBlocks. Each PLCDataBlock describes a run of PLC memory as
 * items made of typed sub items. Init(itemcnt) sizes a block, CheckNeedRead paces reads with a
 * call counter, ReadPLC fetches the bytes and hands them to the items, and FinishProcess keeps a
 * copy in prevDatas. Helpers convert values to PLC form, including BCD, and build register and bit
 * addresses by offsetting the number found when the start address was parsed.
 */
using System;
using System.Collections.Generic;
using ClientUtil.Comm;
using System.Xml;
using AppData.Line;
using System.IO;
using ClientUtil.LogUtil;

namespace AppData.Config
{
    public class PLCConfig
    {
        /// <summary>
        /// 读取的数据块
        /// </summary>
        public static List<PLCDataBlock> ReadBlocks = new List<PLCDataBlock>();
        
        /// <summary>
        /// 所有数据块
        /// </summary>
        private static DictionaryEx<string, PLCDataBlock> AllBlockDict = new DictionaryEx<string, PLCDataBlock>();
        private static PlatingLog logger;

        public static bool Init()
        {
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "PLCConfig");
            
            try
            {
                // The path is built from the application base directory, so it does not depend on
                // the current working directory.
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Cfg\PLCConfig.xml");
                XmlDocument doc = new XmlDocument();
                doc.Load(path);

                XmlNode partsNode = doc.SelectSingleNode("/plc/partno");
                ReadPartPLCConfig(partsNode);
                
                XmlNode blocksNode = doc.SelectSingleNode("/plc/blocks");
                //根节点
                ReadBlocks.Clear();
                // Both collections are cleared before reading, so calling Init again reloads from
                // scratch. If an exception occurs partway, only the blocks read so far remain.
                AllBlockDict.Clear();
                // Element children of blocks are either block elements or named containers whose
                // block children become blocks. A load attribute of "0" skips a single block or a
                // whole container.
                foreach (XmlNode node in blocksNode.SelectNodes("*"))
                {
                    bool load = CommUtils.GetNodeAttr(node, "load") != "0";
                    if (!load) continue;
                    
                    if (node.Name.Equals("block", StringComparison.OrdinalIgnoreCase))
                    {
                        PLCDataBlock block = ReadPLCBlockConfig(null, node);
                        AddBlock(block);
                    }
                    else
                    {//子节点
                        foreach (XmlNode child in node.SelectNodes("block"))
                        {
                            load = CommUtils.GetNodeAttr(child, "load") != "0";
                            if (!load) continue;

                            PLCDataBlock block = ReadPLCBlockConfig(node,child);
                            AddBlock(block);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex.ToString());
                // The full exception goes to the log and a new exception carrying only the message
                // is thrown, so Init never returns false. It returns true whenever it completes.
                throw new Exception(String.Format("读取PLC配置文件失败:{0}", ex.Message));
            }
            return true;
        }

        /// <summary>
        /// 获取读的块
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static PLCDataBlock GetBlock(string name)
        {
            // AddBlock stores names lowercased, so lookups ignore case. A block inside a container
            // must be requested by the combined "container.name" form built in ReadPLCBlockConfig.
            if(String.IsNullOrEmpty(name)) return null;
            return AllBlockDict[name.ToLower()];
        }

        /// <summary>
        /// 增加数据块
        /// </summary>
        /// <param name="block"></param>
        public static void AddBlock(PLCDataBlock block)
        {
            // A second block with the same name replaces the dictionary entry but is still
            // appended to ReadBlocks, so the earlier block stays in the read list.
            AllBlockDict[block.Name.ToLower()] = block;
            if (!block.OnlyForWrite) ReadBlocks.Add(block);
        }

        public static void RemoveBlock(PLCDataBlock block)
        {
            // ReadBlocks removal matches by reference and dictionary removal by lowercased name,
            // so both must match what AddBlock stored.
            ReadBlocks.Remove(block);
            AllBlockDict.Remove(block.Name.ToLower());
        }

        /// <summary>
        /// 读取PLC块
        /// </summary>
        /// <param name="cfgRoot"></param>
        private static PLCDataBlock ReadPLCBlockConfig(XmlNode parentNode,XmlNode cfgRoot)
        {
            // The container's datatype is the fallback when the block has none, and the block's
            // datatype text is in turn the fallback for its sub items.
            string parentDataType = parentNode == null ? "" : CommUtils.GetNodeAttr(parentNode,"datatype");

            string name = CommUtils.GetNodeAttr(cfgRoot, "name");
            // Blocks inside a container are named after the container element and their own name
            // attribute, for example container group1 with block a gives "group1.a".
            name = parentNode == null ? name : String.Format("{0}.{1}", parentNode.Name, name);
            
            PLCDataBlock block = new PLCDataBlock(PLCMgr.PLC, name, CommUtils.GetNodeAttr(cfgRoot, "addr"));

            block.OnlyForWrite = CommUtils.GetNodeAttr(cfgRoot, "forwrite") == "1";
            block.Desc = CommUtils.GetNodeAttr(cfgRoot, "desc");

            block.StartAddr = CommUtils.GetNodeAttr(cfgRoot, "addr");
            // Realtime and forwrite are each enabled only by the exact text "1".
            block.Realtime = CommUtils.GetNodeAttr(cfgRoot, "realtime") == "1";
            // The interval attribute becomes ReadCount, the number of CheckNeedRead calls between
            // reads.
            block.ReadCount = CommUtils.GetIntNodeAttr(cfgRoot, "interval");

            block.ItemBytes = CommUtils.GetIntNodeAttr(cfgRoot, "itembytes");
            // itemcount falls back to 1. ItemBytes is read without a fallback, and Init computes
            // it from the sub items when it is 0.
            block.ItemCount = CommUtils.GetIntNodeAttr(cfgRoot, "itemcount", 1);

            string datatypeStr = CommUtils.GetNodeAttr(cfgRoot, "datatype");
            if (datatypeStr == "") datatypeStr = parentDataType;
            block.BlockDataType = PLCConfig.GetDataType(datatypeStr);

            block.Point = CommUtils.GetIntNodeAttr(cfgRoot, "point");
            block.Max = CommUtils.GetDoubleNodeAttr(cfgRoot, "max");
            block.Min = CommUtils.GetDoubleNodeAttr(cfgRoot, "min");
            
            PLCDataBlockSubItemConfig subItem;
            // Only element children are sub items, so comments inside a block are skipped.
            if (cfgRoot.SelectNodes("*").Count == 0)
            {//无子节件点
                // A block with no element children gets one sub item holding a single value of the
                // block's own type. Its limits and decimal places are taken from the block node.
                subItem = new PLCDataBlockSubItemConfig();
                subItem.Name = "default";
                subItem.Desc = "默认";

                //读的字段类型,与块的字段类型一样
                subItem.DataType = block.BlockDataType;

                subItem.Index = 1;
                subItem.Length = 1;
                subItem.Max = CommUtils.GetDoubleNodeAttr(cfgRoot, "max");
                subItem.Min = CommUtils.GetDoubleNodeAttr(cfgRoot, "min");
                subItem.Point = CommUtils.GetIntNodeAttr(cfgRoot, "point");
                
                block.SubCfgs.Add(subItem);
            }
            else
            {
                foreach (XmlNode subNode in cfgRoot.SelectNodes("*"))
                {
                    subItem = new PLCDataBlockSubItemConfig();
                    subItem.Name = CommUtils.GetNodeAttr(subNode, "name");
                    subItem.Desc = CommUtils.GetNodeAttr(subNode, "desc");
                    // The sub item index is read without a fallback, while length falls back to 1.
                    subItem.Index = CommUtils.GetIntNodeAttr(subNode, "index");
                    subItem.Length = CommUtils.GetIntNodeAttr(subNode, "length", 1);

                    string subDataTypeStr = CommUtils.GetNodeAttr(subNode, "datatype");
                    // Falls back to the block's datatype text, which may itself have come from the
                    // container.
                    if (subDataTypeStr == "") subDataTypeStr = datatypeStr;

                    subItem.DataType = PLCConfig.GetDataType(subDataTypeStr);
                    
                    subItem.Max = CommUtils.GetDoubleNodeAttr(subNode, "max");
                    // A zero on the sub item means inherit, but only positive block values are
                    // inherited. With block Max 100, a sub Max of 0 becomes 100, while a block Min
                    // of -5 is not passed down. Point follows the same rule: block point 2 turns a
                    // sub point 0 into 2 and leaves a sub point 1 as 1.
                    if (subItem.Max == 0 && block.Max > 0) subItem.Max = block.Max;

                    subItem.Min = CommUtils.GetDoubleNodeAttr(subNode, "min");
                    if (subItem.Min == 0 && block.Min > 0) subItem.Min = block.Min;
                    
                    subItem.Point = CommUtils.GetIntNodeAttr(subNode, "point");
                    if (subItem.Point == 0 && block.Point > 0) subItem.Point = block.Point;

                    block.SubCfgs.Add(subItem);
                }
            }

            //增加额外的自定义参数
            foreach (XmlAttribute atti in cfgRoot.Attributes)
                block.Args[atti.Name] = atti.Value;

            return block;
        }

        /// <summary>
        /// 读取零件型号PLC配置信息
        /// </summary>
        /// <param name="root"></param>
        private static void ReadPartPLCConfig(XmlNode root)
        {
            
        }


        /// <summary>
        /// Matching ignores case, so "UINT32" gives UInt32. An unknown or empty string falls
        /// through to Byte.
        /// </summary>
        public static PLCDataType GetDataType(string datatype)
        {
            switch (datatype.ToLower())
            {
                case "uint16":
                    return PLCDataType.UInt16;
                case "bcd":
                    return PLCDataType.BCD;
                case "uint32":
                    return PLCDataType.UInt32;
                case "byte":
                default:
                    return PLCDataType.Byte;
                    
                    
            }
        }

        /// <summary>
        /// Gives the bytes taken by Length values of a type: 2 each for UInt16 and BCD, 4 for
        /// UInt32 and 1 for Byte. For example, UInt32 with Length 3 gives 12.
        /// </summary>
        public static int GetByteSize(PLCDataType DataType, int Length)
        {
            switch (DataType)
            {
                case PLCDataType.UInt16:
                case PLCDataType.BCD:
                    return 2 * Length;
                case PLCDataType.UInt32:
                    return 4 * Length;
                case PLCDataType.Byte:
                default:
                    return Length;
            }
        }
    }


    /// <summary>
    /// PLC读数据块的配置定义
    /// </summary>
    public class PLCDataBlock
    {
        private PlatingLog logger;

        /// <summary>
        /// ParseAddr fills Register, AddrValBlock and WordMode from the start address. GetAddr and
        /// GetBitAddr build offset addresses from AddrValBlock.
        /// </summary>
        public PLCDataBlock(AppComm.PLC.BasePLC plc, string name, string Addr)
        {
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "PLCDataBlock");
            this.Name = name;
            this.PLC = plc;
            this.StartAddr = Addr;
            if (!this.PLC.ParseAddr(this.StartAddr, out this.Register, out this.AddrValBlock, out this.WordMode))
            {
            }
        }

        /// <summary>
        /// 只用于写的PLC数据块
        /// </summary>
        public bool OnlyForWrite = false;

        public AppComm.PLC.BasePLC PLC;

        public string Name;
        public string Desc;

        /// <summary>
        /// 起始地址
        /// </summary>
        public string StartAddr;
        /// <summary>
        /// 起始寄存器
        /// </summary>
        public string Register;
        /// <summary>
        /// Value set by ParseAddr. The address helpers add offsets to it and swap its text inside
        /// StartAddr.
        /// </summary>
        public int AddrValBlock;
        public bool WordMode = true;
        /// <summary>
        /// 块的数据类型
        /// </summary>
        public PLCDataType BlockDataType;
        /// <summary>
        /// 每一块的项数
        /// </summary>
        public int ItemCount = 1;
        /// <summary>
        /// 每一项的字节数
        /// </summary>
        public int ItemBytes = 0;

        /// <summary>
        /// 是否是实时模式
        /// </summary>
        public bool Realtime = false;

        /// <summary>
        /// 总的数据长度 BYTE计算
        /// </summary>
        private int ByteLength = 0;

        /// <summary>
        /// 读数
        /// </summary>
        public int ReadCount = 0;
        /// <summary>
        /// 当前读的编号
        /// </summary>
        public int ReadCount_Temp = 0;

        /// <summary>
        /// 读到的全部值
        /// </summary>
        private byte[] _Datas = null;
        /// <summary>
        /// 上一次保存的结果
        /// </summary>
        public byte[] prevDatas = null;

        /// <summary>
        /// 块的额外参数
        /// </summary>
        public DictionaryEx<string, string> Args = new DictionaryEx<string, string>();

        /// <summary>
        /// The name is lowercased before lookup, and a missing argument comes back as an empty
        /// string instead of null.
        /// </summary>
        public string GetArg(string name)
        {
            string ret = this.Args[name.ToLower()];
            if (ret == null) ret = "";
            return ret;
        }

        /// <summary>
        /// Returns defaultVal both when the argument is missing or empty and when it is not an
        /// integer.
        /// </summary>
        public int GetIntArg(string name, int defaultVal)
        {
            string ret = this.Args[name.ToLower()];
            if (String.IsNullOrEmpty(ret)) return defaultVal;

            int val;
            if (!Int32.TryParse(ret, out val)) return defaultVal;

            return val;
        }

        /// <summary>
        /// This list is passed to every item created in Init.
        /// </summary>
        public List<PLCDataBlockSubItemConfig> SubCfgs = new List<PLCDataBlockSubItemConfig>();

        /// <summary>
        /// 是否已经初始完子项目
        /// </summary>
        public bool HasInited = false;

        /// <summary>
        /// 块中的数据项
        /// </summary>
        public List<PLCDataBlockItem> Items = new List<PLCDataBlockItem>();

        /// <summary>
        /// 完成初始
        /// </summary>
        /// <param name="itemcnt"></param>
        public void Init(int itemcnt)
        {
            // Items are rebuilt from scratch, numbered from 1, each built with this block and its
            // SubCfgs.
            Items.Clear();

            // With ItemBytes unset, one item's size is the sum of its sub items. A UInt16 of
            // length 1 plus a UInt32 of length 1 gives 6 bytes, and 10 items then make ByteLength
            // 60.
            if (ItemBytes == 0) ItemBytes = GetSubItemByteCounts();

            for (int i = 0; i < itemcnt; i++)
            {
                PLCDataBlockItem item = new PLCDataBlockItem(this,this.SubCfgs, i + 1);
                Items.Add(item);
            }

            this.HasInited = true;
            // Resets the pacing counter so CheckNeedRead starts a fresh count after
            // re-initialising.
            this.ReadCount_Temp = 0;

            this.ByteLength = itemcnt * this.ItemBytes;
        }

        private int GetSubItemByteCounts()
        {
            int ret = 0;
            foreach (PLCDataBlockSubItemConfig cfg in SubCfgs)
            {
                ret += PLCConfig.GetByteSize(cfg.DataType, cfg.Length);
            }
            return ret;
        }

        /// <summary>
        /// 当前读到的数据
        /// </summary>
        public byte[] Datas
        { get { return _Datas; } }

        public void SetDatas(byte[] datas)
        {
            // Every item is handed the whole byte array rather than a slice of it.
            _Datas = datas;
            
            //设置完值之后,自动转换到每一项中
            foreach (PLCDataBlockItem item in Items)
            {
                item.SetValue(Datas);                
            }
        }

        /// <summary>
        /// 第一次读.主要供实时模式使用
        /// </summary>
        public bool First = true;

        /// <summary>
        /// 是否有新的数据信息要读
        /// </summary>
        /// <returns></returns>
        public bool CheckNeedRead()
        {
            // isNewRead is cleared on every call, so it only reports a read made after the latest
            // check.
            this.isNewRead = false;
            // Nothing is read before Init has sized the block to a non-zero length, or while
            // ReadCount is 0 or negative.
            if (ByteLength == 0) return false;
            if (!this.HasInited) return false;

            if (!this.Realtime)
            {//非实时模式
                // A non-realtime block reads once. With ReadCount 3, calls return false, false,
                // true and then false from then on, until Init resets the counter.
                if (ReadCount <= 0 || ReadCount_Temp >= ReadCount) return false;
                ReadCount_Temp++;
                return ReadCount_Temp >= this.ReadCount;
            }
            else
            {//实时模式.数据会第一直保存,需要配置读的次数
                if (this.ReadCount <= 0) return false;

                // A realtime block reads on the first call and then on every ReadCount-th call.
                // With ReadCount 3 the pattern is true, false, true, false, false, true, and with
                // ReadCount 1 every call returns true.
                if (First)
                {
                    First = false;
                    ReadCount_Temp = 1;
                    return true;
                }

                //实时,需要重新循环
                if (ReadCount_Temp >= ReadCount)
                {
                    ReadCount_Temp = 0;
                }

                ReadCount_Temp++;

                return (ReadCount_Temp >= this.ReadCount);
            }
            
        }

        /// <summary>
        /// 是否有新的数据刚刚读
        /// </summary>
        public bool isNewRead;

        /// <summary>
        /// 是否读成功
        /// </summary>
        public bool ReadSucc = false;

        /// <summary>
        /// 从PLC上读数据
        /// </summary>
        public bool ReadPLC(bool cmdLog)
        {
            ReadSucc = false;
            byte[] datas;
            // An empty start address or a failed PLC read leaves ReadSucc false and Datas
            // unchanged.
            if (String.IsNullOrEmpty(StartAddr)) return ReadSucc;

            // Exactly ByteLength bytes are requested, so Init must have sized the block first.
            if (!PLC.ReadBytes(Name, StartAddr, ByteLength, cmdLog, out datas)) return ReadSucc;
            SetDatas(datas);
            isNewRead = true;
            ReadSucc = true;
            return ReadSucc;
        }
        
        /// <summary>
        /// 读完后的一些处理
        /// </summary>
        public void FinishProcess()
        {
            // prevDatas is allocated once, at the length of the data first copied, and ByteLength
            // bytes are copied on each call. Datas must be set, and both arrays must hold at least
            // ByteLength bytes, or Array.Copy throws.
            if (this.prevDatas == null) this.prevDatas = new byte[this.Datas.Length];
            System.Array.Copy(this.Datas, this.prevDatas, this.ByteLength);
            isNewRead = false;
            ReadSucc = false;
        }

        public int Point = 0;

        public double Min = 0;
        public double Max = 0;

        public override string ToString()
        {
            return String.Format("{0}-{1}", Name, Desc);
        }

        public ushort GetPLCValue(double value)
        {
            // Multiplies by ten once per decimal place, then rounds with Math.Round's default,
            // which sends halves to the even neighbour. For example, 12.34 with Point 2 becomes
            // 1234. For BCD blocks, the decimal text "1234" is then passed to
            // CommUtils.GetHexStringValue.
            for (int i = 0; i < Point; i++) value *= 10;

            ushort val = (ushort)Math.Round(value);
            if (this.BlockDataType == PLCDataType.BCD)
            {
                string prevSt = val.ToString();
                val = (ushort)CommUtils.GetHexStringValue(prevSt);
            }
            return val;
        }

        public uint GetPLC32Value(double value)
        {
            // Uses the same scaling and BCD step as GetPLCValue, but for 32-bit values.
            for (int i = 0; i < Point; i++) value *= 10;

            uint val = (uint)Math.Round(value);
            if (this.BlockDataType == PLCDataType.BCD)
            {
                string prevSt = val.ToString();
                val = (uint)CommUtils.GetHexStringValue(prevSt);
            }
            return val;
        }

        public string GetAddr(int index)
        {
            // Offsets the parsed address number by one register per item, or two for UInt32. If
            // StartAddr is "D100" and AddrValBlock is 100, index 3 gives "D102", or "D104" for
            // UInt32. Replace swaps every occurrence of that number's text in StartAddr.
            if (BlockDataType == AppData.Config.PLCDataType.UInt32)
                return StartAddr.Replace(AddrValBlock.ToString(), (AddrValBlock + (index - 1) * 2).ToString());
            else

            return StartAddr.Replace(AddrValBlock.ToString(), (AddrValBlock + index - 1).ToString());
        }

        /// <summary>
        /// Uses 16 bits per register, as GetBitValue. For example, index 17 gives register offset 1 and
        /// bit 0. This always returns true.
        /// </summary>
        public bool GetBitAddr(int index, out string addr, out int bit)
        {
            // The register offset is added to AddrValBlock and written back into StartAddr the
            // same way as in GetAddr.
            int reg = ((index - 1) / 16);
            bit = ((index - 1) % 16);

            addr = StartAddr.Replace(AddrValBlock.ToString(), (AddrValBlock + reg).ToString());
            return true;
        }

        public bool GetBitValue(int index, out bool value)
        {
            // Each register takes two bytes in _Datas: bits 8 to 15 come from the first byte and
            // bits 0 to 7 from the second. Index 17 reads bit 0 of _Datas[3], and index 25 reads
            // bit 0 of _Datas[2].
            int reg = ((index - 1) / 16);
            int bit = ((index - 1) % 16);
            value = false;

            int pos = reg * 2;
            // Returns false, with value left false, when the register lies past the read data.
            if (pos >= _Datas.Length) return false;

            byte data = bit >= 8 ? _Datas[pos] : _Datas[pos + 1];
            if (bit >= 8) bit -= 8;

            value = ((data & (1 << bit)) != 0);
            return true;
        }

        public PLCDataBlock Clone(string name, string addr)
        {
            // The copy gets its own address parse, the Args entries and cloned sub item configs.
            // ItemCount, Point, Min, Max and Items are not copied, so the clone needs Init before
            // it can be read.
            PLCDataBlock ret = new PLCDataBlock(this.PLC, name, addr);
            ret.Desc = this.Desc;
            ret.OnlyForWrite = this.OnlyForWrite;
            ret.BlockDataType = this.BlockDataType;
            ret.ItemBytes = this.ItemBytes;
            ret.Realtime = this.Realtime;
            ret.ReadCount = this.ReadCount;
            foreach (string argName in Args.Keys)
            {
                ret.Args[argName] = this.Args[argName];
            }
            foreach (PLCDataBlockSubItemConfig cfg in SubCfgs)
            {
                ret.SubCfgs.Add(cfg.Clone());
            }
            return ret;
        }
    }
}
