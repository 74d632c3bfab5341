/*
 * Holds plain chart data: a title, named float values each with a standard value and a show flag,
 * and Y-axis bounds behind a flag that starts off.
 */
using System.Collections.Generic;

namespace AppComm.Comm
{
    public class ChartData
    {
        public string Title;
        public List<ChartDataItem> Items = new List<ChartDataItem>();
        public double YAxisMin;
        public double YAxisMax;
        public bool SetYAxis = false;
    }

    public class ChartDataItem
    {
        public string Name;
        public float Value;
        public float StdValue;
        public bool ShowStdValue;
    }
}
