/*
 * Stands for one part-number slot in the PLC: a cloned data block that holds a part-number string
 * and the process parameters that go with it. SetPart links a PartNoData to the slot in both
 * directions and binds each parameter to the block subitem of the same name. CheckPLC reads the
 * slot's block and part number. LoadPLCData copies the parameter values from that buffer into the
 * part and saves it. WriteToPLC packs the part number and local values back into the buffer and
 * writes it in one call. PartNoMgr creates the slots and fills PLCBlock, PLCBlockItem and
 * PartNoItem.
 */
using System;
using System.Text;
using AppData.Config;
using AppData.Line;
using ClientUtil.Comm;
using ClientUtil.LogUtil;

namespace AppData.Part
{
    /// <summary>
    /// 料号设置
    /// </summary>
    public class PLCPartNo
    {

        PlatingLog logger;
        public PLCPartNo()
        {
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "PLCPartNo");
        }

        /// <summary>
        /// 1-based slot number, also used to name the write; the placeholders use 0 or the reserved
        /// empty-bar ID.
        /// </summary>
        public int Index;
        public PartNoData _Part;
        public PartNoData Part
        {
            get { return _Part; }
        }

        public override string ToString()
        {
            return string.Format("{0}-{1}", Index, _Part == null ? "null" : _Part.PartNo);
        }

        /// <summary>
        /// Unbinds the old part first (its PLCPart and every parameter's PLCSubItem set to null),
        /// then binds the new one, so the part and its parameters point only at this slot. Passing
        /// the same part again skips the unbinding and binds again. Binding looks up each ParamName
        /// in lower case in SubItemDict, so PLCBlockItem must be set before a part with parameters
        /// is bound.
        /// </summary>
        public void SetPart(PartNoData part)
        {
            if (_Part != null && _Part != part)
            {
                _Part.PLCPart = null;
                foreach (PartParamData v in _Part.PartParams)
                {
                    v.PLCSubItem = null;
                }
            }
            _Part = part;
            if (_Part != null)
            {
                _Part.PLCPart = this;
                foreach (PartParamData v in _Part.PartParams)
                {
                    v.PLCSubItem = PLCBlockItem.SubItemDict[v.Config.ParamName.ToLower()];
                }
            }
        }

        public PLCDataBlock PLCBlock;
        public PLCDataBlockItem PLCBlockItem;
        public PLCDataBlockSubItem PartNoItem;

        /// <summary>
        /// 读取PLC中此位置的料号
        /// </summary>
        /// <param name="partno"></param>
        /// <returns></returns>
        public bool CheckPLC(out string partno)
        {
            partno = null;
            // Returns false with partno null when the PLC is missing or disconnected, or when the
            // block read fails.
            if (PLCMgr.PLC == null || !PLCMgr.PLC.Connected) return false;

            if (!PLCBlock.ReadPLC(false)) return false;

            // NUL padding is removed, so an all-zero slot gives an empty string, which
            // LoadPartFromPLC treats as an empty slot.
            partno = PartNoItem.GetString().Replace("\0", "");

            return true;
        }

