/*
 * Collects the static helpers the client uses for serial-port settings, XML configuration
 * attributes, string and number formatting, process and port checks, file listing and lookups in
 * nested data. The XML attribute readers return "", 0 or a given default instead of throwing when
 * the node, attribute or text is missing or bad. ReadComConfig builds serial settings from such
 * attributes, but it parses the rate and data bits strictly. XmlToDictionary and DictionaryToXml
 * are instance methods that convert a two-level map to XML and back, with a type attribute per
 * value so that booleans, dates and numbers round-trip. The shared basearr_16 table supplies the
 * digits for hex parsing.
 */
using System;
using System.Collections;
using System.IO.Ports;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using System.IO;
using System.Drawing;
using System.Data;
using System.Text;

namespace ClientUtil.Comm
{
    public class CommUtils
    {
        /// <summary>
        /// 将整型数组转化为字符串
        /// </summary>
        /// <param name="arr">整型数组</param>
        public static string IntArrayToStr(int[] arr)
        {
            // The first element starts the string and every later element is preceded by a comma,
            // so {1, 2, 3} gives "1,2,3" and an empty array gives "".
            string str = "";
            foreach (int i in arr)
                str = string.IsNullOrEmpty(str) ? i.ToString() : str + "," + i.ToString();
            return str;
        }

        /// <summary>
        /// 将字符串转为整型数组
        /// </summary>
        /// <param name="str">字符串</param>
        public static int[] StrToIntArray(string str)
        {
            // Entries that fail to parse stay 0. For example, "1,x,3" gives {1, 0, 3}, and ""
            // gives a single element {0}.
            String[] arr = str.Split(new char[] { ',' });
            int[] values = new int[arr.Length];
            for (int i = 0; i < values.Length; i++)
            {
                int.TryParse(arr[i], out values[i]);
            }
            return values;
        }

        /// <summary>
        /// 获取文件夹中的全部文件
        /// </summary>
        /// <param name="dirname">文件夹名</param>
        public static List<string> GetDirFiles(string dirname)
        {
            List<string> newlist = new List<string>();
            DirectoryInfo dir = new DirectoryInfo(dirname);
            // Files in the top directory come first, then the whole tree under each subdirectory.
            // The result is the same set that AllDirectories on the root would give, but in that
            // order.
            FileInfo[] fileinfos = dir.GetFiles("*.*", SearchOption.TopDirectoryOnly);
            foreach (FileInfo finfo in fileinfos)
                newlist.Add(finfo.FullName);
            DirectoryInfo[] dirinfos = dir.GetDirectories();
            foreach (DirectoryInfo dinfo in dirinfos)
            {
                fileinfos = dinfo.GetFiles("*.*", SearchOption.AllDirectories);
                foreach (FileInfo finfo in fileinfos)
                    newlist.Add(finfo.FullName);
            }
            return newlist;
        }

        /// <summary>
        /// 获取文件夹中的全部文件信息
        /// </summary>
        /// <param name="dirname">文件夹名</param>
        public static List<FileInfo> GetDirFilesInfo(string dirname)
        {
            List<FileInfo> newlist = new List<FileInfo>();
            DirectoryInfo dir = new DirectoryInfo(dirname);
            // The traversal and order are the same as in GetDirFiles, but the FileInfo objects are
            // kept instead of their full paths.
            FileInfo[] fileinfos = dir.GetFiles("*.*", SearchOption.TopDirectoryOnly);
            foreach (FileInfo finfo in fileinfos)
                newlist.Add(finfo);
            DirectoryInfo[] dirinfos = dir.GetDirectories();
            foreach (DirectoryInfo dinfo in dirinfos)
            {
                fileinfos = dinfo.GetFiles("*.*", SearchOption.AllDirectories);
                foreach (FileInfo finfo in fileinfos)
                    newlist.Add(finfo);
            }
            return newlist;
        }

