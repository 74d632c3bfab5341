/*
 * Builds a switch-type device family from XML and copies bit values from one PLC data block into
 * boolean properties of its devices. Init resolves the block and builds one status config per
 * cols/item, each tied to a sub-item of the block and to a property name. It also builds one
 * SwitchDev per devs/item. ProcessPLCDatas then, for every config and device, looks up the named
 * property by reflection and writes the bit found at the device's Index, so Init must run first.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;

using ClientUtil.Comm;

using AppData.Flow;
using AppData.Line;
using AppData.Config;

namespace AppData.Dev
{
    public class SwitchDeviceType : BaseDeviceType
    {
        public string BlockName;
        public PLCDataBlock PLCBlock;

        public List<SwitchDevStatusConfig> StatusCfgs = new List<SwitchDevStatusConfig>();

        public override void Init(XmlNode cfgRoot)
        {
            this.DevClassName = "AppData.Dev.SwitchDev";
            BlockName = CommUtils.GetNodeAttr(cfgRoot, "block");
            PLCBlock = PLCConfig.GetBlock(BlockName);
            // The block is set up with 1 only when it has not been set up yet, so a block already
            // initialised elsewhere is not initialised again. A missing block leaves every
            // BlockSubItem null.
            if (PLCBlock != null && !PLCBlock.HasInited) PLCBlock.Init(1);
            SwitchDevStatusConfig col;
            foreach (XmlNode coNode in cfgRoot.SelectNodes("cols/item"))
            {
                col = new SwitchDevStatusConfig();
                col.Name = CommUtils.GetNodeAttr(coNode, "name");
                col.Desc = CommUtils.GetNodeAttr(coNode, "desc");
                col.BlockItemName = CommUtils.GetNodeAttr(coNode, "blockitem");
                // Every sub-item is taken from Items[0], the block's first item; the bit for each
                // device is chosen later by its Index, not here.
                col.BlockSubItem = PLCBlock == null ? null : PLCBlock.Items[0].SubItemDict[col.BlockItemName];
                col.Property = CommUtils.GetNodeAttr(coNode, "property");
                // Flags are true only for the exact text "1"; any other value, including "true",
                // gives false.
                col.CanClick = CommUtils.GetNodeAttr(coNode, "canclick") == "1";
                col.ColType = CommUtils.GetNodeAttr(coNode, "type");
                col.Refresh = CommUtils.GetNodeAttr(coNode, "refresh") == "1";
                col.OnImage = CommUtils.GetNodeAttr(coNode, "onimg");
                col.OffImage = CommUtils.GetNodeAttr(coNode, "offimg");
                col.Text = CommUtils.GetNodeAttr(coNode, "text");
                StatusCfgs.Add(col);
            }
            SwitchDev dev;
            foreach (XmlNode node in cfgRoot.SelectNodes("devs/item"))
            {
                dev = new SwitchDev(this);
                dev.Index = CommUtils.GetIntNodeAttr(node, "index");
                // The device title comes from the desc attribute.
                dev.Title = CommUtils.GetNodeAttr(node, "desc");
                this.Devs.Add(dev);
            }
        }

        public override bool ProcessPLCDatas(List<PLCDataBlock> datas, bool isFirst, DictionaryEx<string, object> args)
        {
            PropertyInfo pty;
            bool val;
            foreach (SwitchDevStatusConfig col in this.StatusCfgs)
            {
                // When the block has no new read since the last pass, no property is touched, so
                // devices keep their previous values.
                if (!PLCBlock.isNewRead) continue;
                foreach (BaseDev dev in this.Devs)
                {
                    // The property name must match a public bool property of the device, such as
                    // Status1 to Status3; other names or types are skipped without a message.
                    pty = dev.GetType().GetProperty(col.Property);
                    if (pty == null) continue;
                    if (pty.PropertyType != typeof(bool)) continue;
                    try
                    {
                        // GetBitValue reports whether a bit was obtained for this Index, and on
                        // false the property keeps its old value. Any exception, for instance from
                        // a null BlockSubItem, is only logged at debug level, and the loop goes on
                        // with the next device.
                        if (!col.BlockSubItem.GetBitValue(dev.Index, out val)) continue;
                        pty.SetValue(dev, val, null);
                    }
                    catch (Exception ex)
                    {
                        logger.Debug(string.Format("Dev[{0}]Set Property[{1}]Value Fail:{2}", dev.Title, col.Property, ex.Message));
                    }
                }
            }
            // Always reports success, whatever was skipped or failed.
            return true;
        }
    }

    public class SwitchDev : BaseDev
    {
        public SwitchDev(BaseDeviceType devType) : base(devType) { }

        bool _Status1;
        public bool Status1
        {
            get { return _Status1; }
            set { _Status1 = value; }
        }

        bool _Status2;
        public bool Status2
        {
            get { return _Status2; }
            set { _Status2 = value; }
        }

        bool _Status3;
        public bool Status3
        {
            get { return _Status3; }
            set { _Status3 = value; }
        }

    }

    public class SwitchDevStatusConfig
    {
        public string Name;
        public string Desc;
        public string BlockItemName;
        public PLCDataBlockSubItem BlockSubItem;
        public bool CanClick;
        public string Property;
        public string ColType;
        public bool Refresh;

        public string OnImage;
        public string OffImage;

        public string Text;
    }

    public class SwitchDevStatus
    {
        public SwitchDevStatusConfig Cfg;
        public bool Value;
    }
}
