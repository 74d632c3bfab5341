/*
 * Builds exchange devices from XML: each devs/item becomes an ExchangeDev with an index, a title
 * and the line tanks named in its tankids attribute.
 */
using System;
using System.Xml;

using ClientUtil.Comm;

using AppData.Flow;
using AppData.Line;
using AppData.Config;

namespace AppData.Dev
{
    public class ExchangeDevType : BaseDeviceType
    {
        public override void Init(XmlNode cfgRoot)
        {
            // Clearing first means a second Init call replaces the device list instead of
            // appending to it.
            this.Devs.Clear();

            ExchangeDev dev;
            int tankid;
            TankData tank;
            foreach (XmlNode node in cfgRoot.SelectNodes("devs/item"))
            {
                dev = new ExchangeDev(this);
                dev.Index = CommUtils.GetIntNodeAttr(node, "index", 0);
                dev.Title = CommUtils.GetNodeAttr(node, "title");
                // Example: tankids "3,4,x" adds tanks 3 and 4 if LineMgr knows them; the
                // non-numeric part and unknown IDs are dropped without error.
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
    }

    public class ExchangeDev : BaseDev
    {
        public ExchangeDev(BaseDeviceType devType) : base(devType) { }
    }
}
