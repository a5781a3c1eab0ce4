using System;

namespace SourceCode.SetupManager.UI.Panels
{
    /// <summary>
    /// The application pool of the smartforms runtime site. The pool goes to [K2RUNTIMEAPPPOOL]
    /// and the account to [RUNTIMEUSER]/[RUNTIMEPASS], which the summary shows with the runtime
    /// site.
    /// </summary>
    public class FormsRuntimeAppPool : Simple.AppPool
    {
        public FormsRuntimeAppPool()
            : base("RUNTIME_APPPOOL", "RUNTIME_WEBSITE", "[K2RUNTIMEAPPPOOL]", "[RUNTIMEUSER]", "[RUNTIMEPASS]", "[K2RUNTIMESITENAME]", "WEBSITE_RUNTIME_APPPOOL_ERROR")
        {
            this.Name = "FormsRuntimeAppPool";
        }
    }
}
