namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Raised by the configuration worker when it starts or finishes a component step.
    /// </summary>
    public delegate void ConfigComponentEventHandler(SourceCode.SetupManager.ConfigComponentEventHandlerArgs args);
}
