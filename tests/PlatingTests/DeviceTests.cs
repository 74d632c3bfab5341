/*
 * Drives the device setting screens end to end. Each test seeds PLC words, opens a screen through
 * its menu function with Open, waits for the device objects to pick up the seeded values, then
 * calls the form's private handlers and controls by reflection and reads the PLC back. Word reads
 * one word, Pulses samples a bit on a background thread while a click runs, and PLCOptRows counts
 * operation log rows so a write can be shown to add exactly one. Most tests zero the words they
 * seed or edit in finally blocks, because the PLC link and database are shared across the line
 * collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using AppComm.Comm;
using AppComm.Config;
using AppComm.DB;
using AppData.Dev;
using AppData.Line;
using ClientUtil.Comm;
using PlatingComponent;
using Xunit;
using static PlatingTests.LineTest;

namespace PlatingTests
{
    /// <summary>
    /// Device setting screens opened from their menu entries, on the PLC stand-in. Addresses follow the shipped
    /// PLCConfig.xml: D130/D240/D250 soak actual/low/up, D170/D171 recfierparam, D180/D190 set/actual current,
    /// D210 rectifier reset bits, D270-D275 autoah (amount, addtime, summary, total, resets), D280/81 autoarea amount
    /// (32 bit, point 1), D286 its total reset, D290/D291 sametank mask/next, D300 pump switch bits.
    /// </summary>
    [Collection("line")]
    public class DeviceTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each one; JoinMenus
        /// returns at once after the first time, when the shownormalform action is already
        /// registered.
        /// </summary>
        public DeviceTests(LineFixture line)
        {
            // What FormMain_Load does before a menu entry can open a plug-in screen (the fixture's FormMain is not shown).
            line.JoinMenus();
        }

        /// <summary>
        /// Polls up to 100 times, 100 ms apart, which is about ten seconds, without
        /// Application.DoEvents. The callers run inside Open's timer tick or on the Pulses worker
        /// thread.
        /// </summary>
        static bool WaitFor(Func<bool> done) { return LineTest.WaitFor(done, pump: false); }

        /// <summary>
        /// Waits for the link, then reads one word at addr. The bytes come high byte first, so 0x01
        /// and 0x2C give 300. A failed read yields 0xEEEE instead of throwing.
        /// </summary>
        static ushort Word(string addr)
        {
            byte[] b;
            WaitFor(() => PLCMgr.PLC.Connected);
            return PLCMgr.PLC.ReadBytes("t", addr, 1, false, out b) ? (ushort)(b[0] << 8 | b[1]) : (ushort)0xEEEE;
        }

        /// <summary>
        /// Without a column it passes EventArgs.Empty, as a timer tick would. Otherwise it passes
        /// DataGridViewCellEventArgs, whose constructor takes the column first, then the row.
        /// </summary>
        static void Call(Form f, string handler, int col = -1, int row = -1)
        {
            LineTest.Call(f, handler, null, col < 0 ? EventArgs.Empty : new DataGridViewCellEventArgs(col, row));
        }

        /// <summary>Types a value into a grid cell and ends the edit, as the grid does.</summary>
        static void Edit(Form f, int col, int row, string text)
        {
            ((PlatingGrid)Field(f, "grdItems")).Rows[row].Cells[col].Value = text;
            // Setting Value does not raise CellEndEdit, so the handler is invoked by hand to run
            // the form's limit check and any immediate write.
            Call(f, "grdItems_CellEndEdit", col, row);
        }

        /// <summary>
        /// Tests take this count before acting and expect exactly one more afterwards, so rows left
        /// by earlier runs in the same database do not upset the check.
        /// </summary>
        static int PLCOptRows(string devType, string prop, double val)
        {
            return Convert.ToInt32(LocalDB.SysLogDB.Query("select count(*) from TLog_PLCOpt where OptType = :1 and ParamName = :2 and NewValue = :3", devType, prop, val).Rows[0][0]);
        }

        /// <summary>Runs click while another thread watches bit of addr; true when the bit was seen set and is clear again.</summary>
        static bool Pulses(string addr, int bit, Action click)
        {
            // seen is read only after Join, so the worker's last write to it is visible to this
            // thread.
            bool seen = false, stop = false;
            // A bit counts as seen only if it is still set at one of the 50 ms samples.
            var t = new Thread(() => { while (!stop) { if ((Word(addr) >> bit & 1) != 0) seen = true; Thread.Sleep(50); } });
            t.Start();
            // click runs on the calling thread, so its handler, which sets and clears the bit, has
            // finished before stop is raised.
            click();
            stop = true;
            t.Join();
            // Both checks are needed: seen shows the bit went high during the click, and the final
            // read shows it was cleared again rather than left set.
            return seen && (Word(addr) >> bit & 1) == 0;
        }

        /// <summary>Opens the menu function's screen through the menu's show action and runs act on it once it is up.</summary>
        static void Open<T>(string func, Action<T> act) where T : Form
        {
            // Exceptions from act are caught inside the tick, where they would otherwise escape
            // into the message loop. They are rethrown after the show call returns.
            Exception err = null;
            bool ran = false;
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                T f = Application.OpenForms.OfType<T>().FirstOrDefault();
                // Ticks that come before the form exists or is visible just return, so act never
                // sees a half-built screen.
                if (f == null || !f.Visible) return;
                // Stopping before act runs keeps a slow act from being entered again by the next
                // tick.
                timer.Stop();
                ran = true;
                try { act(f); } catch (Exception ex) { err = ex; }
                // The form is closed even when act failed, so the show call can finish and the
                // error can be reported.
                f.Close();
            };
            timer.Start();
            var args = new DictionaryEx<string, object>();
            args["user"] = UserConfig.CurrrUser;
            MainFormFunc.ActionShowDlgForm(MenuConfig.Functions[func], args);
            timer.Dispose();
            // ExceptionDispatchInfo keeps the original stack trace of the failure inside act.
            if (err != null) ExceptionDispatchInfo.Capture(err).Throw();
            // ran stays false if the screen never became visible, which turns that case into a
            // failed assertion instead of a pass.
            Assert.True(ran, func + " did not open");
        }

        [Fact]
        public void SwitchShowsBitStatusesAndClickPulsesItsBit()
        {
            SwitchDeviceType pump = DevMgr.SwitchDevs["pump"];
            // 2 sets only bit 1, so pump device 1 should read on and device 0 off.
            Write("D300", 2);
            try
            {
                Open<AppForm.Config.Line.FormSwitch>("switchpump", f =>
                {
                    Assert.True(WaitFor(() => ((SwitchDev)pump.Devs[1]).Status1 && !((SwitchDev)pump.Devs[0]).Status1));
                    // The refresh timer is ticked by hand so the grid shows the device statuses
                    // now rather than at its own interval.
                    Call(f, "tmRefresh_Tick");
                    PlatingGrid grid = (PlatingGrid)Field(f, "grdItems");
                    Assert.Equal("switchclose", grid.Rows[0].Cells[2].Tag);
                    Assert.Equal("switchopen", grid.Rows[1].Cells[2].Tag);
                    // Clicking column 2 of row 0 must pulse bit 0. D300 reads 2 afterwards, so the
                    // pulse left bit 1 untouched.
                    Assert.True(Pulses("D300", 0, () => Call(f, "grdItems_CellContentClick", 2, 0)));
                    Assert.Equal(2, Word("D300"));
                });
            }
            finally { Write("D300", 0); }
        }

        [Fact]
        public void AutoAHReadsLiveWritesEditWithLogResetsAndExports()
        {
            MultiBlockDevType type = (MultiBlockDevType)DevMgr.AutoAH;
            // Counting rows for this exact value now lets the later check see only this test's
            // write.
            int logs = PLCOptRows("autoah", "AmountConfig", 12);
            string file = Path.Combine(Path.GetTempPath(), "autoah.csv");
            try
            {
                Write("D272", 55);
                Open<AppForm.Config.Line.FormAutoAH>("autoah", f =>
                {
                    Assert.True(WaitFor(() => ((AutoAHDev)type.Devs[0]).Summary == 55));
                    Call(f, "tmRefresh_Tick");
                    PlatingGrid grid = (PlatingGrid)Field(f, "grdItems");
                    Assert.Equal(55.0, grid.Rows[0].Cells[4].Value);
                    // Column 2 holds the amount setting. On this screen the edit is not sent until
                    // btnWrite is clicked.
                    Edit(f, 2, 0, "12");
                    ((Button)Field(f, "btnWrite")).PerformClick();
                    Assert.Equal(12, Word("D270"));
                    Assert.Equal(logs + 1, PLCOptRows("autoah", "AmountConfig", 12));
                    // The reset button in column 5 of row 0 pulses bit 0 of D274.
                    Assert.True(Pulses("D274", 0, () => Call(f, "grdItems_CellContentClick", 5, 0)));
                    // A Win32Exception from the export is swallowed; only the written file's text
                    // is checked afterwards.
                    try { PlatingComm.ExportCSV(grid, file); } catch (System.ComponentModel.Win32Exception) { }
                    Assert.Contains("镀铜AH", File.ReadAllText(file));
                });
            }
            finally { Write("D270", 0); Write("D272", 0); File.Delete(file); }
        }

        [Fact]
        public void AutoAreaWrites32BitValueScaledByPointAndResetsTotal()
        {
            AutoAreaDev dev = (AutoAreaDev)DevMgr.AutoArea.Devs[0];
            int logs = PLCOptRows("autoarea", "AmountConfig", 12.5);
            try
            {
                Open<AppForm.Config.Line.FormAutoArea>("autoarea", f =>
                {
                    // 70000 does not fit in 16 bits, so it spans D280 and D281. At point 1 it
                    // reads back as 7000.
                    Assert.True(PLCMgr.PLC.WriteUInt32("t", "D280", 70000));
                    Assert.True(WaitFor(() => dev.AmountConfig == 7000));
                    // 12.5 at point 1 is stored as 125. That fits the low word, so D281 becomes 0
                    // and the high half left by 70000 is cleared.
                    Edit(f, 2, 0, "12.5");
                    ((Button)Field(f, "btnWrite")).PerformClick();
                    Assert.Equal(125, Word("D280"));
                    Assert.Equal(0, Word("D281"));
                    Assert.Equal(logs + 1, PLCOptRows("autoarea", "AmountConfig", 12.5));
                    Assert.True(Pulses("D286", 0, () => Call(f, "grdItems_CellContentClick", 7, 0)));
                });
                // Checked after the screen closed, once the device object has taken the written
                // value from the PLC.
                Assert.True(WaitFor(() => dev.AmountConfig == 12.5));
            }
            finally { Write("D280", 0); Write("D281", 0); }
        }

        [Fact]
        public void RectifierReadsLiveWritesSetCurrentAndResets()
        {
            RectifierDev dev = (RectifierDev)DevMgr.Rectifier.Devs[0];
            int logs = PLCOptRows("rectifier", "ConfigCurrent", 900);
            try
            {
                // The actual current is seeded so the grid's column 3 can be checked against a
                // live value.
                Write("D190", 777);
                Open<AppForm.Config.Line.FormRectifier>("rectifier", f =>
                {
                    Assert.True(WaitFor(() => dev.ActualCurrent == 777));
                    Call(f, "tmRefresh_Tick");
                    PlatingGrid grid = (PlatingGrid)Field(f, "grdItems");
                    Assert.Equal(777.0, grid.Rows[0].Cells[3].Value);
                    Assert.Equal("通信状态", grid.ColumnTreeView[0].Nodes[5].Text);
                    // Column 2 is the set current. btnWrite sends it to D180 and reports success
                    // in laMessage.
                    Edit(f, 2, 0, "900");
                    ((Button)Field(f, "btnWrite")).PerformClick();
                    Assert.Equal("保存到PLC成功", ((Label)Field(f, "laMessage")).Text);
                    Assert.Equal(900, Word("D180"));
                    Assert.Equal(logs + 1, PLCOptRows("rectifier", "ConfigCurrent", 900));
                    // The reset button in column 7 pulses bit 0 of D210.
                    Assert.True(Pulses("D210", 0, () => Call(f, "grdItems_CellContentClick", 7, 0)));
                });
            }
            finally { Write("D180", 0); Write("D190", 0); }
        }

        [Fact]
        public void SetCurrentAboveItsMaxIsRefusedWithItsMessage()
        {
            Open<AppForm.Config.Line.FormRectifier>("rectifier", f =>
            {
                // 3500 is above the 3000 maximum named in the message, so the edit is refused when
                // the edit ends.
                Edit(f, 2, 0, "3500");
                Assert.Equal("设定电流输入值[3500]大于最大值[3000]", ((Label)Field(f, "laMessage")).Text);
                ((Button)Field(f, "btnWrite")).PerformClick();
                // Writing after the refusal must leave D180 at 0. This assumes D180 holds 0 at the
                // start, as the other rectifier test's finally leaves it.
                Assert.Equal(0, Word("D180"));
            });
        }

        [Fact]
        public void SoakTimeReadsLiveAndWritesEditedLimitAtOnceWithLog()
        {
            // Device index 1 uses D131 and D241, one word past D130 and D240.
            TankPropDev dev = (TankPropDev)DevMgr.TankProp.Devs[1];
            int logs = PLCOptRows("tankprop", "LowValue", 40);
            try
            {
                Write("D131", 33);
                Open<AppForm.Config.Line.FormSoakTime>("soaktime", f =>
                {
                    Assert.True(WaitFor(() => dev.ActualValue == 33));
                    Call(f, "tmRefresh_Tick");
                    Assert.Equal(33.0, ((PlatingGrid)Field(f, "grdItems")).Rows[1].Cells[2].Value);
                    // Unlike the amount screens, editing the low limit in column 3 writes D241 at
                    // once, with no write button.
                    Edit(f, 3, 1, "40");
                    Assert.Equal(40, Word("D241"));
                    Assert.Equal(logs + 1, PLCOptRows("tankprop", "LowValue", 40));
                });
            }
            finally { Write("D131", 0); Write("D241", 0); }
        }

        [Fact]
        public void RectifierParamWritesLimitAndWarningTime()
        {
            try
            {
                Open<AppForm.Config.Line.FormRectifierParam>("rectparam", f =>
                {
                    ((TextBox)Field(f, "txtWarningLimit")).Text = "20";
                    ((TextBox)Field(f, "txtWarningTime")).Text = "300";
                    ((Button)Field(f, "btnWrite")).PerformClick();
                    Assert.Equal(20, Word("D170"));
                    Assert.Equal(300, Word("D171"));
                });
                // Checked after the screen closed: the write also updates the rectifier type's
                // limit in DevMgr, not only the PLC.
                Assert.Equal(20, DevMgr.Rectifier.CurrWarningLimit);
            }
            finally { Write("D170", 0); Write("D171", 0); }
        }

        [Fact]
        public void SameTankToggleWritesInUseMaskAndWriteSendsNextTank()
        {
            // With the mask at 0, every tank reads as in use, which the next line waits for.
            Write("D290", 0);
            Assert.True(WaitFor(() => ((SameTankDev)DevMgr.SameTank.Devs[0]).Items.All(i => i.InUse)));
            try
            {
                Open<AppForm.Config.Line.FormSameTank>("sametank", f =>
                {
                    var grid = (PlatingGrid)Field(f, "grdTanks");
                    Call(f, "grdTanks_CellContentClick", grid.Columns["colStatus"].Index, 0);
                    // Toggling row 0's status writes 0xFFFD, which is every bit set except bit 1.
                    Assert.Equal(0xFFFD, Word("D290"));
                    ((TextBox)Field(f, "txtNextTankID")).Text = "2";
                    ((Button)Field(f, "btnWrite")).PerformClick();
                    // The next tank id from the text box goes to D291 when btnWrite is clicked.
                    Assert.Equal(2, Word("D291"));
                });
            }
            finally { Write("D290", 0); Write("D291", 0); }
        }

        [Fact]
        public void DryerTakesReadyOutAndOutTanksFromTheirAttributes()
        {
            var doc = new System.Xml.XmlDocument();
            // Built from inline XML with no PLC involved; readyout 5 and out 6 must become the
            // ReadyOut and OutPos positions.
            doc.LoadXml("<dry><devs><item index=\"1\" title=\"烘干\" readyenter=\"1\" enter=\"2\" readyout=\"5\" out=\"6\"/></devs></dry>");
            var dry = new DryDevType();
            dry.Init(doc.DocumentElement);
            Assert.Equal(5, dry.Dry.ReadyOut.Index);
            Assert.Equal(6, dry.Dry.OutPos.Index);
        }
    }
}
