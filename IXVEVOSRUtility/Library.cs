/*
 * Provides static helpers that read and probe registry keys given as full hive-prefixed paths,
 * queue a directory for removal through a RunOnce entry, pick a volume with enough free space and
 * build an empty staging tree there, and total a directory's file sizes. getDirSize returns bytes,
 * while createTempSrLocation compares its required size in MiB, so a byte count must be divided by
 * 1048576 before it is passed on. The constants hold the paths, file names, culture names and
 * registry paths the program shares. Failures surface as the exception types declared alongside,
 * or as DebugLog entries.
 */
using System;
using System.Management;
using System.Security.AccessControl;
using Microsoft.Win32;
using System.IO;
using System.Collections;

namespace IXVEVO.SR.Utility
{
    public class Library
    {
        /// <summary>
        /// Reads a named value as a string from a key given as a full path such as
        /// "HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\ServerAppliance", which opens
        /// "SOFTWARE\Microsoft\ServerAppliance" under LocalMachine. A path with no hive prefix is
        /// opened as it stands under LocalMachine. A missing key throws a plain Exception naming
        /// the path, and a missing value throws LibraryException.
        /// </summary>
        public static string regRead(string strParKeyName, string strParSubKey)
        {
            RegistryKey rkBaseKey = Microsoft.Win32.Registry.LocalMachine;
            // The first segment is upper-cased before matching, so "hkey_current_user\..." also
            // selects CurrentUser. Split with a limit of 2 removes only the hive name and keeps
            // any further backslashes in the remainder.
            switch (strParSubKey.Split('\\').GetValue(0).ToString().ToUpper())
            {
                case "HKEY_CLASSES_ROOT":
                    rkBaseKey = Microsoft.Win32.Registry.ClassesRoot;
                    strParSubKey = strParSubKey.Split(new char[] { '\\' }, 2).GetValue(1).ToString();
                    break;
                case "HKEY_CURRENT_USER":
                    rkBaseKey = Microsoft.Win32.Registry.CurrentUser;
                    strParSubKey = strParSubKey.Split(new char[] { '\\' }, 2).GetValue(1).ToString();
                    break;
                case "HKEY_LOCAL_MACHINE":
                    rkBaseKey = Microsoft.Win32.Registry.LocalMachine;
                    strParSubKey = strParSubKey.Split(new char[] { '\\' }, 2).GetValue(1).ToString();
                    break;
                case "HKEY_USERS":
                    rkBaseKey = Microsoft.Win32.Registry.Users;
                    strParSubKey = strParSubKey.Split(new char[] { '\\' }, 2).GetValue(1).ToString();
                    break;
                case "HKEY_CURRENT_CONFIG":
                    rkBaseKey = Microsoft.Win32.Registry.CurrentConfig;
                    strParSubKey = strParSubKey.Split(new char[] { '\\' }, 2).GetValue(1).ToString();
                    break;
            }

            RegistryKey rkSubKey = rkBaseKey.OpenSubKey(strParSubKey);
            if (rkSubKey == null)
            {
                throw new Exception("Registry \"" + strParSubKey + "\" does not exists");
            }
            try
            {
                // The value name is upper-cased, which still matches because registry value names
                // ignore case. A missing value makes GetValue return null, and calling ToString on
                // it throws; the catch turns that into a LibraryException with no message, and
                // finally still closes the key.
                return rkSubKey.GetValue(strParKeyName.ToUpper()).ToString();
            }
            catch (Exception)
            {
                throw new LibraryException();
            }
            finally
            {
                rkSubKey.Close();
            }
        }

        /// <summary>
        /// Returns whether a key given by a full path exists, opening it read-only and closing it
        /// at once. Unlike regRead, the hive name must match in exact case, so a lower-case prefix
        /// is not recognised and the whole path is looked up under LocalMachine.
        /// </summary>
        private static bool regKeyExists(string strParSubKey)
        {
            RegistryKey rkBaseKey = Microsoft.Win32.Registry.LocalMachine;
            switch (strParSubKey.Split('\\').GetValue(0).ToString())
            {
                case "HKEY_CLASSES_ROOT":
                    rkBaseKey = Microsoft.Win32.Registry.ClassesRoot;
                    strParSubKey = strParSubKey.Replace("HKEY_CLASSES_ROOT\\", "");
                    break;
                case "HKEY_CURRENT_USER":
                    rkBaseKey = Microsoft.Win32.Registry.CurrentUser;
                    strParSubKey = strParSubKey.Replace("HKEY_CURRENT_USER\\", "");
                    break;
                case "HKEY_LOCAL_MACHINE":
                    rkBaseKey = Microsoft.Win32.Registry.LocalMachine;
                    strParSubKey = strParSubKey.Replace("HKEY_LOCAL_MACHINE\\", "");
                    break;
                case "HKEY_USERS":
                    rkBaseKey = Microsoft.Win32.Registry.Users;
                    strParSubKey = strParSubKey.Replace("HKEY_USERS\\", "");
                    break;
                case "HKEY_CURRENT_CONFIG":
                    rkBaseKey = Microsoft.Win32.Registry.CurrentConfig;
                    strParSubKey = strParSubKey.Replace("HKEY_CURRENT_CONFIG\\", "");
                    break;
            }

            RegistryKey rkSubKey = rkBaseKey.OpenSubKey(strParSubKey, false);
            if (rkSubKey == null)
            {
                return false;
            }
            rkSubKey.Close();
            return true;
        }

