/*
 * Drives the route editor, the trolley-program editor and the test screens against the running
 * virtual line, then checks the database, RouteMgr, LineMgr and the PLC words for the results.
 * Each test constructs the class again. The constructor waits for the PLC connection, shortens the
 * route times and makes sure the first PLC part slot has a part. Modal editors run through Drive,
 * which uses a WinForms timer inside the dialog's message loop to act on the form, fill file
 * dialogs and close message boxes. Modeless screens use Open. Tests that load bars empty their
 * tanks again through Clear, so the shared line stays usable for the next test.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using AppComm.DB;
using AppData.Comm;
using AppData.Dev;
using AppData.Flow;
using AppData.Line;
using AppData.Part;
using AppForm.Config.Line;
using AppForm.Config.Part;
using AppForm.Line;
using Xunit;
using static PlatingTests.LineTest;

namespace PlatingTests
{
    /// <summary>
    /// Route and trolley-program editors, the test screens and the virtual line. The shipped RouteConfig has
    /// testmode="1": the trolley threads write the trolley words (D150 position, D152 action) the stand-in
    /// would otherwise need a PLC program for. Load data: D100+i part, D120+i bar of tank i+1; D130+i soak time.
    /// </summary>
    [Collection("line")]
    public class RouteTests
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so this runs before each one. The part is
        /// only set when the slot is empty, so a part already there is kept.
        /// </summary>
        public RouteTests(LineFixture f)
        {
            WaitFor(() => PLCMgr.PLC.Connected);
            // Trolley moves and lifts in tenths of a second instead of the shipped seconds.
            var doc = new XmlDocument();
            doc.LoadXml("<time down='0.2' up='0.2' exchg='0.2' loadadjust='0'><tank cnt='6' value='0.3'/></time>");
            RouteTime.Init(doc.DocumentElement);
            if (Slot.Part == null) Slot.SetPart(PartNoMgr.PartNoDict["ABS-001"]);
        }

        /// <summary>
        /// The first PLC part slot; every bar the tests load carries this slot's part.
        /// </summary>
        static PLCPartNo Slot { get { return PartNoMgr.PLCPartNos[0]; } }
        /// <summary>
        /// The only trolley these tests drive or watch.
        /// </summary>
        static VirtualTrolley Trolley { get { return RouteMgr.Line.Trolleys[0]; } }

        /// <summary>
        /// With the default of 200 tenths, a wait gives up after 20 seconds and returns false
        /// rather than throwing.
        /// </summary>
        static bool WaitFor(Func<bool> done, int tenths = 200) { return LineTest.WaitFor(done, tenths); }

        /// <summary>
        /// Random.Next(800) returns 0 to 799, so bars are numbered 100 to 899; a random number
        /// keeps a bar left over from an earlier test from satisfying a wait.
        /// </summary>
        static int NewBar() { return 100 + new Random().Next(800); }

        /// <summary>
        /// A null Fiebar means the tank is empty, so an empty tank never matches.
        /// </summary>
        static bool Holds(int tank, int bar)
        {
            FiebarData f = LineMgr.GetTank(tank).Fiebar;
            return f != null && f.FiebarNo == bar;
        }

        /// <summary>
        /// Trolley control is switched off first, and the running task is allowed to finish, so the
        /// trolley cannot pick up a bar while the tanks are being emptied.
        /// </summary>
        static void Clear(params int[] tanks)
        {
            RouteMgr.SetControlTrolley(false);
            WaitFor(() => Trolley.CurrTask == null);
            // Bar 0 with no part marks tank t as empty.
            foreach (int t in tanks) LoadFormFunc.WriteLoadData(0, true, null, 0, t);
            // The wait ends once LineMgr, not just the written data, shows every listed tank as
            // empty.
            WaitFor(() => tanks.All(t => LineMgr.GetTank(t).Fiebar == null));
        }

        /// <summary>
        /// Walks every nested control depth-first, each parent before its children; the file
        /// dialog's boxes have no usable names, so they are found by type and text.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Control> All(Control c)
        {
            foreach (Control x in c.Controls) { yield return x; foreach (Control y in All(x)) yield return y; }
        }


        /// <summary>Runs a modal editor; step acts on it once it is open, message boxes are closed.</summary>
        static void Drive<T>(Action open, Action<T> step, string file = null) where T : Form
        {
            // open() blocks while the editor is shown modally. The timer ticks inside that
            // dialog's message loop, every 100 ms, until open returns.
            bool done = false;
            Exception err = null;
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The list is copied first because closing a form changes Application.OpenForms
                // while it is being walked.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (f.GetType().Name.Contains("MessageBox")) f.Close();
                    else if (f.GetType().Name == "DialogForm" && file != null)
                    {
                        // Mono's file dialog: the unlabelled name box, then Save or Open.
                        All(f).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && !c.Text.Contains("(*")).Text = file;
                        // Once Save or Open is clicked the dialog closes, so a later tick cannot
                        // fill it a second time.
                        All(f).OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
                    }
                    else if (f is T && !done)
                    {
                        // Run after this tick, so the timer keeps closing message boxes the step opens.
                        done = true;
                        // done is set before the step is queued, so later ticks never run the step
                        // twice. A failing step closes the editor so open() returns, and its
                        // exception is kept in err.
                        f.BeginInvoke(new Action(() => { try { step((T)f); } catch (Exception ex) { err = ex; f.Close(); } }));
                    }
                }
            };
            timer.Start();
            // The timer is disposed even when open throws, so it stops closing forms that other
            // tests show.
            try { open(); } finally { timer.Dispose(); }
            // Rethrown on the test's own thread, so an assertion that fails inside the step fails
            // the test.
            if (err != null) throw err;
        }

        [Fact]
        public void RouteEditedFromPartEditorIsSavedAndListed()
        {
            // For example "T" + 437 gives the route code T437, looked up below.
            string code = "T" + NewBar();
            var cmbFlows = new ComboBox();
            Drive<FormEditFlow>(() => FormEditFlow.EditRoute(cmbFlows, "admin"), f =>
            {
                Ctl<TextBox>(f, "txtFlowCode").Text = code;
                Ctl<TextBox>(f, "txtFlowName").Text = "测试流程";
                Ctl<Button>(f, "btnOK").PerformClick();
            });
            PlatingRoute route = RouteMgr.RouteCfgs[code];
            try
            {
                Assert.NotNull(route);
                Assert.Same(route, cmbFlows.SelectedItem);
                // A new route is expected to come with six steps; the last one is flagged IsLast,
                // and six in-use step rows are stored.
                Assert.Equal(6, route.Steps.Count);
                Assert.True(route.Steps[5].IsLast);
                Assert.Equal(6, LocalDB.CfgDB.Query("select Tank from TFlow_Step where FlowID=:1 and InUse='1'", route.ID).Rows.Count);
            }
            finally
            {
                // The route is deleted and the routes are read again, so later tests and runs
                // never see it.
                if (route != null) route.DeleteFromDB();
                RouteMgr.ReadRoute();
            }
        }

        [Fact]
        public void TrolleyProgramOfProgramDeviceIsSavedUnderItsIndex()
        {
            // Any program already stored under this device's index is deleted first, so the
            // "nothing saved" check after the rejected code starts with no row.
            var prog = (ProgramDev)DevMgr.Program.Devs[1];
            new TrolleyFlow { FlowID = prog.Index }.DeleteFromDB();
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "flow" + NewBar() + ".xlsx");
            Drive<FormTrolleyFlowEdit>(() => FormTrolleyFlowEdit.EditProgram(prog), f =>
            {
                DataGridView grid = Ctl<DataGridView>(f, "grdItems");
                // Setting a cell's Value in code does not raise CellEndEdit, so the handler is
                // called directly to make the form check the code and set the row's Error.
                Action<string> edit = code =>
                {
                    grid.Rows[1].Cells["colCode"].Value = code;
                    Call(f, "grdItems_CellEndEdit", grid, new DataGridViewCellEventArgs(grid.Columns["colCode"].Index, 1));
                };
                // A rejected code is not saved: its fault is shown instead of the save.
                edit("12");
                Call(f, "btnSave_Click", null, EventArgs.Empty);
                // No row for the device's index proves the save was refused.
                Assert.Equal(0, LocalDB.CfgDB.Query("select FlowID from TFlow_TrolleyInfo where FlowID=:1", prog.Index).Rows.Count);
                // Waiting for trolley 1 (1#天车) is a valid step.
                edit("4100");
                Assert.False(((TrolleyStepItem)grid.Rows[1].Tag).Error);
                // Exported with 3002, changed to 1000, imported back: the file's 3002 is saved.
                edit("3002");
                // Export and import show a file dialog, and Drive answers it with the temp path
                // given below.
                Call(f, "btnExport_Click", null, EventArgs.Empty);
                edit("1000");
                Call(f, "btnImport_Click", null, EventArgs.Empty);
                Call(f, "btnSave_Click", null, EventArgs.Empty);
                f.Close();
            }, file);
            // The exported code must be stored as text; exactly one used cell may hold 3002.
            using (var wb = new ClosedXML.Excel.XLWorkbook(file))
                Assert.Equal(ClosedXML.Excel.XLDataType.Text, wb.Worksheet(1).CellsUsed().Single(c => c.GetString() == "3002").DataType);
            System.IO.File.Delete(file);
            // The program is reloaded from the database, so the checks see what was saved rather
            // than what the form holds.
            TrolleyFlowMgr.LoadFromDB();
            TrolleyFlow flow = TrolleyFlowMgr.FlowDict[prog.Index];
            Assert.Equal(prog.Title, flow.Name);
            // Grid row 1 is step 1 of the first trolley; after the import it holds the file's
            // 3002, not the 1000 typed just before.
            TrolleyStepItem step = flow.Trolleys[0].Steps[1];
            Assert.Equal(StepActionType.Move, step.ActionType);
            Assert.Equal(2, step.MoveTankIndex);
            // Routes share no table with trolley programs, so none appeared.
            RouteMgr.ReadRoute();
            Assert.All(RouteMgr.Routes, r => Assert.False(string.IsNullOrEmpty(r.Code)));
        }

        [Fact]
        public void StartSimulationMovesLoadedBarAlongItsRoute()
        {
            int bar = NewBar();
            var form = Open(new FormTest2());
            try
            {
                // The button toggles trolley control, so the second click below switches it off
                // again.
                Ctl<Button>(form, "btnStartRun").PerformClick();
                Assert.True(RouteMgr.ControlTrolley);
                // Writing to tank 1 starts the bar's route, and the running trolley is expected to
                // move it on to tank 2.
                LoadFormFunc.WriteLoadData((ushort)bar, true, Slot, 5, 1);
                Assert.True(WaitFor(() => Holds(2, bar)));
                Assert.True(LineMgr.GetTank(1).Fiebar == null);
                Ctl<Button>(form, "btnStartRun").PerformClick();
                Assert.False(RouteMgr.ControlTrolley);
            }
            finally { form.Close(); Clear(1, 2); }
        }

        [Fact]
        public void AutoLoadNumbersEmptyBarAtLoadStation()
        {
            int bar = NewBar();
            var form = Open(new FormTest2());
            try
            {
                // A bar in the next tank keeps the trolley from taking the empty bar away.
                LoadFormFunc.WriteLoadData((ushort)bar, true, Slot, 5, 2);
                // Bar 0 carrying the EmptyBar part marks tank 1 as holding an empty bar; auto load
                // is expected to give it a non-zero number and the slot's part.
                LoadFormFunc.WriteLoadData(0, true, PartNoMgr.EmptyBar, 0, 1);
                Ctl<CheckBox>(form, "chbAutoLoad").Checked = true;
                Ctl<Button>(form, "btnStartRun").PerformClick();
                Assert.True(WaitFor(() => LineMgr.GetTank(1).Fiebar != null && LineMgr.GetTank(1).Fiebar.FiebarNo > 0));
                Assert.Same(Slot, LineMgr.GetTank(1).Fiebar.PLCPart);
            }
            finally { form.Close(); RouteMgr.TestLoad = false; Clear(1, 2); }
        }

        [Fact]
        public void SoakTimeSimulationWritesSecondsOfBarInTank()
        {
            var form = Open(new FormTest2());
            try
            {
                LoadFormFunc.WriteLoadData((ushort)NewBar(), true, Slot, 5, 3);
                // The wait is on the virtual line's tank, which has the bar once the trolley
                // thread has taken the load.
                Assert.True(WaitFor(() => RouteMgr.Line.GetTank(3).VTFiebar != null));
                ushort[] soak = { 0 };
                Assert.True(WaitFor(() =>
                {
                    // The refresh handler is called on every poll; each call gives the form a
                    // chance to write the soak time.
                    Call(form, "tmRefresh_Tick", null, EventArgs.Empty);
                    // With D130+i for tank i+1, tank 3 is i = 2, so its soak seconds are in D132;
                    // at least one second must pass.
                    return PLCMgr.PLC.ReadUInt16Arr("t", "D132", 1, false, true, out soak) && soak[0] >= 1;
                }, 50));
            }
            finally { form.Close(); Clear(3); }
        }

        /// <summary>Shows a test screen; a message box it opens is closed, so a refusal fails the test instead of hanging it.</summary>
        static T Open<T>(T form) where T : Form
        {
            // A modeless screen has no modal loop for Drive's timer to run in, so a separate
            // closer timer is started; it lives until the form closes.
            var closer = new System.Windows.Forms.Timer { Interval = 200 };
            closer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    if (f.GetType().Name.Contains("MessageBox")) f.Close();
            };
            closer.Start();
            form.FormClosed += (s, e) => closer.Dispose();
            // Show returns at once, so the test goes on while the form stays open.
            form.Show();
            return form;
        }

        static FormTestTrolley OpenTestTrolley()
        {
            var form = Open(new FormTestTrolley());
            // Both trolley boxes are set, because the move buttons and the status button each read
            // their own box.
            Ctl<ComboBox>(form, "cmbTrolley").SelectedItem = Trolley;
            Ctl<ComboBox>(form, "cmbTrolley3").SelectedItem = Trolley;
            return form;
        }

        [Fact]
        public void TestTrolleyMovesTrolley()
        {
            FormTestTrolley form = OpenTestTrolley();
            try
            {
                // A destination other than the current tank is picked so a real move happens: at
                // tank 4 it goes to 5, anywhere else to 4.
                int dest = Trolley.Trolley.CurrPos == 4 ? 5 : 4;
                Ctl<ComboBox>(form, "cmbDestTank2").SelectedItem = RouteMgr.Line.GetTank(dest);
                Ctl<Button>(form, "btnMoveTrolley").PerformClick();
                // Both the position and the end of the task are awaited, so the trolley is idle
                // when the next test starts.
                Assert.True(WaitFor(() => Trolley.Trolley.CurrPos == dest && Trolley.CurrTask == null));
            }
            finally { form.Close(); }
        }

        [Fact]
        public void TestTrolleyMovesBar()
        {
            // dest starts at 5, so the finally block has a tank to clear if the test fails before
            // dest is chosen.
            int bar = NewBar(), dest = 5;
            FormTestTrolley form = OpenTestTrolley();
            try
            {
                LoadFormFunc.WriteLoadData((ushort)bar, true, Slot, 5, 1);
                Assert.True(WaitFor(() => RouteMgr.Line.GetTank(1).VTFiebar != null && RouteMgr.Line.GetTank(1).VTFiebar.FiebarNo == bar));
                Ctl<ComboBox>(form, "cmbCurrPos").SelectedItem = RouteMgr.Line.GetTank(1);
                // A tank the virtual line still holds a bar on is refused by the form.
                dest = Enumerable.Range(2, 5).First(t => RouteMgr.Line.GetTank(t).VTFiebar == null);
                Ctl<ComboBox>(form, "cmbDestPos").SelectedItem = RouteMgr.Line.GetTank(dest);
                Ctl<Button>(form, "btnWriteTrolley").PerformClick();
                Assert.True(WaitFor(() => Holds(dest, bar)));
                // The bar must also have left tank 1, not only arrived at the destination.
                Assert.Null(LineMgr.GetTank(1).Fiebar);
            }
            finally { form.Close(); Clear(1, dest); }
        }

        [Fact]
        public void TestTrolleySetsState()
        {
            FormTestTrolley form = OpenTestTrolley();
            try
            {
                // The action is chosen by its displayed text, and the form is expected to map this
                // one to Manual.
                Ctl<ComboBox>(form, "cmbTrolleyAction").Text = "手动";
                Ctl<Button>(form, "btnWriteTrolleyStatus").PerformClick();
                Assert.True(WaitFor(() => Trolley.Trolley.CurrAction == TrolleyAction.Manual));
            }
            finally
            {
                // The trolley is put back into Stop even after a failure, so later tests do not
                // find it in manual mode.
                Ctl<ComboBox>(form, "cmbTrolleyAction").Text = "停止";
                Ctl<Button>(form, "btnWriteTrolleyStatus").PerformClick();
                WaitFor(() => Trolley.Trolley.CurrAction == TrolleyAction.Stop);
                form.Close();
            }
        }

        [Fact]
        public void TestTrolleyPausesScan()
        {
            int bar = NewBar();
            FormTestTrolley form = OpenTestTrolley();
            // This button toggles realtime scanning: the first click pauses it, the second resumes
            // it.
            Button scan = Ctl<Button>(form, "button1");
            try
            {
                // A bar written while the scan is paused reaches its tank only after the scan resumes.
                scan.PerformClick();
                LoadFormFunc.WriteLoadData((ushort)bar, true, Slot, 5, 4);
                // During the pause the bar must not arrive within 15 tenths.
                Assert.False(WaitFor(() => Holds(4, bar), 15));
                scan.PerformClick();
                Assert.True(WaitFor(() => Holds(4, bar)));
            }
            finally { SysDataMgr.RealtimeScan = true; form.Close(); Clear(4); }
        }
    }
}
