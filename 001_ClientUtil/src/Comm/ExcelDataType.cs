namespace ClientUtil.Comm
{
    /// <summary>
    /// 导出Excel时列的数据格式
    /// </summary>
    public enum ExcelDataType
    {
        String,
        Date
    }
}
