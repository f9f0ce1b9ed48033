/*
 * Connects and disconnects Windows network shares through the mpr.dll WNet functions.
 * NetAddConnection fills a one-element NETRESOURCE array with the local device name and remote
 * path, then passes it with the password, user name and caller flags to WNetAddConnection2A.
 * NetCancelConnection passes a name to WNetCancelConnection2. Both reduce the outcome to a bool: a
 * nonzero native return, or any exception thrown during the call, becomes false, so the Win32
 * error code never reaches the caller.
 */
using System;
using System.Runtime.InteropServices;

namespace IXVEVO.SR.Utility
{
    /// <summary>
    /// Summary description for Network.
    /// </summary>
    public class NetworkConnection
    {
        /// <summary>
        /// Field order and types mirror the native NETRESOURCE layout because the struct is
        /// marshalled sequentially; reordering fields or changing their widths would shift every
        /// value the native side reads. The strings are marshalled as ANSI pointers, which matches
        /// the A entry point used below.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct LPNETRESOURCE
        {
            public int dwScope;
            public EdwType dwType;
            public EdwDisplayType dwDisplayType;
            public EdwUsage dwUsage;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpLocalName;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpRemoteName;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpComment;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpProvider;
        }

        /// <summary>
        /// Members take implicit values counting up from zero, so inserting or reordering a member
        /// changes the number the native side receives.
        /// </summary>
        private enum EdwDisplayType
        {
            RESOURCEDISPLAYTYPE_GENERIC,
            RESOURCEDISPLAYTYPE_DOMAIN,
            RESOURCEDISPLAYTYPE_SERVER,
            RESOURCEDISPLAYTYPE_SHARE,
            RESOURCEDISPLAYTYPE_FILE,
            RESOURCEDISPLAYTYPE_GROUP,
        }
        private enum EdwType
        {
            RESOURCETYPE_ANY,
            RESOURCETYPE_DISK,
            RESOURCETYPE_PRINT,
        }
        private enum EdwUsage
        {
            RESOURCEUSAGE_CONNECTABLE = 0x00000001,
            RESOURCEUSAGE_CONTAINER = 0x00000002,
        }

        /// <summary>
        /// Each value is a separate bit, so callers may combine them with a bitwise OR and pass the
        /// result as intParDwFlags.
        /// </summary>
        public enum EdwFlags
        {
            CONNECT_UPDATE_PROFILE = 0x00000001,
            CONNECT_UPDATE_RECENT = 0x00000002,
            CONNECT_TEMPORARY = 0x00000004,
            CONNECT_INTERACTIVE = 0x00000008,
            CONNECT_PROMPT = 0x00000010,
            CONNECT_NEED_DRIVE = 0x00000020,
            CONNECT_REFCOUNT = 0x00000040,
        }

        [DllImport("mpr.dll", EntryPoint="WNetAddConnection2A", SetLastError=true)]
		private static extern int WNetAddConnection2A([MarshalAs(UnmanagedType.LPArray, SizeConst=1)]LPNETRESOURCE[] lpNetResource,
													 [MarshalAs(UnmanagedType.LPStr)]   string lpPassword,
													 [MarshalAs(UnmanagedType.LPStr)]   string lpUsername,
													 EdwFlags dwFlags);


        [DllImport("mpr.dll", EntryPoint="WNetCancelConnection2", SetLastError=true)]
        private static extern int WNetCancelConnection2([MarshalAs(UnmanagedType.LPStr)] string lpName,
                                                        int dwFlags,
                                                        [MarshalAs(UnmanagedType.Bool)] bool fForce);


        public static bool NetAddConnection(string strLpLocalName, string strParLpRemoteName, string strParLpUserName,
                                             string strParLpPassword, EdwFlags intParDwFlags)
        {
            // The native call expects a pointer to one NETRESOURCE, and a one-element array
            // marshalled as LPArray supplies that pointer.
            LPNETRESOURCE[] lpnr = new LPNETRESOURCE[1];
            // A local device name is only taken with the disk type; a connection without one may be
            // of any type.
            lpnr[0].dwType = string.IsNullOrEmpty(strLpLocalName) ? EdwType.RESOURCETYPE_ANY : EdwType.RESOURCETYPE_DISK;
            lpnr[0].dwDisplayType = EdwDisplayType.RESOURCEDISPLAYTYPE_SHARE;
            lpnr[0].dwUsage = EdwUsage.RESOURCEUSAGE_CONNECTABLE;
            lpnr[0].lpLocalName = strLpLocalName;
            lpnr[0].lpRemoteName = strParLpRemoteName;
            lpnr[0].lpComment = null;
            lpnr[0].lpProvider = null;
            lpnr[0].dwScope = 0;
            
            int iReturnValue;
            try
            {
                // Load or marshalling failures, such as a missing DLL or entry point, surface here
                // as exceptions and are turned into false below.
                iReturnValue = WNetAddConnection2A(lpnr, strParLpPassword, strParLpUserName, intParDwFlags);
            }
            catch (Exception e)
            {
                return false;
            }
            
            if (iReturnValue != 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public static bool NetCancelConnection(string strLpName, bool blnParForce)
        {
            int iReturnValue;
            try
            {
                // Passes 0 as the flags argument; blnParForce decides whether the connection is
                // dropped even when files on it are still open.
                iReturnValue = WNetCancelConnection2(strLpName, 0, blnParForce);
            }
            catch (Exception e)
            {
                return false;
            }
            if (iReturnValue != 0)
            {
                return false;
            }
            else
            {
                return true;
            }

        }

    }
}
