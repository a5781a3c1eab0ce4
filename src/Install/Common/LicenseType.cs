using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Common
{
    /// <summary>
    /// The kinds of product and licence the setup knows. The product file names its kind in the
    /// licenseType attribute of &lt;product&gt;, written as the StringValue of one of these
    /// (Helper.GetStringValue); callers compare SC_Product.LicenseType against them. Evaluation,
    /// Standard, Team, Enterprise and Partner are also the licence key types that
    /// Global.SetLicenseType reads from [LICENSETYPE]. The main products' texts are the ones the
    /// licence checks compare with the licensed product without spaces ("K2BLACKPEARL").
    /// </summary>
    public enum LicenseType
    {
        [StringValue("Evaluation")] Evaluation = 0,
        [StringValue("Standard")] Standard = 1,
        [StringValue("Team")] Team = 2,
        [StringValue("Enterprise")] Enterprise = 3,
        [StringValue("Partner")] Partner = 4,
        [StringValue("NONE")] NONE,
        [StringValue("K2 blackpearl")] K2blackpearl,
        [StringValue("K2 blackpoint")] K2blackpoint,
        [StringValue("blackpearl")] BlackPearl,
        [StringValue("blackpoint")] BlackPoint,
        [StringValue("Five")] Five,
        [StringValue("K2 smartforms")] SmartForms,
        [StringValue("SmartForms for CALRELIO")] SmartFormsForK2,
        [StringValue("WebForms")] WebForms,
        [StringValue("Runtime")] Runtime,
        [StringValue("Designer")] Designer,
        [StringValue("Full")] Full,
        [StringValue("Community")] Community,
        [StringValue("Demo")] Demo,
        [StringValue("TRIAL")] TRIAL,
        [StringValue("License")] License,
        [StringValue("Named User")] Named_User,
        [StringValue("Floating")] Floating,
        [StringValue("SecureStore")] SecureStore,
        [StringValue("Subscription")] Subscription,
        [StringValue("Not Available")] Not_Available,
        [StringValue("Premium")] Premium,
        [StringValue("NE")] NE,
        [StringValue("Patch")] Patch,
        [StringValue("CRM")] CRM,
        [StringValue("SharePoint")] SharePoint,
        [StringValue("K2 for SharePoint")] K2ForSharePoint,
        [StringValue("CALRELIO for Power Platform Workflow")] K2ForPowerPlatformWorkflow,
        [StringValue("CALRELIO for Power Platfrom Workflow")] K2ForPowerPlatfromWorkflow,
        [StringValue("CALRELIO for Visual Studio")] K2ForVisualStudio,
        [StringValue("CALRELIO for VS2012 Installer")] K2ForVS2012Installer,
        [StringValue("Denloyer for Visual Studio")] DenloyerForVisualStudio,
        [StringValue("Protocol Launch for Visual Studio")] ProtocolLaunchForVisualStudio,
        [StringValue("DocGen")] DocGen,
        [StringValue("SmartObject")] SmartObject,
        [StringValue("ConnectionPoint")] ConnectionPoint,
        [StringValue("SKAT Platform")] SKATPlatform,
        [StringValue("Workflow Only")] WorkflowOnly,
        [StringValue("MassTransit")] MassTransit,
        [StringValue("Serenity")] Serenity
    }
}
