using System.Drawing;
using ClientUtil.Comm;

namespace AppComm.Display
{
    /// <summary>
    /// 一种风格(皮肤): 颜色、字体和图片配置。颜色键为小写的"group.item"，字体和图片键保持原样。
    /// </summary>
    public class ThemeItem
    {
        public string Name;
        public string Title;
        public DictionaryEx<string, Color> Colors = new DictionaryEx<string, Color>();
        public DictionaryEx<string, Font> Fonts = new DictionaryEx<string, Font>();
        public DictionaryEx<string, ImageConfig> Images = new DictionaryEx<string, ImageConfig>();

        /// <summary>
        /// A later colour with the same key replaces the earlier one, so theme colours override the
        /// global ones added before them.
        /// </summary>
        public void AddColor(string key, Color c)
        {
            Colors[key] = c;
        }

        public void AddFont(string key, Font f)
        {
            Fonts[key] = f;
        }

        public void AddImage(ImageConfig img)
        {
            Images[img.Name] = img;
        }

        /// <summary>
        /// 一个图片名的配置：默认图片、各状态图片(键为小写状态名)和鼠标悬停图片
        /// </summary>
        public class ImageConfig
        {
            public string Name;
            public string Desc;
            public Item DefaultImgItem;
            public DictionaryEx<string, Item> ImgItems = new DictionaryEx<string, Item>();
            public Item MouseOnImage;

            /// <summary>
            /// Image is the file name in the Img folder. With ImageCount above 1 the frames are
            /// Image_1..Image_n, each shown for FlashInterval ticks.
            /// </summary>
            public class Item
            {
                public string Name;
                public string Image;
                public int ImageCount;
                public int FlashInterval;
            }
        }
    }
}
