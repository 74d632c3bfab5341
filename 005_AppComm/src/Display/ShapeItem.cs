using System.Collections.Generic;
using System.Drawing;
using ClientUtil.Comm;

namespace AppComm.Display
{
    /// <summary>
    /// A line or text drawn from the layout config. Points are in background image pixels and are
    /// scaled by ImageRate when painted.
    /// </summary>
    public class ShapeItem
    {
        public enum ShapeType
        {
            Line = 0,
            Text = 1,
        }
        
        public enum LineType
        {
            Solide = 0,
            /// <summary>
            /// PointDot draws with DashStyle as a custom dash pattern, so DashStyle has to be
            /// filled in when this is chosen.
            /// </summary>
            PointDot = 1,
        }

        /// <summary>
        /// 线宽
        /// </summary>
        public int LineWidth;
        /// <summary>
        /// 线类型
        /// </summary>
        public float[] DashStyle;
        /// <summary>
        /// 线颜色
        /// </summary>
        public System.Drawing.Color LineColor;
        /// <summary>
        /// 字体
        /// </summary>
        public string FontName;
        /// <summary>
        /// 字号
        /// </summary>
        public int FontSize;
        /// <summary>
        /// 字体颜色
        /// </summary>
        public Color FontColor;
        /// <summary>
        /// 线条端点集合
        /// </summary>
        public List<Point> Points = new List<Point>();
        /// <summary>
        /// 图形类型
        /// </summary>
        public ShapeType Shape = ShapeType.Line;
        /// <summary>
        /// 线条类型
        /// </summary>
        public LineType Line = LineType.Solide;
        /// <summary>
        /// 文字
        /// </summary>
        public string Text = "";
        /// <summary>
        /// 用户参数, 作为动态属性传递 (例如控制是否闪烁[BLINK])
        /// </summary>
        public DictionaryEx<string, string> Args = new DictionaryEx<string, string>();

        public ShapeItem()
        {
        }
    }
}
