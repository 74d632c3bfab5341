/*
 * Writes and reads comma-separated text files. CreateCSV writes header rows, the title row, data
 * rows and footer rows in that order through WriteLine, which quotes and escapes each cell.
 * ReadCSVEx reads line by line and parses each line with ParseCSVLine, which understands quoted
 * fields. ReadCSV and ParseCSVContent split raw text on a single separator with no quote handling.
 * The file readers use Encoding.Default and return null when anything throws.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace ClientUtil.Comm
{
    public class CSV
    {
        /// <summary>
        /// Same as the overload below, written with Encoding.Default.
        /// </summary>
        public static bool CreateCSV(List<string> title, List<List<string>> header, List<List<string>> datas, List<List<string>> footer, string fileName)
        {
            return CreateCSV(title, header, datas, footer, fileName, Encoding.Default);
        }


        /// <summary>
        /// Header and footer may be null or empty and are then skipped, but title and datas are
        /// always written, so each must be non-null. The file is created or overwritten, and true
        /// is returned whenever no exception escapes.
        /// </summary>
        public static bool CreateCSV(List<string> title,List<List<string>> header,List<List<string>> datas, List<List<string>> footer, string fileName, Encoding coding)
        {
            FileStream fs = new FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs, coding);
            
            if(header!=null && header.Count>0)
            {
                for (int i = 0; i < header.Count;++i )
                {
                    WriteLine(sw, header[i]);
                }
            }
            
            WriteLine(sw, title);
            for (int i = 0; i < datas.Count; ++i)
            {
                WriteLine(sw, datas[i]);
            }
            
            if (footer != null && footer.Count > 0)
            {
                for (int i = 0; i < footer.Count;++i )
                {
                    WriteLine(sw, footer[i]);
                }
            }

            sw.Close();
            fs.Close();
            return true;
        }

        /// <summary>
        /// Each cell is trimmed, its quotes are doubled and "&amp;nbsp;" becomes a space. It is
        /// wrapped in quotes only when it contains a comma, a semicolon or a quote; e.g. x,"y" is written as "x,""y""".
        /// </summary>
        static void WriteLine(StreamWriter sw, List<string> rowdata)
        {
            string line = "";
            for (int j = 0; j < rowdata.Count; j++)
            {
                string text = rowdata[j].Trim();
                //处理双引号。
                text = text.Replace("\"", "\"\"").Replace("&nbsp;", " ");
                if (text.IndexOfAny(new char[] { ',', ';', '"' }) >= 0)
                    text = '"' + text + '"';
                line += text;
                // Cells are joined by commas with none after the last one, so an empty row writes
                // an empty line.
                if (j < rowdata.Count - 1)
                {
                    line += ",";
                }
            }
            sw.WriteLine(line);
        }

        /// <summary>
        /// 增加忽略
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="splitchar"></param>
        /// <param name="ignore"></param>
        /// <returns></returns>
        public static List<string[]> ReadCSVEx(string fileName, char splitchar, string ignore)
        {
            List<string[]> data=new List<string[]>();
            try
            {
                FileStream fs = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                StreamReader sr = new StreamReader(fs, Encoding.Default);

                // Reading stops at end of file or at the first empty line, so rows after a blank
                // line are not returned. Lines starting with ignore are skipped, e.g. ignore "#"
                // drops "#comment".
                string line = sr.ReadLine();
                while (!string.IsNullOrEmpty(line))
                {
                    if (line.StartsWith(ignore))
                    {
                        line = sr.ReadLine();
                        continue;
                    }
                    data.Add(ParseCSVLine(line,splitchar));
                    line = sr.ReadLine();
                }
                sr.Close();
                fs.Close();
            }
            catch
            {
                return null;
            }
            return data;
        }

        /// <summary>
        /// 解析单行
        /// </summary>
        /// <param name="content"></param>
        /// <param name="splitchar"></param>
        /// <returns></returns>
        public static string[] ParseCSVLine(string content ,char splitchar)
        {
            // Null or empty input gives null rather than an empty array.
            if (string.IsNullOrEmpty(content)) return null;

            List<string> items =new List<string>();
            StringBuilder sb = new StringBuilder();
            // quote is true inside a quoted part. first is true while the current field has no
            // unquoted text yet, and a '"' opens a quote only then, so a"b keeps its quote as
            // text.
            bool quote = false;
            bool first = true;

            for (int i = 0; i < content.Length; i++)
            {
                char ch = content[i];
                if (quote)
                {
                    if (ch == '"')
                    {
                        // Inside quotes a doubled quote is one literal quote and any other quote
                        // closes the quoted part; e.g. a,"b,""c""" parses to a and b,"c", keeping
                        // the comma inside the quotes.
                        if (i < content.Length - 1 && content[i + 1] == '"')
                        {
                            sb.Append('"');
                            i++;
                        }
                        else
                        {
                            quote = false;
                        }
                    }
                    else
                    {
                        sb.Append(ch);
                    }
                }
                else
                {
                    if (ch == splitchar)
                    {
                        items.Add(sb.ToString());
                        sb.Remove(0, sb.Length);
                        first = true;
                    }
                    else
                    {
                        // Outside quotes, comma and semicolon always separate fields in addition
                        // to splitchar, so splitchar '\t' still splits a;b into two fields.
                        switch (ch)
                        {
                            case ',':
                            case ';':
                                items.Add(sb.ToString());
                                sb.Remove(0, sb.Length);
                                first = true;
                                break;
                            case '"':
                                if (first) quote = true;
                                else sb.Append(ch);
                                break;
                            // A carriage return ends the line: the pending field is added when it
                            // has text or nothing has started, and the rest of the string is
                            // ignored.
                            case '\r':
                                if (sb.Length > 0 || first)
                                {
                                    items.Add(sb.ToString());
                                    sb.Remove(0, sb.Length);
                                }
                                return items.ToArray();
                            default:
                                first = false;
                                sb.Append(ch);
                                break;
                        }
                    }
                }
            }
            // The last field is added even when it is empty after a separator, so "a," gives two
            // fields, a and an empty one.
            if (sb.Length > 0 || first)
                items.Add(sb.ToString());
            return items.ToArray();
        }

        public static List<string[]> ReadCSV(string fileName)
        {
            try
            {
                FileStream fs = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                StreamReader sr = new StreamReader(fs, Encoding.Default);
                string content = sr.ReadToEnd();
                sr.Close();
                fs.Close();
                // Uses ';' as the separator, with no quote handling.
                return ParseCSVContent(content, ';');
            }
            catch
            {
                return null;
            }
        }

        public static List<string[]> ReadCSV(string fileName, char splitchar)
        {
            try
            {
                FileStream fs = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                StreamReader sr = new StreamReader(fs, Encoding.Default);
                string content = sr.ReadToEnd();
                sr.Close();
                fs.Close();
                return ParseCSVContent(content, splitchar);
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// Line feeds are removed and rows are split on '\r', so only CRLF or CR endings separate
        /// rows, and text with LF alone becomes one row. Each value is trimmed and quotes stay as
        /// text; e.g. "a; b\r\n" gives [a, b] and then a final row holding one empty string.
        /// </summary>
        public static List<string[]> ParseCSVContent(string content, char splitchar)
        {
            string allContent = content.Replace("\n", "");
            string[] rows = allContent.Split('\r');
            List<string[]> result = new List<string[]>();
            foreach (string row in rows)
            {
                string[] vals = row.Split(splitchar);
                for (int i = 0; i < vals.Length; i++)
                    vals[i] = vals[i].Trim();
                result.Add(vals);
            }
            return result;
        }
    }
}
