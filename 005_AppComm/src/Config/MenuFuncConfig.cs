using System;
using ClientUtil.Comm;

namespace AppComm.Config
{
    /// <summary>
    /// 功能配置
    /// </summary>
    public class MenuFuncConfig
    {
        /// <summary>
        /// 功能名称
        /// </summary>
        public string Name;

        /// <summary>
        /// 功能描述
        /// </summary>
        public string Desc;

        /// <summary>
        /// 操作名称
        /// </summary>
        public string Action;

        /// <summary>
        /// 所用DLLID
        /// </summary>
        public string DllID;

        /// <summary>
        /// 窗体类型
        /// </summary>
        public string FormType;

        /// <summary>
        /// 显示菜单的权限
        /// </summary>
        public string ShowMenuAuth;

        /// <summary>
        /// 是否检查执行权限
        /// </summary>
        public bool CheckExec;

        /// <summary>
        /// 执行动作功能
        /// </summary>
        public string ExecAuth;

        /// <summary>
        /// 配置菜单配置时设置的参数
        /// </summary>
        public DictionaryEx<string, string> CfgArgs = new DictionaryEx<string, string>();

        /// <summary>
        /// 外部运行时设置的变量
        /// </summary>
        public DictionaryEx<string, object> Variables = new DictionaryEx<string, object>();
    }
}
