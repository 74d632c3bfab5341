namespace AppForm
{
    /// <summary>
    /// 插件管理类：MenuConfig.xml的dll项以它加载AppForm.dll(需要公共无参构造)
    /// </summary>
    public class FormMgr
    {
    }
}
