/*
 * Asks native libraries what kind of storage appliance the machine is and reads version and
 * identity strings. Each platform property gives the native function a one-element int array as an
 * out slot and casts the returned int to EROMCheckReturnConstants. Any status other than RC_OK
 * goes to throwException, which always throws a RomCheckException; otherwise a nonzero slot means
 * true. The string properties follow the same status path with a 255-character buffer and keep the
 * text before the first NUL. The update-application version comes from the registry instead:
 * _isRebrandedPlatform picks the key, and any failure returns null.
 */
using System;
using System.Management;
using System.ServiceProcess;
using System.Runtime.InteropServices;


namespace IXVEVO.SR.Utility
{
    /// <summary>
    /// The native int is cast straight to this enum, so each member value must equal the code the
    /// library returns. A code not listed here still casts without error and reaches throwException
    /// as an unnamed value.
    /// </summary>
    public enum EROMCheckReturnConstants
    {
        RC_OK = 0,                  // No error
        RC_E_HARDWARECFG = 101,     // Failed to get hardware info
        RC_E_COM_INITIALIZE = 10101,// Failed to init COM interface
        RC_E_WMI_CONNECT = 10102,   // Failed to connect to Wmi
        RC_E_WMI_QUERY = 10103,     // Failed to query Wmi
        RC_E_NO_MEM = 10104         // Out of memory
    };

    /// <summary>
    /// Summary description for ROMCheckAPIs.
    /// </summary>
    public class ROMCheckAPIs
    {
        /// <summary>
        /// Returns its answer directly as an int rather than as a status plus an out slot;
        /// _isRebrandedPlatform below interprets it.
        /// </summary>
        [DllImport("maps.dll")]
        static extern int isRebrandedPlatform();

        /// <summary>
        /// Exposed to callers as is, with none of the status checking or exception mapping that the
        /// pssver.dll wrappers add.
        /// </summary>
        [DllImport("maps.dll")]
        public extern static string mapProductIdToPlatformName( string strParProductId );
        //-----------------------------------------
        // DllImport statements here, copied to user-defined public methods
        //-----------------------------------------

        //--------------------------------------------
        // See if ROM has correct platform information
        //--------------------------------------------
        [DllImport("pssver.dll")]
        private static extern int IsNasPlatform([In, Out, MarshalAs(UnmanagedType.LPArray)] int[] isNasBox);
        /// <summary>
        /// Always throws, so a caller never gets past this call at run time; the message is the
        /// caller's prefix plus a text for the code. RC_OK and RC_E_COM_INITIALIZE have no branch
        /// of their own and fall through to the unknown-error message, as does any unlisted code.
        /// </summary>
        private static void throwException(EROMCheckReturnConstants retVal, string strPrefix)
        {
            if (retVal == EROMCheckReturnConstants.RC_E_HARDWARECFG)
                throw new RomCheckException(strPrefix + " : Hardware CFG");
            if (retVal == EROMCheckReturnConstants.RC_E_NO_MEM)
                throw new RomCheckException(strPrefix + " : No memory");
            if (retVal == EROMCheckReturnConstants.RC_E_WMI_CONNECT)
                throw new RomCheckException(strPrefix + " : WMI Connection Error");
            if (retVal == EROMCheckReturnConstants.RC_E_WMI_QUERY)
                throw new RomCheckException(strPrefix + " : WMI Query Error");
            throw new RomCheckException(strPrefix + " : Unknown Error");
        }

        public static bool _isNasPlatform
        {
            get
            {
                // The native function writes its answer into element 0 through the In/Out array,
                // which leaves the return value free for the status code.
                int[] isNasBox = new int[1];
                // The cast accepts any status value, listed or not; only RC_OK lets the property
                // go on to read the slot.
                EROMCheckReturnConstants retVal = (EROMCheckReturnConstants) IsNasPlatform(isNasBox);
                if (retVal != EROMCheckReturnConstants.RC_OK)
                    throwException(retVal, "_isNasPlatform");
                // Any nonzero value counts as true, not only 1.
                if (isNasBox[0] != 0)
                    return true;
                else
                    return false;
            }
        }

