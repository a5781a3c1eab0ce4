namespace SourceCode.Install.Common
{
    /// <summary>
    /// Raised by the install worker when it starts or finishes a component.
    /// </summary>
    public delegate void ComponentEventHandler(SourceCode.SetupManager.ComponentEventHandlerArgs args);
}
