/*
 * Holds the display style as static state shared by the whole process: colour, font and image
 * tables for the current theme, with global tables used when no theme is set. GetColor and
 * GetImage look names up in CurrTheme when it is set and in the Global tables otherwise, so
 * CurrTheme must be assigned before lookups if theme values are wanted. GetImageFile loads
 * pictures from the Img folder once and caches them. GetRegionImage cuts a polygon out of a
 * background picture. The hover, run and error variants all come from one colour-matrix tint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using ClientUtil.Comm;

namespace AppComm.Display
{
    /// <summary>
    /// 风格管理：LayoutInit读入的风格，以及程序目录下Img文件夹中按名称加载的图片
    /// </summary>
    public static class ThemeMgr
    {
        public static DictionaryEx<string, ThemeItem> Themes = new DictionaryEx<string, ThemeItem>();
        public static string CurrThemeName;
        /// <summary>
        /// When this is null, GetColor and GetImage read GlobalColors and GlobalImages instead.
        /// </summary>
        public static ThemeItem CurrTheme;
        public static DictionaryEx<string, Color> GlobalColors = new DictionaryEx<string, Color>();
        public static DictionaryEx<string, Font> GlobalFonts = new DictionaryEx<string, Font>();
        public static DictionaryEx<string, ThemeItem.ImageConfig> GlobalImages = new DictionaryEx<string, ThemeItem.ImageConfig>();

        /// <summary>
        /// Loaded images by name; a name whose file is missing is kept as null so the disk is
        /// checked only once.
        /// </summary>
        static DictionaryEx<string, Image> _ImageFiles = new DictionaryEx<string, Image>();

        /// <summary>
        /// 按名称取Img文件夹中的图片，名称无扩展名时按.png查找；不存在时返回null
        /// </summary>
        public static Image GetImageFile(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            // The lock keeps two threads from loading the same file twice or writing the cache at
            // the same time.
            lock (_ImageFiles)
            {
                // ContainsKey is needed here because the DictionaryEx indexer gives null for an
                // absent key, and that would look the same as a cached missing file.
                if (_ImageFiles.ContainsKey(name))
                    return _ImageFiles[name];
                // For example "alarm" resolves to Img\alarm.png under the program folder, while
                // "logo.bmp" keeps its own extension.
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Img", Path.HasExtension(name) ? name : name + ".png");
                Image img = File.Exists(file) ? Image.FromFile(file) : null;
                // The cached Image is shared by every caller for the life of the process, so a
                // caller that disposes it would break later lookups of the same name.
                _ImageFiles[name] = img;
                return img;
            }
        }

        /// <summary>
        /// 颜色：先取当前风格中的颜色名(如"line.run")，否则按颜色值解析(如"#FF0000"、"Red")，都不是时为Transparent
        /// </summary>
        public static Color GetColor(string name)
        {
            if (string.IsNullOrEmpty(name))
                return Color.Transparent;
            // Keys are looked up in lower case, so theme colour names must be stored lower-cased.
            // For example "Line.Text" finds the "line.text" entry.
            DictionaryEx<string, Color> colors = CurrTheme != null ? CurrTheme.Colors : GlobalColors;
            if (colors.ContainsKey(name.ToLower()))
                return colors[name.ToLower()];
            // A name that is neither a theme colour nor a valid HTML colour or colour name makes
            // FromHtml throw, and that case falls back to Transparent.
            try { return ColorTranslator.FromHtml(name); }
            catch { return Color.Transparent; }
        }

        /// <summary>
        /// 取图片名在状态下的图片文件名、帧数和闪烁间隔。鼠标悬停且配置了悬停图片时取悬停图片，
        /// 否则取该状态的图片，没有时取默认图片；图片名未配置时返回false
        /// </summary>
        public static bool GetImage(string imageName, string state, bool mouseIsOn, out string name, out int frameCount, out int interval)
        {
            // The out values are set before any early return, so a failed lookup still gives an
            // empty name, one frame and an interval of 1.
            name = "";
            frameCount = 1;
            interval = 1;
            if (string.IsNullOrEmpty(imageName))
                return false;
            // A missing image name gives null from the DictionaryEx indexer rather than an
            // exception. Unlike the state, the image name is not lower-cased.
            ThemeItem.ImageConfig cfg = CurrTheme != null ? CurrTheme.Images[imageName] : GlobalImages[imageName];
            if (cfg == null)
                return false;
            // The precedence is the hover image, then the image for the state, then the default
            // image. For example "trolley" in state "err" without hover takes ImgItems["err"].
            ThemeItem.ImageConfig.Item item = mouseIsOn ? cfg.MouseOnImage : null;
            if (item == null && !string.IsNullOrEmpty(state))
                item = cfg.ImgItems[state.ToLower()];
            if (item == null)
                item = cfg.DefaultImgItem;
            if (item == null)
                return false;
            name = item.Image;
            frameCount = item.ImageCount;
            interval = item.FlashInterval;
            return true;
        }

        /// <summary>
        /// 取热区多边形下的背景图片(多边形外透明)，并设置热区的OldRegion和外接矩形MinX/MinY/Width/Height(背景图片像素)
        /// </summary>
        public static Image GetRegionImage(Image background, ImageHotItem item)
        {
            GraphicsPath path = new GraphicsPath();
            // With fewer than three points the path stays empty, so its bounds, OldRegion and
            // MinX/MinY/Width/Height are all zero.
            if (item.Config.OldArray != null && item.Config.OldArray.Length > 2)
                path.AddPolygon(item.Config.OldArray);
            // OldRegion and the bounds are taken before the path is moved below, so they stay in
            // background-image pixels.
            item.OldRegion = new Region(path);
            Rectangle rect = Rectangle.Round(path.GetBounds());
            item.MinX = rect.X;
            item.MinY = rect.Y;
            item.Width = rect.Width;
            item.Height = rect.Height;
            // Math.Max keeps the bitmap at least 1×1, because Bitmap rejects a zero width or
            // height when the polygon is empty.
            Bitmap bmp = new Bitmap(Math.Max(1, rect.Width), Math.Max(1, rect.Height));
            if (background != null)
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    // The polygon is moved to the bitmap origin and clips the copied part.
                    path.Transform(new Matrix(1, 0, 0, 1, -rect.X, -rect.Y));
                    g.SetClip(path);
                    // The source rectangle is the polygon's bounds in the background, drawn at the
                    // same size, so no scaling happens; the clip leaves pixels outside the polygon
                    // transparent.
                    g.DrawImage(background, new Rectangle(0, 0, rect.Width, rect.Height), rect, GraphicsUnit.Pixel);
                }
            }
            return bmp;
        }

        /// <summary>
        /// 鼠标悬停图片：变亮
        /// </summary>
        public static Image GetMouseOnImg(Bitmap bmp)
        {
            return Tint(bmp, Color.White, 0.4f);
        }

        /// <summary>
        /// 运行图片：按运行颜色着色，未配置颜色时为绿色
        /// </summary>
        public static Image GetRunImg(Bitmap bmp, string runColor)
        {
            Color c = GetColor(runColor);
            // An alpha of zero means the name was empty or unknown, since GetColor returned
            // Transparent, so green is used instead.
            return Tint(bmp, c.A == 0 ? Color.Lime : c, 0.5f);
        }

        /// <summary>
        /// 故障图片：红色着色
        /// </summary>
        public static Image GetErrorImg(Bitmap bmp)
        {
            return Tint(bmp, Color.Red, 0.5f);
        }

        /// <summary>
        /// Mixes every pixel with the colour by the weight (0 keeps the image, 1 gives the plain
        /// colour) and keeps the alpha, so transparent parts stay transparent.
        /// </summary>
        static Image Tint(Bitmap src, Color c, float weight)
        {
            // Each channel becomes k times the original plus weight times the tint colour. With
            // white at weight 0.4, a red value of 100 becomes 0.6·100 + 0.4·255 = 162.
            float k = 1 - weight;
            ColorMatrix cm = new ColorMatrix(new float[][] {
                new float[] { k, 0, 0, 0, 0 },
                new float[] { 0, k, 0, 0, 0 },
                new float[] { 0, 0, k, 0, 0 },
                new float[] { 0, 0, 0, 1, 0 },
                new float[] { weight * c.R / 255f, weight * c.G / 255f, weight * c.B / 255f, 0, 1 } });
            ImageAttributes attr = new ImageAttributes();
            attr.SetColorMatrix(cm);
            // The tint is drawn into a new bitmap of the same size, so the source bitmap is left
            // unchanged.
            Bitmap bmp = new Bitmap(src.Width, src.Height);
            using (Graphics g = Graphics.FromImage(bmp))
                g.DrawImage(src, new Rectangle(0, 0, src.Width, src.Height), 0, 0, src.Width, src.Height, GraphicsUnit.Pixel, attr);
            return bmp;
        }
    }
}