        [DllImport("pssver.dll")]
        private static extern int IsIscsiPlatform([In, Out, MarshalAs(UnmanagedType.LPArray)] int[] isIscsi);
        
        /// <summary>
        /// As with _isNasPlatform, a failing call throws instead of returning false, so a caller
        /// that probes several platform types needs to handle the exception around each property.
        /// </summary>
        public static bool _isIscsiPlatform
        {
            get 
            {
                int[] isIscsi = new int[1];
                EROMCheckReturnConstants retVal = (EROMCheckReturnConstants) IsIscsiPlatform(isIscsi);
                if (retVal != EROMCheckReturnConstants.RC_OK)
                    throwException(retVal, "_isIscsiPlatform");
                if (isIscsi[0] != 0)
                    return true;
                else
                    return false;
            }
        }

        [DllImport("pssver.dll")]
        private static extern int IsAsmPlatform([In, Out, MarshalAs(UnmanagedType.LPArray)] int[] isAsm);
        
        public static bool _isAsmPlatform
        {
            get 
            {
                int[] isAsm = new int[1];
                EROMCheckReturnConstants retVal = (EROMCheckReturnConstants)IsAsmPlatform(isAsm);
                if (retVal != EROMCheckReturnConstants.RC_OK)
                    throwException(retVal, "_isAsmPlatform");
                if (isAsm[0] != 0)
                    return true;
                else
                    return false;
            }
        }

        [DllImport("pssver.dll")]
        private static extern int IsSmartarrayPlatform([In, Out, MarshalAs(UnmanagedType.LPArray)] int[] isSmartarray);
        
        public static bool _isSmartarrayPlatform
        {
            get 
            {
                int[] isSmartarray = new int[1];
                EROMCheckReturnConstants retVal = (EROMCheckReturnConstants)IsSmartarrayPlatform(isSmartarray);
                if (retVal != EROMCheckReturnConstants.RC_OK)
                    throwException(retVal, "_isSmartarrayPlatform");
                if (isSmartarray[0] != 0)
                    return true;
                else
                    return false;
            }
        }       

        [DllImport("pssver.dll")]
        private static extern int IsPrintAppliancePlatform([In, Out, MarshalAs(UnmanagedType.LPArray)] int[] isPrintAppliance);
        
        /// <summary>
        /// Same status-then-slot pattern; the exception message carries the
        /// _isPrintAppliancePlatform prefix so the failing query can be identified.
        /// </summary>
        public static bool _isPrintAppliancePlatform
        {
            get 
            {
                int[] isPrintAppliance = new int[1];
                EROMCheckReturnConstants retVal = (EROMCheckReturnConstants)IsPrintAppliancePlatform(isPrintAppliance);
                if (retVal != EROMCheckReturnConstants.RC_OK)
                    throwException(retVal, "_isPrintAppliancePlatform");
                if (isPrintAppliance[0] != 0)
                    return true;
                else
                    return false;
            }
        }
        
        [DllImport("pssver.dll")]
        private static extern int IsDPSSPlatform([In, Out, MarshalAs(UnmanagedType.LPArray)] int[] isDPSS);

        public static bool _isDPSSPlatform
        {
            get
            {
                int[] isDPSS = new int[1];
                EROMCheckReturnConstants retVal = (EROMCheckReturnConstants)IsDPSSPlatform(isDPSS);
                if (retVal != EROMCheckReturnConstants.RC_OK)
                    throwException(retVal, "_isDPSSPlatform");
                if (isDPSS[0] != 0)
                    return true;
                else
                    return false;
            }
        }

        [DllImport("pssver.dll")]
        private static extern int IsClusteredGatewayPlatform([In, Out, MarshalAs(UnmanagedType.LPArray)] int[] isClusteredGateway);

