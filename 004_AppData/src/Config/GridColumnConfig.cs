/*
 * Holds one grid column's settings and, through GridColumnGroupConfig, columns nested into groups.
 * Setting DataIDs resolves a comma-separated ID list into DataCfgs through the shared
 * FiebarMgr.DataCfgDict, and GetColByName searches a group tree by column name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ClientUtil.Comm;

namespace AppData.Config
{
    public class GridColumnConfig
    {
        public string ColName;

        public string ColText;
        
        public bool Show;

        public int Width;

        public string DataType;

        public string Field;

        private string _DataIDs;
        public List<AppData.Line.FiebarDataConfig> DataCfgs = new List<AppData.Line.FiebarDataConfig>();

        public string Format;

        public string Alignment;

        public bool Edit = false;

        public Color BackColor;

        public Color ForeColor;

        /// <summary>
        /// Set to true only by the GridColumnGroupConfig constructor, which is how GetColByName
        /// tells groups from leaves before casting.
        /// </summary>
        protected bool _isGroup = false;
        public bool IsGroup
        {
            get { return _isGroup; }
        }

        public override string ToString()
        {
            if (!String.IsNullOrEmpty(this.ColText)) return ColText;
            return this.ColText;
        }

        public string DataIDs
        {
            get { return _DataIDs; }
            // The setter lowercases the text and splits it on commas, so "A,b" looks up "a" and
            // "b", and DataCfgs keeps that order with null lookups dropped. Pieces are not
            // trimmed, so "a, b" looks up " b". DataCfgs is cleared first, so each assignment
            // replaces the previous list.
            set
            {
                _DataIDs = value;
                DataCfgs.Clear();

                string[] ids = _DataIDs.ToLower().Split(',');
                string ID;
                AppData.Line.FiebarDataConfig cfg;
                for (int i = 0; i < ids.Length; i++)
                {
                    ID = ids[i];
                    cfg = AppData.Line.FiebarMgr.DataCfgDict[ID];
                    if (cfg != null) DataCfgs.Add(cfg);
                }
            }
        }

        public DictionaryEx<string, string> Args = new DictionaryEx<string, string>();
    }

    public class GridColumnGroupConfig : GridColumnConfig
    {
        public List<GridColumnConfig> Childs = new List<GridColumnConfig>();

        public GridColumnGroupConfig()
        {
            this._isGroup = true;
        }

        /// <summary>
        /// Depth-first in child order: a nested group is searched completely before the next
        /// sibling, and the first leaf whose ColName matches ignoring case wins. Group names
        /// themselves are never compared, and null means no leaf matched.
        /// </summary>
        public GridColumnConfig GetColByName(string name)
        {
            foreach (GridColumnConfig col in Childs)
            {
                if (col.IsGroup)
                {
                    GridColumnConfig ccol = ((GridColumnGroupConfig)col).GetColByName(name);
                    if (ccol != null) return ccol;
                }
                else
                {
                    if (col.ColName.Equals(name, StringComparison.OrdinalIgnoreCase)) return col;
                }
            }
            return null;
        }
        
    }
}
