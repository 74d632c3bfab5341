/*
 * Maps trolley state from the PLC "trolley" block onto TrolleyDev objects and keeps each tank's
 * back-reference to the trolley standing over it. Init resolves the block's four sub-items and
 * builds one TrolleyDev per devs/item. ProcessPLCDatas then reads position and action values for
 * each device Index; in test mode it first writes each trolley's initial tank as its current and
 * destination position. Setting CurrPos moves the tank link, while registered device exceptions
 * drive HasError.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using AppData.Line;
using AppData.Config;

using ClientUtil.Comm;
using AppData.Flow;

namespace AppData.Dev
{
    public class TrolleyDevType : BaseDeviceType
    {
        public PLCDataBlock Block_Trolley;
        public PLCDataBlockSubItem TrolleyCurrPos;
        public PLCDataBlockSubItem TrolleyDestPos;
        public PLCDataBlockSubItem TrolleyCurrAction;
        public PLCDataBlockSubItem TrolleyDestAction;

        public override void Init(XmlNode cfgRoot)
        {
            Block_Trolley = PLCConfig.GetBlock("trolley");
            // Unlike the switch type, the block is initialised with 1 every time Init runs, and
            // all four sub-items are looked up in its first item.
            Block_Trolley.Init(1);

            TrolleyCurrPos = Block_Trolley.Items[0].SubItemDict["currpos"];
            TrolleyDestPos = Block_Trolley.Items[0].SubItemDict["destpos"];
            TrolleyCurrAction = Block_Trolley.Items[0].SubItemDict["curraction"];
            // The destination action is read from the sub-item keyed "nextaction".
            TrolleyDestAction = Block_Trolley.Items[0].SubItemDict["nextaction"];

            this.Devs.Clear();

            TrolleyDev dev;
            int tankid;
            TankData tank;
            foreach (XmlNode node in cfgRoot.SelectNodes("devs/item"))
            {
                dev = new TrolleyDev(this);
                dev.ID = CommUtils.GetNodeAttr(node, "id");
                dev.Index = CommUtils.GetIntNodeAttr(node, "index", 0);
                dev.Title = CommUtils.GetNodeAttr(node, "title");                
                // init is the tank ID written as the starting position by WriteTestData; it
                // defaults to 0.
                dev.InitTankID = CommUtils.GetIntNodeAttr(node, "init", 0);
                string[] tkids = CommUtils.GetNodeAttr(node, "tankids").Split(',');
                foreach (string tkid in tkids)
                {
                    if (int.TryParse(tkid, out tankid))
                    {
                        tank = LineMgr.GetTank(tankid);
                        if (tank != null) dev.Tanks.Add(tank);
                    }
                }
                this.Devs.Add(dev);
            }
        }

        public override bool ProcessPLCDatas(List<PLCDataBlock> datas, bool isFirst, DictionaryEx<string, object> args)
        {
            // Reads go through the shared DevMgr.Trolley instance rather than this object or the
            // datas argument. After a failed block read nothing changes, and success is still
            // reported.
            if (!DevMgr.Trolley.Block_Trolley.ReadSucc) return true;
            // Test data is written only on the first pass and only in test mode, before positions
            // are read back.
            if (isFirst && RouteMgr.TestMode)
            {
                WriteTestData();
            }
            int destact;
            foreach (TrolleyDev dev in DevMgr.Trolley.Devs)
            {
                // Positions arrive as doubles and are truncated to UInt16; assigning CurrPos also
                // re-links the tank under the trolley.
                dev.CurrPos = (UInt16)DevMgr.Trolley.TrolleyCurrPos.GetLocalDoubleValue(dev.Index);
                dev.DestPos = (UInt16)DevMgr.Trolley.TrolleyDestPos.GetLocalDoubleValue(dev.Index);
                try
                {
                    // Casting an int to an enum never throws in C#, so the catch only handles
                    // failures of the read itself. An undefined code is kept as an unnamed
                    // TrolleyAction, which GetActionText shows as the no-action label.
                    dev.CurrAction = (TrolleyAction)(int)DevMgr.Trolley.TrolleyCurrAction.GetLocalDoubleValue(dev.Index);
                }
                catch { dev.CurrAction = TrolleyAction.NoAction; }
                try
                {
                    destact = (int)DevMgr.Trolley.TrolleyDestAction.GetLocalDoubleValue(dev.Index);
                    dev.DestAction = (TrolleyNextAction)destact;
                }
                catch { dev.DestAction = TrolleyNextAction.Wait; }
            }
            return true;
        }

        public void WriteTestData()
        {
            UInt16 val;
            string addr;
            bool succ;
            foreach (TrolleyDev dev in DevMgr.Trolley.Devs)
            {
                // GetPLCValue turns the initial tank ID into the value written to the PLC. The
                // same value goes to both the current and the destination position address, so
                // each trolley then reads back equal current and destination positions.
                val = Block_Trolley.GetPLCValue((UInt16)dev.InitTankID);
                addr = TrolleyCurrPos.GetAddr(dev.Index);
                succ = PLCMgr.PLC.WriteUInt16("CurrPos", addr, val);
                val = DevMgr.Trolley.Block_Trolley.GetPLCValue((UInt16)dev.InitTankID);
                addr = TrolleyDestPos.GetAddr(dev.Index);
                succ = succ && PLCMgr.PLC.WriteUInt16("DestPos", addr, val);
            }
        }
    }

    public class TrolleyDev : BaseDev
    {
        public string ID;
        public FiebarData Fiebar;
        public int InitTankID;

        public TrolleyDev(BaseDeviceType devType) : base(devType) { }

        private UInt16 _CurrPos;
        public UInt16 CurrPos
        {
            get { return _CurrPos; }
            set 
            {
                // The raw value is stored even when no tank matches it; in that case the tank link
                // is cleared.
                _CurrPos = value;
                TankData tank = LineMgr.GetTank(_CurrPos);
                // Returning early leaves the back-reference alone when the tank is unchanged.
                // Otherwise the old tank drops its Trolley link before the new one is set, so this
                // trolley is linked from at most the one tank it is over.
                if (this.CurrTank == tank) return;
                if (this.CurrTank != null) this.CurrTank.Trolley = null;
                this.CurrTank = tank;
                if (this.CurrTank != null) this.CurrTank.Trolley = this;
            }
        }
        public TrolleyAction CurrAction = TrolleyAction.NoAction;
        private TankData CurrTank;

        public UInt16 DestPos;
        public TrolleyNextAction DestAction = TrolleyNextAction.Wait;

        private List<DeviceExp> DevExps = new List<DeviceExp>();
        public bool HasError
        {
            // True while at least one device exception is registered and not yet finished.
            get { return DevExps.Count > 0; }
        }

        public void AddDevExp(DeviceExp exp)
        {
            // Duplicates, as judged by DeviceExp's equality, are not added again, so one
            // FinishDevExp call clears an exception.
            if (this.DevExps.IndexOf(exp) == -1) this.DevExps.Add(exp);
        }

        public void FinishDevExp(DeviceExp exp)
        {
            this.DevExps.Remove(exp);
        }

        #region Static
        public static string GetActionText(TrolleyAction action)
        {
            switch (action)
            {
                case TrolleyAction.Up: return "上升";
                case TrolleyAction.Down: return "下降";
                case TrolleyAction.Forward: return "前进";
                case TrolleyAction.Back: return "后退";
                case TrolleyAction.Stop: return "停止";
                // Any value without a named case, including PLC codes that match no member, gets
                // the no-action label.
                default: return "无动作";  
            }
        }

        public static string GetNextActionText(TrolleyNextAction action)
        {
            switch (action)
            {
                case TrolleyNextAction.Up: return "上升";
                case TrolleyNextAction.Down: return "下降";
                case TrolleyNextAction.Move: return "移动";
                case TrolleyNextAction.Wait: return "等待";
                // Unnamed values get the final label here, not the wait label.
                default: return "完成";
            }
        }
        #endregion
    }
}