        public static bool _isClusteredGatewayPlatform
        {
            get
            {
                int[] isClusteredGateway = new int[1];
                EROMCheckReturnConstants retVal = (EROMCheckReturnConstants)IsClusteredGatewayPlatform(isClusteredGateway);
                if (retVal != EROMCheckReturnConstants.RC_OK)
                    throwException(retVal, "_isClusteredGatewayPlatform");
                if (isClusteredGateway[0] != 0)
                    return true;
                else
                    return false;
            }
        }

        //---------------------------------------------------------------
        // Get various version-related information, put in prose, by caller
        //---------------------------------------------------------------

        // Version of ROMCheck Update App
        public static string _getVersionOfUpdateApplication
        {
            get 
            {
                try
                {
                    // The rebranded check can throw RomCheckException itself; the catch below
                    // turns that into null as well.
                    if( ROMCheckAPIs._isRebrandedPlatform )
                    {
                    return Library.regRead(Library._strUpdateApplicationRegString, Library._strRebrandedPlatformRegSubKey);
                    }
                    // Platforms that are not rebranded read the same value name under a second
                    // registry key.
                    return Library.regRead(Library._strUpdateApplicationRegString, Library._strNonRebrandedPlatformRegSubKey);
                }
                catch (Exception)
                {
                    // Any failure yields null rather than an exception, so callers must test the
                    // result for null.
                    return null;
                }
            }
        }

        // Version of ROM Check dll
        [DllImport("pssver.dll")]
        private static extern int GetVersionOfDll([In, Out, MarshalAs(UnmanagedType.LPArray)] char[] version);

        public static string _getVersionOfROMCheckDll
        {
            get 
            {
                // The native side writes into this fixed 255-element buffer; a new char array is
                // zero-filled, so any tail the native side leaves untouched is NUL characters.
                char[] version = new char[255];
                EROMCheckReturnConstants retVal = (EROMCheckReturnConstants)GetVersionOfDll(version);
                if (retVal != EROMCheckReturnConstants.RC_OK)
                    throwException(retVal, "_getVersionOfDll");

                // Keeps the text before the first NUL. For a buffer holding "1.2" followed by
                // zeros, Split yields "1.2" plus a run of empty strings, and element 0 is "1.2".
                // If all 255 slots are filled with no NUL, the whole buffer is returned.
                return new string(version).Split('\0')[0];
            }
        }

        // Platform name
        [DllImport("pssver.dll")]
        private static extern int GetPlatformName([In, Out, MarshalAs(UnmanagedType.LPArray)] char[] name);

        public static string _getPlatformName
        {
            get 
            {
                // Same fixed buffer, status check and NUL trim as the DLL version, with
                // _getPlatformName as the exception prefix.
                char[] name = new char[255];
                EROMCheckReturnConstants retVal = (EROMCheckReturnConstants)GetPlatformName(name);
                if (retVal != EROMCheckReturnConstants.RC_OK)
                    throwException(retVal, "_getPlatformName");

                return new string(name).Split('\0')[0];
            }
        }

        // ProductID
        [DllImport("pssver.dll")]
        private static extern int GetProductId([In, Out, MarshalAs(UnmanagedType.LPArray)] char[] value);

        public static string _getProductId
        {
            get 
            {
                // The product id is read the same way, so it is limited to what fits in the
                // 255-character buffer before the trim.
                char[] value = new char[255];
                EROMCheckReturnConstants retVal = (EROMCheckReturnConstants)GetProductId(value);
                if (retVal != EROMCheckReturnConstants.RC_OK)
                    throwException(retVal, "_getProductId");

                return new string(value).Split('\0')[0];
            }
        }

        //For ProLiant Storage Server box check
        public static bool _isRebrandedPlatform
        {
            get 
            {
                // Only 0 and 1 are accepted. Any other value throws RomCheckException directly
                // instead of going through throwException, so its message never names an
                // EROMCheckReturnConstants code.
                int retVal = isRebrandedPlatform();
                if(retVal == 0)
                    return false;
                else if(retVal == 1)
                    return true;
                else
                    throw new RomCheckException("_isRebrandedPlatform: Unknow error.");
            }
        }
    }
}
