/*
 * Holds one sample of rectifier readings: its time, a FiebarNo, the set-point current and voltage,
 * and the measured current and voltage.
 */
using System;

namespace AppData.Line
{
    /// <summary>
    /// 整流机数据处理类
    /// </summary>
    public class RectiferValue
    {
        public DateTime CTime = DateTime.Now;
        public int FiebarNo = 0;
        public double CurrStd = 0;
        public double VolStd = 0;
        public double CurrValue = 0;
        public double VolValue = 0;
    }
}
