namespace SourceCode.Install.Common.Classes
{
    /// <summary>The Visual Studio versions the product integrates with.</summary>
    public enum VSVersion
    {
        VS2005,
        VS2008,
        VS2010,
        VS2012,
        VS2013
    }
}
