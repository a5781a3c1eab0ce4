namespace SourceCode.SetupManager
{
    /// <summary>
    /// Raised by the workers with the progress of the component now being processed.
    /// </summary>
    public delegate void UpdateComponentProgressEventHandler(int iProg, int iTotal, int iTick);
}