        /// <summary>
        /// Adds a RunOnce value under LocalMachine whose command removes strTempDir and everything
        /// in it, which Windows runs at the next start-up. Each call picks an unused value name,
        /// either "cleanup" or "cleanup" plus a number, so entries already queued are kept.
        /// </summary>
        public static void regWrite(string strTempDir)
        {
            string nameCleanup = null;
            string[] nameRunOnceKeys;
            ArrayList nameRunOnceKeysList = new ArrayList();
            ArrayList nameCleanupList = new ArrayList();
            RegistryKey rkRunOnceSubKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce", true);
            nameRunOnceKeys = rkRunOnceSubKey.GetValueNames();

            foreach (string name in nameRunOnceKeys)
            {
                nameRunOnceKeysList.Add(name);
            }
            for (int intCounter = 0; intCounter <= nameRunOnceKeysList.Count - 1; intCounter++)
            {
                if (nameRunOnceKeysList[intCounter].ToString().StartsWith("cleanup"))
                {
                    nameCleanupList.Add(nameRunOnceKeysList[intCounter]);
                }
            }
            if (nameCleanupList.Count == 0)
            {
                nameCleanup = "cleanup";
            }
            else
            {
                // The new number follows the last collected name, in the order GetValueNames
                // returned. A bare "cleanup" ends in "p" and gives "cleanup1". For "cleanup3",
                // removing the seven-character prefix leaves "3", so the result is "cleanup4".
                if (nameCleanupList[nameCleanupList.Count - 1].ToString().EndsWith("p"))
                {
                    nameCleanup = "cleanup" + 1;
                }
                else
                {
                    // A suffix that is not an integer, as in "cleanupOld", makes int.Parse throw
                    // FormatException, and no value is written.
                    string strTempName = nameCleanupList[nameCleanupList.Count - 1].ToString().Remove(0, 7);
                    int intTempName = int.Parse(strTempName) + 1;
                    nameCleanup = "cleanup" + intTempName;
                }
                // A name already taken is passed over, for example when the bare "cleanup" is
                // listed after "cleanup1".
                while (nameCleanupList.Contains(nameCleanup))
                {
                    nameCleanup = "cleanup" + (int.Parse(nameCleanup.Remove(0, 7)) + 1);
                }
            }

            // The path is quoted, so a directory whose name contains spaces is still removed as
            // one argument, quietly and together with its subtree.
            if (rkRunOnceSubKey != null) rkRunOnceSubKey.SetValue(nameCleanup, "cmd /c rmdir /s /q \"" + strTempDir + "\"");
            if (rkRunOnceSubKey != null) rkRunOnceSubKey.Close();
        }

