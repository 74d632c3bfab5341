/*
 * Keeps one rectifier's current and voltage samples. RecvData accepts at most one PLC reading per
 * RecvInterval seconds, keeps the latest RecentValueCount samples in a locked in-memory list, and
 * appends each sample as a comma-separated line to a file per day. GetHisData reads those daily
 * files back for a time range, and GetRecentTemp copies the in-memory list. The standard values
 * set by Init are stamped onto every new sample, so samples taken before Init carry 0.
 */
using System;
using System.Collections.Generic;
using AppData.Dev;
using System.IO;

namespace AppData.Line
{
    /// <summary>
    /// 电流电压实际数据记录
    /// </summary>
    public class RectifierProcData
    {
        /// <summary>
        /// The device's Index names the day files that GetThermostateFileName builds.
        /// </summary>
        public RectifierProcData(RectifierDev dev)
        {
            _Rectifier = dev;
        }
        private RectifierDev _Rectifier;

        private double _CurrStd;
        private double _VolStd;

        public double CurrStd
        {
            get { return _CurrStd; }
        }

        public double VolStd
        {
            get { return _VolStd; }
        }

        /// <summary>
        /// With the defaults, the in-memory list covers at most 300 samples at least 5 s apart,
        /// about 25 minutes.
        /// </summary>
        public int RecentValueCount = 300;
        public int RecvInterval = 5;
        /// <summary>
        /// Starts one day back so that the first reading is accepted.
        /// </summary>
        private DateTime _lastRecvTime = DateTime.Now.AddDays(-1);
       
        /// <summary>
        /// 初始化标准值
        /// </summary>
        /// <param name="stdcurr"></param>
        /// <param name="stdvol"></param>
        public void Init(double stdcurr, double stdvol)
        {
            _CurrStd = stdcurr;
            _VolStd = stdvol;
        }


        private object v_valLock = new object();
        private List<RectiferValue> _recentValues = new List<RectiferValue>();

        /// <summary>
        /// 接收PLC电压电流实时数据
        /// 存储到当前数据中，并写到文件中，以备查询
        /// </summary>
        /// <param name="fiebar">挂</param>
        /// <param name="current">电流</param>
        /// <param name="voltage">电压</param>
        public void RecvData(FiebarData fiebar, double current, double voltage)
        {
            // Readings inside the interval are dropped entirely: they are neither kept in memory
            // nor written to the file.
            if ((DateTime.Now - _lastRecvTime).TotalSeconds < RecvInterval) return;
            _lastRecvTime = DateTime.Now;

            RectiferValue val = new RectiferValue();
            val.CTime = DateTime.Now;
            // A missing fiebar is recorded as number 0.
            val.FiebarNo = fiebar==null?0:fiebar.FiebarNo;
            val.CurrStd = _CurrStd;
            val.VolStd = _VolStd;
            val.CurrValue = current;
            val.VolValue = voltage;

            lock (v_valLock)
            {
                _recentValues.Add(val);
                // The oldest samples are removed from the front until the count fits the window.
                while(_recentValues.Count>RecentValueCount)
                {
                    _recentValues.RemoveAt(0);
                }
            }

            //写到文件中
            //Data\Thermostate\201405\Therm01_21.dat
            //时间,挂号,电流,标准电流,电压,标准电压

            if (_Write == null || _WriteTime.Date != val.CTime.Date)
            {
                // The writer is opened on the first write and reopened whenever a sample's date
                // differs from the open file's date. An existing day file is appended to, so
                // earlier lines survive a restart.
                if (_Write != null)
                {
                    _Write.Close();
                }
                string file = GetThermostateFileName(val.CTime);
                if (!File.Exists(file))
                {
                    _Write = new StreamWriter(file, false);
                }
                else
                {
                    _Write = new StreamWriter(file, true);
                }
                _WriteTime = val.CTime;
            }
            // The line layout matches what GetHisData parses: time, fiebar number, current,
            // standard current, voltage, standard voltage.
            string buff = string.Format("{0},{1},{2},{3},{4},{5}", 
                val.CTime.ToString("yyyy-MM-dd HH:mm:ss"),
                val.FiebarNo,
                current, 
                _CurrStd, 
                voltage, 
                _VolStd);
            _Write.WriteLine(buff);
            // Flushing after each line lets a reader that shares the file, such as GetHisData, see
            // the line at once.
            _Write.Flush();
        }

        private StreamWriter _Write = null;
        private DateTime _WriteTime = DateTime.Now.AddDays(-1);

        /// <summary>
        /// 获取电流文件名
        /// </summary>
        public string GetThermostateFileName(DateTime time)
        {
            // The folder is Data\Thermostate\yyyyMM under the application folder and is created if
            // missing. The file name is Therm, the rectifier Index padded to two digits, then the
            // day: Index 3 on the 21st gives Therm03_21.dat.
            string folder = string.Format("Data\\Thermostate\\{0}", time.ToString("yyyyMM"));
            folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            return string.Format("{0}\\Therm{1}_{2}.dat", folder, _Rectifier.Index.ToString().PadLeft(2,'0'), time.ToString("dd"));
        }

        /// <summary>
        /// 读取电流文件中的历史数据
        /// 存储到List中返回
        /// </summary>
        /// <returns></returns>
        public List<RectiferValue> GetHisData(DateTime sTime, DateTime eTime)
        {
            List<RectiferValue> list = new List<RectiferValue>();

            // Walks one day at a time from sTime's date to eTime's date. Starting at 23:59:59
            // means the first day whose marker reaches eTime is still read: with both times on the
            // same day, exactly one file is read.
            DateTime tmpTime = new DateTime(sTime.Year, sTime.Month, sTime.Day, 23,59,59);
            while (true)
            {
                string file = GetThermostateFileName(tmpTime);
                if (File.Exists(file))
                {
                    // ReadWrite sharing allows reading a file that RecvData still holds open for
                    // writing.
                    FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite); 
                    StreamReader reader = new StreamReader(fs);

                    while (true)
                    {
                        string line = reader.ReadLine();
                        if (line == null) break;
                        line = line.Trim();
                        if (string.IsNullOrEmpty(line)) continue;
                        //形式：时间，挂号，电流，标准电流，电压，标准电压
                        string[] datas = line.Split(',');
                        if (datas.Length < 6) continue;
                        RectiferValue tp = new RectiferValue();
                        tp.CTime = DateTime.Parse(datas[0]);
                        // Lines before sTime are skipped. The first line after eTime ends the
                        // file, because lines are written in time order.
                        if (tp.CTime < sTime) continue;
                        if (tp.CTime > eTime) break;
                        tp.FiebarNo = int.Parse(datas[1]);
                        tp.CurrValue = double.Parse(datas[2]);
                        tp.CurrStd = double.Parse(datas[3]);
                        tp.VolValue = double.Parse(datas[4]);
                        tp.VolStd = double.Parse(datas[5]);
                        list.Add(tp);
                    }
                    reader.Close();
                }
                if (tmpTime >= eTime) break;
                tmpTime = tmpTime.AddDays(1);
            }

            return list;            
        }

        /// <summary>
        /// Copies the list under the lock, so the caller can iterate the copy while new samples
        /// arrive.
        /// </summary>
        public List<RectiferValue> GetRecentTemp()
        {
            List<RectiferValue> result = new List<RectiferValue>();
            lock (v_valLock)
            {
                foreach (RectiferValue val in _recentValues)
                {
                    result.Add(val);
                }
            }
            return result;
        }
    }
}