        /// <summary>
        /// 检查网络地址是否可访问
        /// </summary>
        /// <param name="ip">IP</param>
        public static bool CheckIPConnect(string ip)
        {
            // Any exception, such as an unresolvable host name, is reported as unreachable rather
            // than passed to the caller.
            try
            {
                Ping ping = new Ping();
                PingReply pr = ping.Send(ip);
                return pr.Status == IPStatus.Success;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 获取窗体上的所有控件
        /// </summary>
        /// <param name="frm">窗体</param>
        public static Control[] GetAllControls(Form frm)
        {
            // The ArrayList collects controls depth-first, so each parent comes before its
            // children. It is then converted to a typed array.
            ArrayList allControls = new ArrayList();
            GetAllControls(frm.Controls, allControls);
            return (Control[])allControls.ToArray(typeof(Control));
        }

        /// <summary>
        /// 获取控件集合中的所有控件
        /// </summary>
        /// <param name="controls">控件集合</param>
        /// <param name="list">结果列表</param>
        public static void GetAllControls(Control.ControlCollection controls, ArrayList list)
        {
            // Recurses only into controls that have children, adding each control before its own
            // subtree.
            foreach (Control cont in controls)
            {
                list.Add(cont);
                if (cont.HasChildren)
                {
                    GetAllControls(cont.Controls, list);
                }
            }
        }

        /// <summary>
        /// 设置自动启动
        /// </summary>
        /// <param name="KeyName">键名</param>
        /// <param name="AutoStart">是否启动</param>
        public static void CreateAutoStart(string KeyName, bool AutoStart)
        {
            // The entry goes under HKEY_LOCAL_MACHINE, so it applies to every user of the machine.
            // Writing there needs rights to open the key for writing.
            RegistryKey HKLMachine = Registry.LocalMachine;
            RegistryKey Autostart = null;
            string RootName = @"Software\Microsoft\Windows\CurrentVersion\Run";

            if (AutoStart)
            {
                Autostart = HKLMachine.OpenSubKey(RootName, true);
                // The Run key is created if it is missing, and the value is set to the current
                // executable's path.
                if (Autostart == null)
                {
                    Autostart = HKLMachine.CreateSubKey(RootName);
                }
                Autostart.SetValue(KeyName, Application.ExecutablePath);
                Autostart.Close();
            }
            else
            {
                Autostart = HKLMachine.OpenSubKey(RootName, true);
                if (Autostart != null)
                {
                    // throwOnMissingValue is false, so removing an entry that does not exist does
                    // nothing.
                    Autostart.DeleteValue(KeyName, false);
                    Autostart.Close();
                }
            }

            HKLMachine.Close();
        }

        /// <summary>
        /// 将字典值转为Array
        /// </summary>
        /// <param name="dict">字典</param>
        public static object[] GetDictArray(Dictionary<string, Object> dict)
        {
            // The values are copied in the dictionary's enumeration order, and the keys are
            // dropped.
            object[] objs = new object[dict.Count];
            dict.Values.CopyTo(objs, 0);
            return objs;
        }

        public static int GetIntField(DataRow row, string FieldName, int DefalultValue)
        {
            // A DBNull field or text that is not an integer falls back to DefalultValue, because
            // TryParse fails on it.
            string str = row[FieldName].ToString();
            int val = 0;
            if (int.TryParse(str, out val))
                return val;
            return DefalultValue;
        }

        public static int GetIntValueFromDict(DictionaryEx<string, object> values, string key, int defaultvalue)
        {
            // The default is returned when the dictionary is null, the key is absent, or the
            // value's text does not parse as an int.
            if (values != null && values.ContainsKey(key))
            {
                int iv = 0;
                if (int.TryParse(values[key].ToString(), out iv))
                    return iv;
                else
                    return defaultvalue;
            }
            return defaultvalue;
        }

        public static string GetStringValueFromDict(DictionaryEx<string, object> values, string key)
        {
            if (values != null && values.ContainsKey(key))
            {
                return values[key].ToString();
            }
            return "";
        }

        public static Parity GetParity(string str)
        {
            // The match ignores case, and both a one-letter and a full name are accepted. Anything
            // unrecognised gives Parity.None. str must not be null.
            switch (str.ToUpper())
            {
                case "E":
                case "EVEN":
                    return Parity.Even;
                case "O":
                case "ODD":
                    return Parity.Odd;
                case "M":
                case "MARK":
                    return Parity.Mark;
                case "S":
                case "SPACE":
                    return Parity.Space;
                default:
                    return Parity.None;
            }
        }

        public static StopBits GetStopBits(string str)
        {
            string s = str;
            // "0", "1" and "3" are the only recognised codes. Any other text, including "2" and
            // "1.5", gives StopBits.Two.
            switch (s)
            {
                case "0":
                    return StopBits.None;
                case "1":
                    return StopBits.One;
                case "3":
                    return StopBits.OnePointFive;
                default:
                    return StopBits.Two;
            }
        }

        /// <summary>
        /// 格式化
        /// </summary>
        /// <param name="format">格式化格式</param>
        /// <param name="param">参数</param>
        public static string Format(string format, params object[] param)
        {
            // If string.Format throws, the raw format is returned with the parameter count
            // appended. For example, "a{1}" with one parameter gives "a{1}1".
            try
            {
                return string.Format(format, param);
            }
            catch
            {
                return format + (param == null ? "" : param.Length.ToString());
            }
        }

        /// <summary>
        /// 格式化SQL
        /// </summary>
        /// <param name="sql">格式化格式</param>
        /// <param name="param">参数</param>
        public static string FormatSQL(string sql, object[] param)
        {
            // The placeholders :1, :2 and so on become {0}, {1} and so on. The loop runs from the
            // highest number down so that ":12" is rewritten before ":1" could turn it into
            // "{0}2". Braces already in sql are also read by string.Format as placeholders.
            if (param == null)
                return sql;
            for (int i = param.Length - 1; i >= 0; i--)
            {
                sql = sql.Replace(":" + (i + 1).ToString(), "{" + i.ToString() + "}");
            }
            return string.Format(sql, param);

        }

        /// <summary>
        /// 按分号拼接数组
        /// </summary>
        /// <param name="arr"></param>
        public static string FormatArray(object[] arr)
        {
            if (arr == null)
                return "null";
            string format = "";
            // Builds a format such as "{0};{1};{2}" with one slot per element. An empty array
            // gives an empty format, and so an empty result.
            for (int i = 0; i < arr.Length; i++)
                format = format == "" ? ("{0}") : (format + ";{" + i.ToString() + "}");
            return string.Format(format, arr);
        }

        /// <summary>
        /// 按分号拼接数组
        /// </summary>
        /// <param name="arr"></param>
        public static string FormatArray(char[] arr)
        {
            if (arr == null)
                return "null";
            string str = "";
            // Joins the characters with ";", for example {'a', 'b'} gives "a;b".
            for (int i = 0; i < arr.Length; i++)
                str = str == "" ? arr[i].ToString() : str + ";" + arr[i];
            return str;
        }

        /// <summary>
        /// 按分号拼接列表
        /// </summary>
        /// <param name="arr"></param>
        public static string FormatList(List<object> arr)
        {
            if (arr == null)
                return "null";
            string format = "";
            for (int i = 0; i < arr.Count; i++)
                format = format == "" ? ("{0}") : (format + ";{" + i.ToString() + "}");
            // ToArray turns the list into an object[] so that each item fills its own placeholder.
            return string.Format(format, arr.ToArray());
        }

        /// <summary>
        /// 按分号拼接数组
        /// </summary>
        /// <param name="arr"></param>
        public static string FormatArray(float[] arr)
        {
            if (arr == null)
                return "null";
            string format = "";
            // The values are turned into strings first. A string[] can be passed as the params
            // object[] array, whereas a float[] would be taken as a single argument and leave {1}
            // and the later slots unfilled.
            string []arr_str = new string[arr.Length];
            for (int i = 0; i < arr.Length; i++)
            {
                arr_str[i] = arr[i].ToString();
                format = format == "" ? ("{0}") : (format + ";{" + i.ToString() + "}");
            }
            return string.Format(format, arr_str);
        }

        /// <summary>
        /// Works like the float overload: the values are converted to strings so that each one
        /// fills its own slot.
        /// </summary>
        public static string FormatArray(ushort[] arr)
        {
            if (arr == null)
                return "null";
            string format = "";
            string[] arr_str = new string[arr.Length];
            for (int i = 0; i < arr.Length; i++)
            {
                arr_str[i] = arr[i].ToString();
                format = format == "" ? ("{0}") : (format + ";{" + i.ToString() + "}");
            }
            return string.Format(format, arr_str);
        }

        /// <summary>
        /// Works like the float overload, for uint values.
        /// </summary>
        public static string FormatArray(uint[] arr)
        {
            if (arr == null)
                return "null";
            string format = "";
            string[] arr_str = new string[arr.Length];
            for (int i = 0; i < arr.Length; i++)
            {
                arr_str[i] = arr[i].ToString();
                format = format == "" ? ("{0}") : (format + ";{" + i.ToString() + "}");
            }
            return string.Format(format, arr_str);
        }

        /// <summary>
        /// Works like the float overload, for int values.
        /// </summary>
        public static string FormatArray(int[] arr)
        {
            if (arr == null)
                return "null";
            string format = "";
            string[] arr_str = new string[arr.Length];
            for (int i = 0; i < arr.Length; i++)
            {
                arr_str[i] = arr[i].ToString();
                format = format == "" ? ("{0}") : (format + ";{" + i.ToString() + "}");
            }
            return string.Format(format, arr_str);
        }

        /// <summary>
        /// 格式化byte数据
        /// </summary>
        /// <param name="data"></param>
        public static string FormatByteArray(byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                // Each byte is written as two upper-case hex digits followed by a space. A custom
                // format with no digit placeholders, such as " " or "\n", outputs only that
                // literal text. After every 32nd byte a line break is added.
                sb.Append(data[i].ToString("X02"));
                sb.Append(data[i].ToString(" "));
                if (i % 32 == 31)
                    sb.Append(data[i].ToString("\n"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 程序是否已经启动
        /// </summary>
        /// <returns>是否</returns>
        public static bool ProgramIsStartedEx(string exeName)
        {
            // The current process is excluded by Id, so the result tells whether another instance
            // is running.
            System.Diagnostics.Process cur = System.Diagnostics.Process.GetCurrentProcess();
            if (cur == null)
                return false;
            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
            foreach (System.Diagnostics.Process p in processes)
            {
                System.Diagnostics.ProcessModule module = null;
                try
                {
                    // Reading MainModule can throw for processes that this process may not
                    // inspect. Such processes are skipped.
                    module = p.MainModule;
                }
                catch
                {
                    continue;
                }
                // exeName is compared with the module's full file path, ignoring case, so it must
                // be a full path, not a bare name.
                if (module != null && exeName.Equals(module.FileName, StringComparison.OrdinalIgnoreCase))
                    if (p.Id != cur.Id)
                        return true;
            }
            return false;
        }

        /// <summary>
        /// 程序是否已经启动
        /// </summary>
        /// <returns>是否</returns>
        public static bool ProgramIsStarted(string progName)
        {
            System.Diagnostics.Process cur = System.Diagnostics.Process.GetCurrentProcess();
            if (cur == null)
                return false;
            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
            foreach (System.Diagnostics.Process p in processes)
            {
                // ProcessName has no path and no ".exe" extension, so progName must be given in
                // that form.
                if (progName.Equals(p.ProcessName, StringComparison.OrdinalIgnoreCase))
                    if (p.Id != cur.Id)
                        return true;
            }
            return false;
        }

        /// <summary>
        /// 检查端口是否被占用
        /// </summary>
        /// <param name="Port">端口号</param>
        /// <returns>是否</returns>
        public static bool PortIsUsed(int Port)
        {
            System.Diagnostics.Process MyProcess = new System.Diagnostics.Process();
            MyProcess.StartInfo = new System.Diagnostics.ProcessStartInfo("netstat", "-a");
            MyProcess.StartInfo.CreateNoWindow = true;
            MyProcess.StartInfo.UseShellExecute = false;
            MyProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            MyProcess.StartInfo.RedirectStandardOutput = true;
            MyProcess.Start();
            string results = MyProcess.StandardOutput.ReadToEnd();
            MyProcess.WaitForExit();
            MyProcess.Close();
            // This looks for ":<port>" at the end of the local address column of the netstat text.
            foreach (string line in results.Split('\n'))
            {
                string[] cols = line.Split(new char[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                // EndsWith with a leading colon keeps port 80 from matching ":8080". A port that
                // appears only in the foreign address column is not counted.
                if (cols.Length > 1 && cols[1].EndsWith(":" + Port.ToString()))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 获取节点属性
        /// </summary>
        /// <param name="n">节点</param>
        /// <param name="attrName">属性名</param>
        public static string GetNodeAttr(XmlNode n, string attrName)
        {
            // Returns "" both when the node is null and when the attribute is absent, so callers
            // cannot tell these cases apart from an empty value.
            if (n == null)
                return "";
            XmlAttribute att = n.Attributes[attrName];
            return att == null ? "" : att.Value;
        }

        /// <summary>
        /// 获取节点颜色属性
        /// </summary>
        /// <param name="n">节点</param>
        /// <param name="attrName">属性名</param>
        public static Color GetColorNodeAttr(XmlNode n, string attrName, Color defaultColor)
        {
            if (n == null)
                return defaultColor;
            XmlAttribute att = n.Attributes[attrName];
            string str = att == null ? null : att.Value;
            try
            {
                // ColorTranslator.FromHtml accepts forms such as "#FF0000" or a color name. Text
                // it cannot read throws, and the catch turns that into defaultColor.
                if (!string.IsNullOrEmpty(str))
                    return System.Drawing.ColorTranslator.FromHtml(str);
                return defaultColor;
            }
            catch
            {
                return defaultColor;
            }
        }

        /// <summary>
        /// 获取节点属性
        /// </summary>
        /// <param name="n">节点</param>
        /// <param name="attrName">属性名</param>
        /// <returns>属性值 解析失败则返回0</returns>
        public static double GetDoubleNodeAttr(XmlNode n, string attrName)
        {
            if (n == null)
                return 0;
            XmlAttribute att = n.Attributes[attrName];
            string str = att == null ? null : att.Value;
            double value;
            // TryParse sets value to 0 when it fails, and it reads the text with the current
            // culture.
            double.TryParse(str, out value);
            return value;
        }

        /// <summary>
        /// 获取节点属性
        /// </summary>
        /// <param name="n">节点</param>
        /// <param name="attrName">属性名</param>
        /// <returns>属性值 解析失败则返回默认值</returns>
        public static double GetDoubleNodeAttr(XmlNode n, string attrName, double defaultvalue)
        {
            if (n == null)
                return defaultvalue;
            XmlAttribute att = n.Attributes[attrName];
            string str = att == null ? null : att.Value;
            double value;
            // A missing attribute gives a null string, which TryParse rejects, so the default is
            // returned.
            if (!double.TryParse(str, out value))
                return defaultvalue;
            return value;
        }

        /// <summary>
        /// 获取节点属性
        /// </summary>
        /// <param name="n">节点</param>
        /// <param name="attrName">属性名</param>
        /// <returns>属性值 解析失败则返回0</returns>
        public static int GetIntNodeAttr(XmlNode n, string attrName)
        {
            if (n == null)
                return 0;
            XmlAttribute att = n.Attributes[attrName];
            string str = att == null ? null : att.Value;
            int value;
            // A failed parse leaves value at 0, which is returned.
            int.TryParse(str, out value);
            return value;
        }

        /// <summary>
        /// 获取节点属性
        /// </summary>
        /// <param name="n">节点</param>
        /// <param name="attrName">属性名</param>
        /// <returns>属性值 解析失败则返回0</returns>
        public static ushort GetUInt16NodeAttr(XmlNode n, string attrName)
        {
            if (n == null)
                return 0;
            XmlAttribute att = n.Attributes[attrName];
            string str = att == null ? null : att.Value;
            ushort value;
            // Text outside 0 to 65535, or text that is not a number, gives 0.
            ushort.TryParse(str, out value);
            return value;
        }

        /// <summary>
        /// 获取节点属性
        /// </summary>
        /// <param name="n">节点</param>
        /// <param name="attrName">属性名</param>
        /// <returns>属性值 解析失败则返回默认值</returns>
        public static int GetIntNodeAttr(XmlNode n, string attrName, int defaultvalue)
        {
            if (n == null)
                return defaultvalue;
            XmlAttribute att = n.Attributes[attrName];
            string str = att == null ? null : att.Value;
            int value;
            // A missing or non-integer attribute returns defaultvalue instead of 0.
            if (!int.TryParse(str, out value))
                return defaultvalue;
            return value;
        }

        /// <summary>
        /// 获取指定基数的字符串
        /// </summary>
        /// <param name="srcnum">原始数据</param>
        /// <param name="basenum">基数</param>
        /// <returns>str</returns>
        public static string GetHexString(int srcnum, int basenum)
        {
            // Zero, or a base outside 2 to 36, returns "0". A negative srcnum skips the loop and
            // returns "".
            if (srcnum == 0 || basenum < 2 || basenum > 36)
                return "0";
            string str = "";
            while (srcnum > 0)
            {
                int m = srcnum % basenum;
                // Digits of 10 and above map to letters: 10 + 55 = 65 is 'A' and 35 + 55 = 90 is
                // 'Z'. For example, 255 in base 16 gives 15 twice, so "FF".
                string me = (m < 10) ? m.ToString() : Convert.ToChar(m + 55).ToString();
                str = me + str;
                srcnum /= basenum;
            }
            return str;
        }

        /// <summary>
        /// There is no zero check, so 0 produces no digits and is padded to all '0'. For example,
        /// 255 with length 4 gives "00FF".
        /// </summary>
        public static string GetHex16String(int srcnum, int length)
        {
            int basenum = 16;
            string str = "";
            while (srcnum > 0)
            {
                int shiwei = srcnum % basenum;
                string me = (shiwei < 10) ? shiwei.ToString() : Convert.ToChar(shiwei + 55).ToString();
                str = me + str;
                srcnum /= basenum;
            }
            // A longer result keeps its leading digits. For example, 0x12345 with length 4 gives
            // "1234".
            return str.Length > length ? str.Substring(0, length) : str.PadLeft(length, '0');
        }

        /// <summary>
        /// Works the same as the int overload, but the full unsigned range is converted.
        /// </summary>
        public static string GetHex16String(uint srcnum, int length)
        {
            int basenum = 16;
            string str = "";
            while (srcnum > 0)
            {
                long shiwei = srcnum % basenum;
                string me = (shiwei < 10) ? shiwei.ToString() : Convert.ToChar(shiwei + 55).ToString();
                str = me + str;
                srcnum = (uint)(srcnum / basenum);
            }
            return str.Length > length ? str.Substring(0, length) : str.PadLeft(length, '0');
        }

        /// <summary>
        /// The digit characters come from basearr, and its length is the base. The padding is
        /// always '0', whatever basearr holds. For example, basearr {'0','1'} with 5 and length 4
        /// gives "0101".
        /// </summary>
        public static string GetHexString(int srcnum, char []basearr, int length)
        {
            int basenum = basearr.Length;
            if (srcnum == 0 || basenum < 2 || basenum > 36)
                return "0";
            string str = "";
            while (srcnum > 0)
            {
                int shiwei = srcnum % basenum;
                str = basearr[shiwei] + str;
                srcnum /= basenum;
            }
            return str.Length > length ? str.Substring(0, length) : str.PadLeft(length, '0');
        }

        /// <summary>
        /// Works the same as the padded overload, but returns the digits unpadded.
        /// </summary>
        public static string GetHexString(int srcnum, char[] basearr)
        {
            int basenum = basearr.Length;
            if (srcnum == 0 || basenum < 2 || basenum > 36)
                return "0";
            string str = "";
            while (srcnum > 0)
            {
                int shiwei = srcnum % basenum;
                str = basearr[shiwei] + str;
                srcnum /= basenum;
            }
            return str;
        }

        /// <summary>
        /// 将一个基数内的字符串转为10进制数值
        /// </summary>
        /// <param name="hex">数值字符串</param>
        /// <param name="basearr">基数</param>
        public static int GetHexStringValue(string hex, char[] basearr)
        {
            int value = 0;
            int basenum = basearr.Length;
            int index = 0;
            // Digits are read from right to left, and each one adds its position in basearr times
            // base^index. With the hex digits, "1F" gives 15·1 + 1·16 = 31.
            for (int i = hex.Length - 1; i >= 0; i--)
            {
                char ch = hex[i];
                int pos = -1;
                for (int j = 0; j < basearr.Length; j++)
                {
                    if (ch == basearr[j])
                    {
                        pos = j;
                        break;
                    }
                }
                // Any character not found in basearr makes the whole result 0.
                if (pos == -1)
                    return 0;
                int multi = 1;
                for (int j = 0; j < index; j++)
                    multi *= basenum;
                index++;
                value += pos * multi;
            }
            return value;
        }

        /// <summary>
        /// Works the same as the overload above, with basearr_16 as the digit set. Only upper-case
        /// letters match, so "ff" gives 0.
        /// </summary>
        public static int GetHexStringValue(string hex)
        {
            int value = 0;
            int basenum = basearr_16.Length;
            int index = 0;
            for (int i = hex.Length - 1; i >= 0; i--)
            {
                char ch = hex[i];
                int pos = -1;
                for (int j = 0; j < basearr_16.Length; j++)
                {
                    if (ch == basearr_16[j])
                    {
                        pos = j;
                        break;
                    }
                }
                if (pos == -1)
                    return 0;
                int multi = 1;
                for (int j = 0; j < index; j++)
                    multi *= basenum;
                index++;
                value += pos * multi;
            }
            return value;
        }

        public static string[] Split(string args)
        {
            // A null or empty input gives one empty string, not an empty array.
            if (string.IsNullOrEmpty(args))
                return new string[] { "" };
            // ';' is used as the separator whenever the text contains one; otherwise ','. For
            // example, "a;b,c" gives {"a", "b,c"}.
            return args.Split(new char[] { args.IndexOf(';') >= 0 ? ';' : ',' });            
        }

        public static bool GetDataValue(string datakey, Dictionary<string, object> datas, out object value)
        {
            // The path is split on '.' after lower-casing, so each segment is looked up by its
            // lower-case name. For example, "Cfg.Items[1]" looks up "cfg", then "items", and takes
            // its element 1.
            string[] keys = datakey.ToLower().Split('.');
            Dictionary<string, object> vs = datas;
            value = null;
            object data = null;
            for (int j = 0; j < keys.Length; j++)
            {
                string k1 = keys[j];
                int index = k1.IndexOf('[');
                // A segment that starts with '[' has no name and fails at once.
                if (index == 0)
                    return false;
                int arrindex = -1;
                    
                if (index >= 0)
                {
                    if (k1.Substring(k1.Length - 1, 1) != "]")
                        return false;
                    // The text between '[' and the final ']' must be an integer. A parsed -1 is
                    // treated the same as having no index.
                    string s = k1.Substring(index + 1, k1.Length - index - 2);
                    if (!int.TryParse(s, out arrindex))
                        return false;
                    k1 = k1.Substring(0, index);
                }
                if (!vs.ContainsKey(k1))
                    return false;                
                data = vs[k1];
                if (arrindex != -1)
                {
                    if (!(data is Array))
                        return false;
                    Array arr = data as Array;
                    if (arrindex >= arr.Length)
                        return false;
                    // The element is reached by counting down while enumerating. A null element
                    // met first stops the walk and leaves data as the whole array.
                    IEnumerator iter = arr.GetEnumerator();
                    while (iter.MoveNext())
                    {
                        if (iter.Current == null)
                            break;
                        if (arrindex <= 0)
                        {
                            data = iter.Current;
                            break;
                        }
                        else
                            arrindex--;
                    }
                }
                // Every segment except the last must resolve to a Dictionary<string, object> so
                // that the walk can continue into it.
                if (j != keys.Length - 1)
                {
                    if (!(data is Dictionary<string, object>))
                    return false;
                    vs = data as Dictionary<string, object>;
                }
            }
            value = data;
            return true;
        }

        /// <summary>
        /// The digit set that GetHexStringValue(string) uses: upper-case hex only.
        /// </summary>
        static char[] basearr_16 = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

        public DictionaryEx<string, DictionaryEx<string, object>> XmlToDictionary(string xml)
        {
            DictionaryEx<string, DictionaryEx<string, object>> values = new DictionaryEx<string, DictionaryEx<string, object>>();

            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(xml);
                // Each child of the root becomes an outer key, and each grandchild becomes an
                // inner key whose value is converted according to its type attribute.
                foreach (XmlNode n in doc.DocumentElement.ChildNodes)
                {
                    DictionaryEx<string, object> vs = new DictionaryEx<string, object>();
                    foreach (XmlNode cn in n.ChildNodes)
                    {
                        //根据xml属性值类型解析成对象再放入字典
                        vs[cn.Name] = GetObjectTransXmlStr(cn);
                    }
                    values[n.Name] = vs;
                }
            }
            catch
            {
                // Any exception gives null, not a partial map. That includes malformed XML and a
                // failed int, float or date parse.
                return null;
            }
            return values;
        }

        private object GetObjectTransXmlStr(XmlNode node)
        {
            if (node.Attributes["type"] == null)
                return node.InnerText;
            string type = node.Attributes["type"].Value;
            if (string.IsNullOrEmpty(type))
                return node.InnerText;
            // The type names match those written by the writing overload below. "Boolean" is true
            // only for the text "1", and "float" is read back as double.
            switch (type)
            {
                case "Boolean":
                    return node.InnerText == "1";
                case "Date":
                    return DateTime.Parse(node.InnerText);
                case "int":
                    return int.Parse(node.InnerText);
                case "float":
                    return double.Parse(node.InnerText);
                default:
                    return node.InnerText;
            }
        }

        public XmlDocument DictionaryToXml(DictionaryEx<string, DictionaryEx<string, object>> Values)
        {
            XmlDocument doc = new XmlDocument();
            // A document has one root, so each outer key becomes an element under it.
            XmlElement root = doc.CreateElement("root");
            doc.AppendChild(root);

            foreach (string key1 in Values.Keys)
            {
                XmlElement ele1 = doc.CreateElement(key1);
                root.AppendChild(ele1);

                DictionaryEx<string, object> vs = Values[key1];
                foreach (string key2 in vs.Keys)
                {
                    XmlElement ele2 = doc.CreateElement(key2);
                    GetObjectTransXmlStr(ele2, vs[key2]);
                    ele1.AppendChild(ele2);
                }
            }
            return doc;
        }

        /// <summary>
        /// Sets the type attribute that GetObjectTransXmlStr(XmlNode) understands. Types not
        /// listed, such as long or byte, get no attribute and are read back as strings.
        /// </summary>
        private void GetObjectTransXmlStr(XmlElement ele, object obj)
        {
            if (obj == null)
            {
                ele.InnerText = "";
            }
            else if (obj is bool)
            {
                ele.SetAttribute("type", "Boolean");
                ele.InnerText = ((bool)obj) ? "1" : "0";
            }
            else if (obj is DateTime)
            {
                ele.SetAttribute("type", "Date");
                // A fixed date format is used so that DateTime.Parse can read the text back.
                ele.InnerText = ((DateTime)obj).ToString("yyyy-MM-dd HH:mm:ss");
            }
            else if (obj is short || obj is int || obj is ushort || obj is uint)
            {
                ele.SetAttribute("type", "int");
                ele.InnerText = obj.ToString();
            }
            else if (obj is float || obj is double || obj is decimal)
            {
                ele.SetAttribute("type", "float");
                ele.InnerText = obj.ToString();
            }
            else
                ele.InnerText = obj.ToString();
        }

        public static void ReadComConfig(XmlNode node, out string ComName, out int BaudRate, out Parity parity, out int DataBits, out StopBits stopbits)
        {
            ComName = CommUtils.GetNodeAttr(node, "name");
            // int.Parse throws when the rate or databit attribute is missing, because GetNodeAttr
            // then returns "". The parity and stop bits never throw and fall back to None and Two.
            BaudRate = int.Parse(CommUtils.GetNodeAttr(node, "rate"));
            switch (CommUtils.GetNodeAttr(node, "parity").ToUpper())
            {
                case "E":
                case "EVEN":
                    parity = Parity.Even;
                    break;
                case "O":
                case "ODD":
                    parity = Parity.Odd;
                    break;
                case "M":
                case "MARK":
                    parity = Parity.Mark;
                    break;
                case "S":
                case "SPACE":
                    parity = Parity.Space;
                    break;
                default:
                    parity = Parity.None;
                    break;
            }
            DataBits = int.Parse(CommUtils.GetNodeAttr(node, "databit"));
            // This uses the same codes as GetStopBits: "0", "1" and "3" are recognised, and
            // anything else means two stop bits.
            switch (CommUtils.GetNodeAttr(node, "stopbit"))
            {
                case "0":
                    stopbits = StopBits.None;
                    break;
                case "1":
                    stopbits = StopBits.One;
                    break;
                case "3":
                    stopbits = StopBits.OnePointFive;
                    break;
                default:
                    stopbits = StopBits.Two;
                    break;
            }
        }
    }//CommUtils

    /// <summary>
    /// CommUtils方法的扩展方法调用形式
    /// </summary>
    public static class CommUtilsExt
    {
        /// <summary>
        /// Each extension method forwards to the CommUtils method of the same name, so they behave
        /// the same.
        /// </summary>
        public static string FormatSQL(this string sql, object[] param) { return CommUtils.FormatSQL(sql, param); }
        public static string GetNodeAttr(this XmlNode n, string attrName) { return CommUtils.GetNodeAttr(n, attrName); }
        public static int GetIntNodeAttr(this XmlNode n, string attrName, int defaultvalue) { return CommUtils.GetIntNodeAttr(n, attrName, defaultvalue); }
    }
}
