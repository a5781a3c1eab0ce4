namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Raised by UserLogon after its test button has checked the account; the arguments say
    /// whether the user is valid.
    /// </summary>
    public delegate void UserValidatedEventHandler(global::SourceCode.SetupManager.UI.Controls.UserValidatedEventHandlerArgs args);
}
