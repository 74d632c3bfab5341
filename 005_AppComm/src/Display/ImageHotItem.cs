/*
 * Holds the runtime state of one hot item built from an ImageHotItemConfig, and cycles through its
 * error images as AddCount is called; the config title serves as both its text and its tooltip.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AppComm.Display
{
    public class ImageHotItem
    {
        public ImageHotItemConfig Config;
        public int State = 0;
        public bool MouseIsOn = false;
        public Image MouseOnImg;
        public int MinX;
        public int MinY;
        public int Width;
        public int Height;
        public Region OldRegion;
        public Region NewRegion;
        public Image RunImg;
        public Image[] ErrorImg = new Image[2];
        public object Tag;
        private int _ErrImgIndex = 0;
        private int Count = 0;
        public ImageHotItem(ImageHotItemConfig cfg)
        {
            Config = cfg;
        }

        public override string ToString()
        {
            return Config.Title;
        }

        public string GetTooltipContent()
        {
            return Config.Title;
        }

        public Image GetErrImage()
        {
            return ErrorImg[_ErrImgIndex];
        }
        /// <summary>
        /// Advances the flash counter. Every FlashInterval calls, it resets the counter and moves
        /// to the next error image, wrapping back to the first. With FlashInterval 3, the third
        /// call switches frames; with 1 or less, every call switches.
        /// </summary>
        public void AddCount()
        {
            Count++;
            if (Count < Config.FlashInterval)
                return;
            Count = 0;
            _ErrImgIndex++;
            if (_ErrImgIndex >= ErrorImg.Length)
                _ErrImgIndex = 0;
        }
    }
    public class VCPState
    {
        public const int STOP = 0;
        public const int RUN = 1;
        public const int ERROR = 2;
    }
}
