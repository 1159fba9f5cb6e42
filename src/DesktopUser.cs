/*
 * Starts a program in the session of the user at the console, so that a downloader running as a
 * service or as another user still shows the program on that user's desktop. Returns 1 when the
 * process was created and any other value when it was not, so callers can fall back to
 * Process.Start.
 */
using System;
using System.Runtime.InteropServices;

namespace RPCDownloader
{
    static class DesktopUser
    {
        /// <summary>
        /// MAXIMUM_ALLOWED requests the highest access that the caller can be granted on the
        /// duplicated token, rather than a fixed set of rights.
        /// </summary>
        private const uint MAXIMUM_ALLOWED = 0x02000000;
        private const int SecurityImpersonation = 2;
        /// <summary>
        /// DuplicateTokenEx uses these two values to turn the session's token into a primary token,
        /// which is the kind CreateProcessAsUser needs.
        /// </summary>
        private const int TokenPrimary = 1;
        /// <summary>
        /// Tells CreateProcessAsUser that the block from CreateEnvironmentBlock holds wide
        /// characters; without this flag it would read the environment as ANSI.
        /// </summary>
        private const uint CREATE_UNICODE_ENVIRONMENT = 0x00000400;
        /// <summary>
        /// WTSGetActiveConsoleSessionId returns this value when no session is attached to the
        /// physical console.
        /// </summary>
        private const uint INVALID_SESSION_ID = 0xFFFFFFFF;

        /// <summary>
        /// The field order and types mirror the Win32 STARTUPINFOW layout, because the struct is
        /// passed by reference to native code; the Unicode CharSet matches the Unicode
        /// CreateProcessAsUser import.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct STARTUPINFO
        {
            public int cb;
            public string lpReserved;
            public string lpDesktop;
            public string lpTitle;
            public int dwX, dwY, dwXSize, dwYSize, dwXCountChars, dwYCountChars, dwFillAttribute, dwFlags;
            public short wShowWindow, cbReserved2;
            public IntPtr lpReserved2, hStdInput, hStdOutput, hStdError;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PROCESS_INFORMATION
        {
            public IntPtr hProcess, hThread;
            public int dwProcessId, dwThreadId;
        }

        [DllImport("kernel32.dll")]
        private static extern uint WTSGetActiveConsoleSessionId();

        [DllImport("wtsapi32.dll", SetLastError = true)]
        private static extern bool WTSQueryUserToken(uint sessionId, out IntPtr token);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool DuplicateTokenEx(IntPtr existingToken, uint desiredAccess, IntPtr tokenAttributes, int impersonationLevel, int tokenType, out IntPtr newToken);

        [DllImport("userenv.dll", SetLastError = true)]
        private static extern bool CreateEnvironmentBlock(out IntPtr environment, IntPtr token, bool inherit);

        [DllImport("userenv.dll", SetLastError = true)]
        private static extern bool DestroyEnvironmentBlock(IntPtr environment);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool CreateProcessAsUser(IntPtr token, string applicationName, string commandLine, IntPtr processAttributes, IntPtr threadAttributes, bool inheritHandles, uint creationFlags, IntPtr environment, string currentDirectory, ref STARTUPINFO startupInfo, out PROCESS_INFORMATION processInformation);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// The method finds the active console session, takes that session user's token, and makes
        /// a primary copy of it. It builds that user's environment and launches the command line on
        /// the interactive desktop. Any failed step throws, which is logged and returned as 0.
        /// WTSQueryUserToken needs the caller to hold SeTcbPrivilege.
        /// </summary>
        public static int RunAsDesktopUser(string exeName, string arguments, string workingFolder)
        {
            IntPtr userToken = IntPtr.Zero, primaryToken = IntPtr.Zero, environment = IntPtr.Zero;
            PROCESS_INFORMATION processInfo = new PROCESS_INFORMATION();
            try
            {
                uint sessionId = WTSGetActiveConsoleSessionId();
                // With nobody at the console, the session id is invalid and the token query is
                // skipped; a failed query also ends the run.
                if (sessionId == INVALID_SESSION_ID || !WTSQueryUserToken(sessionId, out userToken))
                    throw new Exception("no console user token, error " + Marshal.GetLastWin32Error());
                if (!DuplicateTokenEx(userToken, MAXIMUM_ALLOWED, IntPtr.Zero, SecurityImpersonation, TokenPrimary, out primaryToken))
                    throw new Exception("DuplicateTokenEx failed, error " + Marshal.GetLastWin32Error());
                // With inherit set to false, the environment comes from the user's profile alone
                // and none of the calling process's variables are copied in.
                if (!CreateEnvironmentBlock(out environment, primaryToken, false))
                    throw new Exception("CreateEnvironmentBlock failed, error " + Marshal.GetLastWin32Error());

                STARTUPINFO startupInfo = new STARTUPINFO();
                startupInfo.cb = Marshal.SizeOf(typeof(STARTUPINFO));
                // winsta0\default is the interactive window station and desktop, so the program
                // appears on the user's screen.
                startupInfo.lpDesktop = "winsta0\\default";
                // workingFolder and exeName are joined directly, so workingFolder must end with a
                // separator. For example, "C:\App\" with "Host.exe" and "-s" gives
                // "C:\App\Host.exe" in quotes followed by -s. applicationName is null, so the
                // quoted first token names the program.
                string commandLine = "\"" + workingFolder + exeName + "\"" + (string.IsNullOrEmpty(arguments) ? "" : " " + arguments);
                if (!CreateProcessAsUser(primaryToken, null, commandLine, IntPtr.Zero, IntPtr.Zero, false, CREATE_UNICODE_ENVIRONMENT, environment, workingFolder, ref startupInfo, out processInfo))
                    throw new Exception("CreateProcessAsUser failed, error " + Marshal.GetLastWin32Error());
                // The new process keeps running after its handles are closed in finally.
                return 1;
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("E @ RunAsDesktopUser [" + exeName + "][" + ex.Message + "]");
                return 0;
            }
            finally
            {
                // Each handle is closed only if it was obtained, so a failure partway through
                // frees just what exists, in reverse order of acquisition.
                if (processInfo.hThread != IntPtr.Zero) CloseHandle(processInfo.hThread);
                if (processInfo.hProcess != IntPtr.Zero) CloseHandle(processInfo.hProcess);
                if (environment != IntPtr.Zero) DestroyEnvironmentBlock(environment);
                if (primaryToken != IntPtr.Zero) CloseHandle(primaryToken);
                if (userToken != IntPtr.Zero) CloseHandle(userToken);
            }
        }
    }
}
