/*
 * Runtime object for one img entry of a layout, built from its ImageLayoutItemConfig and the
 * template that config points to. The constructor creates a default image from the template's
 * image and one SubItem per template item, and indexes named sub-items by lowercase name. AddCount
 * and ResetState pass down to the SubImageItem objects of the item and its sub-items.
 * SubItem.GetText reads values set through SetVariable; SetVariable and GetVariable share one lock
 * around the variable table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ClientUtil.Comm;

namespace AppComm.Display
{
    public class ImageLayoutItem
    {
        public ImageLayoutItemConfig Config;
        public List<SubItem> SubItems = new List<SubItem>();
        public DictionaryEx<string, SubItem> SubItemDict = new DictionaryEx<string, SubItem>();
        private SampleImageLayout Parent;
        public object Tag;
        public SubImageItem DefaultImage;
        public SubImageItem MouseOnImage;
        public DateTime NotSyncTime = DateTime.Now;
        string _State = "";

        /// <summary>
        /// Named runtime values that sub-items show through GetText; every read and write goes
        /// through v_varLock.
        /// </summary>
        DictionaryEx<string, object> Vars = new DictionaryEx<string, object>();
        private object v_varLock = new object();

        public ImageLayoutItem(SampleImageLayout imglayout, ImageLayoutItemConfig cfg)
        {
            Parent = imglayout;
            Config = cfg;
            if (!string.IsNullOrEmpty(cfg.TempCfg.ImageName))
            {
                DefaultImage = new SubImageItem(this);
                DefaultImage.ImageName = cfg.TempCfg.ImageName;
            }
            foreach (ImageLayoutItemConfig.Template.TempItem sub in cfg.TempCfg.Items)
            {
                SubItem si = new SubItem(this, sub);
                if (!string.IsNullOrEmpty(sub.ImageName))
                {
                    si.Image = new SubImageItem(this);
                    si.Image.ImageName = sub.ImageName;
                }
                SubItems.Add(si);
                if (!string.IsNullOrEmpty(sub.Name))
                    SubItemDict[sub.Name.ToLower()] = si;
            }
        }

        public override string ToString()
        {
            return Config.Title;
        }

        public string GetTooltipContent()
        {
            return Config.Title;
        }

        /// <summary>
        /// Passes the item's own State to the default image and each sub-item's State to that
        /// sub-item's image; entries without an image are skipped.
        /// </summary>
        public void AddCount()
        {
            if (DefaultImage != null)
                DefaultImage.AddCount(this.State);
            foreach (SubItem si in SubItems)
            {
                if (si.Image != null)
                    si.Image.AddCount(si.State);
            }            
        }

        /// <summary>
        /// 当前状态,mouseon,error1,error2,run
        /// </summary>
        public string State
        {
            get { return _State; }
            // Values are stored lowercased, so setting "Error1" stores "error1".
            set { if (_State != value) { _State = value.ToLower(); } }
        }

        public void ResetState()
        {
            if(DefaultImage !=null)
                DefaultImage.ResetState();
            foreach (SubItem si in SubItems)
            {
                if (si.Image != null)
                    si.Image.ResetState();
            }
        }

        public void SetVariable(string name, object val)
        {
            lock (v_varLock)
            {
                Vars[name] = val;
            }
        }

        public object GetVariable(string name)
        {
            lock (v_varLock)
            {
                return Vars[name];
            }
        }

        public class SubItem
        {
            public ImageLayoutItemConfig.Template.TempItem Config;
            public ImageLayoutItem Parent;
            public SubImageItem Image;
            public int FontSize;
            public string DataField;
            string _State = "";

            /// <summary>
            /// Font size comes from the template item if positive, else from the template if
            /// positive, else from the owning layout's configured size. DataField takes the img
            /// element's attribute named by this item's data: with data="line" on the item and
            /// line="A2" on the img, DataField is "A2".
            /// </summary>
            public SubItem(ImageLayoutItem parent, ImageLayoutItemConfig.Template.TempItem cfg)
            {
                Config = cfg;
                Parent = parent;
                
                if (cfg.FontSize > 0)
                    FontSize = cfg.FontSize;
                else if (parent.Config.TempCfg.FontSize > 0)
                    FontSize = parent.Config.TempCfg.FontSize;
                else
                    FontSize = parent.Parent.Config.FontSize;
                if (cfg != null && !string.IsNullOrEmpty(cfg.Data))
                {
                    DataField = Parent.Config.Args[cfg.Data];
                }
            }

            /// <summary>
            /// Chooses the text in this order: the layout item title when data is "name", then the
            /// template item's own attribute named by data, then the runtime variable of that name.
            /// A variable 25 with unit "V" gives "25V"; an empty value gets no unit, and a missing
            /// variable gives an empty string.
            /// </summary>
            public string GetText()
            {
                if ("name".Equals(Config.Data))
                    return Parent.Config.Title;
                else if (Config.Args.ContainsKey(Config.Data))
                    return Config.Args[Config.Data];
                else
                {
                    object env = Parent.GetVariable(Config.Data);
                    if (env != null)
                    {
                        string ss = env.ToString();
                        if (!string.IsNullOrEmpty(ss) && !string.IsNullOrEmpty(Config.Unit))
                            ss += Config.Unit;
                        return ss;
                    }
                    else
                        return "";
                }
            }

            /// <summary>
            /// Label is the first non-empty of title, name, data and image name, or empty if all
            /// four are empty.
            /// </summary>
            public override string ToString()
            {
                if (!string.IsNullOrEmpty(Config.Title))
                    return Config.Title;
                else if (!string.IsNullOrEmpty(Config.Name))
                    return Config.Name;
                else if (!string.IsNullOrEmpty(Config.Data))
                    return Config.Data;
                else if (!string.IsNullOrEmpty(Config.ImageName))
                    return Config.ImageName;
                else
                    return "";
            }

            /// <summary>
            /// 当前状态,x,error1,error2,run
            /// </summary>
            public string State
            {
                get { return _State; }
                set { if (_State != value) { _State = value.ToLower(); } }
            }
        }
    }
}
