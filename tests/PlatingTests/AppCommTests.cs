/*
 * Exercises the AppComm layer against the configuration, image and database files beside the test
 * binary: local database setup and system logging, seeded users and authorities, theme colours and
 * images, and drawing of an image layout's hot region. All four tests touch shared files and
 * databases, so the class sits in the "line" xunit collection and does not run in parallel with
 * the other classes in it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using AppComm.Config;
using AppComm.DB;
using AppComm.Display;
using ClientUtil.Comm;
using Xunit;

namespace PlatingTests
{
    [Collection("line")]
    public class AppCommTests
    {
        [Fact]
        public void LoadDBFileCreatesMissingTableAndSysLogWritesRow()
        {
            // Drops the log table and closes all five named databases first, so Init must reopen
            // them and create the missing table again rather than find it already in place.
            LocalDB.SysLogDB.Update("DROP TABLE IF EXISTS TLog_System");
            foreach (string n in new[] { "CfgData", "Running", "SysConfig", "SysLog", "ExpLog" }) DBMgr.GetDB(n).CloseDB();
            LocalDB.Init();
            // A fresh GUID as the content lets the query match only the row this run wrote,
            // however many earlier runs logged the same event.
            string mark = Guid.NewGuid().ToString("N");
            LocalDB.SaveSysLog("系统退出", UserConfig.AllUsers["admin"], mark);
            var rows = LocalDB.SysLogDB.Query("select EventName, UserID from TLog_System where Content = :1", mark);
            Assert.Equal(1, rows.Rows.Count);
            Assert.Equal("系统退出", rows.Rows[0][0]);
            Assert.Equal("admin", rows.Rows[0][1]);
        }

        [Fact]
        public void SeededUserLoadsWithRoleAndItsAuthorities()
        {
            // The admin user must come from the seeded data with at least one role that grants
            // partedit, and that authority must also be listed in AuthDict.
            LoginUser admin = UserConfig.AllUsers["admin"];
            Assert.NotNull(admin);
            Assert.NotEmpty(admin.Roles);
            Assert.Contains(admin.Roles, r => r.RoleAuths.Exists(a => a.AuthID == "partedit"));
            Assert.True(UserConfig.AuthDict.ContainsKey("partedit"));
        }

        [Fact]
        public void ThemeGivesConfiguredColoursAndStateImages()
        {
            var doc = new XmlDocument();
            // InitVCPTheme reads the theme from the MonitorConfig.xml beside the test binary; the
            // expected colour and image names below come from that file.
            doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cfg", "MonitorConfig.xml"));
            LayoutInit.InitVCPTheme(doc);
            Assert.Equal(Color.Black.ToArgb(), ThemeMgr.GetColor("line.text").ToArgb());
            string name; int frames, interval;
            // For a trolley in the err state the expected image is named alarm; GetImageFile
            // resolves that name and gives null for an unknown one.
            Assert.True(ThemeMgr.GetImage("trolley", "err", false, out name, out frames, out interval));
            Assert.Equal("alarm", name);
            Assert.NotNull(ThemeMgr.GetImageFile(name));
            Assert.Null(ThemeMgr.GetImageFile("no-such-image"));
        }

        [Fact]
        public void RunningHotRegionIsDrawnInItsRunColour()
        {
            using (var bk = new Bitmap(40, 40))
            {
                using (Graphics g = Graphics.FromImage(bk)) g.Clear(Color.Gray);
                // The background is saved as Img/hottest.png so that BKImage "hottest" resolves to
                // a plain gray bitmap.
                bk.Save(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Img", "hottest.png"));
            }
            var cfg = new ImageLayoutConfig { BKImage = "hottest", Width = 40, Height = 40 };
            // The hot region is the triangle above the diagonal from (0,0) to (39,39): (30,10) has
            // x > y and lies inside it, while (5,35) lies outside it.
            cfg.HotItemCfgs.Add(new ImageHotItemConfig { Action = "a", OldArray = new[] { new Point(0, 0), new Point(39, 0), new Point(39, 39) } });
            var layout = new SampleImageLayout(new System.Windows.Forms.Panel(), cfg);
            layout.Init();
            layout.HotItems[0].State = VCPState.RUN;
            using (var shown = new Bitmap(40, 40))
            using (Graphics g = Graphics.FromImage(shown))
            {
                // RootPanel_Paint is non-public, so it is called by reflection with a null sender
                // and a Graphics that draws onto shown instead of onto the panel.
                typeof(SampleImageLayout).GetMethod("RootPanel_Paint", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(layout, new object[] { null, new System.Windows.Forms.PaintEventArgs(g, new Rectangle(0, 0, 40, 40)) });
                // Outside the region the gray background is unchanged; inside it, the RUN state
                // colour is expected to have more green than red.
                Assert.Equal(Color.Gray.ToArgb(), shown.GetPixel(5, 35).ToArgb());
                Assert.True(shown.GetPixel(30, 10).G > shown.GetPixel(30, 10).R);
            }
        }
    }
}
