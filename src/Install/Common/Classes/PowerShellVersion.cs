using System;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>The Windows PowerShell engine versions setup asks for.</summary>
    public static class PowerShellVersion
    {
        public static readonly Version None = new Version(0, 0);
        public static readonly Version Version30 = new Version(3, 0);
    }
}
