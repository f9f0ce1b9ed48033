/*
 * Tests the utility library one call at a time: the progress bar's range rules and step callback,
 * the ROM queries and their errors, registry reads and RunOnce writes, and staging folders. It
 * also covers folder sizes, the debug log, localized text, restart, delete-after-restart and share
 * connections. The constructor resets the ROM to the NAS image for every test, so tests that
 * switch it do not switch back. Tests that change the culture, an environment variable or the
 * update application registry value restore them before ending.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Threading;
using IXVEVO.SR.serverInfo;
using IXVEVO.SR.Utility;
using Microsoft.Win32;
using Xunit;

namespace IXVEVOSR.Tests
{
    /// <summary>The utility library: the calls the program makes and those it leaves to others.</summary>
    public class UtilityTests
    {
        public UtilityTests() { Host.Ensure(); Host.Rom(Host.NasRom); }

        [Fact]
        public void SmoothProgressBar_KeepsMinimumValueMaximumInOrder()
        {
            SmoothProgressBar1 bar = new SmoothProgressBar1();
            // -5 is raised to the minimum of 0. Then 150 is cut to the maximum of 100, and
            // lowering the maximum to 60 pulls Value down with it.
            bar.Minimum = -5;
            Assert.Equal(0, bar.Minimum);
            bar.Value = 150;
            Assert.Equal(100, bar.Value);
            bar.Maximum = 60;
            Assert.Equal(60, bar.Value);
            // A minimum of 80 above the maximum of 60 is held at 60. A maximum of 10 below the
            // minimum of 60 is held at 60 too.
            bar.Minimum = 80;
            Assert.Equal(60, bar.Minimum);
            bar.Maximum = 10;
            Assert.Equal(60, bar.Maximum);
            bar.Minimum = 20;
            // With the minimum back at 20, a value of 5 is raised to 20.
            bar.Value = 5;
            Assert.Equal(20, bar.Value);
        }

        [Fact]
        public void SmoothProgressBar_PerformStepGoesThroughValueAndItsCallback()
        {
            SmoothProgressBar1 bar = new SmoothProgressBar1();
            int calls = 0;
            bar._valueChange = () => calls++;
            // The default step is 0, so the value stays at 0, but the callback still fires, giving
            // one of the four counted calls.
            bar.PerformStep();
            Assert.Equal(0, bar.Value);
            bar.Step = 40;
            // With a step of 40 the value goes 40, 80, then 120, which is cut to 100.
            bar.PerformStep();
            bar.PerformStep();
            bar.PerformStep();
            Assert.Equal(100, bar.Value);
            Assert.Equal(4, calls);
            bar.Step = -30;
            // Negative steps count down: 100 - 30 = 70.
            bar.PerformStep();
            Assert.Equal(70, bar.Value);
        }

        [Fact]
        public void RomCheck_AnswersFromTheMachinesRom()
        {
            Assert.True(ROMCheckAPIs._isNasPlatform);
            Assert.True(ROMCheckAPIs._isSmartarrayPlatform);
            Assert.False(ROMCheckAPIs._isIscsiPlatform || ROMCheckAPIs._isAsmPlatform || ROMCheckAPIs._isPrintAppliancePlatform
                || ROMCheckAPIs._isDPSSPlatform || ROMCheckAPIs._isClusteredGatewayPlatform || ROMCheckAPIs._isRebrandedPlatform);
            Assert.Equal("IX-200", ROMCheckAPIs._getProductId);
            Assert.Equal("IXVEVO Storage Server 200", ROMCheckAPIs._getPlatformName);
            Assert.Equal("2.1.0.4", ROMCheckAPIs._getVersionOfROMCheckDll);
            Assert.Equal("IXVEVO NAS 500", ROMCheckAPIs.mapProductIdToPlatformName("IX-500"));
            // An unknown product id maps to null instead of throwing.
            Assert.Null(ROMCheckAPIs.mapProductIdToPlatformName("IX-999"));
        }

        [Fact]
        public void RomCheck_UnreadableRomThrowsRomCheckException()
        {
            Host.Rom(Path.Combine(Host.Work, "no.rom"));
            // Each query puts its own name in front of the error text. _isRebrandedPlatform uses a
            // different message, and the update application version answers null instead of
            // throwing.
            Assert.Equal("_isNasPlatform : Hardware CFG", Assert.Throws<RomCheckException>(() => ROMCheckAPIs._isNasPlatform).Message);
            Assert.Equal("_getProductId : Hardware CFG", Assert.Throws<RomCheckException>(() => ROMCheckAPIs._getProductId).Message);
            Assert.Equal("_isRebrandedPlatform: Unknow error.", Assert.Throws<RomCheckException>(() => ROMCheckAPIs._isRebrandedPlatform).Message);
            Assert.Null(ROMCheckAPIs._getVersionOfUpdateApplication);
        }

        [Theory]
        [InlineData(EROMCheckReturnConstants.RC_E_HARDWARECFG, "p : Hardware CFG")]
        [InlineData(EROMCheckReturnConstants.RC_E_NO_MEM, "p : No memory")]
        [InlineData(EROMCheckReturnConstants.RC_E_WMI_CONNECT, "p : WMI Connection Error")]
        [InlineData(EROMCheckReturnConstants.RC_E_WMI_QUERY, "p : WMI Query Error")]
        [InlineData(EROMCheckReturnConstants.RC_E_COM_INITIALIZE, "p : Unknown Error")]
        public void RomCheck_EachReturnCodeHasItsMessage(EROMCheckReturnConstants code, string message)
        {
            // throwException is private, so it is reached through reflection. Invoke wraps what it
            // throws in TargetInvocationException, and the RomCheckException is read from
            // InnerException.
            MethodInfo throwException = typeof(ROMCheckAPIs).GetMethod("throwException", BindingFlags.NonPublic | BindingFlags.Static);
            TargetInvocationException thrown = Assert.Throws<TargetInvocationException>(() => throwException.Invoke(null, new object[] { code, "p" }));
            Assert.Equal(message, Assert.IsType<RomCheckException>(thrown.InnerException).Message);
        }

        [Fact]
        public void UpdateApplicationVersion_IsReadUnderLibrarysVersionsKeyOfThePlatform()
        {
            Assert.Equal("1.0.0.0", ROMCheckAPIs._getVersionOfUpdateApplication);
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Library._strRebrandedPlatformRegSubKey.Replace(@"HKEY_LOCAL_MACHINE\", ""), true))
            {
                key.SetValue(Library._strUpdateApplicationRegString.ToUpper(), "2.0.0.0");
                Host.Rom(Host.RomWith("Rebranded=1"));
                Assert.Equal("2.0.0.0", ROMCheckAPIs._getVersionOfUpdateApplication);
                key.SetValue(Library._strUpdateApplicationRegString.ToUpper(), "1.0.0.0");
            }
        }

        [Fact]
        public void RegRead_TakesTheHiveFromThePathAndReportsWhatIsMissing()
        {
            // The hive prefix may be given or left out, and both the name and the path match
            // regardless of case.
            Assert.Equal("3.5", Library.regRead("Current_Release", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Services For Unix"));
            Assert.Equal("3.5", Library.regRead("current_release", @"hkey_local_machine\SOFTWARE\Microsoft\Services For Unix"));
            Assert.Equal("3.5", Library.regRead("Current_Release", @"SOFTWARE\Microsoft\Services For Unix"));
            // A missing key throws a plain Exception naming the subkey without its hive. A missing
            // value in an existing key throws LibraryException instead.
            Assert.Equal("Registry \"SOFTWARE\\Nothing\" does not exists",
                Assert.Throws<Exception>(() => Library.regRead("X", @"HKEY_LOCAL_MACHINE\SOFTWARE\Nothing")).Message);
            Assert.Throws<LibraryException>(() => Library.regRead("Nothing", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Services For Unix"));
        }

        [Fact]
        public void RegWrite_NumbersTheRunOnceCleanupEntries()
        {
            // Opened afresh around each call: Mono drops the other open handles of a key that regWrite closes.
            Func<RegistryKey> runOnce = () => Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce", true);
            // Clears RunOnce so numbering starts from a known empty key.
            using (RegistryKey key = runOnce())
                foreach (string name in key.GetValueNames())
                    key.DeleteValue(name);
            Library.regWrite(@"\staging one");
            using (RegistryKey key = runOnce())
                Assert.Equal("cmd /c rmdir /s /q \"\\staging one\"", key.GetValue("cleanup"));
            // The first entry takes the plain name "cleanup", and the second becomes "cleanup1".
            Library.regWrite(@"\staging two");
            using (RegistryKey key = runOnce())
            {
                Assert.Equal("cmd /c rmdir /s /q \"\\staging two\"", key.GetValue("cleanup1"));
                key.DeleteValue("cleanup");
                key.DeleteValue("cleanup1");
                key.SetValue("cleanup4", "x");
            }
            // With only cleanup4 left, the next entry is cleanup5. The number goes one past the
            // highest present rather than into the freed cleanup or cleanup1.
            Library.regWrite(@"\staging three");
            using (RegistryKey key = runOnce())
                Assert.NotNull(key.GetValue("cleanup5"));
        }

        [Fact]
        public void CreateTempSrLocation_StagesOnTheFirstVolumeWithRoom()
        {
            long needed = 1;
            // Works out the expected volume the same way: the first Win32_Volume with more than
            // the needed megabytes free, taken as its drive letter with one trailing backslash.
            string volume = new ManagementClass("Win32_Volume").GetInstances().Cast<ManagementObject>()
                .Where(v => Convert.ToInt64(v.GetPropertyValue("FreeSpace")) / 1048576 > needed)
                .Select(v => v.GetPropertyValue("DriveLetter").ToString().TrimEnd('\\') + "\\").First();
            string staging = Library.createTempSrLocation(Host.ShareMedia + "\\", needed);
            try
            {
                Assert.StartsWith(volume, staging);
                Assert.True(Directory.Exists(staging));
                // The staging folder holds one subfolder once the media is copied in.
                Assert.Single(Directory.GetDirectories(staging));
            }
            finally
            {
                Directory.Delete(staging, true);
            }
            // long.MaxValue / 2 megabytes fits on no volume, so the call throws instead of
            // staging.
            Assert.Throws<NotEnoughSpaceOnSystemException>(() => Library.createTempSrLocation(Host.ShareMedia, long.MaxValue / 2));
            // A source folder that does not exist throws InvalidPathException before any space is
            // sought.
            Assert.Throws<InvalidPathException>(() => Library.createTempSrLocation(Host.ShareMedia + @"\missing", needed));
        }

        [Fact]
        public void GetDirSize_CountsEveryFileBelowTheFolder()
        {
            string folder = Path.Combine(Host.Work, "size");
            Directory.CreateDirectory(Path.Combine(folder, "a", "b"));
            File.WriteAllBytes(Path.Combine(folder, "one"), new byte[100]);
            File.WriteAllBytes(Path.Combine(folder, "a", "two"), new byte[20]);
            File.WriteAllBytes(Path.Combine(folder, "a", "b", "three"), new byte[3]);
            // 100 + 20 + 3 = 123, counting files two levels down. A folder that does not exist
            // answers 0.
            Assert.Equal(123, Library.getDirSize(folder));
            Assert.Equal(0, Library.getDirSize(Path.Combine(folder, "missing")));
        }

        [Fact]
        public void DebugLogAppendsALineAndAnswersMinusOneWhenItCannotWrite()
        {
            Host.ClearLogs();
            // A written line answers 1 and ends with the level, the module and the data. The
            // second argument does not appear at the end of the line.
            Assert.Equal(1, DebugLog.addWarningEvent("module", "s", "data"));
            Assert.EndsWith(" Warning module: data\n", Host.DebugLog);
            string log = Environment.GetEnvironmentVariable("IXVEVO_DEBUGLOG");
            // Pointing IXVEVO_DEBUGLOG into a folder that does not exist makes the write fail with
            // -1. The variable is restored in the finally.
            Environment.SetEnvironmentVariable("IXVEVO_DEBUGLOG", Path.Combine(Host.Work, "missing", "debug.log"));
            try { Assert.Equal(-1, DebugLog.addErrorEvent("module", "s", "data")); }
            finally { Environment.SetEnvironmentVariable("IXVEVO_DEBUGLOG", log); }
        }

        [Fact]
        public void OtherCulturesLookTheTextUpAndFallBackToEnglish()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Host.ClearLogs();
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                Assert.True(I18N.UsingNativeLanguage);
                Assert.Equal("Exit", localizedStrings._str_Exit);
                Thread.CurrentThread.CurrentCulture = new CultureInfo("ja-JP");
                // ja-JP is not the native language, yet the text comes back in English and nothing
                // is logged for the lookup.
                Assert.False(I18N.UsingNativeLanguage);
                Assert.Equal("Exit", localizedStrings._str_Exit);
                Assert.Equal("Copying files...", localizedStrings._str_Copying_Files);
                Assert.Equal("", Host.DebugLog);
                // The resource id joins the type's full name, the getter's name and a 16-byte
                // value in Base64, separated by colons.
                Assert.Matches(@"^IXVEVO\.SR\.Utility\.localizedStrings:get__str_Exit:[A-Za-z0-9+/]{22}==$",
                    I18N.GetStringResourceId(typeof(localizedStrings).GetProperty("_str_Exit").GetGetMethod(), "Exit"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void RestartIsRequestedFromWindows()
        {
            Host.ClearLogs();
            // Reboot with force, and an application installation reason. The host log records the
            // combined flags as 0x6 and the reason as 0x40002.
            Assert.True(ExitWindows.DoExitWin(ExitWindows.EUFlags.EWX_REBOOT | ExitWindows.EUFlags.EWX_FORCE,
                ExitWindows.EdwReason.SHTDN_REASON_MAJOR_APPLICATION | ExitWindows.EdwReason.SHTDN_REASON_MINOR_INSTALLATION));
            Assert.Contains("ExitWindowsEx flags=0x6 reason=0x40002", Host.HostLog);
        }

        [Fact]
        public void FolderIsMarkedForDeletionAfterRestartContentsFirst()
        {
            string folder = Path.Combine(Host.Work, "marked");
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "sub", "inner"), "x");
            File.WriteAllText(Path.Combine(folder, "outer"), "x");
            Host.ClearLogs();
            Assert.True(MoveFile.deleteDirAfterReboot(folder));
            // The second word of each host log line is the marked path.
            string[] marked = Host.HostLog.Split('\n').Where(l => l != "").Select(l => l.Split(' ')[1]).ToArray();
            // Contents are marked before the folders that hold them, and the folder itself last.
            Assert.Equal(new[] { Path.Combine(folder, "sub", "inner"), Path.Combine(folder, "sub"), Path.Combine(folder, "outer"), folder }, marked);
            // A folder that does not exist answers false.
            Assert.False(MoveFile.deleteDirAfterReboot(Path.Combine(Host.Work, "missing")));
        }

        [Fact]
        public void ShareIsConnectedAndDisconnected()
        {
            string share = Host.Share(Host.Work);
            Assert.True(NetworkConnection.NetAddConnection(null, share, null, null, NetworkConnection.EdwFlags.CONNECT_REFCOUNT));
            // Connecting to a missing folder under the share answers false.
            Assert.False(NetworkConnection.NetAddConnection(null, share + @"\missing", null, null, NetworkConnection.EdwFlags.CONNECT_REFCOUNT));
            Assert.True(NetworkConnection.NetCancelConnection(share, true));
            // A second cancel of the same share answers false, since it is no longer connected.
            Assert.False(NetworkConnection.NetCancelConnection(share, true));
            // A share can also be connected under a drive name and cancelled by that name.
            Assert.True(NetworkConnection.NetAddConnection("Z:", share, null, null, NetworkConnection.EdwFlags.CONNECT_REFCOUNT));
            Assert.True(NetworkConnection.NetCancelConnection("Z:", true));
        }

        [Fact]
        public void UpdaterVersionIsTheServerInfoAssemblysVersion()
        {
            // The version answered is the one on the assembly that holds nasServer.
            Assert.Equal(typeof(nasServer).Assembly.GetName().Version.ToString(), nasServer.UpdaterVersion());
        }
    }
}
