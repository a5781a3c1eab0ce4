using System;
using System.Collections.Generic;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install
{
    /// <summary>
    /// Earlier releases the setup has to recognise on a machine, with the name each product family
    /// registered under in Add/Remove Programs for that release.
    /// </summary>
    public static class Release
    {
        /// <summary>
        /// The product families a release is made of.
        /// </summary>
        public enum ProductType
        {
            BlackPearl,
            SmartForms,
            ControlPack,
            SharePoint
        }

        /// <summary>
        /// Decides whether an entry with the given Add/Remove Programs name is installed.
        /// </summary>
        public delegate bool InstallStateCheck(string displayName);

        /// <summary>
        /// One product of a release.
        /// </summary>
        public class ReleaseProduct
        {
            private readonly string _displayName;

            /// <param name="displayName">The name the product's setup registered in Add/Remove Programs.</param>
            public ReleaseProduct(string displayName)
            {
                _displayName = displayName;
            }

            /// <summary>
            /// Asks <paramref name="check"/> whether this product is installed.
            /// </summary>
            public bool Installed(InstallStateCheck check)
            {
                if (check == null)
                {
                    throw new ArgumentNullException("check");
                }
                return check(_displayName);
            }
        }

        /// <summary>
        /// A release and its products.
        /// </summary>
        public class ReleaseInfo
        {
            private readonly Dictionary<ProductType, ReleaseProduct> _products;

            public ReleaseInfo(Dictionary<ProductType, ReleaseProduct> products)
            {
                _products = products;
            }

            public Dictionary<ProductType, ReleaseProduct> Products
            {
                get { return _products; }
            }

            /// <summary>
            /// The usual check: Windows Installer lists a product whose name contains the release's
            /// registered name.
            /// </summary>
            public InstallStateCheck InstallStateCheck
            {
                get { return InstallChecker.IsProductInstalledfromNamePart; }
            }
        }

        /// <summary>
        /// The releases known to this setup.
        /// </summary>
        public static class VersionData
        {
            private static readonly ReleaseInfo _k2_469 = new ReleaseInfo(
                new Dictionary<ProductType, ReleaseProduct>
                {
                    { ProductType.BlackPearl, new ReleaseProduct("CALRELIO blackpearl Setup Manager 4.6.9") },
                    { ProductType.SmartForms, new ReleaseProduct("CALRELIO smartforms Setup Manager 4.6.9") },
                    { ProductType.ControlPack, new ReleaseProduct("CALRELIO smartforms Control Pack Setup 4.6.9") },
                    { ProductType.SharePoint, new ReleaseProduct("CALRELIO Setup Manager for SharePoint 2013 (4.13350.1660.1)") }
                });

            public static ReleaseInfo K2_469
            {
                get { return _k2_469; }
            }
        }
    }
}
