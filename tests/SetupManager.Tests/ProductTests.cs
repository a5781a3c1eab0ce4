/*
 * Reads the shipped Product.Config and Patch.Product.config through SC_Product and checks what the
 * wizard takes from them: versions, components, setup flags, dialog levels by install type, and
 * licence kind. Other tests check that missing or malformed product files throw, that registry
 * entries are removed on uninstall, and how resource lookups fall back.
 */
using System;
using System.IO;
using System.Resources;
using System.Xml;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using Xunit;

namespace SetupManager.Tests
{
    public class ProductTests
    {
        // The product files ship beside Setup.exe; the build copies them beside the tests too.
        static string Shipped(string name)
        {
            // AppDomain.CurrentDomain.BaseDirectory is used rather than the current directory, so
            // the file is found whichever folder the test runner starts in.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
        }

        static string TempFile(string text)
        {
            // A GUID in the name keeps files from different tests apart; the files are not deleted
            // afterwards.
            string file = Path.Combine(Path.GetTempPath(), "product-" + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(file, text);
            return file;
        }

        [Fact]
        public void ProductFileGivesTheComponentsVersionsAndDialogsTheWizardShows()
        {
            var product = new SC_Product(Shipped("Product.Config"));

            Assert.Equal("4.6.9.0", product.Version);
            foreach (string type in new[] { "SERVER", "WORKSPACE", "WEB_SF", "RUNTIME_SF", "MOSS2013", "HELP", "VS2012" })
            {
                Assert.NotNull(product.GetComponent(type));
            }
            // The lower-case "server" finds the SERVER component, so component lookup ignores
            // case.
            SC_Component server = product.GetComponent("server");
            Assert.Equal("4.6.9.0", server.MsiVersion);
            Assert.True(server.SetupType.HasFlag(SetupTypes.Required) && server.SetupType.HasFlag(SetupTypes.Server));
            // Web and WEB are distinct flags (the update's web components carry both): a case-blind
            // parse would take one for the other.
            Assert.Equal(SetupTypes.Web | SetupTypes.WEB, new SC_Product(Shipped("Patch.Product.config")).GetComponent("WORKSPACE").SetupType);
            Assert.Equal("Server", product.GetCategory(server.ComponentCategory));

            // Levels are indexed by the install type: maintenance is left out of a new install and
            // shown when modifying.
            SC_Dialog maintenance = product.Dialogs.ComponentDialogList["SERVER"].DialogList["MAINTENANCE"];
            // DialogLevel is an array indexed by casting an INSTALLTYPE to int. For example,
            // INSTALL gives NO for the maintenance dialog and MODIFY gives BASIC.
            Assert.Equal(UILEVEL.NO, maintenance.DialogLevel[(int)SC_Product.INSTALLTYPE.INSTALL]);
            Assert.Equal(UILEVEL.BASIC, maintenance.DialogLevel[(int)SC_Product.INSTALLTYPE.MODIFY]);
            // The array's length equals the number of INSTALLTYPE values, so every install type
            // has a level.
            Assert.Equal(Enum.GetValues(typeof(SC_Product.INSTALLTYPE)).Length, maintenance.DialogLevel.Length);
            Assert.Equal("MESSAGE_ONLY", product.Dialogs.MasterDialogList["MAINTENANCE"]);

            // The licence kind the program matches against LicenseType's string values.
            Assert.Equal(Helper.GetStringValue(LicenseType.K2blackpearl), product.LicenseType);
            Assert.Single(new ComponentConfigFiles(server.Name).ConfigFiles);
        }

        [Fact]
        public void PatchFileCarriesTheUpdatePackages()
        {
            var patch = new SC_Product(Shipped("Patch.Product.config"));

            Assert.Equal(Helper.GetStringValue(LicenseType.Patch), patch.LicenseType);
            // The update file gives SERVER exactly one update and marks it with
            // CustomInstallLevel.Update.
            Assert.Single(patch.GetComponent("SERVER").Updates);
            Assert.Equal(CustomInstallLevel.Update, patch.GetComponent("SERVER").CustomType);
        }

        [Fact]
        public void MissingOrMalformedProductFileThrowsForGlobalToWrap()
        {
            // A missing file surfaces as FileNotFoundException. The next three inputs each throw
            // an XmlException or a subclass: an unclosed element, a config with no product, and a
            // component with no type.
            Assert.Throws<FileNotFoundException>(() => new SC_Product(Path.Combine(Path.GetTempPath(), "no-such-product.config")));
            Assert.ThrowsAny<XmlException>(() => new SC_Product(TempFile("<config><product name=\"x\"></config>")));
            Assert.ThrowsAny<XmlException>(() => new SC_Product(TempFile("<config><settings /></config>")));
            Assert.ThrowsAny<XmlException>(() => new SC_Product(TempFile("<config><product name=\"x\"><components><component name=\"no type\" /></components></product></config>")));
        }

        [Fact]
        public void UninstallRemovesTheComponentsRegistryEntries()
        {
            // Each run gets its own key under HKCU, so the test never touches existing entries.
            string key = @"Software\ProductTests\" + Guid.NewGuid().ToString("N");
            using (var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(key + @"\Product"))
            {
                k.SetValue("Keep", "1");
                k.SetValue("Drop", "1");
            }
            var doc = new XmlDocument();
            // The first entry's key ends in [INSTALLDIR] and names the value Drop. The second
            // names only the parent key.
            doc.LoadXml("<r><registry hive=\"HKCU\" key=\"" + key + @"\[INSTALLDIR]" + "\" value=\"Drop\" /><registry hive=\"HKCU\" key=\"" + key + "\" /></r>");

            // The "Product" argument takes the place of [INSTALLDIR] in the key, so only Drop is
            // removed from key\Product and Keep survives.
            new ProductConfig.ComponentRegistry(doc.DocumentElement.ChildNodes[0]).UninstallKey("Product");
            using (var k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key + @"\Product"))
            {
                Assert.Equal("1", k.GetValue("Keep"));
                Assert.Null(k.GetValue("Drop"));
            }
            // An entry without a value removes the whole key, including its Product subkey.
            new ProductConfig.ComponentRegistry(doc.DocumentElement.ChildNodes[1]).UninstallKey("Product");
            Assert.Null(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key));
        }

        [Fact]
        public void ResourceKeyReturnsItsText()
        {
            var product = new SC_Product(Shipped("Product.Config"));
            var language = new Language(new ResourceManager(product.ResourceString, typeof(SC_Product).Assembly));

            Assert.Equal("Action heading", language.Resource.GetString("ACTION_HEADING"));
            // A name with no resource comes back unchanged instead of as null.
            Assert.Equal("NOT_A_KEY", language.GetVariable("NOT_A_KEY"));
        }
    }
}
