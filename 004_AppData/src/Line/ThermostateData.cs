/*
 * Records the temperature readings of one thermostat device. RecvTemperature accepts at most one
 * reading per RecvTempInterval seconds, adds it to a locked in-memory list capped at
 * RecentTempValueCount, and appends it as a comma-separated line to that day's file.
 * GetTemperatureFileName builds the file path under a per-month folder, and GetHisData reads those
 * files back one day at a time. Each stored reading is stamped with the limits set by
 * InitTemperature, so these stay zero until it is called.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace AppData.Line
{
    public class ThermostateData
    {
        AppData.Dev.ThermostateDev _Thermostate;

        double _TempMin;
        double _TempMax;
        double _StdValue;

        /// <summary>
        /// Cap on the in-memory list; when it is exceeded, the oldest entries are removed from the
        /// front.
        /// </summary>
        public int RecentTempValueCount = 300;//保留的最近历史记录条数 5分钟
        public int RecvTempInterval = 5;//收到温度数据的间隔秒秒
        /// <summary>
        /// Starts a day in the past so the very first reading passes the interval check.
        /// </summary>
        DateTime _lastRecvTempTime = DateTime.Now.AddDays(-1);

        StreamWriter _Write = null;
        /// <summary>
        /// Date of the file the writer has open; a reading on another date closes it and opens that
        /// date's file.
        /// </summary>
        DateTime _WriteTime = DateTime.Now.AddDays(-1);

        public ThermostateData(AppData.Dev.ThermostateDev dev)
        {
            this._Thermostate = dev;
        }

        public double TempMin
        {
            get { return _TempMin; }
        }
        public double TempMax
        {
            get { return _TempMax; }
        }
        public double StdValue
        {
            get { return _StdValue; }
        }

        public void InitTemperature(double min, double max, double std)
        {
            _TempMin = min;
            _TempMax = max;
            _StdValue = std;
        }
        public void RecvTemperature(FiebarData fiebar, double value)
        {
            // Readings that arrive inside the interval are discarded, not queued: with interval 5,
            // a reading 3 seconds after the last accepted one is dropped.
            if ((DateTime.Now - _lastRecvTempTime).TotalSeconds < RecvTempInterval) return;
            _lastRecvTempTime = DateTime.Now;
            TemperatureValue v = new TemperatureValue();
            v.CTime = DateTime.Now;
            // A null fiebar is stored as FiebarNo 0.
            v.FiebarNo = (fiebar == null ? 0 : fiebar.FiebarNo);
            v.Min = _TempMin;
            v.Max = _TempMax;
            v.StdValue = _StdValue;
            v.Value = value;
            // Same lock as GetRecentTemp, so a snapshot never sees the list halfway through an add
            // or trim.
            lock (v_valLock)
            {
                _recentTemps.Add(v);
                while (_recentTemps.Count > RecentTempValueCount)
                {
                    _recentTemps.RemoveAt(0);
                }
            }
            // Opens a writer for the first reading, and again whenever the reading's date differs
            // from the open file's date, which rolls the log over at midnight.
            if (_Write == null || _WriteTime.Date != v.CTime.Date)
            {
                if (_Write != null)
                    _Write.Close();
                String fn = GetTemperatureFileName(v.CTime);
                // An existing day file is appended to; a new one is created.
                if (!File.Exists(fn))
                    _Write = new StreamWriter(fn, false);
                else _Write = new StreamWriter(fn, true);
                _WriteTime = v.CTime;
            }
            // Column order is time, FiebarNo, value, standard, min, max; GetHisData parses the
            // columns in this order.
            String s = String.Format("{0},{1},{2},{3},{4},{5}"
               , v.CTime.ToString("yyyy-MM-dd HH:mm:ss")
               , v.FiebarNo
               , value
               , v.StdValue
               , _TempMin
               , _TempMax);
            _Write.WriteLine(s);
            // Flushing each line lets GetHisData, which opens with FileShare.ReadWrite, see
            // readings while the writer still holds the file.
            _Write.Flush();
        }

        public string GetTemperatureFileName(DateTime time)
        {
            string rootPath = String.Format(@"Data\Temperature\{0}", time.ToString("yyyyMM"));
            rootPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, rootPath);
            if (!Directory.Exists(rootPath))
            {
                Directory.CreateDirectory(rootPath);
            }
            // Relative to the application base directory. For example, device Index 3 on day 7
            // gives folder yyyyMM\Temp03_07.dat.
            return String.Format("{0}\\Temp{1}_{2}.dat", rootPath, _Thermostate.Index.ToString().PadLeft(2, '0'), time.ToString("dd"));
        }
        public List<TemperatureValue> GetHisData(DateTime sTime, DateTime eTime)
        {
            List<TemperatureValue> ret = new List<TemperatureValue>();
            // Pinning the time to 23:59:59 makes the loop stop after the day that holds eTime: for
            // a range from day D 08:00 to day D+1 10:00, D 23:59:59 is below eTime, and D+1
            // 23:59:59 reaches it after D+1 is read.
            DateTime time = new DateTime(sTime.Year, sTime.Month, sTime.Day, 23, 59, 59);
            while (true)
            {
                String fileName = GetTemperatureFileName(time);
                if (File.Exists(fileName))
                {
                    // ReadWrite sharing allows the file that RecvTemperature is still writing to
                    // be opened.
                    FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    StreamReader reader = new StreamReader(fs);
                    while (true)
                    {
                        string line = reader.ReadLine();
                        if (line == null) break;
                        line = line.Trim();
                        if (String.IsNullOrEmpty(line)) continue;
                        string[] ss = line.Split(',');
                        // Lines with fewer than six fields are skipped.
                        if (ss.Length < 6) continue;
                        TemperatureValue v = new TemperatureValue();
                        v.CTime = DateTime.Parse(ss[0]);
                        // Lines are appended in time order, so earlier lines are skipped and the
                        // first line past eTime ends the read of that file.
                        if (v.CTime < sTime) continue;
                        if (v.CTime > eTime) break;
                        v.FiebarNo = int.Parse(ss[1]);
                        v.Value = double.Parse(ss[2]);
                        v.StdValue = double.Parse(ss[3]);
                        v.Min = double.Parse(ss[4]);
                        v.Max = double.Parse(ss[5]);
                        ret.Add(v);
                    }
                    reader.Close();
                }
                if (time >= eTime) break;
                else time = time.AddDays(1);
            }
            return ret;
        }

        //最近5分钟温度数据
        object v_valLock = new object();
        /// <summary>
        /// Shared between the thread receiving readings and readers of GetRecentTemp, and always
        /// accessed under v_valLock.
        /// </summary>
        List<TemperatureValue> _recentTemps = new List<TemperatureValue>();

        /// <summary>
        /// 获取最近5分钟温度数据
        /// </summary>
        /// <returns></returns>
        public List<TemperatureValue> GetRecentTemp()
        {
            // Returns a new list so callers can enumerate it without the lock; the
            // TemperatureValue objects in it are the same ones held in the recent list.
            List<TemperatureValue> ret = new List<TemperatureValue>();
            lock (v_valLock)
            {
                foreach (var v in _recentTemps)
                {
                    ret.Add(v);
                }
            }
            return ret;
        }
    }

    /// <summary>
    /// 温度过程值
    /// </summary>
    public class TemperatureValue
    {
        public DateTime CTime = DateTime.Now;
        public int FiebarNo = 0;
        public double Min = 0;
        public double Max = 0;
        public double StdValue = 0;
        public double Value = 0;
    }
}
