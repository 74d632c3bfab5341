/*
 * Configuration of a whole image layout as LayoutInit.ReadImageLayoutConfig fills it. Background,
 * size, border and default font come from the root attributes; hot items, image items and shapes
 * come from its child elements.
 */
using System.Collections.Generic;

namespace AppComm.Display
{
    public class ImageLayoutConfig
    {
        public string BKImage;
        public string BKColor;
        public int Width;
        public int Height;
        public string BorderColor;
        public int BorderWidth;
        public int FontSize;
        public string FontColor;
        public List<ImageHotItemConfig> HotItemCfgs = new List<ImageHotItemConfig>();
        public List<ImageLayoutItemConfig> LayoutItemCfgs = new List<ImageLayoutItemConfig>();
        public List<ShapeItem> Shapes = new List<ShapeItem>();
    }
}
