using System.IO;
using System.Collections.Generic;

namespace ClientUtil.Tcp
{
    /// <summary>
    /// 业务命令接口，由TCPClient实现
    /// </summary>
    public interface IBizCommand
    {
        BizResponse Run(string cmd, BizRequest request);
        Stream GetFileFromRemote(BizRequest request);
        BizResponse SendFileToRemote(string cmd, List<TCPFileItem> files, string[] args);
    }
}
