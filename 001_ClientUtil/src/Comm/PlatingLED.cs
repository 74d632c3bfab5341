/*
 * Simulates an LED dot-matrix display in a PictureBox. Text is drawn at one pixel per dot into a
 * source bitmap, then each source pixel is enlarged into a square cell of a destination bitmap,
 * with gaps between cells. SetText renders the text and builds the display, MoveStep scrolls the
 * source one pixel left and rebuilds it, and ShowBitmap puts the destination bitmap into the
 * PictureBox. A caller draws text with SetText before scrolling it with repeated MoveStep and
 * ShowBitmap calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ClientUtil.Comm
{
    public  class PlatingLED
    {
        /// <summary>
        /// m_Srcmap holds the text at one pixel per dot, and m_Desmap holds the enlarged dot image
        /// that is displayed.
        /// </summary>
        private Bitmap m_Srcmap;
        private Bitmap m_Desmap;
        private PictureBox _picBox;

        //点阵大小
        public int CellSize = 3;
        //格子里面的边框、格子与格子里面的空隙
        public int BorderSize = 1;
        //字体
        public string FontName = "宋体"; 
        public int FontSize = 11; 
        //背景颜色
        public Brush BackColor = Brushes.DarkGreen;
        public Color ForeColor = Color.FromArgb(20, 255, 20);    //字体颜色
        /// <summary>
        /// The -1 margins draw the text one pixel up and to the left of the bitmap origin.
        /// </summary>
        public int LeftMargin = -1;                    //字体的左边边距
        public int TopMargin = -1;                     //字体的上边边距

        /// <summary>
        /// Both bitmaps take the PictureBox size only here, so resizing the box later does not
        /// resize them.
        /// </summary>
        public PlatingLED(PictureBox picBox)
        {
            _picBox = picBox;

            m_Srcmap = new Bitmap(picBox.Width, picBox.Height);
            m_Desmap = new Bitmap(picBox.Width, picBox.Height);
        }

        /// <summary>
        /// 在位图(同precture的大小一样大)上编辑一段文字,把这个位图显示到picbox上面去
        /// </summary>
        /// <param name="strText">编辑文字</param>
        public unsafe void SetText(String strText)
        {
            Graphics tempg = Graphics.FromImage(m_Srcmap);
            // Filling with BackColor first wipes out the previous text.
            tempg.FillRectangle(BackColor, 0, 0, m_Srcmap.Width, m_Srcmap.Height);

            //画上一行的文字从原图上面选取
            System.Drawing.SolidBrush drawBrush = new System.Drawing.SolidBrush(ForeColor);
            tempg.DrawString(strText, new System.Drawing.Font(FontName, FontSize), drawBrush, LeftMargin, TopMargin);
            tempg.Dispose();

            //按照一定的间隔来选取原图的像素值   取出这个矩阵的点阵值
            System.Drawing.Imaging.BitmapData destinationData = m_Desmap.LockBits(new System.Drawing.Rectangle(0, 0, m_Desmap.Width, m_Desmap.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            // Both bitmaps are locked as 24bpp at 3 bytes per pixel. Stride is the padded byte
            // length of a row, so a pixel's offset is Stride*y + x*3.
            System.Drawing.Imaging.BitmapData srcData = m_Srcmap.LockBits(new System.Drawing.Rectangle(0, 0, m_Srcmap.Width, m_Srcmap.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            int Dstride = destinationData.Stride;
            int Sstride = srcData.Stride;
            byte* pDst = (byte*)destinationData.Scan0;
            byte* pSrc = (byte*)srcData.Scan0;
            for (int i = 0; i < m_Srcmap.Width; i++)
            {
                for (int j = 0; j < m_Srcmap.Height; j++)
                {
                    // The cell pitch is CellSize+BorderSize. With 3 and 1, source pixel (2,1)
                    // fills destination x 8..10 and y 4..6, leaving column 11 and row 7 as gap.
                    // The bitmaps share one size, so cells starting beyond the destination edge
                    // are clipped by the && bounds.
                    int destX0 = i * (CellSize + BorderSize);                   //矩阵块的左边界
                    int destX1 = i * (CellSize + BorderSize) + CellSize;        //矩阵块的右边界
                    int destY0 = j * (CellSize + BorderSize);                   //上边界
                    int destY1 = j * (CellSize + BorderSize) + CellSize;        //下边界
                    for (int m = destY0; m < destY1 && m < m_Desmap.Height; m++)
                    {
                        for (int n = destX0; n < destX1 && n < m_Desmap.Width; n++)
                        {
                            pDst[Dstride * m + n * 3] = pSrc[Sstride * j + i * 3];
                            pDst[Dstride * m + n * 3 + 1] = pSrc[Sstride * j + i * 3 + 1];
                            pDst[Dstride * m + n * 3 + 2] = pSrc[Sstride * j + i * 3 + 2];
                        }
                    }
                }
            }

            m_Srcmap.UnlockBits(srcData);
            m_Desmap.UnlockBits(destinationData);
        }

        /// <summary>
        /// 移位一个像素  左移
        /// </summary>
        public unsafe void MoveStep()
        {
            System.Drawing.Imaging.BitmapData destinationData = m_Desmap.LockBits(new System.Drawing.Rectangle(0, 0, m_Desmap.Width, m_Desmap.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            System.Drawing.Imaging.BitmapData srcData = m_Srcmap.LockBits(new System.Drawing.Rectangle(0, 0, m_Srcmap.Width, m_Srcmap.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            int Dstride = destinationData.Stride;
            int Sstride = srcData.Stride;
            byte* pDst = (byte*)destinationData.Scan0;
            byte* pSrc = (byte*)srcData.Scan0;
            //每一行的开始的第一个像素的数据  复制给尾部的一个像素的  完成左移一次 丢掉最左面的一列
            for (int i = 0; i < m_Srcmap.Height; i++)
            {
                for (int j = 0; j < m_Srcmap.Width; j++)
                {
                    // Rotates each row in place from left to right. A row a,b,c,d becomes b,c,d,b,
                    // because pixel 0 has already been overwritten when the last pixel reads it.
                    pSrc[Sstride * i + j * 3] = pSrc[Sstride * i + ((j + 1) % m_Srcmap.Width) * 3];
                    pSrc[Sstride * i + j * 3 + 1] = (byte)(pSrc[Sstride * i + ((j + 1) % m_Srcmap.Width) * 3+1]);
                    pSrc[Sstride * i + j * 3 + 2] = pSrc[Sstride * i + ((j + 1) % m_Srcmap.Width) * 3 +2];
                }
            }

            // Rebuilds the whole destination from the shifted source with the same mapping as
            // SetText.
            for (int i = 0; i < m_Srcmap.Width; i++)
            {
                for (int j = 0; j < m_Srcmap.Height; j++)
                {
                    int destX0 = i * (CellSize + BorderSize);                   //矩阵块的左边界
                    int destX1 = i * (CellSize + BorderSize) + CellSize;        //矩阵块的右边界
                    int destY0 = j * (CellSize + BorderSize);                   //上边界
                    int destY1 = j * (CellSize + BorderSize) + CellSize;        //下边界
                    for (int m = destY0; m < destY1 && m < m_Desmap.Height; m++)
                    {
                        for (int n = destX0; n < destX1 && n < m_Desmap.Width; n++)
                        {
                            pDst[Dstride * m + n * 3] = pSrc[Sstride * j + i * 3];
                            pDst[Dstride * m + n * 3 + 1] = pSrc[Sstride * j + i * 3 + 1];
                            pDst[Dstride * m + n * 3 + 2] = pSrc[Sstride * j + i * 3 + 2];
                        }
                    }
                }
            }

            m_Srcmap.UnlockBits(srcData);
            m_Desmap.UnlockBits(destinationData);
        }

        /// <summary>
        /// Assigns m_Desmap itself rather than a copy.
        /// </summary>
        public void ShowBitmap()
        {
            if (_picBox != null)
                _picBox.Image = m_Desmap;
        }
    }
}
