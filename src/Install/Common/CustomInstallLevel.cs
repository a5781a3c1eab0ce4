namespace SourceCode.Install.Common
{
    /// <summary>
    /// The custom install level of a component (SC_Component.CustomType). Levels from Update up are
    /// updates that install over a base component; UIDecisionMaker compares them by value. A
    /// component of no level installs on top of the product: one of any other level that is not
    /// installed makes the wizard a custom install (UIDecisionMaker.setCustomInstallPath).
    /// </summary>
    public static class CustomInstallLevel
    {
        public const int None = 0;
        public const int Unknown = 0;
        public const int OnTop = 0;
        public const int Required = 1;
        public const int Full = 2;
        public const int Deployment = 3;
        public const int SharePoint2013 = 4;
        public const int Update = 5;
        public const int UpdateOfficial = 6;
    }
}
