/*
 * Runs system tests that drive the plating client's error-code, user, fault-query and report
 * forms, then check the effects in the warning XML file, the local databases and the exported CSV
 * and XLSX files. Modal windows opened by a button are answered by Answers, a WinForms timer that
 * fires inside their ShowDialog loops and handles queued steps in order. Click and CellClick wrap
 * one action in an Answers and assert afterwards that every step was used and no unexpected
 * message box appeared. Register writes and shared configuration changes are undone in finally
 * blocks so later tests in the same collection start from the shipped state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using AppComm.Comm;
using AppComm.Config;
using AppComm.DB;
using AppComm.Frm;
using AppData.Config;
using AppData.Line;
using AppForm.Config.Sys;
using AppForm.Config.User;
using AppForm.Query.Exp;
using AppForm.Query.Rpt;
using ClientUtil.Comm;
using ClosedXML.Excel;
using PlatingComponent;
using Xunit;
using static PlatingTests.LineTest;

namespace PlatingTests
{
    /// <summary>
    /// Answers, in order, the modal windows a job opens (message boxes, file dialogs, edit dialogs), from a UI timer
    /// that ticks inside their ShowDialog loops.
    /// </summary>
    sealed class Answers : IDisposable
    {
        /// <summary>
        /// Steps are handled front to back; each one returns false to stay queued until a form it
        /// recognises is visible.
        /// </summary>
        readonly Queue<Func<Form, bool>> _steps;
        /// <summary>
        /// A WinForms timer ticks on the UI thread, so its Tick still runs while a dialog's
        /// ShowDialog loop is pumping messages; 100 ms is the polling gap between attempts.
        /// </summary>
        readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer { Interval = 100 };

        public Answers(params Func<Form, bool>[] steps)
        {
            // The queue is filled before the timer starts, so the first tick already sees every
            // step.
            _steps = new Queue<Func<Form, bool>>(steps);
            _timer.Tick += (s, e) =>
            {
                // Forms are scanned from the end of Application.OpenForms, so a dialog opened on
                // top of another is tried first. ToList copies the collection because a step may
                // close forms while the loop is running.
                foreach (Form f in Application.OpenForms.Cast<Form>().Reverse().ToList())
                {
                    // At most one step is consumed per tick. The return stops the scan, so a form
                    // that a step has just closed is not matched again in the same tick.
                    if (_steps.Count > 0 && f.Visible && _steps.Peek()(f)) { _steps.Dequeue(); return; }
                    // A message box no step expects is closed and kept, so the test fails on it instead of hanging.
                    if (_steps.Count == 0 && f.Visible && f.GetType().Name == "MessageBoxForm") { Unexpected.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f)); f.DialogResult = DialogResult.Cancel; }
                }
            };
            // The timer is started in the constructor, so the Answers must exist before the action
            // that opens the dialogs.
            _timer.Start();
        }

        /// <summary>
        /// The number of steps not yet consumed; callers assert it is 0 once the action has
        /// returned.
        /// </summary>
        public int Left { get { return _steps.Count; } }

        /// <summary>
        /// Texts of message boxes that were closed with Cancel because no step was left to answer
        /// them.
        /// </summary>
        public readonly List<string> Unexpected = new List<string>();

        /// <summary>
        /// Disposing stops further ticks, so a later Answers does not compete with this one.
        /// </summary>
        public void Dispose() { _timer.Dispose(); }

        /// <summary>
        /// Builds a step that matches only a form of type T and hands it to fill. The fill action
        /// is expected to close the form itself, for example by clicking its OK button.
        /// </summary>
        public static Func<Form, bool> Fill<T>(Action<T> fill) where T : Form
        {
            // A form of another type returns false, so the step stays at the head of the queue.
            return f => { if (!(f is T)) return false; fill((T)f); return true; };
        }

        /// <summary>
        /// Builds a step that closes the next message box with result r. It matches on the runtime
        /// type name because the message box form is not a public type.
        /// </summary>
        public static Func<Form, bool> Box(DialogResult r)
        {
            return f => { if (f.GetType().Name != "MessageBoxForm") return false; f.DialogResult = r; return true; };
        }

        /// <summary>Picks the file in a Save/Open dialog (Mono's dialog form keeps its FileDialog in "owner").</summary>
        static T Get<T>(object o, string field)
        {
            // The field is read from the base type of o, so o's runtime type must derive from the
            // class that declares the field.
            return (T)o.GetType().BaseType.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Builds a step that types name into a file dialog's file name box and clicks its
        /// open/save button.
        /// </summary>
        public static Func<Form, bool> File(string name)
        {
            return f =>
            {
                // A form without an "owner" field, or one whose owner is not a FileDialog, is not
                // a file dialog, so the step waits for a later form.
                FieldInfo owner = f.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance);
                FileDialog dlg = owner == null ? null : owner.GetValue(f) as FileDialog;
                if (dlg == null) return false;
                Get<ComboBox>(dlg, "fileNameComboBox").Text = name;
                Get<Button>(dlg, "openSaveButton").PerformClick();
                return true;
            };
        }
    }

    /// <summary>
    /// Tests in the "line" collection share the LineFixture and are not run in parallel with one
    /// another, which matters because they share registers, databases and the config file.
    /// </summary>
    [Collection("line")]
    public class SystemTests
    {
        /// <summary>
        /// Scratch folder for exported files; the constructor creates it before any NewFile call.
        /// </summary>
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "plating_sys");

        /// <summary>
        /// The fixture parameter is required so that xUnit supplies the shared line; this
        /// constructor only makes sure Dir exists.
        /// </summary>
        public SystemTests(LineFixture line)
        {
            Directory.CreateDirectory(Dir);
        }

        /// <summary>
        /// Clicks the named button while steps answers the dialogs it opens. The assertions run
        /// only after PerformClick returns, which happens once every modal loop has closed.
        /// </summary>
        static void Click(Control f, string button, params Func<Form, bool>[] steps)
        {
            using (var a = new Answers(steps))
            {
                Ctl<Button>(f, button).PerformClick();
                Assert.Equal(0, a.Left);
                Assert.Empty(a.Unexpected);
            }
        }

        /// <summary>
        /// Returns a path in Dir and deletes any earlier file there, so a later File.Exists check
        /// proves the current run wrote it.
        /// </summary>
        static string NewFile(string name)
        {
            string file = Path.Combine(Dir, name);
            System.IO.File.Delete(file);
            return file;
        }

        /// <summary>
        /// The warning configuration file under the test's base directory; several tests read it
        /// back to confirm that a change was saved.
        /// </summary>
        static string WarningFile { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cfg", "PLCWarningConfig.xml"); } }

        /// <summary>
        /// Builds a FormErrorCodeEdit step that sets a trolley code on the first trolley device, at
        /// word 1 and the given bit, and then confirms it.
        /// </summary>
        static Func<Form, bool> EditCode(string code, string name, int bit)
        {
            return Answers.Fill<FormErrorCodeEdit>(f =>
            {
                Ctl<ComboBox>(f, "cmbDevType").SelectedItem = WarningConfig.ErrDevTypeDict["trolley"];
                Ctl<ComboBox>(f, "cmbDev").SelectedIndex = 0;
                Ctl<TextBox>(f, "txtErrCode").Text = code;
                Ctl<TextBox>(f, "txtErrName").Text = name;
                Ctl<NumericUpDown>(f, "numWord").Value = 1;
                Ctl<NumericUpDown>(f, "numBit").Value = bit;
                Ctl<Button>(f, "btnOK").PerformClick();
            });
        }

        [Fact]
        public void ErrorCodeAddedEditedAndDeletedIsSavedLoggedAndScanned()
        {
            // This format sorts as text in the same order as time, so it can be compared with the
            // ExpBeginTime and CTime strings in the queries below.
            string start = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            using (var form = new FormErrorCode())
            {
                form.Show();
                PlatingGrid grid = Ctl<PlatingGrid>(form, "grdCodes");
                Click(form, "btnAdd", EditCode("T009", "天车夹具异常", 5));
                Assert.Contains("code=\"T009\"", System.IO.File.ReadAllText(WarningFile));
                // The .bak file shows that saving the new code also wrote a backup of the file.
                Assert.True(System.IO.File.Exists(WarningFile + ".bak"));

                DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().Single(r => "T009".Equals(r.Cells["colErrCode"].Value));
                // Edit acts on the current cell, while delete further down acts on the selected
                // rows, so each one is set before its button is clicked.
                grid.CurrentCell = row.Cells["colErrCode"];
                Click(form, "btnEdit", EditCode("T009", "天车夹具松开", 5));
                Assert.Contains("name=\"天车夹具松开\"", System.IO.File.ReadAllText(WarningFile));

                // The scan raises the edited code from its bit: D160 bit 5.
                const string sql = "select ErrName, DevID from TExp_MainDev where ErrCode = :1 and ExpBeginTime >= :2";
                try
                {
                    // The bit is counted from 1, so the register value is 2^(bit-1); bit 5 gives
                    // 16.
                    Write("D160", 16);
                    Assert.True(WaitFor(() => LocalDB.ExpDB.Query(sql, "T009", start).Rows.Count > 0));
                    Assert.Equal("天车夹具松开", LocalDB.ExpDB.Query(sql, "T009", start).Rows[0][0].ToString());
                    // DevID "1" is the first trolley device that EditCode selects through index 0.
                    Assert.Equal("1", LocalDB.ExpDB.Query(sql, "T009", start).Rows[0][1].ToString());
                }
                finally { Write("D160", 0); }

                // Only the T009 row is selected, so the Yes answer deletes only that code.
                grid.ClearSelection();
                row.Selected = true;
                Click(form, "btnDel", Answers.Box(DialogResult.Yes));
                Assert.Null(WarningConfig.GetErrorCode("T009"));
                Assert.DoesNotContain("T009", System.IO.File.ReadAllText(WarningFile));
                // The delete is expected to write a TLog_PLCOpt entry that mentions T009 and is
                // dated at or after start.
                Assert.NotEqual("0", LocalDB.SysLogDB.Query("select count(*) from TLog_PLCOpt where Content like :1 and CTime >= :2", "%T009%", start).Rows[0][0].ToString());
            }
        }

        /// <summary>
        /// Export, then an in-memory change, then import: the import has to bring the file's value
        /// back while keeping the existing ErrorCodeConfig objects.
        /// </summary>
        [Fact]
        public void ErrorCodesExportedToXlsxImportBackUnchanged()
        {
            string file = NewFile("errcodes.xlsx");
            ErrorCodeConfig t1 = WarningConfig.GetErrorCode("T001"), t2 = WarningConfig.GetErrorCode("T002");
            using (var form = new FormErrorCode())
            {
                form.Show();
                Click(form, "btnExport", Answers.File(file));
                Assert.True(System.IO.File.Exists(file));
                // The changed name exists only in memory, so if the import left it alone the
                // assertion on t2.ErrName would fail.
                t2.ErrName = "改过";
                Click(form, "btnImport", Answers.File(file));
            }
            Assert.Equal("天车定位异常", t2.ErrName);
            // Assert.Same requires the import to update the existing instances in place rather
            // than swap them for new ones, and to keep each code's device link.
            Assert.Same(t1, WarningConfig.GetErrorCode("T001"));
            Assert.Same(DevMgr.Trolley.Devs[0], t1.Device);
            Assert.Contains("name=\"天车定位异常\"", System.IO.File.ReadAllText(WarningFile));
        }

        [Fact]
        public void ImportWithUnknownDeviceTypeChangesNothing()
        {
            // Builds a two-row sheet by hand: T011 has a known device type and T012 has an unknown
            // one.
            string file = NewFile("errcodes_bad.xlsx");
            var format = new SimpleExportFormat();
            // Each header is given as both the field key and the column title, and the dictionary
            // keys in rows refer to those titles.
            foreach (string t in new[] { "设备类型", "错误设备", "设备槽位", "错误码", "错误说明", "字序号", "位序号", "解决方法" }) format.AddField(t, t);
            var rows = new List<Dictionary<string, object>> {
                new Dictionary<string, object> { { "设备类型", "天车" }, { "错误码", "T011" }, { "字序号", "1" }, { "位序号", "8" } },
                new Dictionary<string, object> { { "设备类型", "无此类型" }, { "错误码", "T012" }, { "字序号", "1" }, { "位序号", "9" } } };
            ExcelFunction.SimpleExport(file, "错误码", rows, format);
            using (var form = new FormErrorCode())
            {
                form.Show();
                // Exactly one message box, the rejection, is expected; it is answered OK.
                Click(form, "btnImport", Answers.File(file), Answers.Box(DialogResult.OK));
            }
            // T011 is valid yet is missing too, so a single bad row makes the import add no rows
            // at all.
            Assert.Null(WarningConfig.GetErrorCode("T011"));
            Assert.Null(WarningConfig.GetErrorCode("T012"));
        }

        [Fact]
        public void WarningConfigKeepsMixedCaseTypeAndTankThroughSaveAndReload()
        {
            // The shipped text is kept so that the finally block can restore it whatever the
            // outcome.
            string shipped = System.IO.File.ReadAllText(WarningFile), bak = WarningFile + ".bak";
            try
            {
                // A device type named in mixed case.
                System.IO.File.WriteAllText(WarningFile, shipped.Replace("\"trolley\" desc=\"天车\" plcblockitem=\"trolley\"", "\"Trolley\" desc=\"天车\" plcblockitem=\"Trolley\"").Replace("devtype=\"trolley\"", "devtype=\"Trolley\""));
                // Reloading from disk proves that the mixed-case type name survives parsing, not
                // only the in-memory edit.
                WarningConfig.LoadPLCWarningCfg();
                ErrorCodeConfig t1 = WarningConfig.GetErrorCode("T001");
                Assert.Equal("Trolley", t1.ErrDevType.Name);
                // A code on the trolley's third tank keeps that tank.
                t1.TankID = 3;
                // The tank name is taken from LineMgr so that it matches tank 3.
                t1.TankName = LineMgr.GetTank(3).Name;
                // Saving and then reloading checks that TankID is written to the XML and read
                // back.
                WarningConfig.SaveToXml();
                WarningConfig.LoadPLCWarningCfg();
                Assert.Equal(3, WarningConfig.GetErrorCode("T001").TankID);
                // A save that cannot be written is reported.
                System.IO.File.Delete(bak);
                // A directory with the backup file's name makes the backup write fail, so
                // SaveToXml has to throw instead of silently doing nothing.
                Directory.CreateDirectory(bak);
                Assert.ThrowsAny<Exception>(() => WarningConfig.SaveToXml());
            }
            finally
            {
                // Directory.Delete succeeds here because the directory was just created and is
                // empty.
                if (Directory.Exists(bak)) Directory.Delete(bak);
                System.IO.File.WriteAllText(WarningFile, shipped);
                // Reloading restores the in-memory configuration that the other tests expect.
                WarningConfig.LoadPLCWarningCfg();
            }
        }

        /// <summary>
        /// Builds a WndLogin step that fills in the user and password and then clicks Login.
        /// </summary>
        static Func<Form, bool> Login(string id, string pwd)
        {
            return Answers.Fill<WndLogin>(f =>
            {
                Ctl<ComboBox>(f, "cmbUser").Text = id;
                Ctl<TextBox>(f, "txtPassword").Text = pwd;
                // Posted: a refusal box must run its loop outside this timer's tick, which Mono does not re-enter.
                f.BeginInvoke((Action)(() => Ctl<Button>(f, "btnLogin").PerformClick()));
            });
        }

        /// <summary>
        /// Builds a FormUserEdit step that sets the ID, a fixed display name and the password, and
        /// then confirms.
        /// </summary>
        static Func<Form, bool> EditUser(string id, string pwd)
        {
            return Answers.Fill<FormUserEdit>(f =>
            {
                Ctl<TextBox>(f, "txtUserID").Text = id;
                Ctl<TextBox>(f, "txtUserName").Text = "测试员";
                Ctl<TextBox>(f, "txtPwd").Text = pwd;
                Ctl<Button>(f, "btnOK").PerformClick();
            });
        }

        /// <summary>
        /// Returns the first cell of a SysCfgDB query as text; the queries used here return a
        /// single value.
        /// </summary>
        static string SysCfg(string sql, params object[] args)
        {
            return LocalDB.SysCfgDB.Query(sql, args).Rows[0][0].ToString();
        }

        /// <summary>
        /// Like Click, but calls the grid's named cell handler directly with event args made from
        /// the column's index and the row.
        /// </summary>
        static void CellClick(Form form, string handler, PlatingGrid grid, string column, int row, params Func<Form, bool>[] steps)
        {
            using (var a = new Answers(steps))
            {
                Call(form, handler, grid, new DataGridViewCellEventArgs(grid.Columns[column].Index, row));
                Assert.Equal(0, a.Left);
                Assert.Empty(a.Unexpected);
            }
        }

        [Fact]
        public void UserAddedWithAuthorityAndRoleSignsInPassesGuardThenEditedAndDeleted()
        {
            // The random suffix in 0..99999 keeps the new ID apart from users left by earlier
            // runs.
            string id = "t" + new Random().Next(100000);
            // The signed-in user is saved so the finally block can put it back once the test has
            // logged in as the new user.
            LoginUser admin = UserConfig.CurrrUser;
            using (var form = new FormUserCfg())
            {
                form.Show();
                // Loads the user list before any button is used.
                Call(form, "ShowUserList");
                Click(form, "btnAddUser", EditUser(id, "pw1"));
                Assert.Equal("pw1", SysCfg("select Pwd from TSys_User where UserID = :1", id));

                // Ticking an authority in the list saves the selected user's direct authorities.
                CheckedListBox auths = Ctl<CheckedListBox>(form, "clbAuths");
                int i = auths.Items.Cast<UserConfig.AuthItem>().ToList().FindIndex(a => a.AuthID == "partedit");
                // The item is ticked and then selected, and the assertion below requires the
                // direct authority to be stored by then.
                auths.SetItemChecked(i, true);
                auths.SelectedIndex = i;
                Assert.Equal("1", SysCfg("select count(*) from TSys_UserAuth where UserID = :1 and AuthID = :2", id, "partedit"));

                try
                {
                    // DoLogin opens a WndLogin that the step fills in; it must return true and
                    // make the new user the current user.
                    using (new Answers(Login(id, "pw1"))) Assert.True(new WndLogin().DoLogin());
                    Assert.Equal(id, UserConfig.CurrUserID);
                    // The user has "partedit", so the check prompts one login and then passes.
                    using (new Answers(Login(id, "pw1"))) Assert.True(MainFormFunc.CheckExecAuth(null, "partedit", "料号修改"));
                    // "linecfg" is not granted yet: after the login a refusal box is answered OK,
                    // a second login window is cancelled, and the check returns false.
                    using (new Answers(Login(id, "pw1"), Answers.Box(DialogResult.OK), Answers.Fill<WndLogin>(f => Ctl<Button>(f, "btnCancel").PerformClick())))
                        Assert.False(MainFormFunc.CheckExecAuth(null, "linecfg", "线体参数设定"));
                }
                finally { UserConfig.CurrrUser = admin; }

                PlatingGrid grid = Ctl<PlatingGrid>(form, "grdUsers");
                int row = grid.Rows.Cast<DataGridViewRow>().Single(r => id.Equals(r.Cells["columnUserID"].Value)).Index;
                Assert.True(grid.Columns["columnSelUserRole"].Visible);
                // Granting the "admin" role through the role column is expected to give the user
                // "linecfg" through that role.
                CellClick(form, "grdUsers_CellContentClick", grid, "columnSelUserRole", row, Answers.Fill<WndSelectRole>(f =>
                {
                    CheckedListBox roles = Ctl<CheckedListBox>(f, "clbRoles");
                    roles.SetItemChecked(roles.Items.Cast<UserConfig.RoleItem>().ToList().FindIndex(r => r.RoleID == "admin"), true);
                    Ctl<Button>(f, "btnOK").PerformClick();
                }));
                Assert.True(UserConfig.AllUsers[id].HasAuth("linecfg"));

                // Clicking the user ID cell opens the edit dialog, which changes the password to
                // pw2.
                CellClick(form, "grdUsers_CellClick", grid, "columnUserID", row, EditUser(id, "pw2"));
                Assert.Equal("pw2", SysCfg("select Pwd from TSys_User where UserID = :1", id));
                // Sign-in reads AllUsers: the new password, with the authority and role saved above.
                Assert.Equal("pw2", UserConfig.AllUsers[id].Pwd);
                // Both authorities must still be there after the edit: the direct one from the
                // list and the one that comes from the role.
                Assert.True(UserConfig.AllUsers[id].HasAuth("partedit") && UserConfig.AllUsers[id].HasAuth("linecfg"));

                // The delete has to remove the user's role and authority rows as well as the user
                // row.
                CellClick(form, "grdUsers_CellContentClick", grid, "columnDelUser", row, Answers.Box(DialogResult.Yes));
                Assert.Equal("0", SysCfg("select count(*) from TSys_User where UserID = :1", id));
                Assert.Equal("0", SysCfg("select count(*) from TSys_UserRole where UserID = :1", id));
                Assert.Equal("0", SysCfg("select count(*) from TSys_UserAuth where UserID = :1", id));
            }
        }

        /// <summary>
        /// Prefixes a time with today's date in the format the queries compare against.
        /// </summary>
        static string Today(string time) { return DateTime.Now.ToString("yyyy-MM-dd ") + time; }

        /// <summary>
        /// Reads the first cell as an int. A DBNull, such as sum() over no rows, counts as 0.
        /// </summary>
        static int Exp(string sql, params object[] args)
        {
            object v = LocalDB.ExpDB.Query(sql, args).Rows[0][0];
            return v is DBNull ? 0 : Convert.ToInt32(v);
        }

        /// <summary>A T002 fault (D160 bit 2) begun and finished by the scan.</summary>
        static void TrolleyFault()
        {
            // Only records with Rec_ID above this value are counted, so faults from earlier runs
            // are left out.
            int before = ExpMgr.MaxID_MainDevExp;
            const string sql = "select count(*) from TExp_MainDev where ErrCode = :1 and Rec_ID > :2 and Status = :3";
            try
            {
                // 2 is 2^(2-1), the second bit of D160.
                Write("D160", 2);
                // While the bit is set, exactly one new T002 record with Status "0" has to appear.
                Assert.True(WaitFor(() => Exp(sql, "T002", before, "0") == 1));
            }
            finally { Write("D160", 0); }
            // After the bit is cleared, the same new record has to reach Status "1".
            Assert.True(WaitFor(() => Exp(sql, "T002", before, "1") == 1));
        }

        /// <summary>
        /// Creates a fresh T002 fault first, so today's T002 query returns at least one row and the
        /// CSV has a data line.
        /// </summary>
        [Fact]
        public void TrolleyFaultsOfTodayFilteredByCodeAndExportedToCsv()
        {
            TrolleyFault();
            const string sql = "select count(*) from TExp_MainDev where ExpBeginTime >= :1 and ExpBeginTime <= :2";
            using (var form = new FormMainDevExp())
            {
                form.Show();
                PlatingGrid grid = Ctl<PlatingGrid>(form, "grdResults");
                // When the form opens, its grid must show every fault whose ExpBeginTime falls
                // within today.
                Assert.Equal(Exp(sql, Today("00:00:00"), Today("23:59:59")), grid.Rows.Count);

                // Choosing T002 in the combo box limits the query to that code.
                Ctl<ComboBox>(form, "cmbErrCodes").SelectedItem = WarningConfig.GetErrorCode("T002");
                Click(form, "btnQuery");
                int n = Exp(sql + " and ErrCode = :3", Today("00:00:00"), Today("23:59:59"), "T002");
                Assert.Equal(n, grid.Rows.Count);
                Assert.All(grid.Rows.Cast<DataGridViewRow>(), r => Assert.StartsWith("T002-天车定位异常", r.Cells["colError"].Value.ToString()));

                string csv = NewFile("maindev.csv");
                Click(form, "btnExport", Answers.File(csv));
                string[] lines = System.IO.File.ReadAllLines(csv);
                // One header line plus one line per grid row.
                Assert.Equal(n + 1, lines.Length);
                Assert.Contains("异常原因", lines[0]);
                Assert.Contains("T002-天车定位异常", lines[1]);
            }
        }

        /// <summary>
        /// Counts and summed times over the last three days up to the end of today are compared
        /// with the single row for DevID "1".
        /// </summary>
        [Fact]
        public void FaultCountsAndTimesPerTrolleyChartSavedAndExported()
        {
            TrolleyFault();
            // Three days back, starting at midnight.
            string from = DateTime.Now.AddDays(-3).ToString("yyyy-MM-dd 00:00:00");
            const string sql = "select {0} from TExp_MainDev where DevID = :1 and ExpBeginTime >= :2 and ExpBeginTime <= :3";
            int count = Exp(string.Format(sql, "count(*)"), "1", from, Today("23:59:59"));
            int time = Exp(string.Format(sql, "sum(ExpTime)"), "1", from, Today("23:59:59"));
            using (var form = new FormMainDevExpTimes())
            {
                form.Show();
                // Without a browser engine the chart call ends in Program's error handler (ChartPageTests).
                Record.Exception(() => Ctl<Button>(form, "btnQuery").PerformClick());
                // The grid is filled even though the chart call failed.
                PlatingGrid grid = Ctl<PlatingGrid>(form, "grdResults");
                Assert.Equal(1, grid.Rows.Count);
                Assert.Equal(DevMgr.Trolley.Devs[0].ToString(), grid.Rows[0].Cells["colDev"].Value);
                // The grid holds the counts and times as floats, so the expected ints are cast
                // before comparing.
                Assert.Equal((float)count, grid.Rows[0].Cells["colCount"].Value);
                Assert.Equal((float)time, grid.Rows[0].Cells["colTime"].Value);

                string jpg = NewFile("chart.jpg");
                // The chart image can still be saved after the chart call failed; the test only
                // checks that the file exists.
                Click(form, "btnSaveImage", Answers.File(jpg));
                Assert.True(System.IO.File.Exists(jpg));

                string xlsx = NewFile("times.xlsx");
                Click(form, "btnExport", Answers.File(xlsx));
                using (var wb = new XLWorkbook(xlsx))
                {
                    IXLWorksheet ws = wb.Worksheet(1);
                    Assert.Equal("主设备故障次数", ws.Name);
                    // Cell C3 holds the first device's count.
                    Assert.Equal(count.ToString(), ws.Cell(3, 3).GetString());
                }
            }
        }

        /// <summary>
        /// A fiebar cycle is recorded through the line's registers, then the report's query, detail
        /// view and three exports are checked against that bar number.
        /// </summary>
        [Fact]
        public void DailyReportQueryDetailAndExportsToCsvAndXlsx()
        {
            // A random bar number from 20000 to 59999, so the query finds only this run's cycle.
            int bar = 20000 + new Random().Next(40000);
            try
            {
                // The registers are cleared in reverse order in the finally block below, once the
                // history row has appeared.
                Write("D102", 1); Write("D112", 5); Write("D122", bar);
                Assert.True(WaitFor(() => LocalDB.RunningDB.Query("select Cycle_ID from TRun_FiebarCycleHis where FiebarNo = :1", bar).Rows.Count > 0));
            }
            finally { Write("D122", 0); Write("D112", 0); Write("D102", 0); }
            using (var form = new FormDailyRpt())
            {
                form.Show();
                Ctl<TextBox>(form, "txtFiebarNo").Text = bar.ToString();
                Click(form, "btnQuery");
                PlatingGrid grid = Ctl<PlatingGrid>(form, "grdFiebarHis");
                Assert.Equal(1, grid.Rows.Count);
                Assert.Equal(bar.ToString(), grid.Rows[0].Cells["colfiebarno"].Value);

                // No steps are passed, so showing the detail must not open any dialog.
                CellClick(form, "grdFiebarHis_CellContentClick", grid, "colShowDetail", 0);
                PlatingGrid detail = Ctl<PlatingGrid>(form, "grdDetail");
                // The first detail row is expected to name tank 3 with its name.
                Assert.Equal("3-水洗1", detail.Rows[0].Cells["coldtltank"].Value);

                string xlsx = NewFile("daily.xlsx");
                Click(form, "btnExport", Answers.File(xlsx));
                using (var wb = new XLWorkbook(xlsx))
                {
                    IXLWorksheet ws = wb.Worksheet(1);
                    // B2 is the header and B3 the bar's value, so the sheet's data starts at
                    // column B.
                    Assert.Equal("飞靶", ws.Cell(2, 2).GetString());
                    Assert.Equal(bar.ToString(), ws.Cell(3, 2).GetString());
                }

                string csv = NewFile("daily_detail.csv");
                Click(form, "btnExportDetail", Answers.File(csv));
                string[] lines = System.IO.File.ReadAllLines(csv);
                // One header line and one line for the single bar.
                Assert.Equal(2, lines.Length);
                Assert.EndsWith("镀铜,镀镍", lines[0]);
                Assert.StartsWith(bar + ",", lines[1]);
                // A group the bar never visited still has its cell, so the row lines up with the header.
                Assert.Equal(lines[0].Split(',').Length, lines[1].Split(',').Length);

                string dx = NewFile("daily_detail.xlsx");
                Click(form, "btnExportDetail", Answers.File(dx));
                using (var wb = new XLWorkbook(dx))
                {
                    IXLWorksheet ws = wb.Worksheet(1);
                    // In the XLSX detail the header row is row 2 and its last used cell matches
                    // the CSV header's last group.
                    Assert.Equal("镀镍", ws.Row(2).CellsUsed().Last().GetString());
                    Assert.Equal(bar.ToString(), ws.Cell(3, 2).GetString());
                }
            }
        }

        /// <summary>
        /// Header-tree mapping: a PlatingGrid with a two-level ColumnTreeView exports, through ExportGrid, a merged
        /// header in which every tree leaf stands over its own grid column's data.
        /// </summary>
        [Fact]
        public void ExportGridXlsxHeaderTreeLeavesMapToTheirColumns()
        {
            // A bare form hosts the grid, because the export needs a shown grid.
            using (var form = new Form())
            {
                var grid = new PlatingGrid();
                form.Controls.Add(grid);
                // Four columns, "A列" to "D列", whose header texts match the tree leaves by name.
                foreach (string c in new[] { "A", "B", "C", "D" }) grid.AddColumn(c + "列", "col" + c, true, 80);
                var tv = new TreeView();
                tv.Nodes.Add("A列");
                TreeNode group = tv.Nodes.Add("组");
                group.Nodes.Add("B列");
                group.Nodes.Add("C列");
                tv.Nodes.Add("D列");
                // Tree: A and D are top-level leaves, and the group "组" holds B and C, so the
                // header is two rows deep.
                grid.ColumnTreeView = new[] { tv };
                grid.ColumnDeep = 2;
                grid.Rows.Add("1", "2", "3", "4");
                form.Show();
                string file = NewFile("tree.xlsx");
                // ExportGrid opens a save dialog, which the step answers with the scratch file.
                using (new Answers(Answers.File(file))) PlatingComm.ExportGrid("表头", grid);
                using (var wb = new XLWorkbook(file))
                {
                    IXLWorksheet ws = wb.Worksheet(1);
                    var merged = ws.MergedRanges.Select(r => r.RangeAddress.ToString()).ToList();
                    // The header starts at B2. A (B2:B3) and D (E2:E3) fill both rows, and the
                    // group spans C2:D2 above B and C.
                    Assert.Equal(new[] { "B2:B3", "C2:D2", "E2:E3" }, merged.OrderBy(m => m));
                    Assert.Equal("组", ws.Cell(2, 3).GetString());
                    // Row in which each column's leaf title lies: 2 for a top-level leaf and 3
                    // under the group.
                    int[] leafRow = { 2, 3, 3, 2 };
                    for (int c = 0; c < 4; c++)
                    {
                        Assert.Equal(grid.Columns[c].HeaderText, ws.Cell(leafRow[c], c + 2).GetString());
                        // The single data row is written to row 4, under the two header rows, in
                        // the same sheet column as its leaf.
                        Assert.Equal(grid.Rows[0].Cells[c].Value, ws.Cell(4, c + 2).GetString());
                    }
                }
            }
        }
    }
}
