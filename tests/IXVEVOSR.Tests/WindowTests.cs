/*
 * Drives the copying and tasks windows directly and checks files on disk, window label texts, a
 * host log and static fields on UpdateApplication. Before each test the constructor prepares the
 * shared host, selects the NAS ROM and clears the logs. Each test works in new GUID-named folders
 * under Host.Work, and every path is passed through Host.WindowsPath before it reaches the code
 * under test. Static fields on UpdateApplication, ManifestRoutines and frmStartUp are shared
 * between tests, so each test sets the ones it reads.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using IXVEVO.SR.ManifestOperations;
using IXVEVO.SR.UI;
using IXVEVO.SR.Utility;
using Xunit;

namespace IXVEVOSR.Tests
{
    /// <summary>The copying and tasks windows' own work, driven as UpdateApplication drives them.</summary>
    public class WindowTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this reset runs before each one.
        /// </summary>
        public WindowTests()
        {
            Host.Ensure();
            Host.Rom(Host.NasRom);
            Host.ClearLogs();
            UpdateApplication._SRLog = false;
        }

        private static string Folder()
        {
            // The "N" format gives 32 hex digits without hyphens, so each call yields a new, empty
            // folder name.
            string folder = Path.Combine(Host.Work, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void FrmCopying_CopiesEachFileAndListsTheMissingOnes()
        {
            // The source folder holds only a.msi. The destination "sub" folder does not exist yet,
            // and gone.msi is never written, so it stands for a missing source.
            string from = Folder(), to = Folder();
            File.WriteAllText(Path.Combine(from, "a.msi"), "a");
            bool passed = false, failed = false;
            frmCopying copying = new frmCopying(new[] {
                new copyInstr(Host.WindowsPath(Path.Combine(from, "a.msi")), Host.WindowsPath(Path.Combine(to, "sub", "a.msi"))),
                new copyInstr(Host.WindowsPath(Path.Combine(from, "gone.msi")), Host.WindowsPath(Path.Combine(to, "gone.msi"))) }
                .Concat(Enumerable.Range(0, 300).Select(i => new copyInstr(Host.WindowsPath(Path.Combine(from, "a.msi")), Host.WindowsPath(Path.Combine(to, "many", i + ".msi"))))).ToArray(),
                () => passed = true, () => failed = true);
            // Runs synchronously, and exactly one of the two callbacks is expected to set its
            // flag.
            copying.startCopy();
            Assert.True(passed && !failed);
            Assert.Equal("a", File.ReadAllText(Path.Combine(to, "sub", "a.msi")));
            // All 300 copies of a.msi go to distinct numbered names under "many", so 300 files
            // must land there.
            Assert.Equal(300, Directory.GetFiles(Path.Combine(to, "many")).Length);
            // The missing source does not fail the run. Its destination path is recorded in the
            // skipped list as the only entry.
            Assert.Equal(new object[] { Host.WindowsPath(Path.Combine(to, "gone.msi")) }, UpdateApplication._arrComponentsSkippedWhileCopy.ToArray());
        }

        [Fact]
        public void FrmCopying_FailureUndoesTheCopyAndReportsIt()
        {
            string from = Folder(), to = Folder();
            File.WriteAllText(Path.Combine(from, "a.msi"), "a");
            File.WriteAllText(Path.Combine(from, "b.msi"), "b");
            // A plain file named "file" makes the destination to/file/b.msi impossible to create,
            // so the second copy fails.
            File.WriteAllText(Path.Combine(to, "file"), "not a folder");
            bool passed = false, failed = false;
            frmCopying copying = new frmCopying(new[] {
                new copyInstr(Host.WindowsPath(Path.Combine(from, "a.msi")), Host.WindowsPath(Path.Combine(to, "a.msi"))),
                new copyInstr(Host.WindowsPath(Path.Combine(from, "b.msi")), Host.WindowsPath(Path.Combine(to, "file", "b.msi"))) },
                () => passed = true, () => failed = true);
            copying.startCopy();
            Assert.True(failed && !passed);
            // The failure also removes a.msi, which was copied before it.
            Assert.False(File.Exists(Path.Combine(to, "a.msi")));
            // A failed copy is not recorded as skipped.
            Assert.Empty(UpdateApplication._arrComponentsSkippedWhileCopy);
            failed = false;
            copying = new frmCopying(new[] {
                new copyInstr(Host.WindowsPath(Path.Combine(from, "a.msi")), Host.WindowsPath(Path.Combine(to, "a.msi"))),
                new copyInstr(Host.WindowsPath(Path.Combine(from, "b.msi")), null) },
                () => passed = true, () => failed = true);
            copying.startCopy();
            Assert.True(failed && !passed);
            Assert.False(File.Exists(Path.Combine(to, "a.msi")));
        }

        [Fact]
        public void LocalMediaTasksRunSetupWithTheDvdRoot()
        {
            string media = Host.MediaCopy(m => m);
            // The fake setup.exe appends its arguments and working directory to the host log, then
            // sleeps so the installer process stays alive.
            File.WriteAllText(Path.Combine(media, "IXVEVO", "ServiceRelease", "setup.exe"), "#!/bin/sh\nprintf '%s (in %s)\\n' \"setup.exe $*\" \"$(pwd)\" >> \"$IXVEVO_HOST_LOG\"\nexec sleep 60\n");
            // For example, a media folder shown as X:\m becomes "X:\m\", and the trailing
            // backslash is trimmed again in the expected /DVDRoot value.
            string root = Host.WindowsPath(media) + "\\";
            UpdateApplication._blnIsRemoteLocation = false;
            UpdateApplication._objFrmMsg = null;
            ManifestRoutines.strRemoteManifestLocation = root + @"IXVEVO\Update\RemoteManifest.xml";
            frmStartUp._strSrPath = root;
            frmTasks tasks = new frmTasks(root);
            // Runs off the test thread so the test can poll the labels while the tasks run.
            System.Threading.Tasks.Task run = System.Threading.Tasks.Task.Run(new Action(tasks.startTasks));
            Assert.True(Host.WaitFor(() => Program.Text(tasks, "labelStatus4") == "Success"));
            // Reads the private installer process through reflection so the test can stop the
            // sleeping script.
            Process installer = (Process)typeof(frmTasks).GetField("_prInstaller", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tasks);
            // Exited is not raised after this, so killing the process does not trigger the
            // window's exit handling.
            installer.EnableRaisingEvents = false;
            installer.Kill();
            Assert.Equal(new[] { "Success", "Success", "Success", "Success" }, new[] { 1, 2, 3, 4 }.Select(i => Program.Text(tasks, "labelStatus" + i)));
            Assert.Equal(new[] { "System recognized as a valid IXVEVO Storage Server 200", "New Updates available!", "Manifest file created.", "SR Installation started." },
                new[] { 1, 2, 3, 4 }.Select(i => Program.Text(tasks, "TaskLog" + i)));
            Assert.True(run.Wait(15000));
            // The switch before /DVDRoot is read back from the log rather than fixed. The command
            // must run in the ServiceRelease folder.
            Assert.Equal("setup.exe /zC:\\hpnas\\SR /" + Regex.Match(Host.HostLog, @"/(\w+) /DVDRoot").Groups[1].Value + " /DVDRoot:" + root.TrimEnd('\\') + " (in " + media + "/IXVEVO/ServiceRelease)\n", Host.HostLog);
        }

        [Fact]
        public void UpdateCheckThatFailsIsShownFailed()
        {
            // Removing this platform entry from the media's manifest makes the update check in
            // task 2 fail.
            string root = Host.WindowsPath(Host.MediaCopy(m => m.Replace("<platform name=\"IXVEVO NAS 200\"/>", ""))) + "\\";
            UpdateApplication._blnIsRemoteLocation = false;
            ManifestRoutines.strRemoteManifestLocation = root + @"IXVEVO\Update\RemoteManifest.xml";
            frmTasks tasks = new frmTasks(root);
            tasks.startTasks();
            Assert.Equal("No new updates", Program.Text(tasks, "TaskLog2"));
            Assert.Equal(localizedStrings._str_Failed, Program.Text(tasks, "labelStatus2"));
        }

        [Fact]
        public void SessionEndRemovesTheStagingFolder()
        {
            string staging = Folder();
            File.WriteAllText(Path.Combine(staging, "a.msi"), "a");
            UpdateApplication._blnIsRemoteLocation = true;
            UpdateApplication._strLocalTempDir = Host.WindowsPath(staging);
            // Calls the private static session-ending handler through reflection, passing a
            // shutdown reason.
            typeof(UpdateApplication).GetMethod("SystemEvents_SessionEnding", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { this, new Microsoft.Win32.SessionEndingEventArgs(Microsoft.Win32.SessionEndReasons.SystemShutdown) });
            // Reset before the asserts, so a failed assert does not leave the flag set for later
            // tests.
            UpdateApplication._blnIsRemoteLocation = false;
            Assert.False(Directory.Exists(staging));
            Assert.Null(UpdateApplication._strLocalTempDir);
        }
    }
}
