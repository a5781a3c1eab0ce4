namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The WMI namespaces of the Reporting Services versions the report panel looks for, under
    /// root\Microsoft\SqlServer\ReportServer.
    /// </summary>
    public static class SSRS_WMI_Version
    {
        /// <summary>
        /// SQL Server 2005 Reporting Services (provider version 9).
        /// </summary>
        public static string TwoThousandFive
        {
            get { return @"root\Microsoft\SqlServer\ReportServer\v9"; }
        }

        /// <summary>
        /// SQL Server 2008 and later: one namespace per instance (RS_NAME\v10, v11 ...) under this
        /// root.
        /// </summary>
        public static string TwoThousandEight
        {
            get { return @"root\Microsoft\SqlServer\ReportServer"; }
        }
    }
}
