/*
 * Reads and writes runtime settings in Cfg\Runtime.xml under the application base directory. Init
 * only resolves the path, and it logs any exception at debug level instead of rethrowing it.
 * SaveRuntime overwrites the file with a config root that holds one empty system element.
 */
using System;
using ClientUtil.LogUtil;
using System.Xml;
using System.IO;
using ClientUtil.Comm;

namespace AppComm.Config
{
    /// <summary> 运行时的配置
    /// 
    /// </summary>
    public class RuntimeConfig
    {
        public static void Init()
        {
            PlatingLog log = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "RuntimeConfig");
            string filepath = Path.Combine(
                    AppDomain.CurrentDomain.BaseDirectory, @"Cfg\Runtime.xml");
            try
            {
              
            }
            catch (Exception ex)
            {
               log.Debug(ex.ToString());
            }
         
        }

        public static void SaveRuntime()
        {
            string filepath = Path.Combine(
                  AppDomain.CurrentDomain.BaseDirectory, @"Cfg\Runtime.xml");
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("config");
            doc.AppendChild(root);
            XmlElement node_sys = doc.CreateElement("system");
            root.AppendChild(node_sys);
            // Save replaces any existing file at this path and throws if the Cfg folder does not
            // exist.
            doc.Save(filepath);
        }
    }
}
