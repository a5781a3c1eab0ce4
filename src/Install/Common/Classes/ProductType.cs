namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The product a patch run patches, decided from the config folder of the product file.
    /// </summary>
    public enum ProductType
    {
        Blackpearl = 0,
        Smartforms,
        SmartformsControlPack,
        SharePoint2013,
        Patch
    }
}
