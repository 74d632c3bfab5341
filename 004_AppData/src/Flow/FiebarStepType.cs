using ClientUtil.Comm;
using System.Windows.Forms;
using AppData.Line;
using ClientUtil.LogUtil;
using AppData.Config;
using AppComm.Config;
using AppData.Part;

namespace AppData.Flow
{
    /// <summary>
    /// 每步类型
    /// </summary>
    public enum FiebarStepType
    {
        /// <summary>
        /// 药水槽,普通的镀槽工序
        /// </summary>
        Tank=0,
        /// <summary>
        /// 天车走行
        /// </summary>
        Trolley=1,
        /// <summary>
        /// 换电槽
        /// </summary>
        Exchange=2,
        /// <summary>
        /// 烘干工序
        /// </summary>
        Dry=3,
    }

}
