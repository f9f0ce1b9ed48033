using System;
using System.Runtime.InteropServices;
namespace IXVEVO.SR.Utility
{
    /// <summary>
    ///     <para>	 
    ///	        Exit windows class to restart the system.
    ///     </para>
    /// </summary>
    public class ExitWindows
    {
        // ExitWindows() Flags
        public enum EUFlags
        {
            /// <summary>
            /// The EWX_ values are combined with bitwise OR before being passed to ExitWindowsEx.
            /// For example, EWX_REBOOT | EWX_FORCE gives 0x6, which restarts without waiting for
            /// applications to close.
            /// </summary>
            EWX_LOGOFF            =   0x00000000,
            EWX_SHUTDOWN          =   0x00000001,
            EWX_REBOOT            =   0x00000002,   /* Restarts a computer. */
            EWX_FORCE             =   0x00000004,   /* Forces processes to terminate when a computer is being logged off, shut down, or rebooted. */
            EWX_POWEROFF          =   0x00000008,
            EWX_FORCEIFHUNG       =   0x00000010
        }
        
        // ExitWindows() Reason code
        public enum EdwReason : uint
        {
            SHTDN_REASON_FLAG_USER_DEFINED  =   0x40000000,
            SHTDN_REASON_FLAG_PLANNED =         0x80000000,
            SHTDN_REASON_MAJOR_APPLICATION  =   0x00040000,
            SHTDN_REASON_MAJOR_HARDWARE     =   0x00010000,
            SHTDN_REASON_MAJOR_LEGACY_API   =   0x00070000,
            SHTDN_REASON_MAJOR_OPERATINGSYSTEM = 0x00020000,
            SHTDN_REASON_MAJOR_OTHER        =   0x00000000,
            SHTDN_REASON_MAJOR_POWER        =   0x00060000,
            SHTDN_REASON_MAJOR_SOFTWARE     =   0x00030000,
            SHTDN_REASON_MAJOR_SYSTEM       =   0x00050000,

            SHTDN_REASON_MINOR_BLUESCREEN   =   0x0000000F,
            SHTDN_REASON_MINOR_CORDUNPLUGGED = 0x0000000b,
            SHTDN_REASON_MINOR_DISK         =   0x00000007,
            SHTDN_REASON_MINOR_ENVIRONMENT  =   0x0000000c,
            SHTDN_REASON_MINOR_HARDWARE_DRIVER= 0x0000000d,
            SHTDN_REASON_MINOR_HOTFIX       =   0x00000011,
            SHTDN_REASON_MINOR_HOTFIX_UNINSTALL =0x00000017,
            SHTDN_REASON_MINOR_HUNG         =   0x00000005,
            SHTDN_REASON_MINOR_INSTALLATION =   0x00000002,
            SHTDN_REASON_MINOR_MAINTENANCE  =   0x00000001,
            SHTDN_REASON_MINOR_MMC          =   0x00000019,
            SHTDN_REASON_MINOR_NETWORK_CONNECTIVITY = 0x00000014,
            SHTDN_REASON_MINOR_NETWORKCARD  =   0x00000009,
            SHTDN_REASON_MINOR_OTHER        =   0x00000000,
            SHTDN_REASON_MINOR_OTHERDRIVER   =  0x0000000E,
            SHTDN_REASON_MINOR_POWER_SUPPLY  =  0x0000000a,
            SHTDN_REASON_MINOR_PROCESSOR    =   0x00000008,
            SHTDN_REASON_MINOR_RECONFIG     =   0x00000004,
            SHTDN_REASON_MINOR_SECURITY     =   0x00000013,
            SHTDN_REASON_MINOR_SECURITYFIX    = 0x00000012,
            SHTDN_REASON_MINOR_SECURITYFIX_UNINSTALL= 0x00000018,
            SHTDN_REASON_MINOR_SERVICEPACK    = 0x00000010,
            SHTDN_REASON_MINOR_SERVICEPACK_UNINSTALL =0x00000016,
            SHTDN_REASON_MINOR_TERMSRV      =   0x00000020,
            SHTDN_REASON_MINOR_UNSTABLE     =   0x00000006,
            SHTDN_REASON_MINOR_UPGRADE      =   0x00000003,
            SHTDN_REASON_MINOR_WMI          =   0x00000015
        }
        
