/*
 * Draws a scalable plan view onto a double-buffered panel inside a scrollable parent and turns
 * mouse input into item events. Init builds hot-region images cut from the background and builds
 * layout items from ImageLayoutConfig. Refresh advances their animation counters, and the Paint
 * handler layers background, hot regions, shapes and item images using ImageRate, which PaintBG
 * computes. Mouse handlers map panel pixels back to image coordinates with the same ImageRate to
 * hit-test hot regions and layout items. Depending on what is hit, they raise click, double-click
 * or context-menu actions, show tooltips, or drag the parent's scroll position. Init must run
 * before any painting or mouse event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PlatingComponent;

namespace AppComm.Display
{
    /// <summary>
    /// 布局图片项点击(双击)事件
    /// </summary>
    public delegate void ClickImageItemHandler(object sender, ImageLayoutItem item);
    /// <summary>
    /// 热区点击事件
    /// </summary>
    public delegate void ClickHotItemHandler(object sender, ImageHotItem item);

    public class SampleImageLayout
    {
        private ClientUtil.LogUtil.PlatingLog logger;

        /// <summary>
        /// Callbacks raised from DoRootPanel_MouseDown with RootPanel as the sender; a null
        /// callback means that kind of click is not handled.
        /// </summary>
        public ClickImageItemHandler OnClickImageItem;        
        public ClickHotItemHandler OnClickHotItem;
        public ClickImageItemHandler OnDBClickImageItem;

        /// <summary>
        /// Shown at the cursor on a right click over a layout item, with Tag set to that item so
        /// menu handlers can read which item was clicked.
        /// </summary>
        public ContextMenuStrip CtxMenu;

        /// <summary>
        /// Scrollable container: RootPanel is placed at its origin, and dragging over empty space
        /// moves its scroll bars.
        /// </summary>
        public Panel Parent;

        public ImageLayoutConfig Config;

        public List<ImageLayoutItem> LayoutItems = new List<ImageLayoutItem>();
        public List<ImageHotItem> HotItems = new List<ImageHotItem>();

        public DoubleBufferPanel RootPanel;
        /// <summary>
        /// Optional debug box; while it is visible, each mouse move writes the cursor position and
        /// every tested rectangle into it.
        /// </summary>
        public RichTextBox TestText;
        /// <summary>
        /// Scale from background-image coordinates to panel pixels, recomputed by PaintBG on each
        /// paint; it stays 1 if no background image is set. All drawing and hit tests use it.
        /// </summary>
        public double ImageRate = 1;

        private DateTime _lastTime = DateTime.Now;

        /// <summary>
        /// Last mouse position during a drag, used as the reference point for the next scroll step.
        /// </summary>
        private int _lastX;
        private int _lastY;

        public SampleImageLayout(System.Windows.Forms.Panel pnl, ImageLayoutConfig cfg)
        {
            this.Parent = pnl;
            this.Config = cfg;

            logger = ClientUtil.LogUtil.LogFactory.GetLog(ClientUtil.LogUtil.LogFactory.DEFAULT_LOG, "ImageLayout");
        }

        /// <summary>
        /// Creates the panel at the configured size and wires its paint and mouse events. HotItems
        /// and LayoutItems are cleared before being filled, so they reflect only the current
        /// Config.
        /// </summary>
        public void Init()
        {
            this.RootPanel = new DoubleBufferPanel();
            this.RootPanel.Parent = this.Parent;

            RootPanel.Left = 0;
            RootPanel.Top = 0;
            RootPanel.Width = this.Config.Width;
            RootPanel.Height = this.Config.Height;

            // A background image assigned to _BKImage before Init takes precedence over
            // Config.BKImage.
            if (_BKImage == null)
            {
                if (!string.IsNullOrEmpty(this.Config.BKImage))
                    _BKImage = ThemeMgr.GetImageFile(this.Config.BKImage);
            }

            RootPanel.Paint += RootPanel_Paint;

            RootPanel.MouseMove += RootPanel_MouseMove;
            RootPanel.MouseDown += RootPanel_MouseDown;
            RootPanel.MouseDoubleClick += RootPanel_MouseDoubleClick;
            RootPanel.MouseUp += RootPanel_MouseUp;

            this.HotItems.Clear();
            // Hot-region images are cut from _BKImage, so the background must be resolved before
            // this loop.
            foreach (var hotCfg in this.Config.HotItemCfgs)
            {
                ImageHotItem item = new ImageHotItem(hotCfg);

                // 读图, 转成热区形状后保留
                Image img = ThemeMgr.GetRegionImage(_BKImage, item);

                // Each hot item keeps ready-made hover, run and error images, so painting only has
                // to pick one.
                item.MouseOnImg = ThemeMgr.GetMouseOnImg(img as Bitmap);
                (item.MouseOnImg as Bitmap).MakeTransparent();

                item.RunImg = ThemeMgr.GetRunImg(img as Bitmap, hotCfg.RunColor);

                // ErrorImg holds two frames: the plain region image at 0 and its error variant at
                // 1. PaintHotItems reads them through GetErrImage.
                item.ErrorImg[0] = img;
                item.ErrorImg[1] = ThemeMgr.GetErrorImg(img as Bitmap);
                (item.ErrorImg[1] as Bitmap).MakeTransparent();

                this.HotItems.Add(item);
            }

            this.LayoutItems.Clear();
            foreach (var layoutCfg in this.Config.LayoutItemCfgs)
            {
                ImageLayoutItem item = new ImageLayoutItem(this, layoutCfg);

                this.LayoutItems.Add(item);
            }

            this._toolTip = new ToolTip();
        }

        /// <summary>
        /// Nothing here repaints RootPanel; the advanced frames appear on the next Paint.
        /// </summary>
        public void Refresh()
        {
            // 闪烁热区
            foreach (var item in this.HotItems)
            {
                item.AddCount();
            }
            // 布局图片项
            foreach(var item in this.LayoutItems)
            {
                item.AddCount();
            }
        }

        /// <summary>
        /// Set after a paint fails, so repeated failures log only the first exception; a successful
        /// paint clears it again.
        /// </summary>
        private bool _error = false;
        private void RootPanel_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // The order sets the layering: background, then hot regions, then lines and text,
                // then item images on top. PaintBG also sets ImageRate, which the later steps use.
                this.PaintBG(e.Graphics);

                this.PaintHotItems(e.Graphics);

                this.PaintShapes(e.Graphics);

                this.PaintImageItems(e.Graphics);

                this._error = false;
            }
            catch (Exception ex)
            {
                if (!this._error)
                {
                    this._error = true;
                    logger.Debug(ex.ToString());
                }
            }
        }

        public Image _BKImage = null;
        /// <summary>
        /// Fills the whole panel with the background color and draws the border when it has a width
        /// and a non-transparent color. It then fits the background image inside the panel.
        /// </summary>
        private void PaintBG(Graphics graph)
        {
            graph.FillRectangle(new SolidBrush(ThemeMgr.GetColor(this.Config.BKColor)), new Rectangle(0, 0, this.RootPanel.Width, this.RootPanel.Height));

            Color borderColor = ThemeMgr.GetColor(this.Config.BorderColor);
            if (borderColor != Color.Transparent && this.Config.BorderWidth > 0)
            {
                ControlPaint.DrawBorder(graph, new Rectangle(0, 0, this.RootPanel.Width, this.RootPanel.Height),
                    borderColor, this.Config.BorderWidth, ButtonBorderStyle.Solid,
                    borderColor, this.Config.BorderWidth, ButtonBorderStyle.Solid,
                    borderColor, this.Config.BorderWidth, ButtonBorderStyle.Solid,
                    borderColor, this.Config.BorderWidth, ButtonBorderStyle.Solid);
            }

            if (this._BKImage != null)
            {
                // Picks the scale that fits the whole image inside the panel, keeping its aspect
                // ratio, anchored at the top-left. Example: panel 800x600 (ratio 1.33) and image
                // 1600x900 (ratio 1.78). The panel is relatively narrower, so ImageRate = 800/1600
                // = 0.5 and the image draws at 800x450.
                double frmRate = (double)this.RootPanel.Width / (double)this.RootPanel.Height;
                double imgRate = (double)this._BKImage.Width / (double)this._BKImage.Height;
                if (frmRate > imgRate)
                {
                    this.ImageRate = (double)this.RootPanel.Height / (double)this._BKImage.Height;
                }
                else
                {
                    this.ImageRate = (double)this.RootPanel.Width / (double)this._BKImage.Width;
                }
                Rectangle imgRect = new Rectangle(0, 0, (int)((double)this._BKImage.Width * this.ImageRate), (int)((double)this._BKImage.Height * this.ImageRate));
                graph.DrawImage(this._BKImage, imgRect);
            }
        }

        /// <summary>
        /// Draws the hot regions that need highlighting, scaled by ImageRate. An error state wins
        /// over running, and running wins over hover; a region in none of these states is left to
        /// the background.
        /// </summary>
        private void PaintHotItems(Graphics graph)
        {
            StringFormat strFmt = new StringFormat();
            strFmt.FormatFlags = StringFormatFlags.DirectionRightToLeft;
            strFmt.Alignment = StringAlignment.Far;

            Image img;

            foreach (var item in this.HotItems)
            {
                if (item.State == VCPState.ERROR)
                {
                    img = item.GetErrImage();
                }
                else if (item.State == VCPState.RUN)
                {
                    img = item.RunImg;
                }
                else if (item.MouseIsOn)
                {
                    img = item.MouseOnImg;
                }
                else
                    continue;

                if (item == null)
                    continue;

                graph.DrawImage(img, new Rectangle(
                    (int)(this.ImageRate * item.MinX),
                    (int)(this.ImageRate * item.MinY),
                    (int)(this.ImageRate * item.Width),
                    (int)(this.ImageRate * item.Height)));

                SolidBrush color = new SolidBrush(Color.Blue);
            }
        }

        /// <summary>
        /// Draws text labels at their first point and polylines through their points, with every
        /// coordinate scaled by ImageRate.
        /// </summary>
        private void PaintShapes(Graphics graph)
        {
            foreach (var item in this.Config.Shapes)
            {
                if (item.Shape == ShapeItem.ShapeType.Text)
                {
                    Point p = item.Points[0];
                    if (string.IsNullOrEmpty(item.Text))
                        continue;

                    graph.DrawString(item.Text, new Font(item.FontName, item.FontSize), new SolidBrush(item.FontColor),
                        (float)(int)(ImageRate * p.X), (float)(int)(ImageRate * p.Y));
                }
                else
                {
                    if (item.Points.Count == 0)
                        continue;

                    // Each segment joins a point to the next one, so n points give n-1 segments
                    // and a single point draws nothing.
                    Point p1 = item.Points[0];
                    for (int i = 1; i < item.Points.Count; i++)
                    {
                        Point p2 = item.Points[i];

                        Pen pen = new Pen(new SolidBrush(item.LineColor));
                        if(item.Line == ShapeItem.LineType.Solide)
                        {
                        }

                        else if(item.Line == ShapeItem.LineType.PointDot)
                        {
                            // Dotted lines take their dash pattern from the shape's DashStyle
                            // array.
                            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                            pen.DashPattern = item.DashStyle;
                        }

                        int x1 = (int)(ImageRate * p1.X);
                        int y1 = (int)(ImageRate * p1.Y);
                        int x2 = (int)(ImageRate * p2.X);
                        int y2 = (int)(ImageRate * p2.Y);

                        graph.DrawLine(pen, x1, y1, x2, y2);

                        p1 = p2;
                    }
                }
            }
        }

        /// <summary>
        /// Draws each layout item's main image, then its sub items on top. Positions are the item's
        /// ConfigLeft/ConfigTop plus the template or sub-item offset, all scaled by ImageRate.
        /// </summary>
        private void PaintImageItems(Graphics graph)
        {
            Image img;

            foreach (var item in this.LayoutItems)
            {
                if (item.DefaultImage != null)
                {
                    // The image file is looked up on every paint, by the name for the item's
                    // current state and animation frame.
                    img = ThemeMgr.GetImageFile(item.DefaultImage.GetImageName(item.State));

                    if (img != null)
                    {
                        // The image is first resized to the configured size and then drawn scaled;
                        // the temporary bitmap is disposed right after drawing.
                        Bitmap bit = new Bitmap(img, item.Config.TempCfg.ImgWidth, item.Config.TempCfg.ImgHeight);
                        int x = (int)(ImageRate * (item.Config.ConfigLeft + item.Config.TempCfg.ImgX));
                        int y = (int)(ImageRate * (item.Config.ConfigTop + item.Config.TempCfg.ImgY));
                        graph.DrawImage(bit, x, y, (int)(ImageRate * item.Config.TempCfg.ImgWidth), (int)(ImageRate * item.Config.TempCfg.ImgHeight));
                        bit.Dispose();
                    }
                }
                foreach (var sub in item.SubItems)
                {
                    if (sub.Image != null)
                    {
                        img = ThemeMgr.GetImageFile(sub.Image.GetImageName(sub.State));
                        if (img != null)
                        {
                            Bitmap bit = new Bitmap(img, sub.Config.ImgWidth, sub.Config.ImgHeight);
                            int x = (int)(ImageRate * (item.Config.ConfigLeft + sub.Config.X));
                            int y = (int)(ImageRate * (item.Config.ConfigTop + sub.Config.Y));
                            graph.DrawImage(bit, x, y, (int)(ImageRate * sub.Config.ImgWidth), (int)(ImageRate * sub.Config.ImgHeight));
                            bit.Dispose();
                        }
                    }
                    else
                    {
                        Brush fontColor;
                        // Sub items without an image draw text instead; their font color falls
                        // back to the template's color when the sub item sets none.
                        if (string.IsNullOrEmpty(sub.Config.FontColor))
                            fontColor = new SolidBrush(ThemeMgr.GetColor(item.Config.TempCfg.FontColor));
                        else
                            fontColor = new SolidBrush(ThemeMgr.GetColor(sub.Config.FontColor));
                        string fontName = "宋体";
                        if (!string.IsNullOrEmpty(sub.Config.FontName))
                            fontName = sub.Config.FontName;

                        string text = sub.GetText();
                        // With a size set, text is laid out in a box, centered only when Align is
                        // exactly "center". The box's position is scaled, but its width and height
                        // are not.
                        if (sub.Config.Width > 0 && sub.Config.Height > 0)
                        {
                            StringFormat sf = new StringFormat();
                            sf.Alignment = "center" == sub.Config.Align ? StringAlignment.Center : StringAlignment.Near;
                            graph.DrawString(text, new Font(fontName, (float)sub.FontSize), fontColor,
                                new Rectangle((int)(ImageRate * (item.Config.ConfigLeft + sub.Config.X)), (int)(ImageRate * (item.Config.ConfigTop + sub.Config.Y)),
                                    sub.Config.Width, sub.Config.Height), sf);
                        }
                        else
                        {
                            graph.DrawString(text, new Font(fontName, (float)sub.FontSize), fontColor, (int)(ImageRate * (item.Config.ConfigLeft + sub.Config.X)),
                                (int)(ImageRate * (item.Config.ConfigTop + sub.Config.Y)));
                        }
                    }
                }
            }
        }

        #region Mouse

        // 防止出错
        private void RootPanel_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Shares the click logic with MouseDown; the flag selects the double-click
                // callback and keeps a double click from starting a drag.
                this.DoRootPanel_MouseDown(true, e);
            }
            catch (Exception ex)
            {
                logger.Debug(ex.ToString());
            }
        }

        private void RootPanel_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                this.DoRootPanel_MouseDown(false, e);
            }
            catch (Exception ex)
            {
                logger.Debug(ex.ToString());
            }
        }
        /// <summary>
        /// Hit-tests hot regions first, then layout items. Points are divided by ImageRate before
        /// testing a hot region's OldRegion, so at a rate of 0.5 a click at (100,40) is tested at
        /// (200,80) in image coordinates. Only hot items with an Action count, and only layout
        /// items with a DefaultImage.
        /// </summary>
        private void DoRootPanel_MouseDown(bool isDBClick, MouseEventArgs e)
        {
            //Action
            if (this.OnClickHotItem != null)
            {
                ImageHotItem hotItem = null;
                foreach (var item in this.HotItems)
                {
                    if (string.IsNullOrEmpty(item.Config.Action))
                        continue;
                    bool inRect = item.OldRegion.IsVisible(new PointF((float)(e.X / ImageRate), (float)(e.Y / ImageRate)));
                    if (inRect)
                    {
                        hotItem = item;
                        break;
                    }
                }
                if (hotItem != null)
                {
                    if (this._toolTip.Active) this._toolTip.Hide(RootPanel);
                    this.OnClickHotItem(this.RootPanel, hotItem);
                }
            }

            // Layout-item hit testing runs only when a click callback or a context menu is set; a
            // double-click callback alone does not reach it.
            if (this.OnClickImageItem == null && this.CtxMenu == null)
                return;

            ImageLayoutItem layItem = null;
            foreach (var item in this.LayoutItems)
            {
                if (item.DefaultImage == null)
                    continue;

                string msg;
                bool inRect = this.GetInRect(item, e, out msg);

                if (inRect)
                {
                    layItem = item;
                    break;
                }
            }
            if (layItem != null)
            {
                if (_toolTip.Active) _toolTip.Hide(RootPanel);
                // A left double click raises OnDBClickImageItem and a left single click raises
                // OnClickImageItem. A right click opens CtxMenu at the cursor's screen point;
                // other buttons do nothing.
                if (isDBClick && e.Button == MouseButtons.Left && this.OnDBClickImageItem != null)
                    this.OnDBClickImageItem(this.RootPanel, layItem);
                if (!isDBClick && e.Button == MouseButtons.Left && this.OnClickImageItem != null)
                    this.OnClickImageItem(this.RootPanel, layItem);
                else if (e.Button == MouseButtons.Right && this.CtxMenu != null)
                {
                    Point pt = this.RootPanel.PointToScreen(new Point(e.X, e.Y));
                    this.CtxMenu.Tag = layItem;
                    this.CtxMenu.Show(pt.X, pt.Y);
                }
            }
            else
            {
                // A single click on empty space starts a drag. The start point is saved, and
                // MouseMove scrolls the parent until MouseUp clears _isDown.
                if (!isDBClick)
                {
                    _isDown = true;
                    _lastX = e.X;
                    _lastY = e.Y;
                    RootPanel.Cursor = Cursors.SizeAll;
                }
                return;
            }
        }

        private void RootPanel_MouseUp(object sender, MouseEventArgs e)
        {
            if (_isDown)
            {
                _isDown = false;
                this.RootPanel.Cursor = Cursors.Default;
            }
        }

        private bool _isDown = false;
        private void RootPanel_MouseMove(object sender, MouseEventArgs e)
        {
            // 防止出错
            try
            {
                this.DoRootPanel_MouseMove(sender, e);
            }
            catch (Exception ex)
            {
                // Logs at most one exception per ten seconds, since MouseMove fires continually.
                // The timer starts at construction, so errors in the first ten seconds are not
                // logged.
                if ((DateTime.Now - this._lastErrTime).TotalSeconds > 10)
                {
                    this._lastErrTime = DateTime.Now;
                    logger.Debug(ex.ToString());
                }
            }
        }
        private DateTime _lastErrTime = DateTime.Now;

        /// <summary>
        /// Tests the mouse against the item's scaled main-image box, which is half-open on the
        /// right and bottom. Example: ConfigLeft 100, ImgX 10 and ImgWidth 40 at rate 0.5 give x 55
        /// and w 20, so X values 55 through 74 hit. msg reports those inclusive bounds for the
        /// debug text.
        /// </summary>
        private bool GetInRect(ImageLayoutItem item, MouseEventArgs e, out string msg)
        {
            int x = (int)(ImageRate * (item.Config.ConfigLeft + item.Config.TempCfg.ImgX));
            int y = (int)(ImageRate * (item.Config.ConfigTop + item.Config.TempCfg.ImgY));
            int w = (int)(ImageRate * item.Config.TempCfg.ImgWidth);
            int h = (int)(ImageRate * item.Config.TempCfg.ImgHeight);
            bool bInRect = e.X >= x && e.X < x + w && e.Y >= y && e.Y < y + h;
            msg = string.Format(";[{0}]Rect[{1},{2},{3},{4}]", item.Config.Title, x, (x + w - 1), y, (y + h - 1));
            return bInRect;
        }

        private void DoRootPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (this._isDown)
            {
                // The scroll moves opposite to the mouse, like dragging the content. Example:
                // Value 100, last X 50 and current X 70 give 80, which is then clamped to the
                // scroll bar's range.
                int val = this.Parent.HorizontalScroll.Value + this._lastX - e.X;
                if (val <= this.Parent.HorizontalScroll.Minimum)
                    this.Parent.HorizontalScroll.Value = this.Parent.HorizontalScroll.Minimum;
                else if (val >= this.Parent.HorizontalScroll.Maximum)
                    this.Parent.HorizontalScroll.Value = this.Parent.HorizontalScroll.Maximum;
                else
                    this.Parent.HorizontalScroll.Value = val;
                
                val = this.Parent.VerticalScroll.Value + this._lastY - e.Y;
                if (val <= this.Parent.VerticalScroll.Minimum)
                    this.Parent.VerticalScroll.Value = this.Parent.VerticalScroll.Minimum;
                else if (val >= this.Parent.VerticalScroll.Maximum)
                    this.Parent.VerticalScroll.Value = this.Parent.VerticalScroll.Maximum;
                else
                    this.Parent.VerticalScroll.Value = val;

                this._lastX = e.X;
                this._lastY = e.Y;
                return;
            }
            
            // Builds debug text listing the cursor and each tested rectangle while finding the
            // first hot region and the first layout item under the cursor; each one found is
            // flagged as hovered.
            string str = string.Format("Cursor.X={0},Y={1}", e.X, e.Y);
            ImageHotItem layItem = null;
            foreach (var item in this.HotItems)
            {
                if (string.IsNullOrEmpty(item.Config.Action))
                    continue;

                bool inRect = item.OldRegion.IsVisible(new PointF((float)(e.X / ImageRate), (float)(e.Y / ImageRate)));
                str += string.Format(";[{0}]Rect[{1},{2},{3},{4}]", item.Config.Title, item.MinX, (item.MinX + item.Width - 1), item.MinY, (item.MinY + item.Height - 1));
                if (inRect)
                {
                    str += ";Inrect";
                    layItem = item;
                    layItem.MouseIsOn = true;
                    break;
                }
            }

            SubImageItem in_Img = null;
            foreach (var item in this.LayoutItems)
            {
                if (item.DefaultImage == null)
                    continue;

                string msg;
                bool inRect = this.GetInRect(item, e, out msg);
                str += msg;
                if (inRect)
                {
                    str += ";Inrect";
                    in_Img = item.DefaultImage;
                    in_Img.MouseIsOn = true;
                    break;
                }
            }

            if (this.TestText != null && this.TestText.Visible)
                this.TestText.Text = str;
            // A hot region the cursor has left loses its hover flag, so PaintHotItems stops
            // drawing its hover image.
            if (this._tipItem != null && this._tipItem != in_Img && this._tipItem != layItem)
            {
                if (this._tipItem is ImageHotItem)
                    (this._tipItem as ImageHotItem).MouseIsOn = false;
            }
            if (layItem != null)
            {
                // The tooltip is shown only when the hovered hot region changes, not on every
                // move.
                if (!object.Equals(this._tipItem, layItem))
                {
                    // A region whose vertical center lies in the upper half of the background
                    // image gets the tooltip just below its bottom edge; others get it 30 pixels
                    // above their top. This reads _BKImage.Height, so it needs a background image.
                    bool top = layItem.MinY + layItem.Height / 2 <= this._BKImage.Height / 2;
                    int iY;
                    if (top)
                        iY = (int)(ImageRate * (layItem.MinY + layItem.Height));
                    else
                        iY = (int)(ImageRate * layItem.MinY) - 30;
                    _toolTip.Show(layItem.GetTooltipContent(), RootPanel, new Point(
                        (int)(ImageRate * layItem.MinX), iY));

                    this._tipItem = layItem;
                }
                // The hand cursor replaces only the default cursor.
                if (!string.IsNullOrEmpty(layItem.Config.Action) && RootPanel.Cursor == Cursors.Default)
                    RootPanel.Cursor = Cursors.Hand;
            }
            else if (in_Img != null)
            {
                // A hovered layout item is recorded in _tipItem but gets no tooltip.
                if (this._tipItem != in_Img)
                {
                    this._tipItem = in_Img;
                }
                if (!string.IsNullOrEmpty(in_Img.Parent.Config.TempCfg.Action) && RootPanel.Cursor == Cursors.Default)
                    RootPanel.Cursor = Cursors.Hand;
            }
            else
            {
                // Nothing is under the cursor, so the tracked item, the hand cursor and the
                // tooltip are all reset.
                this._tipItem = null;
                if (RootPanel.Cursor != Cursors.Default)
                    RootPanel.Cursor = Cursors.Default;
                if (_toolTip.Active) _toolTip.Hide(RootPanel);
            }
        }
        #endregion

        #region ToolTip
        ToolTip _toolTip;
        /// <summary>
        /// Last hovered item: an ImageHotItem, a layout item's SubImageItem, or null.
        /// </summary>
        object _tipItem;
        #endregion
    }
}