        /// <summary>
        /// 从PLC读取数据(料号区和对应的工艺区), 增加料号记录,可能还会增加工艺参数
        /// </summary>
        public bool LoadPLCData(string partno)
        {
            PartNoData part;
            //料号不存在则自动生成
            part = PartNoMgr.PartNoDict[partno];
            bool isNew = false;
            // An unknown part number is registered with the smallest free ID before binding, so
            // SetPart can attach its parameters.
            if (part == null)
            {
                part = new PartNoData();
                part.PartID = PartNoMgr.GetNotUsedMinPartID();
                part.PartNo = partno;
                isNew = true;

                PartNoMgr.AddPartNo(part);
            }
            SetPart(part);

            //先更新参数
            foreach (PartParamData cfgdata in part.PartParams)
            {
                if (cfgdata.PLCSubItem == null)
                    continue;

                // Parameters tied to a tank type are decoded with the tank ID and decimal count;
                // the others without them.
                if (cfgdata.Config.TankType == null)
                {
                    cfgdata.PLCValue = cfgdata.PLCSubItem.GetLocalDoubleValue();
                }
                else
                {
                    int tankId = cfgdata.Config.TankType.ID;
                    cfgdata.PLCValue = cfgdata.PLCSubItem.GetLocalDoubleValue(tankId, cfgdata.Config.Formatpoint);
                }

                // Goes through the LocalValue setter, so the local copy may be rounded by the
                // parameter's format while PLCValue keeps the decoded value.
                cfgdata.LocalValue = cfgdata.PLCValue;
            }

            part.LastUpdTime = DateTime.Now;

            if (isNew)
                logger.Debug(string.Format("从PLC读取并生成料号[{0}-{1}],内容[{2}]", part.PartID, part.PartNo, part.GetContent()));

            // Saved on every load, not only for new parts, with LastUpdTime set to now.
            part.SaveToDB();

            return true;
        }

        /// <summary>
        /// 写数据到PLC料号区，一次写一个位置的所有参数
        /// </summary>
        /// <returns></returns>
        public bool WriteToPLC(out string Msg)
        {
            Msg = "";
            try
            {
                // With no part bound, the whole slot is zeroed and written, which clears the part
                // number and every parameter.
                if (_Part == null)
                {
                    //清空此位置
                    PLCBlock.SetDatas(new byte[PLCBlock.Datas.Length]);
                    return PLCBlock.PLC.WriteBytes("Part" + Index.ToString(), PLCBlock.StartAddr, PLCBlock.Datas);
                }

                //料号
                byte[] partbytes = ByteUtils.StrToBytes(_Part.PartNo);
                // Copies the part-number bytes into the fixed-width field; longer strings are cut
                // off and the rest is zero-filled. Example: 4 bytes in a 20-byte field leave 16
                // zero bytes.
                for (int i = 0; i < PartNoItem.Datas.Length; i++)
                {
                    if (i < partbytes.Length)
                        PartNoItem.Datas[i] = partbytes[i];
                    else
                    {
                        PartNoItem.Datas[i] = 0;
                    }
                }
                // Subitem buffers are copied into the block buffer at their ByteIndex, so all
                // fields go out in a single WriteBytes call.
                Array.Copy(PartNoItem.Datas, 0, PLCBlock.Datas, PartNoItem.ByteIndex, PartNoItem.Datas.Length);

                //参数
                foreach (PartParamData cfgdata in _Part.PartParams)
                {
                    // Unbound parameters keep whatever bytes the block buffer already holds.
                    if (cfgdata.PLCSubItem == null)
                        continue;

                    if (cfgdata.Config.TankType == null)
                        cfgdata.PLCSubItem.SetLocalDoubleValue(cfgdata.LocalValue);
                    else
                    {
                        int tankId = cfgdata.Config.TankType.ID;
                        cfgdata.PLCSubItem.SetLocalDoubleValue(tankId, cfgdata.LocalValue, cfgdata.Config.Formatpoint);
                    }

                    //一起写入
                    Array.Copy(cfgdata.PLCSubItem.Datas, 0, PLCBlock.Datas, cfgdata.PLCSubItem.ByteIndex, cfgdata.PLCSubItem.Datas.Length);
                }

                return PLCBlock.PLC.WriteBytes("Part" + Index.ToString(), PLCBlock.StartAddr, PLCBlock.Datas);
            }
            catch (Exception err)
            {
                // Any exception becomes a false return, with its message in Msg.
                logger.Debug(err.ToString());
                Msg = err.Message;
                return false;
            }
        }

        /// <summary>
        /// 此位置的生产流程
        /// </summary>
        public AppData.Flow.PlatingRoute Route
        {
            get
            {
                // Null when no part is bound; otherwise the route stored under the part's
                // FlowCode.
                return this.Part == null ? null : Flow.RouteMgr.RouteCfgs[this.Part.FlowCode];
            }
        }

    }
}
