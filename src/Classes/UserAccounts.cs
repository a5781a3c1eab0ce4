namespace SourceCode.SetupManager.Classes
{
    /// <summary>
    /// The account checks the setup manager's own classes make (Global validates service
    /// accounts through it); answered by the install library's UserAccounts.
    /// </summary>
    public static class UserAccounts
    {
        public static bool IsValidPassword(string user, string password)
        {
            return SourceCode.Install.Common.Classes.UserAccounts.IsValidPassword(user, password);
        }

        public static bool IsValidUserName(string user)
        {
            return SourceCode.Install.Common.Classes.UserAccounts.IsValidUserName(user);
        }
    }
}
