using System.Collections.Generic;

namespace SourceCode.SetupManager.Classes
{
    /// <summary>
    /// The network questions the setup manager's own classes ask (Global resolves a service
    /// account's domain through it); answered by the install library's Network.
    /// </summary>
    public static class Network
    {
        public static List<string> GetDomainList()
        {
            return SourceCode.Install.Common.Classes.Network.GetDomainList();
        }
    }
}
