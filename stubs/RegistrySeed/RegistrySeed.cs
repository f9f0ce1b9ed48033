/*
 * Stand-in for the server's own registry content: writes into Mono's registry (under
 * MONO_REGISTRY_PATH) the values the updater reads, under the keys it reads them from through
 * Library's constants, plus the RunOnce key every Windows has. Value names are upper case, as
 * Library.regRead asks for them. "R1" or "R2" picks the server's layout; "noprereq" leaves out
 * what the "Update Application" checks of the release media look for.
 * Usage: RegistrySeed.exe R1|R2 [noprereq]
 */
using System;
using Microsoft.Win32;
using IXVEVO.SR.Utility;

namespace IXVEVO.SR.Stubs
{
    public static class RegistrySeed
    {
        public static int Main(string[] args)
        {
            Seed(args.Length > 0 ? args[0] : "R1", Array.IndexOf(args, "noprereq") < 0);
            return 0;
        }

        public static void Seed(string strServerType, bool blnPrerequisites)
        {
            bool blnR2 = strServerType == "R2";
            foreach (string strVersionsKey in new string[] { Library._strRebrandedPlatformRegSubKey, Library._strNonRebrandedPlatformRegSubKey })
            {
                Write(strVersionsKey, "BASE", blnR2 ? "IXVEVO Storage Server 500" : "IXVEVO Storage Server 200");
                Write(strVersionsKey, "BUILD", "Build 3.2.1");
                Write(strVersionsKey, "NAS", blnR2 ? "Windows Storage Server 2003 R2" : "Windows Storage Server 2003: Standard Edition");
                Write(strVersionsKey, "SWNWEBUI", "IXVEVO Storage Server WebUI: 3.5.0.12");
                Write(strVersionsKey, "SR", "Service Release: 6.1");
                if (blnPrerequisites)
                    Write(strVersionsKey, Library._strUpdateApplicationRegString.ToUpper(), "1.0.0.0");
            }
            Write(Library._strSfuRegSubKey, "CURRENT_RELEASE", "3.5");
            Write(Library._strServerTypeRegString, "EDITION", "2");
            Write(Library._strMMCRegString, "TYPE", "Storage.Management.SnapIn, Storage.Management, Version=2.1.0.0, Culture=neutral");
            if (blnPrerequisites)
            {
                Write(Library._strUpdaterRegSubKey, "ROMCHECK", "2.1");
                Write(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CSDVERSION", "Service Pack 1");
            }
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce").Close();
        }

        private static void Write(string strKey, string strName, string strValue)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(strKey.Replace(@"HKEY_LOCAL_MACHINE\", "")))
            {
                key.SetValue(strName, strValue);
            }
        }
    }
}
