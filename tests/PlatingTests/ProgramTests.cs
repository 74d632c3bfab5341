using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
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
