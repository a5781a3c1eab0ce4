// Stand-in for System.DirectoryServices.AccountManagement (PrincipalContext, UserPrincipal), which
// Mono does not ship: this machine is on no domain, so a domain context can't reach a domain
// controller and throws, as it does on a Windows machine off the domain.
namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType
    {
        Machine,
        Domain,
        ApplicationDirectory
    }

    public enum IdentityType
    {
        SamAccountName,
        Name,
        UserPrincipalName,
        DistinguishedName,
        Sid,
        Guid
    }

    public class PrincipalServerDownException : Exception
    {
        public PrincipalServerDownException(string message)
            : base(message)
        {
        }
    }

    public class PrincipalContext : IDisposable
    {
        public PrincipalContext(ContextType contextType)
        {
            if (contextType != ContextType.Machine)
            {
                throw new PrincipalServerDownException("The server could not be contacted.");
            }
        }

        public void Dispose()
        {
        }
    }

    public class UserPrincipal
    {
        public string EmailAddress { get; set; }

        // The machine's own accounts carry no mail address; an account no context knows is null.
        public static UserPrincipal FindByIdentity(PrincipalContext context, IdentityType identityType, string identityValue)
        {
            return null;
        }
    }
}
