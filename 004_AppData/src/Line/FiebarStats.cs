using ClientUtil.Comm;
using System.Windows.Forms;
using AppData.Line;
using ClientUtil.LogUtil;
using AppData.Config;
using AppComm.Config;
using AppData.Part;
using AppData.Flow;
using ClientUtil.Frm;

namespace AppData.Line
{
    /// <summary>
    /// 镀槽状态(0:空镀槽  1:空载镀槽  2:空槽  3正常)
    /// </summary>
    public enum FiebarStats
    {
        /// <summary>
        /// These numbers 0 to 3 follow the codes listed in the summary above.
        /// </summary>
        EmptyBar=0, //空镀槽
        NullBar=1, //空载镀槽
        EmptyTank=2, //空槽
        Normal=3,
    }


}
