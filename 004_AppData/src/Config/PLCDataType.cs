/*
 * Lists the storage formats a PLC data block's values can have.
 */
using System;
using ClientUtil.Comm;

namespace AppData.Config
{
    /// <summary>
    /// 数据块的数据类型
    /// </summary>
    public enum PLCDataType
    {
        Byte,
        UInt16,
        BCD,
        UInt32,
    }
}
