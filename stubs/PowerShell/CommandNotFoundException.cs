// Stand-in for System.Management.Automation.RuntimeException and CommandNotFoundException
// (Windows PowerShell's runtime): what a pipeline throws when a command is not installed.
namespace System.Management.Automation
{
    public class RuntimeException : SystemException
    {
        public RuntimeException(string message)
            : base(message)
        {
        }
    }

    public class CommandNotFoundException : RuntimeException
    {
        public CommandNotFoundException(string message)
            : base(message)
        {
        }
    }
}