        internal const int SE_PRIVILEGE_ENABLED = 0x00000002;
        internal const int TOKEN_QUERY = 0x00000008;
        internal const int TOKEN_ADJUST_PRIVILEGES = 0x00000020;
        internal const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";
        
        /// <summary>
        /// Pack = 1 with one int, one 8-byte LUID and one int lays out a TOKEN_PRIVILEGES holding a
        /// single LUID_AND_ATTRIBUTES entry. That is 16 bytes, so PrivilegeCount must stay 1.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct TOKEN_PRIVILEGES
        {
            public int PrivilegeCount;
            public long Luid;
            public int Attributes;
        }
        
        [DllImport("kernel32.dll", ExactSpelling = true)]
        internal static extern IntPtr GetCurrentProcess();
        [DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern bool OpenProcessToken(IntPtr ProcessHandle, int DesiredAccess, ref IntPtr TokenHandle);
        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool LookupPrivilegeValue(string lpSystemName, string lpName, ref long lpLuid);
        [DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern bool AdjustTokenPrivileges(IntPtr TokenHandle, bool DisableAllPrivileges, ref TOKEN_PRIVILEGES NewState, int BufferLength, IntPtr PreviousState, IntPtr ReturnLength);
        [DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern bool ExitWindowsEx(EUFlags uFlags, EdwReason dwReason);
        [DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        ///     <para>
        /// 	    Enables required privileges and execute the exit windows function that was requested.
        ///     </para>
        /// </summary>
        /// <param name="intParUFlags">
        /// 	<para>
        /// 	    Select flag specifying cause of restart.
        /// 	</para> 
        /// </param>
        /// <param name="intParDwReason">
        /// 	<para>
        /// 	    Select reason for restart.
        /// 	</para> 
        /// </param>
        /// <returns>
        /// 	<para>
        /// 	    Returns true if the function succeeds, if error returns false.
        /// 	</para> 
        /// </returns>
        public static bool DoExitWin(EUFlags intParUFlags, EdwReason intParDwReason)
        {
            // The steps must run in this order: open the token, look up the shutdown privilege
            // LUID, enable it, then call ExitWindowsEx. A failure in any of the first three steps
            // is logged and reported as false. The token is closed however the call ends.
            IntPtr hToken = IntPtr.Zero;
            try
            {
                TOKEN_PRIVILEGES tp;
                IntPtr hProc = GetCurrentProcess();

                // Open the token associated with calling process with both of the following access rights.               
                if (!OpenProcessToken(hProc, (TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY), ref hToken))
                {
                    throw new Exception("OpenProcessToken() returned false");
                }

                tp.PrivilegeCount = 1;
                // The LUID is zeroed before the lookup fills it in through the ref field.
                tp.Luid = 0;
                tp.Attributes = SE_PRIVILEGE_ENABLED;

                // Passing a null system name looks the privilege up on the local machine.
                if (!LookupPrivilegeValue(null, SE_SHUTDOWN_NAME, ref tp.Luid))
                {
                    throw new Exception("LookupPrivilegeValue() returned false");                    
                }

                // Adjust privileges for the calling process.
                if (!AdjustTokenPrivileges(hToken, false /* isDisable */, ref tp, 0, IntPtr.Zero, IntPtr.Zero))
                {
                    throw new Exception("AdjustTokenPrivileges() returned false");
                }

                // exit the windows.
                if (!ExitWindowsEx(intParUFlags, intParDwReason))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                DebugLog.addErrorEvent("DoExitWin()", "s", String.Format("{0}- {1}", ex.GetType().Name, ex.Message));
                return false;
            }
            finally
            {
                if (hToken != IntPtr.Zero)
                    CloseHandle(hToken);
            }
        }
    }
}
