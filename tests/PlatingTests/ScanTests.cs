/*
 * Writes raw words into the PLC memory and waits for the program's scan thread to turn them into
 * history rows, alarm rows, tank contents and rectifier values. Each test puts back every word it
 * wrote in a finally block, so no tank, alarm or rectifier stays set for the next test. Rows are
 * told apart from older ones by random bar numbers or record IDs above the current maximum.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AppComm.DB;
using AppData.Config;
using AppData.Dev;
using AppData.Line;
using Xunit;
using static PlatingTests.LineTest;

namespace PlatingTests
{
    /// <summary>
    /// The program's scan thread (SysDataMgr) reads the PLC stand-in's memory and hands it to FiebarMgr, ExpMgr and
    /// DevMgr. Addresses follow the shipped PLCConfig.xml: D100+i part, D110+i qty, D120+i bar of tank i+1,
    /// D160 trolley alarm word, D180/D190/D200 rectifier 1 set current / actual current / voltage.
    /// </summary>
    [Collection("line")]
    public class ScanTests
    {
        /// <summary>
        /// Passes pump: false to LineTest.WaitFor; no test in this class shows a form.
        /// </summary>
        static bool WaitFor(Func<bool> done) { return LineTest.WaitFor(done, pump: false); }

        [Fact]
        public void BarArrivingInTankMakesItsHistoryRow()
        {
            // Bars 20000 to 59999 stay clear of the 100 to 899 used in RouteTests, so history rows
            // from the two classes never share a bar number.
            int bar = 20000 + new Random().Next(40000);
            TankData tank = LineMgr.GetTank(2);
            try
            {
                // Tank 2 is i = 1. The part and quantity are written before the bar, so they are
                // already in place when the scan sees the bar arrive.
                Write("D101", 1); Write("D111", 7); Write("D121", (ushort)bar);
                Assert.True(WaitFor(() => LocalDB.RunningDB.Query("select Rec_ID from TRun_FiebarHis where FiebarNo = :1", bar).Rows.Count > 0));
                DataRow row = LocalDB.RunningDB.Query("select PartIDA, QtyA from TRun_FiebarHis where FiebarNo = :1", bar).Rows[0];
                Assert.Equal("1", row[0].ToString());
                Assert.Equal("7", row[1].ToString());
                Assert.True(WaitFor(() => tank.Fiebar != null && tank.Fiebar.FiebarNo == bar));
            }
            finally
            {
                // The bar is cleared first, so the tank empties before its part and quantity go to
                // zero.
                Write("D121", 0); Write("D111", 0); Write("D101", 0);
            }
            Assert.True(WaitFor(() => tank.Fiebar == null));
        }

        [Fact]
        public void AlarmBitSetThenClearedBeginsAndFinishesMainDevRow()
        {
            // Rec_ID above the maximum taken before the test limits the query to rows made during
            // this test.
            const string sql = "select Rec_ID, Status from TExp_MainDev where ErrCode = :1 and Rec_ID > :2";
            int before = ExpMgr.MaxID_MainDevExp;
            try
            {
                Write("D160", 1);
                // Exactly one row is opened for the alarm, and its Status stays "0" until the bit
                // clears.
                Assert.True(WaitFor(() => LocalDB.ExpDB.Query(sql, "T001", before).Rows.Count == 1));
                Assert.Equal("0", LocalDB.ExpDB.Query(sql, "T001", before).Rows[0]["Status"].ToString());
                Assert.True(ExpMgr.HasError(WarningKey("T001")));
            }
            finally
            {
                Write("D160", 0);
            }
            // Clearing the bit must finish the same row, setting its Status to "1", and remove the
            // active error.
            Assert.True(WaitFor(() => LocalDB.ExpDB.Query(sql, "T001", before).Rows[0]["Status"].ToString() == "1"));
            Assert.False(ExpMgr.HasError(WarningKey("T001")));
        }

        [Fact]
        public void FirstReadFinishesRowLeftOpenWhoseBitIsOff()
        {
            // The ID lies at least 100000 above the current maximum, so it cannot clash with a row
            // the scan writes; the row is back-dated two hours and left open with Status "0".
            int id = ExpMgr.MaxID_MainDevExp + 100000 + new Random().Next(100000);
            LocalDB.ExpDB.Update("insert into TExp_MainDev(Rec_ID,DevID,ExpBeginTime,ErrCode,ErrName,FiebarNo,PartA,Status) values (:1,1,:2,'T001','',0,'','0')",
                id, DateTime.Now.AddHours(-2).ToString("yyyy-MM-dd HH:mm:ss"));
            try
            {
                // No codes are passed in either list, so the open T001 row has no set bit and the
                // first read is expected to finish it.
                ExpMgr.ProcessExp(new List<ErrorCodeConfig>(), new List<ErrorCodeConfig>(), true);
                Assert.Equal("1", LocalDB.ExpDB.Query("select Status from TExp_MainDev where Rec_ID = :1", id).Rows[0][0].ToString());
            }
            finally { LocalDB.ExpDB.Update("delete from TExp_MainDev where Rec_ID = :1", id); }
        }

        static string WarningKey(string code)
        {
            return AppData.Config.WarningConfig.GetErrorCode(code).Key;
        }

        [Fact]
        public void RectifierValuesReachItsDeviceAndAreRecordedForTheBarInItsTank()
        {
            RectifierDev dev = LineMgr.GetTank(4).TankDev.Rectifier;
            Assert.Same(DevMgr.Rectifier.Devs[0], dev);
            int bar = 20000 + new Random().Next(40000);
            DateTime start = DateTime.Now;
            try
            {
                Write("D180", 800); Write("D190", 790); Write("D200", 125);
                // The voltage word holds tenths, so writing 125 reads back as 12.5.
                Assert.True(WaitFor(() => dev.ActualCurrent == 790 && dev.Voltage == 12.5 && dev.ConfigCurrent == 800),
                    string.Format("{0} {1} {2}", dev.ConfigCurrent, dev.ActualCurrent, dev.Voltage));
                // With a bar in 镀铜 the rectifier is running and records every datainterval (5 s) seconds.
                Write("D103", 1); Write("D113", 7); Write("D123", (ushort)bar);
                // The 200-tenth wait covers several 5-second recording intervals.
                Assert.True(LineTest.WaitFor(() => dev.ProcData.GetHisData(start, DateTime.Now).Exists(v => v.FiebarNo == bar && v.CurrValue == 790), 200, false));
            }
            finally
            {
                Write("D180", 0); Write("D190", 0); Write("D200", 0);
                Write("D123", 0); Write("D113", 0); Write("D103", 0);
            }
            Assert.True(WaitFor(() => dev.ActualCurrent == 0 && dev.Voltage == 0));
        }
    }
}
