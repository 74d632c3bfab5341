/*
 * Adds timed data recording to thermostat devices handled by the multi-block device type. After
 * the base type has processed the PLC data, each ThermostateDev is checked against a save
 * interval: its own while running, the type-wide stop interval otherwise. Once a save is due,
 * SaveData pushes the device's limits, set value and actual value into its ThermostateData record.
 * The per-device interval, record and tank are set up in ThermostateDev.Init, which must run
 * before any save.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using ClientUtil.Comm;

using AppData.Flow;
using AppData.Line;
using AppData.Config;

namespace AppData.Dev
{
    public class ThermostateDevType : MultiBlockDevType
    {
        public double StopDataInterval = 0;
        public override void Init(XmlNode cfgRoot)
        {
            base.Init(cfgRoot);
            StopDataInterval = CommUtils.GetDoubleNodeAttr(cfgRoot, "stopdatainterval");
        }

        public override bool ProcessPLCDatas(List<PLCDataBlock> datas, bool isFirst, DictionaryEx<string, object> args)
        {
            bool ret = base.ProcessPLCDatas(datas, isFirst, args);
            double dataInter;
            // Every device in Devs must be a ThermostateDev, because the loop casts each entry.
            foreach (ThermostateDev dev in this.Devs)
            {
                dataInter = dev.IsRunning ? dev.DataInterval : StopDataInterval;
                // An interval of 0 turns saving off for that state. Example: with interval 60 and
                // the last save 45 s ago the device is skipped; at 61 s SaveData runs and the
                // count restarts.
                if (dataInter == 0) continue;
                if ((DateTime.Now - dev.LastDataTime).TotalSeconds < dataInter) continue;
                dev.SaveData();
            }
            return ret;
        }    

    }

    public class ThermostateDev : BaseDev
    {
        public double DataInterval = 0;
        /// <summary>
        /// Set at construction, so the first save waits a full interval after the device is
        /// created.
        /// </summary>
        public DateTime LastDataTime = DateTime.Now;

        public ThermostateDev(BaseDeviceType devType) : base(devType) { }

        double _ConfigValue;
        /// <summary>
        /// 设置值
        /// </summary>
        public double ConfigValue
        {
            get { return _ConfigValue; }
            set { _ConfigValue = value; }
        }

        double _ActualValue;
        /// <summary>
        /// 实际值
        /// </summary>
        public double ActualValue
        {
            get { return _ActualValue; }
            set { _ActualValue = value; }
        }

        double _UpLimit;
        /// <summary>
        /// 上限
        /// </summary>
        public double UpLimit
        {
            get { return _UpLimit; }
            set { _UpLimit = value; }
        }

        double _LowLimit;
        /// <summary>
        /// 下限
        /// </summary>
        public double LowLimit
        {
            get { return _LowLimit; }
            set { _LowLimit = value; }
        }

        bool _CommStatus;
        /// <summary>
        /// 通讯状态
        /// </summary>
        public bool CommStatus
        {
            get { return _CommStatus; }
            set { _CommStatus = value; }
        }

        TankData _Tank;

        public override void Init(XmlNode node)
        {
            base.Init(node);
            this.DataInterval = CommUtils.GetDoubleNodeAttr(node, "datainterval");
            this._procData = new ThermostateData(this);
            // Only the first of the device's tanks is used; with none, saves pass a null fiebar.
            this._Tank = Tanks.Count > 0 ? Tanks[0] : null;
        }

        ThermostateData _procData;
        public ThermostateData ProcData
        {
            get
            {
                return this._procData;
            }
        }

        /// <summary>
        /// 保存数据(实际值)
        /// </summary>
        /// <returns></returns>
        public bool SaveData()
        {
            // The timestamp is taken before saving, so the next interval counts from this call.
            this.LastDataTime = DateTime.Now;
            // InitTemperature is called only when a limit or the set value differs from what the
            // record holds; unchanged settings go straight to RecvTemperature.
            if (this._procData.TempMin != this.LowLimit || this._procData.TempMax != this.UpLimit
                || this._procData.StdValue != this.ConfigValue)
            {
                this._procData.InitTemperature(this.LowLimit, this.UpLimit, this.ConfigValue);
            }
            this._procData.RecvTemperature(this._Tank == null ? null : this._Tank.Fiebar, this.ActualValue);
            // Always returns true.
            return true;
        }

    }
}
