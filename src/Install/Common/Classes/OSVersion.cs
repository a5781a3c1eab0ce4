namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The Windows releases the setup tells apart. Client and server releases that share a kernel
    /// version (Windows 7 and Server 2008 R2, for one) are different values, because licences
    /// treat them differently.
    /// </summary>
    public enum OSVersion
    {
        Unknown,
        WindowsXP,
        Windows2003,
        WindowsVista,
        Windows2008,
        Windows7,
        Windows2008R2,
        Windows8,
        Windows2012,
        Windows81,
        Windows2012R2,
        Windows10,
        Windows2016
    }
}
