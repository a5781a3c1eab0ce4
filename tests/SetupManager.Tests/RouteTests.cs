using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SourceCode.Install.Common;
using SourceCode.SetupManager;
using Xunit;

namespace SetupManager.Tests
{
    /// <summary>
    /// The pages Config.GetDialogs builds for each route the start and the panels set, over the
    /// shipped product file.
    /// </summary>
    public class RouteTests
    {
        public static IEnumerable<object[]> Routes()
        {
            const string installed = "CORE,CONFIGURATION,WORKSPACE";
            // A fresh machine: the licence page and the SQL page of the server.
            yield return new object[] { "", "", "SERVER", SC_Product.INSTALLTYPE.Typical, "EULA,DESTINATION,POINTLICENSE,SQLSCREEN,SETUPPROGRESS", "MAINTENANCE" };
            // An installed release opens on the maintenance page.
            yield return new object[] { "", installed, "", SC_Product.INSTALLTYPE.Maintenance, "WELCOME,MAINTENANCE,CONFIGPROGRESS", "EULA,WORKSPACE" };
            // Modify shows the pages of the component it adds, not those of the installed ones.
            yield return new object[] { "", installed, "RWS", SC_Product.INSTALLTYPE.MODIFY, "MAINTENANCE,RWS,SETUPPROGRESS", "WORKSPACE,EULA" };
            // Repair runs the installer and the configuration again, without the components page.
            yield return new object[] { "", installed, installed, SC_Product.INSTALLTYPE.REPAIR, "SETUPPROGRESS,CONFIGPROGRESS,FINISH", "COMPONENTS,EULA" };
            yield return new object[] { "", installed, installed, SC_Product.INSTALLTYPE.REMOVE, "SUMMARY,SETUPPROGRESS,FINISH", "COMPONENTS,CONFIGPROGRESS" };
            // The configuration of the components the switch lists, on the maintenance route.
            yield return new object[] { "/configcomps:WORKSPACE", installed, null, SC_Product.INSTALLTYPE.Maintenance, "WORKSPACE,APPPOOL,CONFIGPROGRESS", "SETUPPROGRESS,EULA" };
            yield return new object[] { "/lu:WORKSPACE,CORE", installed, null, SC_Product.INSTALLTYPE.LimitedUi, "WORKSPACE,APPPOOL,CONFIGPROGRESS", "EULA" };
            // A start over an older release: the maintenance page offers the upgrade.
            yield return new object[] { "", installed, installed, SC_Product.INSTALLTYPE.InPlace, "MAINTENANCE,UPGRADES,WORKSPACE,SETUPPROGRESS", "EULA" };
        }

        [Theory]
        [MemberData(nameof(Routes))]
        public void EachRouteGetsThePagesOfItsScenario(string args, string installed, string selected, SC_Product.INSTALLTYPE route, string shown, string hidden)
        {
            Start(args, installed, selected);
            Global.ProductConfig.InstallType = route;

            List<string> pages = GetDialogs();

            Assert.All(shown.Split(','), page => Assert.Contains(page, pages));
            Assert.All(hidden.Split(','), page => Assert.DoesNotContain(page, pages));
        }

        // The installed and selected components ("" none, null as the switches leave them), then
        // the start's own reading of the arguments.
        private static void Start(string args, string installed, string selected)
        {
            DialogsTests.LoadProduct();
            foreach (SC_Component component in Global.ProductConfig.Components)
            {
                component.ComponentInstalled = installed.Split(',').Contains(component.ComponentType);
                component.ComponentSelected = (selected ?? "").Split(',').Contains(component.ComponentType);
            }
            Global.Initialize(args.Length == 0 ? new string[0] : args.Split(' '));
        }

        private static List<string> GetDialogs()
        {
            typeof(Global).Assembly.GetType("SourceCode.SetupManager.Config").GetMethod("GetDialogs", new[] { typeof(int), typeof(UITYPE) })
                .Invoke(null, new object[] { (int)Global.ProductConfig.InstallType, Global.ProductConfig.UItype });
            return Global.aDialogs.Cast<ArrayList>().Select(item => item[0].ToString()).ToList();
        }
    }
}
