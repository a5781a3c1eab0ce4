// Stand-in for System.Management.Automation.Runspaces (Windows PowerShell's runtime). The program's
// files import the namespace but open no runspace of their own, so only the namespace is here,
// with the one type that names it.
namespace System.Management.Automation.Runspaces
{
    public static class RunspaceFactory
    {
    }
}
