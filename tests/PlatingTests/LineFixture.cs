using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ABSApp;
using AppComm.Comm;
using AppComm.Config;
using AppComm.Frm;
using AppData;
using AppData.Line;
using Xunit;

namespace PlatingTests
{
    /// <summary>
    /// Starts the program's data layer as Program/FormMain do (behind the licence check), with the shipped Cfg
    /// pointed at the test database, and the PLC stand-in on the port Communication.xml names.
    /// </summary>
    public class LineFixture : IDisposable
    {
        Process _plc;

        public LineFixture()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string db = Path.Combine(dir, "Cfg", "DBComm.xml");
            File.WriteAllText(db, File.ReadAllText(db).Replace("database=\"plating\"", "database=\"plating_test\""));
            if (!Listening(5002))
            {
                string stub = Path.GetFullPath(Path.Combine(dir, "../../../../../stubs/PlcStub/bin/Debug/net48/PlcStub.exe"));
                _plc = Process.Start(new ProcessStartInfo("mono", "\"" + stub + "\" 5002 9600") { UseShellExecute = false, RedirectStandardOutput = true });
                for (int i = 0; i < 50 && !Listening(5002); i++) System.Threading.Thread.Sleep(100);
            }
            // Mono's file dialogs open in the desktop folder and stop on a message box where it is missing.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            ClientUtil.LogUtil.LogFactory.StartLog(ClientUtil.LogUtil.LogFactory.DEFAULT_LOG, "Client.log");
            SysConfig.ReadXMLConfig();
            // FormMain runs DataMgr.Init, the licence check and the sign-in, which the timer answers.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                WndLogin login = Application.OpenForms.OfType<WndLogin>().FirstOrDefault();
                if (login == null) return;
                timer.Stop();
                login.Controls.Find("cmbUser", true)[0].Text = "admin";
                login.Controls.Find("txtPassword", true)[0].Text = "123456";
                ((Button)login.Controls.Find("btnLogin", true)[0]).PerformClick();
            };
            timer.Start();
            Main = new FormMain();
            // FormMain_Load sets this once the window is up; shown unlicensed it would stop at the notice box.
            DataMgr.InitFinish = true;
        }

        public FormMain Main;

        /// <summary>
        /// Joins the menu actions and the plug-in as FormMain_Load does, without showing the main window; relative
        /// paths (the plug-in, a menu command's param) resolve beside the program.
        /// </summary>
        public void JoinMenus()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            if (MainFormFunc.MenuActions["shownormalform"] != null) return;
            typeof(FormMain).GetMethod("RegisterDefaultActions", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Main, null);
            MenuConfig.LoadPlatingDlls();
            MainFormFunc.Init(Main, (Panel)Main.Controls.Find("pnlMain", true)[0], typeof(FormMain).Assembly);
        }

        static bool Listening(int port)
        {
            try { using (var c = new TcpClient()) { c.Connect("127.0.0.1", port); return true; } }
            catch (SocketException) { return false; }
        }

        public void Dispose()
        {
            Main.Dispose();
            DataMgr.Uninit();
            if (_plc != null && !_plc.HasExited) _plc.Kill();
        }
    }

    /// <summary>Helpers the line tests share.</summary>
    static class LineTest
    {
        /// <summary>Polls done every 100 ms, tenths times at most; pump lets the windows' messages and timers run between polls.</summary>
        public static bool WaitFor(Func<bool> done, int tenths = 100, bool pump = true)
        {
            for (int i = 0; i < tenths; i++) { if (done()) return true; if (pump) Application.DoEvents(); System.Threading.Thread.Sleep(100); }
            return false;
        }

        /// <summary>Writes a PLC word once the scan thread has the link up.</summary>
        public static void Write(string addr, int v)
        {
            WaitFor(() => PLCMgr.PLC.Connected, pump: false);
            Assert.True(PLCMgr.PLC.WriteUInt16("t", addr, (ushort)v));
        }

        public static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(o, args);
        }

        public static T Ctl<T>(Control f, string name) where T : Control
        {
            return (T)f.Controls.Find(name, true)[0];
        }
    }

    [CollectionDefinition("line")]
    public class LineCollection : ICollectionFixture<LineFixture> { }
}
