/*
 * Defines two enums of trolley action codes and next-step flags, with explicit values so that each
 * member always maps to a fixed integer code.
 */
using AppData.Config;
using ClientUtil.LogUtil;
using AppData.Line;
using AppData.Part;
using ClientUtil.Comm;

namespace AppData.Dev
{
    public enum TrolleyAction
    {
        NoAction=0,
        Up=1,
        Down=2,
        Forward=3,
        Back=4,
        Stop=5,
        Reserv1=6,
        Reserv2=7,
        Manual=8,
        Auto=9,
        Error=0xA,
    }

    /// <summary>
    /// 天车下一个动作标记(0、完成  1、先上升 2、先下降 3、先移动  4、等待)
    /// </summary>
    public enum TrolleyNextAction
    {
        Finish = 0,       //完成
        Up=1,
        Down=2,
        Move=3,
        Wait=4,
    }

}
