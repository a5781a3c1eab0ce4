// Stand-in for System.DirectoryServices.AccountManagement (PrincipalContext, UserPrincipal), which
// Mono does not ship: this machine is on no domain, so a domain context can't reach a domain
// controller and throws, as it does on a Windows machine off the domain.
namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType
    {
        Domain
    }

    public enum IdentityType
    {
        SamAccountName
    }

    public class PrincipalServerDownException : Exception
    {
        public PrincipalServerDownException(string message)
            : base(message)
        {
        }
    }

    public class PrincipalContext
    {
        public PrincipalContext(ContextType contextType)
        {
            throw new PrincipalServerDownException("The server could not be contacted.");
        }
    }

    public class UserPrincipal
    {
        public string EmailAddress { get; set; }

        // No context can be made off a domain, so no account is ever looked up.
        public static UserPrincipal FindByIdentity(PrincipalContext context, IdentityType identityType, string identityValue)
        {
            throw new PrincipalServerDownException("The server could not be contacted.");
        }
    }
}
