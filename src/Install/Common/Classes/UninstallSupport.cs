// Install.4.cs imports this namespace under the alias UninstallSupport but calls nothing of it;
// the helpers that remove the product live in SourceCode.SetupManager.Files.UnInstall.
namespace SourceCode.Install.Common.Classes.UninstallSupport
{
}
