using System;
using System.Runtime.Serialization;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// A failure of the setup's own install layer (product model, packages) as opposed to an error
    /// in the user's input; Program.Main reports it with its own message.
    /// </summary>
    [Serializable]
    public class InstallerApiException : Exception
    {
        public InstallerApiException()
        {
        }

        public InstallerApiException(string message)
            : base(message)
        {
        }

        public InstallerApiException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected InstallerApiException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
