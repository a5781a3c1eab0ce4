namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Raised by the configuration worker to add a row for a component step to the progress list.
    /// </summary>
    public delegate void AddComponentEventHandler(string sName, string sValue, int iRef);
}
