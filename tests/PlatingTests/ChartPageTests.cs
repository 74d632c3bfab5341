/*
 * Checks the chart page and the two screens that draw charts in it. One test scans the page text
 * for each function that the chart calls use. The other opens the exception-times screen and runs
 * its query, then drives a tank into a current cycle by PLC writes and opens its detail form. A
 * WinForms timer steers that form while ShowForm runs, and the assertions after ShowForm depend on
 * the timer having done its work before ShowForm returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AppData.Dev;
using AppData.Line;
using AppForm.Line;
using AppForm.Query.Exp;
using Xunit;

namespace PlatingTests
{
    /// <summary>
    /// html/datapage.html beside the exe takes PlatingComm's chart calls; the two chart screens open under Mono,
    /// whose WebBrowser has no engine (no Document), and their chart calls fail only as the code handles it.
    /// </summary>
    [Collection("line")]
    public class ChartPageTests
    {
        [Fact]
        public void ChartPageDefinesEveryFunctionPlatingCommCalls()
        {
            string page = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "html", "datapage.html"));
            // Only checks that each name is declared as "function name(" in the page text; no
            // script is run.
            foreach (string fn in new[] { "SetTitle", "SetYAxisMin", "SetYAxisMax", "ClearYAxisRange", "SetXAxis", "SetStdValues", "SetValues", "showChart" })
                Assert.Contains("function " + fn + "(", page);
        }

        [Fact]
        public void ChartScreensOpenWithTheirChartCallsHandled()
        {
            using (var f = new FormMainDevExpTimes())
            {
                f.Show();
                var wb = (WebBrowser)f.Controls.Find("wbException", true)[0];
                // The click's exception is recorded rather than thrown, so the grid check still
                // runs and the exception can then be matched against whether the browser has a
                // document.
                Exception ex = Record.Exception(() => ((Button)f.Controls.Find("btnQuery", true)[0]).PerformClick());
                // The query is expected to fill one grid row per trolley device.
                Assert.Equal(DevMgr.Trolley.Devs.Count, ((DataGridView)f.Controls.Find("grdResults", true)[0]).Rows.Count);
                // Without an engine ShowBarChart's call reaches Program's thread-exception handler.
                if (wb.Document == null) Assert.IsType<NullReferenceException>(ex); else Assert.Null(ex);
            }

            TankData tank = LineMgr.GetTank(4);
            try
            {
                // Polls 100 times at 100 ms, so about 10 s, for the PLC connection before writing.
                for (int i = 0; i < 100 && !PLCMgr.PLC.Connected; i++) Thread.Sleep(100);
                Assert.True(PLCMgr.PLC.WriteUInt16("t", "D103", 1) && PLCMgr.PLC.WriteUInt16("t", "D113", 5) && PLCMgr.PLC.WriteUInt16("t", "D123", 41234));
                // Waits again for up to about 10 s until the tank reports a current cycle, so the
                // detail form has data to chart.
                for (int i = 0; i < 100 && (tank.Fiebar == null || tank.Fiebar.CurrCycle == null); i++) Thread.Sleep(100);
                bool charted = false, boxShown = false, noEngine = false;
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    // Each 300 ms tick first closes any open message box, found by its type name.
                    // The first tick that finds the detail form records whether its browser has a
                    // document and switches to the current tab. A later tick stops the timer and
                    // closes the form, which lets ShowForm return.
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(o => o.GetType().Name == "MessageBoxForm");
                    var detail = Application.OpenForms.OfType<FormTankDetail>().FirstOrDefault();
                    if (box != null) { boxShown = true; box.Close(); }
                    else if (detail != null && !charted)
                    {
                        // Selecting the current tab runs PlatingComm.ShowChart, which shows its own error box.
                        var tabs = (TabControl)detail.Controls.Find("tabctlMain", true)[0];
                        noEngine = ((WebBrowser)detail.Controls.Find("wbCurrent", true)[0]).Document == null;
                        // Posted, so that the box it opens runs its loop outside this tick.
                        detail.BeginInvoke((Action)(() => tabs.SelectedTab = tabs.TabPages["tabCurrent"]));
                        charted = true;
                    }
                    else if (detail != null) { timer.Stop(); detail.Close(); }
                };
                timer.Start();
                new FormTankDetail().ShowForm(tank);
                Assert.True(charted);
                // An error box is expected exactly when the browser has no document.
                Assert.Equal(noEngine, boxShown);
            }
            finally
            {
                // The three words are cleared even when an assertion failed, and the test then
                // waits up to about 10 s for the tank's Fiebar to become null, so later tests
                // start without it.
                PLCMgr.PLC.WriteUInt16("t", "D123", 0); PLCMgr.PLC.WriteUInt16("t", "D113", 0); PLCMgr.PLC.WriteUInt16("t", "D103", 0);
            }
            for (int i = 0; i < 100 && tank.Fiebar != null; i++) Thread.Sleep(100);
        }
    }
}
