using System;
using AppPoolCheck = SourceCode.SetupManager.UI.Common.AppPool;

namespace SourceCode.SetupManager.UI.Panels
{
    /// <summary>
    /// The application pool of the smartforms designer site. The pool goes to [K2SFAPPPOOL] and
    /// the account to [SFUSER]/[SFPASS], which the summary shows under SF_APPPOOL_HEADING.
    /// </summary>
    public class SmartFormsAppPool : Simple.AppPool
    {
        public SmartFormsAppPool()
            : base("SF_APPPOOL", "SF_WEBSITE", "[K2SFAPPPOOL]", "[SFUSER]", "[SFPASS]", "[K2SFSITENAME]", "WEBSITE_SF_APPPOOL_ERROR")
        {
            this.Name = "SmartFormsAppPool";
        }

        /// <summary>
        /// The pool of the SharePoint administration site is refused.
        /// </summary>
        protected override bool ValidPool(string pool)
        {
            return AppPoolCheck.ValidAppPool(pool, ParentForm);
        }
    }
}
