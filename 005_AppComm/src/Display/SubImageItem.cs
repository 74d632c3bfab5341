/*
 * Tracks one image of a layout item and steps through its animation frames. ThemeMgr.GetImage
 * resolves the base name, frame count and interval for a state and hover flag; GetImageName
 * appends the current frame, and AddCount advances it.
 */
using System;

namespace AppComm.Display
{
    public class SubImageItem
    {
        public ImageLayoutItem Parent;
        public string ImageName;
        public bool MouseIsOn = false;
        public int Count = 1;

        public SubImageItem(ImageLayoutItem img)
        {
            this.Parent = img;
        }

        public string GetImageName(string State)
        {
            if (string.IsNullOrEmpty(this.ImageName))
                return "";
            string name;
            int count;
            int interval;
            if (!ThemeMgr.GetImage(this.ImageName, State, this.MouseIsOn, out name, out count, out interval))
                return "";
            // Example: with count 3 and Count 2, name X gives "X_2"; single-frame images keep the
            // bare name.
            return count > 1 ? string.Format("{0}_{1}", name, this.Count) : name;
        }

        int _CountInterval = 0;
        public void AddCount(string State)
        {
            string name;
            int count;
            int interval;
            if (!ThemeMgr.GetImage(this.ImageName, State, this.MouseIsOn, out name, out count, out interval))
                return;
            // With interval 3, Count advances on every third call; it wraps from count back to 1.
            if (interval > 0)
            {
                this._CountInterval++;
                if (this._CountInterval < interval)
                    return;
                else
                    this._CountInterval = 0;
            }
            this.Count++;
            if (this.Count > count)
                this.Count = 1;
        }

        public void ResetState()
        {
            this.Count = 1;
            this._CountInterval = 0;
        }
    }
}
