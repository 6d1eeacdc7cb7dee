/*
 * The constructor logs the user on and makes the calling thread impersonate that token, and
 * Dispose reverts that thread to the process identity and closes the token. Both native calls act
 * only on the calling thread, so Dispose belongs on the thread that built the object.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace eltaVex.Common.Utilities
{
    /// <summary>
    /// Runs the code inside its using block as another Windows user (files on a share). Windows
    /// only: elsewhere the constructor throws PlatformNotSupportedException.
    /// </summary>
    public class Impersonator : IDisposable
    {
        /// <summary>
        /// New-credentials logon keeps the local identity and uses these credentials only for
        /// outgoing network connections; Windows accepts this logon type only with the WINNT50
        /// provider.
        /// </summary>
        private const int LOGON32_LOGON_NEW_CREDENTIALS = 9;
        private const int LOGON32_PROVIDER_WINNT50 = 3;
        private IntPtr token = IntPtr.Zero;

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser(string user, string domain, string password, int logonType, int logonProvider, out IntPtr token);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool ImpersonateLoggedOnUser(IntPtr token);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool RevertToSelf();

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        public Impersonator(string domain, string userName, string password)
        {
            if (!OperatingSystem.IsWindows())
                throw new PlatformNotSupportedException("Impersonation needs Windows: leave Domain and UID empty on this machine.");
            // Impersonation is tried only after a successful logon; either failure throws
            // Win32Exception from the last error, which SetLastError = true keeps.
            if (!LogonUser(userName, domain, password, LOGON32_LOGON_NEW_CREDENTIALS, LOGON32_PROVIDER_WINNT50, out token)
                || !ImpersonateLoggedOnUser(token))
                throw new Win32Exception(Marshal.GetLastWin32Error());
        }

        public void Dispose()
        {
            // Zero marks that no token is held, so a second Dispose does nothing.
            if (token == IntPtr.Zero)
                return;
            RevertToSelf();
            CloseHandle(token);
            token = IntPtr.Zero;
        }
    }
}
