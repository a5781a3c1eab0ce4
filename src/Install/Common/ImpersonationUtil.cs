/*
 * Holds one logon token and one impersonation context between a call to Impersonate and a later
 * call to UnImpersonate, so the two calls must be paired. Release drops both fields and closes the
 * token whether the logon fails inside the try, impersonation throws or the caller undoes it.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Common
{
    /// <summary>
    /// Runs the current thread as another Windows account (LogonUser + WindowsIdentity.Impersonate)
    /// until UnImpersonate.
    /// </summary>
    public class ImpersonationUtil
    {
        private const int LOGON32_LOGON_INTERACTIVE = 2;

        private WindowsImpersonationContext _context;
        private IntPtr _token = IntPtr.Zero;

        public ImpersonationUtil()
        {
        }

        /// <summary>Impersonates the account; false when it can't log on.</summary>
        public bool Impersonate(string user, string password, string domain)
        {
            try
            {
                // The token comes back through the out parameter; on failure the field is zeroed,
                // so a later Release has no handle to close.
                if (!UserAccounts.LogonUser(user, domain, password, LOGON32_LOGON_INTERACTIVE, UserAccounts.LOGON32_PROVIDER_DEFAULT, out this._token))
                {
                    SC_Trace.Write("Logon of {0}\\{1} failed: error {2}", domain, user, Marshal.GetLastWin32Error());
                    this._token = IntPtr.Zero;
                    return false;
                }
                this._context = new WindowsIdentity(this._token).Impersonate();
                return true;
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not impersonate {0}\\{1}: {2}", domain, user, ex.Message);
                // Release closes a token opened before the exception and clears the context.
                Release();
                return false;
            }
        }

        public void UnImpersonate()
        {
            try
            {
                // Undo runs only when Impersonate got as far as creating the context.
                if (this._context != null)
                {
                    this._context.Undo();
                }
            }
            finally
            {
                // Release sits in finally, so the token is closed and both fields cleared even
                // when Undo throws. A second call finds both cleared and does nothing.
                Release();
            }
        }

        private void Release()
        {
            this._context = null;
            // A failing CloseHandle is swallowed, and the field is zeroed either way, so the same
            // handle is never closed twice.
            if (this._token != IntPtr.Zero)
            {
                try
                {
                    UserAccounts.CloseHandle(this._token);
                }
                catch (Exception)
                {
                }
                this._token = IntPtr.Zero;
            }
        }
    }
}
