using System;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// What an SMTP server showed of itself when probed. NondescriptSmtp: it greeted as an SMTP
    /// server but did not answer EHLO, so it may still take plain mail.
    /// </summary>
    [Flags]
    public enum SmtpCapabilities
    {
        None = 0,
        NondescriptSmtp = 1,
        Esmtp = 2,
        StartTls = 4,
        Authentication = 8
    }
}
