/*
 * Loads device connection settings from Cfg\Communication.xml into the static Items map keyed by
 * device name, and writes edited items back into the loaded document. Init must run first: it
 * keeps the parsed document in _xml. SaveToXml then updates that same document in place and
 * returns it without writing any file.
 */
using System;
using ClientUtil.Comm;
using System.IO;
using System.Xml;

namespace AppComm.Config
{
    public class CommunicationConfig
    {
        private static ClientUtil.LogUtil.PlatingLog logger;
        
        public static DictionaryEx<string, CommunicationItem> Items = new DictionaryEx<string, CommunicationItem>();

        /// <summary>
        /// Each item element under /config/devices becomes one CommunicationItem, and a repeated
        /// name replaces the earlier one. Any failure is logged and rethrown, leaving Items with
        /// whatever was added before it.
        /// </summary>
        public static void Init()
        {
            logger = ClientUtil.LogUtil.LogFactory.GetLog(ClientUtil.LogUtil.LogFactory.DEFAULT_LOG, "CommunicationConfig");

            Items.Clear();

            string cfgpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cfg\\Communication.xml");

            try
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.Load(cfgpath);
                _xml = xdoc;
                var xnode = xdoc.SelectSingleNode("/config/devices");

                foreach (XmlNode node in xnode.SelectNodes("item"))
                {
                    CommunicationItem item = new CommunicationItem();
                    item.Name = CommUtils.GetNodeAttr(node, "name");
                    item.Description = CommUtils.GetNodeAttr(node, "desc");
                    item.PLCType = CommUtils.GetNodeAttr(node, "plctype");
                    
                    var xnode2 = node.SelectSingleNode("param");
                    var ip = CommUtils.GetNodeAttr(xnode2, "ip");
                    // The connection kind comes only from the ip attribute: missing or empty means
                    // a serial port, otherwise IP and port. The iscom attribute that SaveToXml
                    // writes is not read here.
                    item.IsComm = string.IsNullOrEmpty(ip);
                    if (item.IsComm)
                    {
                        CommUtils.ReadComConfig(xnode2, out item.ComName, out item.CommBaudRate,
                            out item.ComParity, out item.ComDataBits, out item.ComStopBits);
                    }
                    else
                    {
                        item.IP = ip;
                        item.Port = CommUtils.GetIntNodeAttr(xnode2, "port");
                    }
                    Items[item.Name] = item;
                }
            }
            catch (Exception ex)
            {
                logger.Debug(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Set by Init and edited in place by SaveToXml, so successive saves accumulate their
        /// changes in one document.
        /// </summary>
        private static XmlDocument _xml;

        /// <summary>
        /// Matches each item to an existing element by name ignoring case, or appends a new one.
        /// Elements whose names are no longer in Items are kept, and plctype is not written.
        /// </summary>
        public static XmlDocument SaveToXml()
        {
            var xnode = _xml.SelectSingleNode("/config/devices");
            XmlElement xele2 = xnode as XmlElement;

            foreach (var item in Items.Values)
            {
                XmlElement xele = null;
                XmlNode node2 = null;
                foreach (XmlNode node in xnode.SelectNodes("item"))
                {
                    if (item.Name.Equals(CommUtils.GetNodeAttr(node, "name"), StringComparison.OrdinalIgnoreCase))
                    {
                        node2 = node;
                        xele = node as XmlElement;
                        break;
                    }
                }

                if (xele == null)
                {
                    xele = _xml.CreateElement("item");
                    xele.SetAttribute("name", item.Name);
                    xele2.AppendChild(xele);
                }

                xele.SetAttribute("iscom", item.IsComm ? "1" : "0");
                xele.SetAttribute("desc", item.Description);

                var node3 = xele.SelectSingleNode("param");
                var xele3 = node3 as XmlElement;
                if (xele3 == null)
                {
                    xele3 = _xml.CreateElement("param");
                    xele.AppendChild(xele3);
                }
                if (item.IsComm)
                {
                    // Removing ip keeps a later Init reading this device as serial; a port
                    // attribute left from earlier stays in place.
                    xele3.RemoveAttribute("ip");
                    xele3.SetAttribute("name", item.ComName);
                    xele3.SetAttribute("rate", item.CommBaudRate.ToString());
                    xele3.SetAttribute("parity", item.ComParity.ToString());
                    xele3.SetAttribute("databit", item.ComDataBits.ToString());
                    xele3.SetAttribute("stopbit", ((int)item.ComStopBits).ToString());
                }
                else
                {
                    // Serial attributes from an earlier setting stay, and Init ignores them
                    // because ip is now set.
                    xele3.SetAttribute("ip", item.IP);
                    xele3.SetAttribute("port", item.Port.ToString());
                }
            }
            return _xml;
        }
    }

    public class CommunicationItem
    {
        public string ID;

        public string Name;
        public string Description;

        public bool IsComm;
        public string PLCType;
        public string Param;

        public string ComName;
        public int CommBaudRate;
        public System.IO.Ports.Parity ComParity;
        public int ComDataBits;
        public System.IO.Ports.StopBits ComStopBits;

        public string IP;
        public int Port;
        
        /// <summary>
        /// List and combo controls that display items through ToString show the description.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }
    }
}
