/*
 * Configuration of one hot item as LayoutInit.ReadHotItemCfg fills it: title, action, colors,
 * comma-split error names, flash interval, every raw attribute in Args, and outline points in
 * OldArray.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ClientUtil.Comm;

namespace AppComm.Display
{
    public class ImageHotItemConfig
    {
        public string Title;
        public string Action;
        public string RunColor;
        public string GroupError;
        public List<string> Errors = new List<string>();
        public int FlashInterval;
        public DictionaryEx<string, string> Args = new DictionaryEx<string, string>();
        public Point[] OldArray;
        public Point[] NewArray;
    }
}
