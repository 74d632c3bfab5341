/*
 * Loads and saves one license key stored in Cfg\License.xml under the application base directory.
 * Init reads the file into the static LincenseKey, and SaveLincese writes the current LincenseKey
 * back as a new data/lincense document.
 */
using System;
using System.IO;
using System.Xml;

namespace AppComm.Comm
{
	public class LincenseMgr
	{
		#region 数据定义
		/// <summary>
		/// 授权许可Key
		/// </summary>
		public static string LincenseKey = "";
		#endregion

		#region 摘要
		public static void Init()
		{
			
			// 从XML文件中加载配置信息
			string strFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cfg\\License.xml");
			try
			{
				XmlDocument doc = new XmlDocument();
				// Stops Load from fetching external resources such as DTDs.
				doc.XmlResolver = null;
				doc.Load(strFile);
				ReadXmlDoc(doc);
			}
			catch (Exception ex)
			{
				// Any load or parse failure becomes a plain Exception carrying only the inner
				// message.
				throw new Exception(string.Format("读取Lincense文件失败:{0}", ex.Message));
			}
		}
		#endregion


		#region 读取XML数据
		/// <summary>
		/// 读取XML数据
		/// </summary>
		/// <param name="doc"></param>
		private static void ReadXmlDoc(XmlDocument doc)
		{
			XmlNode node = doc.SelectSingleNode("/data/lincense");
			// A missing node gives an empty key, not null.
			LincenseKey = node == null ? "" : node.InnerText;
		}
		#endregion

		#region 保存Lincese
		/// <summary>
		/// 保存Lincese
		/// </summary>
		public static void SaveLincese()
		{
			XmlDocument doc = new XmlDocument();
			XmlNode rootNode = doc.CreateElement("data");
			doc.AppendChild(rootNode);
			XmlNode itemNode = doc.CreateElement("lincense");
			itemNode.InnerText = LincenseKey;
			rootNode.AppendChild(itemNode);
			// Replaces the whole file, dropping any other content it held.
			doc.Save(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cfg\\License.xml"));
		}
		#endregion
	}
}
