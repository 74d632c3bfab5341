using ClientUtil.Comm;

namespace ClientUtil
{
    /// <summary>
    /// 工具库初始化
    /// </summary>
    public static class UtilMgr
    {
        /// <summary>
        /// 用授权Key做许可检查；未授权时PlatingLicence到时自动退出程序
        /// </summary>
        public static void Init(string licenceKey, string productKey)
        {
            PlatingLicence.CheckAuthCode(licenceKey, false, productKey);
        }
    }
}
