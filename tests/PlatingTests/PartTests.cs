/*
 * Runs the ABS and PCB part screens end to end. Each test opens a screen as the menu does, queues
 * answers for the dialogs it expects, presses buttons, then checks the part tables in CfgDB and
 * the operation log in SysLogDB. Dialogs open modally from a button press, so every answer is
 * queued through When before the press; a timer then finds the window inside the modal loop, and
 * nested dialogs get their When inside the outer handler. Message texts gather in _messages in the
 * order shown. Parts come from NewPart with random numbers, so tests do not meet each other's
 * data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AppComm.DB;
using AppData.Line;
using AppData.Part;
using AppForm.Config.Part;
using ClientUtil.Comm;
using Xunit;
using static PlatingTests.LineTest;

namespace PlatingTests
{
    /// <summary>
    /// The part screens as the menu opens them (CurrUser set, OnMoveFront), their buttons pressed and their dialogs
    /// (sign-in check, part editor, coefficient dialogs, message boxes, file dialog) answered from timers.
    /// </summary>
    [Collection("line")]
    public class PartTests : IDisposable
    {
        /// <summary>
        /// Reflection flags that reach private and static members of the forms and of PartNoMgr.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        readonly List<string> _messages = new List<string>();
        /// <summary>
        /// Every timer made by When, kept so that Dispose can drop the ones that never fired.
        /// </summary>
        readonly List<Timer> _timers = new List<Timer>();

        /// <summary>
        /// A dialog a test waited for and did not get is not answered in the next test.
        /// </summary>
        public void Dispose() { _timers.ForEach(t => t.Dispose()); }

        /// <summary>
        /// Once a shown form whose type is named type opens, runs act on it (once).
        /// </summary>
        void When(string type, Action<Form> act)
        {
            // Ticks every 100 ms on the UI thread, so it also runs during a modal dialog's loop.
            // It stops before calling act, so act runs only once.
            var t = new Timer { Interval = 100 };
            _timers.Add(t);
            t.Tick += (s, e) =>
            {
                // Matches by type name, so a window can be found without referencing its type.
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && x.GetType().Name == type);
                if (f == null) return;
                t.Stop();
                act(f);
            };
            t.Start();
        }

        /// <summary>
        /// The next message box is answered with answer; its text is kept in _messages.
        /// </summary>
        void Answer(DialogResult answer)
        {
            // msgbox_text is a private field of the message box. Setting DialogResult closes the
            // box with the answer.
            When("MessageBoxForm", m => { _messages.Add((string)m.GetType().GetField("msgbox_text", Any).GetValue(m)); m.DialogResult = answer; });
        }

        static void Press(Form f, string button) { Ctl<Button>(f, button).PerformClick(); }

        void SignIn()
        {
            // Signs in as admin through the login window. The ABS tests queue this before any
            // change to a part.
            When("WndLogin", f =>
            {
                Ctl<Control>(f, "cmbUser").Text = "admin";
                Ctl<Control>(f, "txtPassword").Text = "123456";
                Press(f, "btnLogin");
            });
        }

        static T Open<T>() where T : Form, new()
        {
            // The form is shown first, then CurrUser and OnMoveFront are reached through
            // reflection, the same way for any form type.
            var f = new T();
            f.Show();
            f.GetType().GetProperty("CurrUser").SetValue(f, "admin", null);
            f.GetType().GetMethod("OnMoveFront").Invoke(f, null);
            return f;
        }

        /// <summary>
        /// A part saved as the screens save one, with a plating area of 1.5.
        /// </summary>
        static PartNoData NewPart()
        {
            // The number is T plus eight random hex digits, and GetNotUsedMinPartID picks the id.
            // The part is added to PartNoMgr before it is saved.
            var p = new PartNoData { PartNo = "T" + Guid.NewGuid().ToString("N").Substring(0, 8), PartID = PartNoMgr.GetNotUsedMinPartID(), UpdUser = "admin" };
            p.GetPartParamByParamName("platingarea").LocalValue = 1.5;
            PartNoMgr.AddPartNo(p);
            p.SaveToDB();
            return p;
        }

        static DataGridViewRow Select(Form f, PartNoData p)
        {
            // Rows carry their PartNoData in Tag. Setting CurrentCell makes that row the one the
            // screen's buttons work on.
            DataGridView g = Ctl<DataGridView>(f, "grdAllPartNos");
            DataGridViewRow row = g.Rows.Cast<DataGridViewRow>().First(r => r.Tag == p);
            g.CurrentCell = row.Cells["colPartNo"];
            return row;
        }

        /// <summary>
        /// Clicks a link cell of a grid as the user does (its CellContentClick handler).
        /// </summary>
        static void Click(Form f, string grid, DataGridViewRow row, string col)
        {
            // The handler is found by the name grid + _CellContentClick and called with a null
            // sender and the cell's column and row index.
            f.GetType().GetMethod(grid + "_CellContentClick", Any).Invoke(f, new object[] { null, new DataGridViewCellEventArgs(row.Cells[col].ColumnIndex, row.Index) });
        }

        /// <summary>
        /// Types v into the value cell of the editor's parameter row named param and leaves the cell.
        /// </summary>
        static void EditParam(Form e, string param, string v)
        {
            DataGridView g = Ctl<DataGridView>(e, "grdParams");
            // The row is found by the ParamName of the PartParamData in its Tag. CellEndEdit is
            // invoked after setting the value, as leaving the cell would, so the editor checks and
            // takes the value.
            DataGridViewRow row = g.Rows.Cast<DataGridViewRow>().First(r => ((PartParamData)r.Tag).Config.ParamName == param);
            row.Cells["colValue"].Value = v;
            e.GetType().GetMethod("grdParams_CellEndEdit", Any).Invoke(e, new object[] { null, new DataGridViewCellEventArgs(row.Cells["colValue"].ColumnIndex, row.Index) });
        }

        static string Param(string no, string name)
        {
            // Takes the first row ordered by TankTypeID, since a parameter may have one row per
            // tank type.
            return LocalDB.CfgDB.Query("select ParamValue from TPart_NumParam where PartNo = :1 and ParamName = :2 order by TankTypeID", no, name).Rows[0][0].ToString();
        }

        static int Logs(string no, string type)
        {
            // Counts the log rows of one operation type (add, modify, delete) for the part.
            return Convert.ToInt32(LocalDB.SysLogDB.Query("select count(*) from TLog_PartOpt where PartNo = :1 and OptType = :2", no, type).Rows[0][0]);
        }

        static void AssertSaved(string no, string logType)
        {
            // A saved part is in PartNoDict, has one TPart_Info row and exactly one log row of the
            // given type.
            Assert.NotNull(PartNoMgr.PartNoDict[no]);
            Assert.Equal(1, LocalDB.CfgDB.Query("select PartNo from TPart_Info where PartNo = :1", no).Rows.Count);
            Assert.Equal(1, Logs(no, logType));
        }

        [Fact]
        public void AbsAddSavesPartWithFormulaParamAndLog()
        {
            string no = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var f = Open<FormABSPartNos>())
            {
                SignIn();
                // The editor opens modally from btnAdd, so both its handler and the sign-in are
                // queued before the press.
                When("FormABSPartEdit", e =>
                {
                    Ctl<TextBox>(e, "txtPartNo").Text = no;
                    Ctl<ComboBox>(e, "cmbProgram").SelectedIndex = 0;
                    Ctl<TextBox>(e, "txtPlatingArea").Text = "2";
                    Ctl<TextBox>(e, "txtSingleQty").Text = "5";
                    Press(e, "btnOK");
                });
                Press(f, "btnAdd");
            }
            AssertSaved(no, "add");
            Assert.Equal("2", Param(no, "platingarea"));
            // totalarea = platingarea*singleqty (PartConfig.xml) through CalcExpression
            Assert.Equal("10", Param(no, "totalarea"));
        }

        [Fact]
        public void AbsEditWithCoefficientDialogRecomputesCurrent()
        {
            PartNoData p = NewPart();
            using (var f = Open<FormABSPartNos>())
            {
                Select(f, p);
                SignIn();
                When("FormABSPartEdit", e =>
                {
                    // The coefficient dialog is modal inside the editor, so its handler is queued
                    // inside the editor's handler, before btnCofficient is pressed.
                    When("FormABSCofficient", c =>
                    {
                        // The first row's second cell holds the coefficient, set to 2.
                        Ctl<DataGridView>(c, "grdCofficient").Rows[0].Cells[1].Value = "2";
                        Press(c, "btnOK");
                    });
                    Press(e, "btnCofficient");
                    Ctl<TextBox>(e, "txtRemark").Text = "edited";
                    Press(e, "btnOK");
                });
                Press(f, "btnEdit");
            }
            // 镀铜 current = area 1.5 * density 2 * coefficient 2
            Assert.Equal("6", Param(p.PartNo, "current"));
            // The remark typed after the dialog is saved as well, and exactly one modify row is
            // logged.
            Assert.Equal("edited", LocalDB.CfgDB.Query("select Remark from TPart_Info where PartNo = :1", p.PartNo).Rows[0][0]);
            Assert.Equal(1, Logs(p.PartNo, "modify"));
        }

        [Fact]
        public void AbsCopyMakesNewPartWithSourceParams()
        {
            PartNoData p = NewPart();
            string no = p.PartNo + "C";
            using (var f = Open<FormABSPartNos>())
            {
                Select(f, p);
                SignIn();
                // Copy opens the editor with the source's parameters, and only the part number is
                // changed.
                When("FormABSPartEdit", e => { Ctl<TextBox>(e, "txtPartNo").Text = no; Press(e, "btnOK"); });
                Press(f, "btnCopy");
            }
            AssertSaved(no, "add");
            Assert.Equal("1.5", Param(no, "platingarea"));
        }

        [Fact]
        public void AbsDeleteRemovesPartAndParams()
        {
            PartNoData p = NewPart();
            using (var f = Open<FormABSPartNos>())
            {
                Select(f, p);
                SignIn();
                // Yes answers the delete confirmation.
                Answer(DialogResult.Yes);
                Press(f, "btnDel");
            }
            // The part leaves PartNoMgr, its numeric parameters are removed, and one delete row is
            // logged.
            Assert.DoesNotContain(p, PartNoMgr.PartNos);
            Assert.Equal(0, LocalDB.CfgDB.Query("select PartNo from TPart_NumParam where PartNo = :1", p.PartNo).Rows.Count);
            Assert.Equal(1, Logs(p.PartNo, "delete"));
        }

        [Fact]
        public void AbsEditorRefusesEmptyDuplicateAndOutOfRangeInput()
        {
            string taken = NewPart().PartNo;
            using (var f = Open<FormABSPartNos>())
            {
                SignIn();
                When("FormABSPartEdit", e =>
                {
                    Ctl<ComboBox>(e, "cmbProgram").SelectedIndex = 0;
                    // Three tries in one editor, each answered OK: an empty number, a number
                    // already taken, and a plating area of 101, above its maximum of 100.
                    // btnCancel then closes the editor without saving.
                    foreach (var input in new[] { new[] { "", "1" }, new[] { taken, "1" }, new[] { taken + "X", "101" } })
                    {
                        Ctl<TextBox>(e, "txtPartNo").Text = input[0];
                        Ctl<TextBox>(e, "txtPlatingArea").Text = input[1];
                        Answer(DialogResult.OK);
                        Press(e, "btnOK");
                    }
                    Press(e, "btnCancel");
                });
                Press(f, "btnAdd");
            }
            // Messages arrive in the order of the tries. taken+X was never saved because its area
            // was out of range.
            Assert.Equal(new[] { "请输入产品料号.", string.Format("料号[{0}]已经存在", taken), "[电镀面积]当前值[101]大于最大值[100]" }, _messages);
            Assert.Null(PartNoMgr.PartNoDict[taken + "X"]);
        }

        static void AllowRead()
        {
            // Waits up to 10 s for the first PLC part load. It then sets the private
            // _lastLoadPartTime to DateTime.MinValue, so the last load counts as long past when
            // btnReadAll is pressed.
            for (int i = 0; i < 100 && !PartNoMgr.HasLoadPLCPartNo; i++) System.Threading.Thread.Sleep(100);
            typeof(PartNoMgr).GetField("_lastLoadPartTime", Any).SetValue(null, DateTime.MinValue);
        }

        [Fact]
        public void AbsPartWrittenIntoSlotIsReadBack()
        {
            PartNoData p = NewPart();
            AllowRead();
            using (var f = Open<FormABSPartNos>())
            {
                // The colPartOpt link writes the part into a PLC slot, which p.PLCPart then points
                // to.
                Click(f, "grdAllPartNos", Select(f, p), "colPartOpt");
                PLCPartNo slot = p.PLCPart;
                Assert.NotNull(slot);
                // forget the slot here, so only the PLC can give it back
                slot.SetPart(null);
                // btnReadAll must read the slot back from the PLC and link the same PartNoData,
                // with platingarea 1.5 as the PLC value.
                Press(f, "btnReadAll");
                Assert.Same(p, slot.Part);
                Assert.Equal(1.5, p.GetPartParamByParamName("platingarea").PLCValue);
                // The slot is emptied and written, so the PLC holds no part for later tests.
                slot.SetPart(null);
                slot.WriteToPLC(out _);
            }
            // Writing into the slot adds exactly one modify log row.
            Assert.Equal(1, Logs(p.PartNo, "modify"));
        }

        [Fact]
        public void AbsPartRemovedFromSlotLeavesItEmpty()
        {
            PartNoData p = NewPart();
            // Takes the first free slot and writes the part to the PLC directly, without going
            // through the screen.
            PLCPartNo slot = PartNoMgr.PLCPartNos.First(s => s.Part == null);
            slot.SetPart(p);
            Assert.True(slot.WriteToPLC(out _));
            using (var f = Open<FormABSPartNos>())
            {
                DataGridViewRow row = Ctl<DataGridView>(f, "grdPLC").Rows.Cast<DataGridViewRow>().First(r => r.Tag == slot);
                Answer(DialogResult.Yes);
                // colPLCOpt on a filled slot asks before removing the part. Yes empties the slot
                // in the PLC, which CheckPLC reads back as an empty part number, and unlinks the
                // part.
                Click(f, "grdPLC", row, "colPLCOpt");
            }
            string inPlc;
            Assert.True(slot.CheckPLC(out inPlc));
            Assert.Equal("", inPlc);
            Assert.Null(p.PLCPart);
        }

        [Fact]
        public void AbsListExportsToExcelFile()
        {
            PartNoData p = NewPart();
            string file = Path.Combine(Path.GetTempPath(), p.PartNo + ".xlsx");
            using (var f = Open<FormABSPartNos>())
            {
                When("DialogForm", d =>
                {
                    // The save dialog's window holds its FileDialog in a private owner field. The
                    // file name box and the save button are private FileDialog fields; they are
                    // filled and pressed so the file saves without user input.
                    object dlg = d.GetType().GetField("owner", Any).GetValue(d);
                    ((Control)typeof(FileDialog).GetField("fileNameComboBox", Any).GetValue(dlg)).Text = file;
                    ((Button)typeof(FileDialog).GetField("openSaveButton", Any).GetValue(dlg)).PerformClick();
                });
                Press(f, "btnExport");
            }
            // ClosedXML opens the written workbook, and some used cell of its first sheet must
            // hold the part number.
            using (var wb = new ClosedXML.Excel.XLWorkbook(file))
                Assert.Contains(wb.Worksheet(1).CellsUsed(), c => c.GetString() == p.PartNo);
            File.Delete(file);
        }
            [Fact]
        public void PcbAddSavesGridParamsWithFormula()
        {
            string no = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var f = Open<FormPCBPartNos>())
            {
                // The PCB screens ask for no sign-in, and parameters are typed into the editor's
                // grid instead of text boxes.
                When("FormPCBPartEdit", e =>
                {
                    Ctl<TextBox>(e, "txtPartNo").Text = no;
                    EditParam(e, "platingarea", "2");
                    EditParam(e, "singleqty", "5");
                    Press(e, "btnOK");
                });
                Press(f, "btnAdd");
            }
            AssertSaved(no, "add");
            // totalarea is 2 × 5 = 10 from the two typed parameters.
            Assert.Equal("10", Param(no, "totalarea"));
        }

        [Fact]
        public void PcbEditWithCoefficientDialogSavesIt()
        {
            PartNoData p = NewPart();
            using (var f = Open<FormPCBPartNos>())
            {
                Select(f, p);
                When("FormPCBPartEdit", e =>
                {
                    // FormPCBCofficient takes a single coefficient in a text box; it is saved as
                    // cofficient 2.
                    When("FormPCBCofficient", c => { Ctl<TextBox>(c, "txtCofficient").Text = "2"; Press(c, "btnOK"); });
                    Press(e, "btnCofficient");
                    Press(e, "btnOK");
                });
                Press(f, "btnEdit");
            }
            Assert.Equal("2", Param(p.PartNo, "cofficient"));
            Assert.Equal(1, Logs(p.PartNo, "modify"));
        }

        [Fact]
        public void PcbTwinCoefficientDialogRecomputesAreaFormula()
        {
            PartNoData p = NewPart();
            // surfacearea 3 with a coefficient of 2 gives areac 3 × 2 = 6.
            p.GetPartParamByParamName("surfacearea").LocalValue = 3;
            // IsTwice is static. While it is true the editor opens FormPCBCofficient2, and finally
            // turns it off again before the assertion.
            LineMgr.IsTwice = true;
            try
            {
                using (var f = Open<FormPCBPartNos>())
                {
                    Select(f, p);
                    When("FormPCBPartEdit", e =>
                    {
                        When("FormPCBCofficient2", c => { Ctl<DataGridView>(c, "grdCofficient").Rows[0].Cells[1].Value = "2"; Press(c, "btnOK"); });
                        Press(e, "btnCofficient");
                        Press(e, "btnOK");
                    });
                    Press(f, "btnEdit");
                }
            }
            finally { LineMgr.IsTwice = false; }
            // areac = surfacearea*cofficient_copperc
            Assert.Equal("6", Param(p.PartNo, "areac"));
        }

        [Fact]
        public void PcbCopySavesItUnderTheTypedNumber()
        {
            PartNoData p = NewPart();
            string no = p.PartNo + "C";
            using (var f = Open<FormPCBPartNos>())
            {
                Select(f, p);
                When("FormPCBPartEdit", e => { Ctl<TextBox>(e, "txtPartNo").Text = no; Press(e, "btnOK"); });
                Press(f, "btnCopy");
            }
            AssertSaved(no, "add");
            Assert.Equal("1.5", Param(no, "platingarea"));
        }

        [Fact]
        public void PcbDeleteRemovesPart()
        {
            PartNoData p = NewPart();
            using (var f = Open<FormPCBPartNos>())
            {
                Select(f, p);
                // The PCB delete needs only the Yes confirmation.
                Answer(DialogResult.Yes);
                Press(f, "btnDel");
            }
            Assert.Equal(0, LocalDB.CfgDB.Query("select PartNo from TPart_Info where PartNo = :1", p.PartNo).Rows.Count);
            Assert.Equal(1, Logs(p.PartNo, "delete"));
        }

        [Fact]
        public void PcbEditorRefusesDuplicateCopyAndOutOfRangeParam()
        {
            PartNoData p = NewPart();
            using (var f = Open<FormPCBPartNos>())
            {
                Select(f, p);
                When("FormPCBPartEdit", e =>
                {
                    // btnOK with the source's own number is refused as taken. Then 60 for
                    // singlebarcount is refused against its maximum of 50 as soon as the cell is
                    // left, and btnCancel closes the editor unsaved.
                    Ctl<TextBox>(e, "txtPartNo").Text = p.PartNo;
                    Answer(DialogResult.OK);
                    Press(e, "btnOK");
                    Answer(DialogResult.OK);
                    EditParam(e, "singlebarcount", "60");
                    Press(e, "btnCancel");
                });
                Press(f, "btnCopy");
            }
            Assert.Equal(new[] { string.Format("料号[{0}]已经存在", p.PartNo), "[值]输入值[60]大于配置最大值[50]" }, _messages);
            // The part still exists exactly once.
            Assert.Equal(1, PartNoMgr.PartNos.Count(x => x.PartNo == p.PartNo));
        }

        [Fact]
        public void PcbPartGoesIntoSlotIsReadBackAndRemoved()
        {
            PartNoData p = NewPart();
            AllowRead();
            using (var f = Open<FormPCBPartNos>())
            {
                // Writes the part into a slot, forgets it locally, reads it back from the PLC,
                // then removes it through the slot's own link in grdPLC.
                Click(f, "grdAllPartNos", Select(f, p), "colPartOpt");
                PLCPartNo slot = p.PLCPart;
                slot.SetPart(null);
                Press(f, "btnReadAll");
                Assert.Same(p, slot.Part);
                Answer(DialogResult.Yes);
                // grdPLC rows follow the slots in order, and slot Index starts at 1, so the slot's
                // row is Index - 1.
                Click(f, "grdPLC", Ctl<DataGridView>(f, "grdPLC").Rows[slot.Index - 1], "colPLCOpt");
                Assert.Null(p.PLCPart);
            }
        }
    }
}
