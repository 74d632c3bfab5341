using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AppComm.Comm;
using AppComm.Config;
using AppComm.DB;
using AppComm.Frm;
using ClientUtil.Comm;
using Xunit;

namespace PlatingTests
{
    [Collection("line")]
    public class ProgramTests
    {
        readonly LineFixture _line;

        public ProgramTests(LineFixture line) { _line = line; }

        /// <summary>
        /// Shows the main window (licence notice answered) and runs every menu function but the sign-in ones and
        /// exit, as menu_Click does; guarded ones are answered with admin, modal screens closed once shown. No
        /// message box may show and nothing may be logged as an exception on the UI thread.
        /// </summary>
        [Fact]
        public void EveryMenuEntryOpensItsScreenWithoutError()
        {
            string log = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Client.log");
            long start = new System.IO.FileInfo(log).Length;
            var shown = new System.Collections.Generic.List<string>();
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                {
                    shown.Add(f.GetType().Name + ":" + f.Text);
                    if (f is WndLogin)
                    {
                        f.Controls.Find("cmbUser", true)[0].Text = "admin";
                        f.Controls.Find("txtPassword", true)[0].Text = "123456";
                        ((Button)f.Controls.Find("btnLogin", true)[0]).PerformClick();
                    }
                    else f.Close();
                }
            };
            timer.Start();
            _line.Main.Show();
            Assert.Contains(shown, n => n.StartsWith("MessageBoxForm"));
            shown.Clear();
            foreach (MenuFuncConfig cfg in MenuConfig.Functions.Values.Where(c => c.Action.StartsWith("show")))
            {
                MainFormFunc.DoActionByName(cfg.Name, null);
                Application.DoEvents();
                bool open = cfg.Action == "showform" ? MainFormFunc.CurrForm.GetType().FullName == cfg.FormType
                    : cfg.Action == "shownormalform" ? Application.OpenForms.Cast<Form>().Any(f => f.GetType().FullName == cfg.FormType)
                    : shown.Any(n => n.StartsWith(cfg.FormType.Split('.').Last()));
                Assert.True(open, cfg.Name);
            }
            timer.Stop();
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.TopLevel && f != _line.Main).ToList()) f.Close();
            Assert.DoesNotContain(shown, n => n.StartsWith("MessageBoxForm"));
            string added;
            using (var r = new System.IO.StreamReader(new System.IO.FileStream(log, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite)))
            {
                r.BaseStream.Seek(start, System.IO.SeekOrigin.Begin);
                added = r.ReadToEnd();
            }
            string tid = "[" + System.Threading.Thread.CurrentThread.ManagedThreadId + "]";
            Assert.DoesNotContain(added.Split('\n'), l => l.Contains(tid) && l.Contains("Exception"));
        }

        /// <summary>
        /// 系统 → 运行日志 runs the "command" action on the program's own log, as menu_Click does. Mono here finds
        /// the file but cannot hand a document to a viewer (its shell-open never runs xdg-open), so it refuses the
        /// log as not executable (error 5); a missing file gives error 2. On Windows the log opens in its editor.
        /// </summary>
        [Fact]
        public void LogMenuItemStartsTheProgramsLog()
        {
            _line.JoinMenus();
            var strip = new MenuStrip();
            MainFormFunc.InitMainMenu(strip, MenuConfig.Menus, (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), _line.Main, "menu_Click"));
            var system = (ToolStripMenuItem)strip.Items.Cast<ToolStripItem>().Single(i => i.Text == "系统");
            ToolStripItem item = system.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "运行日志");
            Exception ex = Record.Exception(() => item.PerformClick());
            Assert.True(ex == null || (ex is System.ComponentModel.Win32Exception w && w.NativeErrorCode == 5), Convert.ToString(ex));
        }

        [Fact]
        public void MainWindowStartsBehindLicenceAndSignsInSeededUser()
        {
            Assert.True(PlatingLicence.HasCheck());
            Assert.False(PlatingLicence.HasLicence);
            Assert.Equal("admin", UserConfig.CurrUserID);
            Assert.True(Convert.ToInt32(LocalDB.SysLogDB.Query("select count(*) from TLog_System where EventName = :1 and UserID = :2", "系统启动", "admin").Rows[0][0]) > 0);
        }

        [Fact]
        public void EveryFormOfThePlugInOpens()
        {
            Assembly forms = Assembly.Load("AppForm");
            foreach (Type t in forms.GetTypes().Where(t => typeof(Form).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null))
            {
                using (var f = (Form)Activator.CreateInstance(t))
                {
                    f.CreateControl();
                }
            }
        }
    }
}
