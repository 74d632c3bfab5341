/*
 * Fills templates. Time tags such as [YYYY] are replaced first, from a given or the current time.
 * Every remaining [name], [name,length] or [name,offset,length] is then replaced by a slice of the
 * matching variable value. Unknown names are removed, and values shorter than a requested length
 * are left-padded with the empty character.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;

namespace ClientUtil.Comm
{
    public class StringVariables
    {
        public const string VARNAME_EMPTYCHAR = "emptychar";
        public const string VARNAME_DATETIME = "datetime";

        public static string Process(string content, Dictionary<string, string> Variables)
        {
            Dictionary<string, object> SysVars = new Dictionary<string, object>();
            
            return Process(content, Variables, SysVars);
        }

        public static string Process(string content, Dictionary<string, string> Variables, char emptyChar)
        {
            Dictionary<string, object> SysVars = new Dictionary<string, object>();
            // The caller's pad character overrides the default '0'.
            SysVars[VARNAME_EMPTYCHAR] = emptyChar;
            return Process(content, Variables, SysVars);
        }

        public static string Process(string content, Dictionary<string, string> Variables, Dictionary<string, object> SysVars)
        {
            // 1 Ô¤·ÖÎöµ±Ç°ÏµÍ³±äÁ¿
            char emptyChar = SysVars.ContainsKey(VARNAME_EMPTYCHAR) ? (char)SysVars[VARNAME_EMPTYCHAR] : '0';
            // Uses the current time when SysVars has no datetime entry; a stored value of another
            // type makes the cast throw.
            DateTime dt = SysVars.ContainsKey(VARNAME_DATETIME) ? (DateTime) SysVars [VARNAME_DATETIME] : DateTime.Now ;

            // Time tags go first, so they are not taken as unknown variables and erased below.
            content = ReplaceTimeTag ( dt , content );

            //2 ÌáÈ¡ËùÓÐµÄ [] ²¢ÌæµôËùÓÐµÄ
            String strPattern = @"\[([^\]\[\r\n]*)\]";
            System.Collections.Generic.List<string> varNames = new List<string>();
            Regex reg = new Regex(strPattern);
            // The pattern captures bracket contents that hold no nested brackets or line breaks.
            // The do-while body runs once even without a match and records an empty name, so a
            // "[]" is removed later.
            Match m = reg.Match(content);
            string name;
            do
            {
                name = m.Groups[1].Value;
                if (varNames.IndexOf(name) == -1)
                    varNames.Add(name);
                m = m.NextMatch();
            }
            while (m.Success);

            for (int i = 0; i < varNames.Count ; ++ i)
            {
                string[] parts = varNames[i].Split(',');
                // Only the name part is lower-cased, so Variables keys must be lower-case to be
                // found; [Id,5] looks up "id".
                string keyName = parts[0].ToLower();

                if (!Variables.ContainsKey(keyName))
                {
                    content = content.Replace("[" + varNames[i] + "]", "");
                    continue;
                }

                string strVal = Variables[keyName];
                int offset = -1;
                int len = -1;

                if (parts.Length == 2)
                {
                    offset = 0;
                    // Convert.ToInt32 throws FormatException for a non-numeric length or offset.
                    len = Convert.ToInt32(parts[1].Trim());
                }
                else if (parts.Length == 3)
                {
                    offset = Convert.ToInt32(parts[1].Trim());
                    len = Convert.ToInt32(parts[2].Trim());
                }
                else
                {
                    offset = 0;
                    len = strVal.Length;
                }

                // ´¦Àíµ¹Êý¼ÆËã·½·¨
                if (offset < 0)
                    offset = Math.Max(0, strVal.Length + offset);
                // A negative offset counts from the end: -3 on "12345" gives 2, so [x,-3,3] yields
                // "345". A negative length means up to the end.
                if (len < 0)
                    len = strVal.Length - offset;

                if (offset != -1 && len != -1)
                {
                    // A slice that fits is taken as is. When it overruns, the tail from offset is
                    // left-padded, so "42" with [id,5] becomes "00042". An offset beyond the value
                    // leaves the whole value unchanged.
                    if (!(strVal.Length < offset + len))
                        strVal = strVal.Substring(offset, len);
                    else if (!(strVal.Length < offset))
                    {
                        strVal = strVal.Substring(offset);
                        if (strVal.Length < len)
                            strVal = strVal.PadLeft(len, emptyChar);
                    }
                }

                // Replace substitutes every occurrence, which is why the names were collected
                // without duplicates.
                content = content.Replace("[" + varNames[i] + "]", strVal);
            }

            return content;
        }


        public static string ReplaceTimeTag(DateTime dt, string content)
        {
            content = content.Replace("[YYYY]", dt.ToString("yyyy"));
            content = content.Replace("[YY]", dt.ToString("yy"));
            content = content.Replace("[MM]", dt.ToString("MM"));
            content = content.Replace("[DD]", dt.ToString("dd"));
            content = content.Replace("[HH]", dt.ToString("HH"));

            // Day of year padded to three digits; 1 February gives "032".
            string doy = dt.DayOfYear.ToString();
            while (doy.Length < 3)
                doy = "0" + doy;
            content = content.Replace("[DDD]", doy);

            Calendar cal = CultureInfo.InvariantCulture.Calendar;
            // Week 1 starts on 1 January, and each Sunday starts a new week. [DOW] becomes the
            // English enum name, such as "Monday".
            content = content.Replace("[WEEK]", cal.GetWeekOfYear(dt, CalendarWeekRule.FirstDay, DayOfWeek.Sunday).ToString());
            content = content.Replace("[DOW]", dt.DayOfWeek.ToString());

            return content;
        }
    }
}
