using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>Certificates of the machine's and the user's certificate stores.</summary>
    public static class Certificates
    {
        /// <summary>Every certificate of the store.</summary>
        public static List<X509Certificate2> GetAllPersonalCertificates(StoreLocation location, StoreName name)
        {
            List<X509Certificate2> certificates = new List<X509Certificate2>();
            X509Store store = new X509Store(name, location);
            try
            {
                store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
                foreach (X509Certificate2 certificate in store.Certificates)
                {
                    certificates.Add(certificate);
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not open store {0}\\{1}: {2}", location, name, ex.Message);
            }
            finally
            {
                store.Close();
            }
            return certificates;
        }

        /// <summary>The certificate with the thumbprint in the Personal (My) store, or null.</summary>
        public static X509Certificate2 FindCertificate(string thumbprint, StoreLocation location)
        {
            return FindCertificate(thumbprint, StoreName.My, location);
        }

        public static X509Certificate2 FindCertificate(string thumbprint, StoreName name, StoreLocation location)
        {
            if (string.IsNullOrEmpty(thumbprint))
            {
                return null;
            }
            // Thumbprints copied from the certificate dialog carry spaces (and sometimes an
            // invisible mark in front).
            string clean = thumbprint.Replace(" ", string.Empty).Replace("\u200e", string.Empty).Trim();
            X509Store store = new X509Store(name, location);
            try
            {
                store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
                X509Certificate2Collection found = store.Certificates.Find(X509FindType.FindByThumbprint, clean, false);
                return found.Count > 0 ? found[0] : null;
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>The common name the certificate is issued to (the whole subject when it has none).</summary>
        public static string GetCertificateSubject(X509Certificate2 certificate)
        {
            string name = certificate.GetNameInfo(X509NameType.SimpleName, false);
            return string.IsNullOrEmpty(name) ? certificate.Subject : name;
        }

        /// <summary>
        /// The certificate can encrypt the product's data: it is in its validity period, carries a
        /// private key this account can use, and an RSA key that allows key or data encipherment.
        /// </summary>
        public static bool IsValidEncryptionCert(X509Certificate2 certificate, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (certificate == null)
            {
                errorMessage = "No certificate.";
                return false;
            }
            DateTime now = DateTime.Now;
            if (now < certificate.NotBefore || now > certificate.NotAfter)
            {
                errorMessage = "The certificate is not valid at this time (valid from " + certificate.NotBefore + " to " + certificate.NotAfter + ").";
                return false;
            }
            if (!certificate.HasPrivateKey)
            {
                errorMessage = "The certificate has no private key.";
                return false;
            }
            foreach (X509Extension extension in certificate.Extensions)
            {
                X509KeyUsageExtension usage = extension as X509KeyUsageExtension;
                if (usage != null && (usage.KeyUsages & (X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.DataEncipherment)) == 0)
                {
                    errorMessage = "The certificate's key usage does not allow encryption.";
                    return false;
                }
            }
            try
            {
                using (RSA rsa = certificate.GetRSAPrivateKey())
                {
                    if (rsa == null)
                    {
                        errorMessage = "The certificate's key is not an RSA key.";
                        return false;
                    }
                    // A round trip proves the private key can be used by this account.
                    byte[] probe = { 1, 2, 3, 4 };
                    byte[] encrypted = certificate.GetRSAPublicKey().Encrypt(probe, RSAEncryptionPadding.OaepSHA1);
                    byte[] decrypted = rsa.Decrypt(encrypted, RSAEncryptionPadding.OaepSHA1);
                    if (decrypted.Length != probe.Length)
                    {
                        errorMessage = "The certificate's key does not decrypt what it encrypts.";
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = "The certificate's private key can not be used: " + ex.Message;
                return false;
            }
            return true;
        }
    }
}
