/*
 * Maps a time of day to a shift name, using an ordered list of start and end times that SysConfig
 * fills from the shift section of its configuration file.
 */
using System;
using System.Collections.Generic;
using ClientUtil.Comm;
using AppComm.DB;


namespace AppComm.Config
{
    /// <summary>   班次管理
    /// 
    /// </summary>
    public class ShiftManager
    {
        public class ShiftItem
        {
            public TimeSpan Start;
            public TimeSpan End; //Last to End,If End == new TimeSpan(0, 0, 0) then always valid
            public string Shift;
        }

        public List<ShiftItem> Items = new List<ShiftItem>();

        public int StrFieldIndex;

        /// <summary>
        /// The first item whose Start is at or before the time and whose End is after it wins. A
        /// zero End matches every time from Start on, so 20:00–00:00 "B" matches 23:00. A non-zero
        /// End earlier than Start, such as 20:00–08:00, matches nothing. No match gives an empty
        /// string.
        /// </summary>
        public string GetShift(DateTime time)
        {
            foreach (ShiftItem item in Items)
            {
                if (time.TimeOfDay < item.Start)
                    continue;
                if (time.TimeOfDay < item.End || item.End.TotalSeconds <= 0)
                    return item.Shift;
            }
            return "";
        }
   
    }

}
