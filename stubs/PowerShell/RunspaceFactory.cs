// Stand-in for System.Management.Automation.Runspaces.RunspaceFactory and Runspace (Windows
// PowerShell's runtime). There is no PowerShell host here: opening a runspace fails as it does
// where Windows PowerShell is not installed.
namespace System.Management.Automation.Runspaces
{
    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace()
        {
            return new Runspace();
        }
    }

    public class Runspace : IDisposable
    {
        internal Runspace()
        {
        }

        public void Open()
        {
            throw new PSInvalidOperationException("Windows PowerShell is not installed on this machine.");
        }

        public void Dispose()
        {
        }
    }

    public class PSInvalidOperationException : InvalidOperationException
    {
        public PSInvalidOperationException(string message)
            : base(message)
        {
        }
    }
}
