/*
 * Loads numbered translation files into a static table of languages and re-labels live WinForms
 * controls from one language to another. AddLangFile registers a language (or merges into one
 * already registered) and ReadFile fills its maps from "number=text" lines. The Change*Lang
 * methods go from a control's current text, through the old language's text-to-number map, to the
 * new language's number-to-text map. GetMessage does the same from the Chinese table to CurrLang.
 * All state is static, so files must be loaded before any switch or lookup finds anything.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ClientUtil.Comm;
using System.IO;
using AppComm.Frm;

namespace AppComm.Comm
{
    public class LangMgr
    {
        /// <summary>
        /// Languages keyed by lower-cased id; AddLangFile and every lookup lower-case the id before
        /// using it.
        /// </summary>
        public static DictionaryEx<string, Lang> LangDict = new DictionaryEx<string, Lang>();
        /// <summary>
        /// The same Lang objects as LangDict, in the order they were first registered.
        /// </summary>
        public static List<Lang> Langs = new List<Lang>();
        /// <summary>
        /// Target language for GetMessage.
        /// </summary>
        public static string CurrLang = "ch";
        /// <summary>
        /// Set by AddLangFile to the first language registered with id exactly "ch"; GetMessage
        /// returns its input unchanged while this is null.
        /// </summary>
        public static Lang chLang = null;

        #region 提取消息
        public static void ShowMessage(string title, string Msg)
        {
            ClientUtil.Frm.FormMsg.ShowMessage(title, Msg);
        }
        /// <summary>
        /// Builds a new FormYesNo on every call and returns that form's result.
        /// </summary>
        public static DialogResult ShowYesNo(string title, string Msg)
        {
            FormYesNo yn = new FormYesNo();
            return yn.ShowYesNo(title, Msg);
        }

        #endregion
        #region  增加语言映射文件 

        /// <summary>
        /// Files resolve under the Langs folder beside the executable. A second call with the same
        /// id reuses the existing Lang, so several files merge into one language and later lines
        /// overwrite earlier ones with the same number. The "ch" check uses id as given, so "CH" is
        /// stored under "ch" but does not set chLang. Always returns true.
        /// </summary>
        public static bool AddLangFile(string id, string name, bool isExpress, string file)
        {
            string FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Langs\" + file);
            Lang lang = LangDict[id.ToLower()];
            if (lang == null)
            {
                lang = new Lang();
                lang.Key = id.ToLower();
                lang.Name = name;
                LangDict[id.ToLower()] = lang;
                Langs.Add(lang);
            }
            ReadFile(id, name, FilePath, lang,isExpress);
            if (id.Equals("ch") && chLang==null) chLang=lang;//记录中文版本
            return true;

        }


        /// <summary>
        /// Trimmed lines that are empty or start with "//" are skipped. A line must have '=' after
        /// at least one character, an integer key and non-empty text. "12 = Open" stores 12 →
        /// "Open". "=Open", "x=Open" and "12=" are all dropped.
        /// </summary>
        private static void ReadFile(string key, string name, string file, Lang lang,bool isExpress)
        {
            StreamReader rd = new StreamReader(file);
            string str;
            while ((str = rd.ReadLine()) != null)
            {
                str = str.Trim();
                if (str.StartsWith("//") || string.IsNullOrEmpty(str))
                    continue;
                int i = str.IndexOf('=');
                if (!(i > 0)) continue;
                string strKey = str.Substring(0, i).Trim();
                string langTitle = str.Substring(i + 1).Trim();
                int iKey;
                if (!int.TryParse(strKey, out iKey) || string.IsNullOrEmpty(langTitle)) continue;
                // Express items go only into LangExpressItems, with no reverse map, so the
                // Change*Lang methods never touch them.
                if (isExpress)
                {
                    lang.LangExpressItems[iKey] = langTitle;
                }
                else
                {
                    lang.LangItems[iKey] = langTitle;
                    // Reverse map used to find a control's number from its text; if two numbers
                    // share the same text, the later line wins.
                    lang.LangItemContent[langTitle] = iKey;
                }
            }
        }
        #endregion
        #region 切换窗体语言

        /// <summary>
        /// oldlang must be the language the form currently shows, because each control is matched
        /// by its exact current text. For example, old "12=Open" and new "12=Ouvrir" turn a "Open"
        /// button into "Ouvrir". Text not found in the old map is left as it is. An empty oldlang
        /// means "ch". If either language is unknown, nothing changes.
        /// </summary>
        public static void ChangeFormLang(string newlang, string oldlang, Form frm)
        {
            Lang newlan = LangDict[newlang.ToLower()];
            if (string.IsNullOrEmpty(oldlang)) oldlang = "ch";
            Lang oldlan = LangDict[oldlang.ToLower()];

            if (newlan == null || oldlan == null)
                return;
            int key;
            if (oldlan.LangItemContent.ContainsKey(frm.Text))
            {
                key = oldlan.LangItemContent[frm.Text];
                if (newlan.LangItems.ContainsKey(key))
                    frm.Text = newlan.LangItems[key];
            }
            // Only the control types listed below are handled; every other type in the returned
            // array is passed over.
            Control[] ctrls = CommUtils.GetAllControls(frm);
            foreach (Control ctrl in ctrls)
            {
                if (ctrl is Button)
                {
                    Button btn = ctrl as Button;
                    if (oldlan.LangItemContent.ContainsKey(btn.Text))
                    {
                        key = oldlan.LangItemContent[btn.Text];
                        if (newlan.LangItems.ContainsKey(key))
                            btn.Text = newlan.LangItems[key];
                    }
                }
                else if (ctrl is Label)
                {
                    Label lb = ctrl as Label;
                    if (oldlan.LangItemContent.ContainsKey(lb.Text))
                    {
                        key = oldlan.LangItemContent[lb.Text];
                        if (newlan.LangItems.ContainsKey(key))
                            lb.Text = newlan.LangItems[key];
                    }
                }
                else if (ctrl is GroupBox)
                {
                    GroupBox gp = ctrl as GroupBox;
                    if (oldlan.LangItemContent.ContainsKey(gp.Text))
                    {
                        key = oldlan.LangItemContent[gp.Text];
                        if (newlan.LangItems.ContainsKey(key))
                            gp.Text = newlan.LangItems[key];
                    }
                }
                else if (ctrl is TabPage)
                {
                    TabPage tp = ctrl as TabPage;
                    if (oldlan.LangItemContent.ContainsKey(tp.Text))
                    {
                        key = oldlan.LangItemContent[tp.Text];
                        if (newlan.LangItems.ContainsKey(key))
                            tp.Text = newlan.LangItems[key];
                    }
                }
                else if (ctrl is CheckBox)
                {
                    CheckBox chk = ctrl as CheckBox;
                    if (oldlan.LangItemContent.ContainsKey(chk.Text))
                    {
                        key = oldlan.LangItemContent[chk.Text];
                        if (newlan.LangItems.ContainsKey(key))
                            chk.Text = newlan.LangItems[key];
                    }
                }
                else if (ctrl is PlatingComponent.PlatingGrid)
                {
                    PlatingComponent.PlatingGrid grd = ctrl as PlatingComponent.PlatingGrid;
                    // A grid without a column tree has its headers translated directly. Otherwise
                    // only the first tree view is used, and only its root nodes and their direct
                    // children.
                    if (grd.ColumnTreeView == null || grd.ColumnTreeView.Length == 0)
                    {
                        foreach (DataGridViewColumn col in grd.Columns)
                        {
                            key = oldlan.LangItemContent[col.HeaderText];
                            if (oldlan.LangItemContent.ContainsKey(col.HeaderText) && newlan.LangItems.ContainsKey(key))
                                col.HeaderText = newlan.LangItems[key];
                        }
                    }
                    else
                    {
                        TreeView tv = grd.ColumnTreeView[0];
                        foreach (TreeNode tn in tv.Nodes)
                        {
                            if (tn.Nodes.Count == 0)
                            {
                                key = oldlan.LangItemContent[tn.Text];
                                if (oldlan.LangItemContent.ContainsKey(tn.Text) && newlan.LangItems.ContainsKey(key))
                                    tn.Text = newlan.LangItems[key];
                            }
                            else
                            {
                                foreach (TreeNode tn2 in tn.Nodes)
                                {
                                    key = oldlan.LangItemContent[tn2.Text];
                                    if (oldlan.LangItemContent.ContainsKey(tn2.Text) && newlan.LangItems.ContainsKey(key))
                                        tn2.Text = newlan.LangItems[key];
                                }
                            }
                        }
                    }
                    //切换Cells,有语言映射的，Value替换
                    foreach (DataGridViewRow r in grd.Rows)
                    {
                        foreach (DataGridViewCell c in r.Cells)
                        {
                            if (c.Value == null || !(c.Value is string)) continue;
                            string val = c.Value.ToString();
                            key = oldlan.LangItemContent[val];
                            if (oldlan.LangItemContent.ContainsKey(val) && newlan.LangItems.ContainsKey(key))
                                c.Value = newlan.LangItems[key];
                        }
                    }
                    // Repaints the grid so translated headers and cells show at once.
                    grd.Refresh();
                }


            }
        }

        #endregion
        #region 切换MenuStrip语言
        /// <summary>
        /// Walks only ToolStripMenuItem entries. Separators and other item types are skipped,
        /// together with anything under them.
        /// </summary>
        public static void ChangeMenuStripLang(string newlang, string oldlang, MenuStrip menu)
        {
            Lang newlan = LangDict[newlang.ToLower()];
            if (string.IsNullOrEmpty(oldlang)) oldlang = "ch";
            Lang oldlan = LangDict[oldlang.ToLower()];

            if (newlan == null || oldlan == null)
                return;
            foreach (ToolStripItem item in menu.Items)
            {
                if (!(item is ToolStripMenuItem)) continue;
                SetMenuItemLang(newlan, oldlan, item as ToolStripMenuItem);

            }

        }

        /// <summary>
        /// Translates the item first, then recurses through its drop-down items, so nested menus at
        /// any depth are switched.
        /// </summary>
        private static void SetMenuItemLang(Lang newlan, Lang oldlan, ToolStripMenuItem item)
        {
            if (item == null) return;
            int key;
            if (oldlan.LangItemContent.ContainsKey(item.Text))
            {
                key = oldlan.LangItemContent[item.Text];
                if (newlan.LangItems.ContainsKey(key))
                    item.Text = newlan.LangItems[key];
            }
            foreach (ToolStripItem substrip in item.DropDownItems)
            {
                if (!(substrip is ToolStripMenuItem)) continue;
                if (substrip != null)
                {
                    SetMenuItemLang(newlan, oldlan, substrip as ToolStripMenuItem);

                }
            }

        }
        #endregion
        #region 工具栏切换语言
        /// <summary>
        /// Only top-level items are translated, but any ToolStripItem type is accepted; drop-down
        /// children of toolbar items are not visited.
        /// </summary>
        public static void ChangeToolStripLang(string newlang, string oldlang, ToolStrip tool)
        {
            Lang newlan = LangDict[newlang.ToLower()];
            if (string.IsNullOrEmpty(oldlang)) oldlang = "ch";
            Lang oldlan = LangDict[oldlang.ToLower()];

            if (newlan == null || oldlan == null)
                return;
            int key;
            foreach (ToolStripItem item in tool.Items)
            {
                if (oldlan.LangItemContent.ContainsKey(item.Text))
                {
                    key = oldlan.LangItemContent[item.Text];
                    if (newlan.LangItems.ContainsKey(key))
                        item.Text = newlan.LangItems[key];
                }
            }

        }
        #endregion

        /// <summary>
        /// One language's tables: LangItems maps number to text, LangItemContent maps text back to
        /// number, and LangExpressItems holds numbered text that has no reverse map.
        /// </summary>
        public class Lang
        {
            public string Key;
            public string Name;
            public override string ToString()
            {
                return string.Format("{0}-{1}", Key, Name);
            }
            public DictionaryEx<int, string> LangItems = new DictionaryEx<int, string>();
            /// <summary>
            /// 汉语对应的编号
            /// </summary>
            public DictionaryEx<string, int> LangItemContent = new DictionaryEx<string, int>();
            public DictionaryEx<int, string> LangExpressItems = new DictionaryEx<int, string>();

        }
        #region 翻译消息
        /// <summary>
        /// Looks chText up in the Chinese table to get its number, then returns that number's text
        /// in CurrLang. Every miss returns chText unchanged: an empty chText, no Chinese table,
        /// text not in the table, an unknown CurrLang, or a number missing from that language.
        /// </summary>
        public static string GetMessage(string chText)
        {
            if (string.IsNullOrEmpty(chText) || chLang == null) return chText;
            if (!chLang.LangItemContent.ContainsKey(chText)) return chText;
            int key = chLang.LangItemContent[chText];
            Lang cur = LangDict[CurrLang.ToLower()];
            if (cur == null) return chText;
            if (!cur.LangItems.ContainsKey(key)) return chText;
            return cur.LangItems[key];
        }
        #endregion

    }
}
