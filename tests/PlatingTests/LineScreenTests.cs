/*
 * Drives the line forms through their own handlers and private fields while the line's scan keeps
 * TankData in step with the PLC words. Each test writes a tank's part, qty and bar words with
 * PutBar, waits for the tank to follow, opens a form and checks what it shows, then clears the
 * words in finally so later tests start from empty tanks. Modal windows are handled by WhenOpen,
 * whose WinForms timer ticks inside the dialog's message loop and acts on the window;
 * AnswerMessage and DetailShownFor build on it. Bar numbers come from NewBar, so each test looks
 * only for its own bar.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AppComm.DB;
using AppComm.Display;
using AppData.Line;
using AppData.Part;
using AppForm.Line;
using ClientUtil.Comm;
using Xunit;
using static PlatingTests.LineTest;

namespace PlatingTests
{
    /// <summary>
    /// The line screens (FormMonitor, FormGrid, FormTankDetail, FormABSLoad) on the PLC stand-in's data, through
    /// the forms' own handlers. Word map as in ScanTests: D100+i part, D110+i qty, D120+i bar of tank i+1.
    /// Modal windows and message boxes are answered from a timer, as LineFixture answers the sign-in.
    /// </summary>
    [Collection("line")]
    public class LineScreenTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so JoinMenus runs before each one.
        /// </summary>
        public LineScreenTests(LineFixture line)
        {
            line.JoinMenus();
        }

        /// <summary>The tank's bar/part/qty words as the scan last read them.</summary>
        static string Words(TankData tank)
        {
            // Formats bar/part/qty, so an empty tank reads 0/0/0.
            return string.Format("{0}/{1}/{2}", tank.PLCParam.FiebarNo, tank.PLCParam.PartIndex, tank.PLCParam.Qty);
        }

        static void PutBar(int tank, int part, int qty, int bar)
        {
            // Tank numbers start at 1: tank 3 writes D102 (part), D112 (qty) and D122 (bar), which
            // is D100+i with i = tank - 1.
            Write("D" + (99 + tank), part); Write("D" + (109 + tank), qty); Write("D" + (119 + tank), bar);
        }

        /// <summary>Hands the first window of the kind that opens to seen (which closes it).</summary>
        static System.Windows.Forms.Timer WhenOpen(Func<Form, bool> kind, Action<Form> seen)
        {
            // A WinForms timer ticks on the UI thread, including while a modal dialog runs its own
            // loop. That lets it reach a window opened by the very call under test.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // Only a visible window of the kind counts. The timer stops before seen runs, so
                // seen is called once, on one window.
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => kind(x) && x.Visible);
                if (f == null) return;
                timer.Stop();
                seen(f);
            };
            timer.Start();
            return timer;
        }

        /// <summary>Answers the next message box with the button given and returns its text afterwards.</summary>
        static Func<string> AnswerMessage(DialogResult answer)
        {
            // text stays null when no message box appears.
            string text = null;
            System.Windows.Forms.Timer timer = WhenOpen(f => f.GetType().Name == "MessageBoxForm", f =>
            {
                // The text comes from MessageBoxForm's private msgbox_text field. Setting
                // DialogResult ends the modal box with that answer.
                text = (string)Field(f, "msgbox_text");
                f.DialogResult = answer;
            });
            // Calling the returned function stops the timer, so a box the test never got is not
            // answered later. It returns the text seen, or null.
            return () => { timer.Stop(); return text; };
        }

        static string DetailShownFor(Action open)
        {
            // shown is read as soon as open returns. This relies on the detail window being modal
            // and being closed by the timer.
            string shown = null;
            WhenOpen(f => f is FormTankDetail, f => { shown = Ctl<Label>(f, "laFiebar").Text; f.Close(); });
            open();
            return shown;
        }

        static int NewBar()
        {
            // Returns a bar from 20000 to 59999, so a test is unlikely to meet a bar left over
            // from another run.
            return 20000 + new Random().Next(40000);
        }

        [Fact]
        public void MonitorShowsTanksFromPlcAndOpensLoadOrDetail()
        {
            int bar = NewBar();
            TankData tank = LineMgr.GetTank(3);
            try
            {
                PutBar(3, 2, 4, bar);
                // The scan sets the tank's fiebarno variable after its Fiebar, and the monitor shows the variable.
                Assert.True(WaitFor(() => tank.Fiebar != null && tank.Fiebar.FiebarNo == bar && bar.ToString().Equals(tank.GetVariable("fiebarno"))));
                using (var mon = new FormMonitor())
                {
                    // Show raises the form's Load the first time. RefreshForm then pushes the
                    // tanks' current data into the layout.
                    mon.Show();
                    mon.RefreshForm();
                    // imglayout is a private field. Each tank's item is found by its tankid
                    // argument.
                    var layout = (SampleImageLayout)Field(mon, "imglayout");
                    ImageLayoutItem item = layout.LayoutItems.First(i => i.Config.Args["tankid"] == "3");
                    // Tank 3 holds a bar, so its item is in state fiebar. Tank 6 has no bar and
                    // shows ok.
                    Assert.Equal("fiebar", item.State);
                    Assert.Equal(bar.ToString(), item.GetVariable("fiebarno"));
                    Assert.Equal("ok", layout.LayoutItems.First(i => i.Config.Args["tankid"] == "6").State);

                    // Double-clicking an item with a bar opens the detail window, whose laFiebar
                    // label names the bar. The context menu's Tag is set to the item before
                    // menuFiebarData_Click is called, and the handler gives the same result.
                    Assert.Equal("当前飞钯:" + bar, DetailShownFor(() => mon.DBClickImageItem(null, item)));
                    ((ContextMenuStrip)Field(mon, "ctxMenu")).Tag = item;
                    Assert.Equal("当前飞钯:" + bar, DetailShownFor(() => Call(mon, "menuFiebarData_Click", null, EventArgs.Empty)));

                    // On tank 6, which holds no bar, the double-click opens FormABSLoad with tank
                    // 6 selected instead. Single fails if an earlier load window is still open.
                    mon.DBClickImageItem(null, layout.LayoutItems.First(i => i.Config.Args["tankid"] == "6"));
                    FormABSLoad load = Application.OpenForms.OfType<FormABSLoad>().Single();
                    Assert.Equal(6, ((TankData)Ctl<ComboBox>(load, "cmbTank").SelectedItem).Index);
                    load.Close();

                    // A second Load (the form shown again) keeps the one layout, which follows the PLC.
                    int panelControls = Ctl<Panel>(mon, "pnlMonitor").Controls.Count;
                    // Calling the Load handler again stands for showing the form a second time.
                    // The layout object and the panel's control count must stay the same, so no
                    // second layout is added.
                    Call(mon, "FormMonitor_Load", null, EventArgs.Empty);
                    Assert.Same(layout, Field(mon, "imglayout"));
                    Assert.Equal(panelControls, Ctl<Panel>(mon, "pnlMonitor").Controls.Count);
                    // Moving to bar+1 shows that the layout reused after the second Load still
                    // follows PLC changes.
                    PutBar(3, 2, 4, bar + 1);
                    Assert.True(WaitFor(() => tank.Fiebar != null && tank.Fiebar.FiebarNo == bar + 1 && (bar + 1).ToString().Equals(tank.GetVariable("fiebarno"))));
                    mon.RefreshForm();
                    Assert.Equal((bar + 1).ToString(), item.GetVariable("fiebarno"));
                }
            }
            finally
            {
                // Tank 3's words are cleared even on failure, so later tests see it empty.
                PutBar(3, 0, 0, 0);
            }
        }

        [Fact]
        public void GridFillsFromLiveDataAndItsMenuOpensLoadAndDetail()
        {
            int bar = NewBar();
            TankData tank = LineMgr.GetTank(5);
            try
            {
                PutBar(5, 1, 3, bar);
                // CurrCycle must exist before the alarm is raised, because the alarm marks the
                // running cycle.
                Assert.True(WaitFor(() => tank.Fiebar != null && tank.Fiebar.FiebarNo == bar && tank.Fiebar.CurrCycle != null));
                // R002 (D161 bit 2) is an alarm of the tank's rectifier: it marks the bar's running cycle.
                Write("D150", 5); Write("D191", 590); Write("D160", 2); Write("D161", 2);
                // The trolley and current values written above must reach the rectifier (590), and
                // the wait also needs the T002 error active in ExpMgr before the cycle is checked.
                Assert.True(WaitFor(() => tank.TankDev.Rectifier.ActualCurrent == 590 && tank.Fiebar.CurrCycle.hasException
                    && ExpMgr.HasError(AppData.Config.WarningConfig.GetErrorCode("T002").Key)));
                // Once the exception is recorded, the cycle's history row carries a non-zero
                // ExpID.
                Assert.NotEqual("0", LocalDB.RunningDB.Query("select ExpID from TRun_FiebarCycleHis where Cycle_ID = :1", tank.Fiebar.CurrCycle.CycleID).Rows[0][0].ToString());
                using (var grid = new FormGrid())
                {
                    grid.Show();
                    grid.IsFront = true;
                    grid.RefreshForm();
                    DataGridView tanks = Ctl<DataGridView>(grid, "grdTanks");
                    // Rows carry their TankData in Tag. The alarmed tank's row is red, and its
                    // trolley column reads 1车.
                    DataGridViewRow row = tanks.Rows.Cast<DataGridViewRow>().Single(r => r.Tag == tank);
                    Assert.Equal(bar.ToString(), row.Cells["colfiebar"].Value);
                    Assert.Equal(Color.Red, row.DefaultCellStyle.BackColor);
                    Assert.Equal("1车", row.Cells["coltrolley"].Value);
                    Assert.Equal("5", Ctl<DataGridView>(grid, "grdTrolley").Rows[0].Cells["colCurrPos"].Value);
                    Assert.Equal("590", Ctl<DataGridView>(grid, "grdCurrent").Rows[0].Cells["colCurrActual2"].Value);
                    // The alarm list must include 天车定位异常 after the words written above.
                    Assert.Contains(Ctl<DataGridView>(grid, "grdError").Rows.Cast<DataGridViewRow>(), r => "天车定位异常".Equals(r.Cells["colError"].Value));
                    // The bottom panel's LED for 镀镍电流 shows the value in its foreground colour.
                    Bitmap led = (Bitmap)Ctl<Panel>(grid, "pnlBottomLeft").Controls.OfType<PictureBox>().Last().Image;
                    // Every pixel of the last PictureBox image is scanned for pure Lime; a single
                    // match is enough.
                    Assert.Contains(Enumerable.Range(0, led.Width * led.Height), i => led.GetPixel(i % led.Width, i / led.Width).ToArgb() == Color.Lime.ToArgb());

                    // The context menu handlers act on the current cell's row, so the current cell
                    // is moved to the tank's row first.
                    tanks.CurrentCell = row.Cells[0];
                    Assert.Equal("当前飞钯:" + bar, DetailShownFor(() => Call(grid, "ctxmenuTankDetail_Click", null, EventArgs.Empty)));
                    Call(grid, "ctxmenuTankLoad_Click", null, EventArgs.Empty);
                    FormABSLoad load = Application.OpenForms.OfType<FormABSLoad>().Single();
                    Assert.Same(tank, Ctl<ComboBox>(load, "cmbTank").SelectedItem);
                    load.Close();

                    // A second Load (the form shown again) keeps the bottom panel's live controls.
                    int panelControls = Ctl<Panel>(grid, "pnlBottomLeft").Controls.Count;
                    // Showing the form again must not add the live bottom-panel controls a second
                    // time.
                    Call(grid, "FormGrid_Load", null, EventArgs.Empty);
                    Assert.Equal(panelControls, Ctl<Panel>(grid, "pnlBottomLeft").Controls.Count);
                }
            }
            finally
            {
                PutBar(5, 0, 0, 0);
                // The trolley, current and alarm words go back to zero so this state does not
                // reach other tests.
                Write("D150", 0); Write("D191", 0); Write("D160", 0); Write("D161", 0);
            }
        }

        [Fact]
        public void BarMovedBetweenTanksIsTrackedAndShownInTankDetail()
        {
            int bar = NewBar();
            TankData from = LineMgr.GetTank(2), to = LineMgr.GetTank(3);
            try
            {
                // The bar is put in tank 2, waited for, removed, then put in tank 3, which the
                // scan reads as a move.
                PutBar(2, 1, 6, bar);
                Assert.True(WaitFor(() => from.Fiebar != null && from.Fiebar.FiebarNo == bar));
                PutBar(2, 0, 0, 0);
                PutBar(3, 1, 6, bar);
                // The move is complete once tank 3 holds the bar and tank 2 holds none.
                Assert.True(WaitFor(() => to.Fiebar != null && to.Fiebar.FiebarNo == bar && from.Fiebar == null));
                // CurrHisID keys one part-data row and all of the bar's cycle rows. The first
                // cycle (tank 2) must be closed with a CycleEnd, and the last one is in tank 3.
                int his = to.Fiebar.CurrHisID;
                Assert.Equal(1, LocalDB.RunningDB.Query("select Rec_ID from TRun_FiebarPartData where Rec_ID = :1 and FiebarNo = :2", his, bar).Rows.Count);
                DataTable cycles = LocalDB.RunningDB.Query("select TankID, CycleEnd from TRun_FiebarCycleHis where His_ID = :1 order by Cycle_ID", his);
                Assert.Equal("2", cycles.Rows[0]["TankID"].ToString());
                Assert.NotEqual("", cycles.Rows[0]["CycleEnd"].ToString());
                Assert.Equal("3", cycles.Rows[cycles.Rows.Count - 1]["TankID"].ToString());

                string[] shown = null;
                WhenOpen(f => f is FormTankDetail, f =>
                {
                    // Takes the first column of grdDetail's rows and closes the window. Distinct
                    // is applied later because a tank may fill several rows.
                    shown = Ctl<DataGridView>(f, "grdDetail").Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value.ToString()).ToArray();
                    f.Close();
                });
                // ShowForm shows the window modally; shown is filled by the time it returns.
                new FormTankDetail().ShowForm(to);
                Assert.Equal(new[] { "2-除油", "3-水洗1" }, shown.Distinct());
            }
            finally
            {
                PutBar(2, 0, 0, 0); PutBar(3, 0, 0, 0);
            }
        }

        static FormABSLoad OpenLoad(TankData tank)
        {
            // The option dictionary carries the tank to select and notopenmonitor 0; CurrUser is
            // set to admin beforehand.
            var load = new FormABSLoad { CurrUser = "admin" };
            load.ShowForm(load, null, new DictionaryEx<string, object> { { "tank", tank }, { "notopenmonitor", 0 } });
            return load;
        }

        [Fact]
        public void LoadWritesBarPartQtyAndLogThenClearWritesEmpty()
        {
            int bar = NewBar();
            TankData tank = LineMgr.GetTank(6);
            // Slot PLCPartNos[2] shows up as part index 3 in the PLC words. Slot positions in the
            // list therefore run one below part indexes.
            PLCPartNo part = PartNoMgr.PLCPartNos[2];
            PartNoData old = part.Part;
            // The slot's part is swapped for a temporary one named after the bar, and the old part
            // is put back in finally.
            part.SetPart(new PartNoData { PartNo = "LS-" + bar });
            // The log query matches tank, bar, part id and qty. Clearing logs a row with all three
            // set to zero.
            const string log = "select Content from TLog_LoadOpt where TankID = :1 and FiebarNo = :2 and PartID = :3 and Qty = :4";
            try
            {
                using (FormABSLoad load = OpenLoad(tank))
                {
                    Ctl<TextBox>(load, "txtFiebarNo").Text = bar.ToString();
                    Call(load, "SelectPart", part);
                    Ctl<ComboBox>(load, "cmbQty").Text = "4";
                    // A valid load shows no message box; said() stops its timer and returns null.
                    Func<string> said = AnswerMessage(DialogResult.OK);
                    Ctl<Button>(load, "btnPut").PerformClick();
                    Assert.Null(said());
                    // The message passed to Assert.True is the tank's words as the scan read them,
                    // shown on failure.
                    Assert.True(WaitFor(() => Words(tank) == string.Format("{0}/3/4", bar)), Words(tank));
                    Assert.Equal(1, LocalDB.SysLogDB.Query(log, 6, bar, 3, 4).Rows.Count);

                    Assert.True(WaitFor(() => tank.Fiebar != null && tank.Fiebar.FiebarNo == bar));
                    // ShowTank runs only after the scan has seen the bar, so the form clears the
                    // bar the tank really holds.
                    Call(load, "ShowTank", tank, true);
                    // Clearing asks a confirmation that names the bar. Yes clears all three words
                    // and logs a zero row whose content still names the old bar.
                    Func<string> asked = AnswerMessage(DialogResult.Yes);
                    Ctl<Button>(load, "btnClearFiebar").PerformClick();
                    Assert.Contains(bar.ToString(), asked());
                    Assert.True(WaitFor(() => Words(tank) == "0/0/0"), Words(tank));
                    Assert.Contains(bar.ToString(), LocalDB.SysLogDB.Query(log, 6, 0, 0, 0).Rows.Cast<DataRow>().Last()[0].ToString());
                }
            }
            finally
            {
                PutBar(6, 0, 0, 0);
                part.SetPart(old);
            }
        }

        [Fact]
        public void LoadRefusesBarInAnotherTankAndTankUnderMovingTrolley()
        {
            int bar = NewBar();
            TankData tank = LineMgr.GetTank(4);
            try
            {
                PutBar(2, 1, 5, bar);
                // D150=6 puts the trolley at position 6, and D152=1 makes loading into tank 6 fail
                // with the trolley message below.
                Write("D150", 6); Write("D152", 1);
                Assert.True(WaitFor(() => LineMgr.GetTank(2).Fiebar != null && LineMgr.GetTank(2).Fiebar.FiebarNo == bar
                    && AppData.Line.DevMgr.Trolley.Devs.Cast<AppData.Dev.TrolleyDev>().First().CurrPos == 6));
                using (FormABSLoad load = OpenLoad(tank))
                {
                    Ctl<TextBox>(load, "txtFiebarNo").Text = bar.ToString();
                    // Even with EmptyBar as the part, a bar already in tank 2 is refused with a
                    // message naming tank 2, and nothing is written to tank 4.
                    Call(load, "SelectPart", PartNoMgr.EmptyBar);
                    Func<string> said = AnswerMessage(DialogResult.OK);
                    Ctl<Button>(load, "btnPut").PerformClick();
                    Assert.Equal(string.Format("飞靶[{0}]当前正在槽位[2-除油]中", bar), said());
                    Assert.Equal("0/0/0", Words(tank));
                }
                // Tank 6, under the trolley, is refused without any bar number typed, and its
                // words stay at zero.
                using (FormABSLoad load = OpenLoad(LineMgr.GetTank(6)))
                {
                    Call(load, "SelectPart", PartNoMgr.EmptyBar);
                    Func<string> said = AnswerMessage(DialogResult.OK);
                    Ctl<Button>(load, "btnPut").PerformClick();
                    Assert.Equal("天车正在升降,请勿投料。", said());
                    Assert.Equal("0/0/0", Words(LineMgr.GetTank(6)));
                }
            }
            finally
            {
                PutBar(2, 0, 0, 0);
                Write("D150", 0); Write("D152", 0);
                // Waits for the trolley position to return to 0 so the next test does not see it
                // at 6. The result is not asserted.
                WaitFor(() => AppData.Line.DevMgr.Trolley.Devs.Cast<AppData.Dev.TrolleyDev>().First().CurrPos == 0);
            }
        }
    }
}
