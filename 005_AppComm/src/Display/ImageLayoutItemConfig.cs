/*
 * Configuration of one img entry in a layout and of the template it uses. The entry holds
 * position, size, error names and its raw attributes in Args. The shared Template describes an
 * image box and the positioned TempItems drawn over it, and measures the space they need when the
 * entry gives no size.
 */
using System;
using System.Collections.Generic;
using ClientUtil.Comm;

namespace AppComm.Display
{
    public class ImageLayoutItemConfig
    {
        public string Title;
        public Template TempCfg;
        public string Action;
        public int ConfigLeft;
        public int ConfigTop;
        public int Width;
        public int Height;
        public string GroupError;
        public List<string> Errors = new List<string>();
        public DictionaryEx<string, string> Args = new DictionaryEx<string, string>();

        public class Template
        {
            public string Name;
            public string Title;
            public string Action;
            public int Width;
            public int ImgX;
            public int ImgY;
            public int ImgWidth;
            public int ImgHeight;
            public string FontColor;
            public int FontSize;
            public string ImageName;
            public List<TempItem> Items = new List<TempItem>();
            /// <summary>
            /// Returns Width when positive; otherwise returns the rightmost edge among the image
            /// box and all items. With ImgX 0, ImgWidth 40 and one item at X 30 with Width 50, the
            /// result is 80.
            /// </summary>
            public int GetWidth()
            {
                if (Width > 0)
                    return Width;
                int r = ImgX + ImgWidth;
                foreach (TempItem item in Items)
                {
                    if (r < item.X + item.Width)
                    {
                        r = item.X + item.Width;
                    }
                }
                return r;
            }

            /// <summary>
            /// Unlike GetWidth, this has no explicit size to return first, so it always computes
            /// the lowest bottom edge among the image box and the items.
            /// </summary>
            public int GetHeight()
            {
                int r = ImgY + ImgHeight;
                foreach (TempItem item in Items)
                {
                    if (r < item.Y + item.Height)
                    {
                        r = item.Y + item.Height;
                    }
                }
                return r;
            }

            public class TempItem
            {
                public Template Config;
                public string Name;
                public int X;
                public int Y;
                public string ImageName;
                public int ImgWidth;
                public int ImgHeight;
                public string Data = "";
                public string Unit = "";
                public int Width;
                public int Height;
                public string Align;
                public string Title;
                public string FontColor;
                public int FontSize;
                public string FontName = "";
                /// <summary>
                /// Holds every attribute of the item element, including those already read into
                /// fields; SubItem.GetText looks values up here by the data name.
                /// </summary>
                public DictionaryEx<string, string> Args = new DictionaryEx<string, string>();
                public TempItem(Template parent)
                {
                    Config = parent;
                }
            }
        }
    }
}
