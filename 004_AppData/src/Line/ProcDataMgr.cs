/*
 * Turns lists of rectifier or temperature readings into ChartData. Runs of consecutive readings
 * are averaged down to at most datacount points, and each point is labelled with the time of the
 * last reading in its run. Both methods use the same fractional accumulator and differ only in
 * which value is averaged and where the standard value comes from.
 */
using System.Collections.Generic;
using AppData.Dev;
using ClientUtil.Comm;
using AppComm.Comm;

namespace AppData.Line
{
    /// <summary>
    /// 记录电流、温度数据
    /// </summary>
    public class ProcDataMgr
    {
        #region 实时数据相关
        /// <summary>
        /// Each reading adds interval, a fraction of one point, to sum, and a point is emitted
        /// whenever sum reaches 1. With 6 readings and a datacount of 3, interval is 0.5, so points
        /// close at readings 2, 4 and 6, each averaging two readings. When datacount is at least
        /// the number of readings, interval is 1 and every reading becomes its own point.
        /// </summary>
        public static ChartData GetRectifierChartData(string title,List<RectiferValue> datas,bool showCurr,bool showStd,int datacount)
        {
            ChartData data = new ChartData();
            data.Title = title;

            int showcount = datacount < datas.Count ? datacount : datas.Count;
            // An empty list gives an interval of 0 and no items; a datacount of 0 also yields no
            // points.
            double interval= datas.Count == 0 ? 0 : (double)showcount / datas.Count;
            double sum = 0;
            double total=0;
            int valcount = 0;
            int count = 0;
            for (int i = 0; i < datas.Count; i++)
            {
                sum += interval;
                RectiferValue val = datas[i];
                // showCurr chooses between current and voltage for both the averaged value and the
                // standard value.
                if (showCurr)
                {
                    total += val.CurrValue;
                    valcount++;
                }
                else
                {
                    total += val.VolValue;
                    valcount++;
                }
                if(sum>=1)
                {
                    sum--;
                    ChartDataItem item = new ChartDataItem();
                    item.Name = val.CTime.ToString("H:mm:ss");
                    item.Value = (float)(total/valcount);
                    item.ShowStdValue = showStd;
                    if (showStd)
                    {
                        // The standard value is taken from the run's last reading, not averaged.
                        item.StdValue = (float)(showCurr ? val.CurrStd : val.VolStd);
                    }
                    data.Items.Add(item);
                    total = 0;
                    valcount = 0;
                    count++;
                }
            }

            return data;
        }

        /// <summary>
        /// Same accumulator scheme as GetRectifierChartData, averaging temperature values with the
        /// standard value from each run's last reading.
        /// </summary>
        public static ChartData GetThermostateChartData(string title, List<TemperatureValue> datas, bool showStd, int datacount)
        {
            ChartData data = new ChartData();
            data.Title = title;

            int showcount = datacount < datas.Count ? datacount : datas.Count;
            double interval = datas.Count == 0 ? 0 : (double)showcount / datas.Count;
            double sum = 0;
            double total = 0;
            int valcount = 0;
            int count = 0;
            for (int i = 0; i < datas.Count; i++)
            {
                sum += interval;
                TemperatureValue val = datas[i];
                total += val.Value;
                valcount++;

                if (sum >= 1)
                {
                    sum--;
                    ChartDataItem item = new ChartDataItem();
                    item.Name = val.CTime.ToString("H:mm:ss");
                    item.Value = (float)(total / valcount);
                    item.ShowStdValue = showStd;
                    if (showStd)
                    {
                        item.StdValue = (float)val.StdValue;
                    }
                    data.Items.Add(item);
                    total = 0;
                    valcount = 0;
                    count++;
                }
            }

            return data;
        }
        #endregion
    }
}