        /// <summary>
        /// Picks the first volume that passes the space checks and creates a directory named by a
        /// new GUID at its root, for example "D:\" followed by the GUID. Into it go only the names
        /// of strParPath's immediate subdirectories, with no files and no deeper levels, and the
        /// new path is returned. A missing strParPath throws InvalidPathException; if no volume
        /// qualifies, NotEnoughSpaceOnSystemException is thrown.
        /// </summary>
        public static string createTempSrLocation(string strParPath, long intReqdSpace)
        {
            string strTemp = null;
            string strStgSrPath = null;
            if (!Directory.Exists(strParPath))
            {
                throw new InvalidPathException();
            }
            try
            {
                // Fetch Logical disks in the system
                ManagementClass manageClass;
                manageClass = new ManagementClass("Win32_Volume");
                foreach (ManagementObject mngmntObjVolume in manageClass.GetInstances())
                {
                    if (mngmntObjVolume.GetPropertyValue("FreeSpace") != null)
                    {
                        string strFreeSpace = mngmntObjVolume.GetPropertyValue("FreeSpace").ToString();
                        if (strFreeSpace != null)
                        {
                            // FreeSpace is given in bytes, and integer division yields whole MiB:
                            // 5,500,000,000 bytes become 5245. The next test then requires
                            // strictly more than intReqdSpace.
                            long intFreeSpace = (long.Parse(strFreeSpace) / 1048576);
                            if (intReqdSpace < intFreeSpace)
                            {
                                object driveLetter = mngmntObjVolume.GetPropertyValue("DriveLetter");
                                if (driveLetter != null)
                                {
                                    try
                                    {
                                        // The system drive qualifies only if it keeps
                                        // _intMinSpaceOnSystemDrive spare beyond the request. With
                                        // 500 required and 2300 free, 500 + 2000 = 2500 exceeds
                                        // 2300, so that volume is skipped.
                                        if (Environment.GetEnvironmentVariable("systemdrive") == driveLetter.ToString())
                                        {
                                            if (intReqdSpace + Library._intMinSpaceOnSystemDrive > intFreeSpace)
                                            { 
                                                continue; 
                                            }
                                        }
                                    }
                                    catch (ArgumentNullException argEx)
                                    {
                                        // A failure in the system-drive check is only logged as a
                                        // warning, and the volume is still chosen below.
                                        DebugLog.addWarningEvent("", "s", String.Format("Exception while strSystemDrive comparison {0}-{1}", argEx.GetType().Name, argEx.Message));
                                    }
                                    catch (System.Security.SecurityException secEx)
                                    {
                                        DebugLog.addWarningEvent("", "s", String.Format("Exception while strSystemDrive comparison {0}-{1}", secEx.GetType().Name, secEx.Message));
                                    }
                                    catch (Exception ex)
                                    {
                                        DebugLog.addWarningEvent("", "s", String.Format("Exception while strSystemDrive comparison {0}-{1}", ex.GetType().Name, ex.Message));
                                    }

                                    strTemp = driveLetter.ToString();
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.addErrorEvent("createTempSrLocation", "s", String.Format("Coudn't fetch 'FreeSpace' Property value at Win32_Volume"));
                throw ex;
            }


            if (strTemp == null)
            {
                throw new NotEnoughSpaceOnSystemException();
            }
            // DriveLetter has the form "D:", so a backslash is added to place the GUID folder at
            // the drive's root.
            if (!(strTemp.EndsWith(@"\")))
            {
                strTemp = String.Format(@"{0}\", strTemp);
            }
            strStgSrPath = String.Format(@"{0}{1}", strTemp, System.Guid.NewGuid().ToString());
            Directory.CreateDirectory(strStgSrPath);

            try
            {
                // Removing strParPath from each full path leaves the relative folder name. If any
                // creation fails, the partly built staging directory is deleted and the error
                // rethrown; a failure of that deletion is ignored.
                string[] strFolders = Directory.GetDirectories(strParPath);
                foreach (string strFolder in strFolders)
                {
                    string strSubDirPath = strFolder.Replace(strParPath, "");
                    Directory.CreateDirectory(string.Format(@"{0}\{1}", strStgSrPath, strSubDirPath));
                }
            }
            catch (Exception ex)
            {
                //Cleanup folder created
                try
                {
                    Directory.Delete(strStgSrPath, true);
                }
                catch (Exception)
                {
                    //unable to cleanup folder
                }
                DebugLog.addErrorEvent("createTempSrLocation", "s", "Error while creating Sub Directory");
                throw ex;
            }
            return strStgSrPath;
        }

        /// <summary>
        /// Returns the total size in bytes of all files under strParDirPath, summing each level's
        /// files and then recursing into each subdirectory. Any exception is swallowed, and the sum
        /// gathered so far at that level is returned, so a missing path gives 0.
        /// </summary>
        public static long getDirSize(string strParDirPath)
        {
            long intDirSize = 0;
            try
            {
                // Calculate Files Size
                foreach (string strFilePath in Directory.GetFiles(strParDirPath))
                {
                    FileInfo objFileInfo = new FileInfo(strFilePath);
                    intDirSize += objFileInfo.Length;
                }

                // Calculate Sub-Directories Size using recursion
                foreach (string strSubDirPath in Directory.GetDirectories(strParDirPath))
                {
                    intDirSize += getDirSize(strSubDirPath);
                }
            }
            catch (Exception)
            {
            }

            return intDirSize;
        }

        public const string _strEnCultureString = "en-US";
        public const string _strJpCultureString = "ja-JP";
        public const string _strRelativeManifestPath = @"IXVEVO\Update";
        public const string _strRemoteManifestFileName = "RemoteManifest.xml";
        public const string _strLocalManifestFileName = "LocalManifest.xml";
        public const string _strInstallerDirPath = @"IXVEVO\ServiceRelease";
        public const string _strInstallerFileName = @"setup.exe";
        /// <summary>
        /// Each registry path starts with a hive name, so it can be passed straight to regRead.
        /// _strServerTypeRegString and _strUpdaterRegSubKey hold the same path.
        /// </summary>
        public const string _strRebrandedPlatformRegSubKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Velvito-Calmelix\ProLiant Storage Server\Versions";
        public const string _strNonRebrandedPlatformRegSubKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Velvito-Calmelix\StorageWorks NAS\Versions";
        public const string _strSfuRegSubKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Services For Unix";
        public const string _strUpdaterRegSubKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\ServerAppliance";
        public const string _strUpdateApplicationRegString = @"IXVEVO Service Release UpdateApp";
        public const string _strServerTypeRegString = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\ServerAppliance";
        public const string _strMMCRegString = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\MMC\SnapIns\FX:{bf1b0832-e1d8-11d9-8bde-f66bad1e3f3a}";
        /// <summary>
        /// Spare space in MiB, the same unit as the converted FreeSpace figure, that the system
        /// drive must keep beyond the requested amount.
        /// </summary>
        private const int _intMinSpaceOnSystemDrive = 2000;
    }

}
