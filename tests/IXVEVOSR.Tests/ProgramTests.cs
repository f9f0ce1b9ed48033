/*
 * Drives the updater as a person would, through a Program helper that runs the application's Main
 * with the given arguments, finds its windows, presses buttons by text and waits for the program
 * to end. Results are read from Host.DebugLog, from Host.HostLog, and from the LocalManifest.xml
 * the program writes. Host.HostLog is where launched commands record their command line, as the
 * setup.exe script written in TheProgramEndsWhenSetupEnds does. The constructor resets the ROM,
 * clears the logs and turns off the static _SRLog flags before each test. WithoutPrerequisites
 * deletes the prerequisite registry values for one job and reseeds R1 in a finally, so later tests
 * see the full set again.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using IXVEVO.SR.serverInfo;
using IXVEVO.SR.Stubs;
using IXVEVO.SR.UI;
using IXVEVO.SR.Utility;
using Microsoft.Win32;
using Xunit;

namespace IXVEVOSR.Tests
{
    /// <summary>The jobs through IXVEVOSRUI's own Main, its windows and buttons, as a person runs them.</summary>
    public class ProgramTests
    {
        private const string Caption = "IXVEVO NAS Updater Utility";

        public ProgramTests()
        {
            Host.Ensure();
            Host.Rom(Host.NasRom);
            Host.ClearLogs();
            // These are static flags, so they are set false for every test rather than carrying
            // over from the previous one.
            UpdateApplication._SRLog = nasServer._SRLog = false;
        }

        private static Form Message(Program program, string strText)
        {
            // A window matches when its MessageBox text or the text of any of its controls starts
            // with strText. The start-up window is excluded so its own labels cannot match, and a
            // prefix match still finds messages that carry extra detail.
            return program.Window<Form>(f => !(f is frmStartUp) && (MessageBoxText(f).StartsWith(strText) || Program.Find<Control>(f).Any(c => c.Text.StartsWith(strText))), strText);
        }

        /// <summary>The text of a MessageBox, which Mono paints rather than puts in a control.</summary>
        private static string MessageBoxText(Form form)
        {
            // Reflection reads the private msgbox_text field. A form without it answers "", so the
            // match falls back to the form's controls.
            FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return text == null ? "" : (string)text.GetValue(form);
        }

        /// <summary>The staging folder setup.exe was given (/Remote:), as Mono reads it.</summary>
        private static string Staging()
        {
            // Takes the first /Remote: argument recorded in the host log. The assertion prints the
            // whole log when none is found.
            Match remote = Regex.Match(Host.HostLog, @"/Remote:(\S+)");
            Assert.True(remote.Success, Host.HostLog);
            // Backslashes become slashes so the path can be checked with Directory.Exists on this
            // platform.
            return remote.Groups[1].Value.Replace('\\', '/');
        }

        /// <summary>LocalManifest.xml, written where the program writes it: "C:\hpnas\SR", a name of the run folder here.</summary>
        private static string LocalManifest { get { return @"C:\hpnas\SR\LocalManifest.xml"; } }

        /// <summary>Reads a file whose name holds backslashes, which Mono would map to folders.</summary>
        private static string ReadAsIs(string strName)
        {
            // The name is passed to cat as one quoted argument, resolved in Host.Work. The
            // backslashes therefore stay part of a single file name there instead of being read as
            // folder separators.
            ProcessStartInfo cat = new ProcessStartInfo("cat", "\"" + strName + "\"") { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Host.Work };
            using (Process process = Process.Start(cat))
                return process.StandardOutput.ReadToEnd();
        }

        [Fact]
        public void NasServerOpensTheStartUpWindowWithTheServerRowsAndExitEndsIt()
        {
            // "/srpath" fills the location box with the given share.
            using (Program program = new Program("/srpath", Host.ShareMedia))
            {
                frmStartUp start = program.Window<frmStartUp>();
                Assert.Equal(Host.ShareMedia, Program.Text(start, "textSRPath"));
                // Polled because the server rows arrive after the window first shows.
                Assert.True(Host.WaitFor(() => Program.Text(start, "labelKey1") == "IXVEVO Storage Server 200 Build 3.2.1"));
                Assert.Equal("3.5.0.12", Program.Text(start, "labelData3"));
                Assert.Equal("v3.5", Program.Text(start, "labelData5"));
                Program.Press(start, "Exit");
                Assert.True(program.Ended(), Host.DebugLog + program.Failure);
            }
            // Leaving through Exit is recorded at error level with "Exited", and the test relies
            // on that line.
            Assert.Contains("Error buttonExit_Click(): Exited", Host.DebugLog);
        }

        [Fact]
        public void NotANasServerShowsTheErrorDialogAndQuitEndsTheProgram()
        {
            // A ROM whose NAS value is 0, so the platform check turns this machine away.
            Host.Rom(Host.RomWith("NAS=0"));
            using (Program program = new Program())
            {
                Form dialog = Message(program, "This is not a valid IXVEVO Storage Server.");
                Program.Press(dialog, "Quit");
                Assert.True(program.Ended());
                // After Quit, no start-up window may stay visible.
                Assert.Empty(Application.OpenForms.OfType<frmStartUp>().Where(f => f.Visible));
            }
        }

        [Fact]
        public void UnreadableRomIsLoggedAndTheProgramEnds()
        {
            // Points the ROM at a file that does not exist. The program ends on its own without
            // any button being pressed.
            Host.Rom(Path.Combine(Host.Work, "no.rom"));
            using (Program program = new Program())
            {
                Assert.True(program.Ended());
            }
            // The RomCheckException from _isNasPlatform is logged with its message before the
            // program ends.
            Assert.Contains("Error ROMCheckAPIs: IXVEVO.SR.Utility.RomCheckException: _isNasPlatform : Hardware CFG", Host.DebugLog);
        }

        [Fact]
        public void BrowseFillsTheLocationBoxFromTheFolderDialog()
        {
            using (Program program = new Program())
            {
                frmStartUp start = program.Window<frmStartUp>();
                // Controls are changed through Invoke so the write runs on the thread that owns
                // the form.
                start.Invoke(new MethodInvoker(() => start.textSRPath.Text = Host.Media));
                Program.Press(start, "Browse");
                // The folder dialog is found by its prompt text. Pressing OK leaves the location
                // box at Host.Media.
                Form dialog = Message(program, localizedStrings._str_Select_SR_location);
                Program.Press(dialog, "OK");
                Assert.True(Host.WaitFor(() => !dialog.Visible));
                Assert.Equal(Host.Media, Program.Text(start, "textSRPath"));
                Program.Press(start, "Exit");
                Assert.True(program.Ended());
            }
        }

        [Fact]
        public void BadLocationsShowTheErrorAndGoBackToTheStartUpWindow()
        {
            using (Program program = new Program())
            {
                frmStartUp start = program.Window<frmStartUp>();
                // An empty box, one letter, a short word and a share of the work folder, which
                // holds no release media, must each be refused.
                foreach (string location in new[] { "", "x", "abc", Host.Share(Host.Work) })
                {
                    start.Invoke(new MethodInvoker(() => start.textSRPath.Text = location));
                    Program.Press(start, "Next");
                    Form box = Message(program, localizedStrings._str_Invalid_SR_Location);
                    Program.Press(box, "OK");
                    // The box must hide and the start-up window come back before the next location
                    // is tried.
                    Assert.True(Host.WaitFor(() => !box.Visible && start.Visible), location);
                    // Waiting until the box leaves Application.OpenForms keeps the next pass's
                    // Message from finding the old box.
                    Assert.True(Host.WaitFor(() => !Application.OpenForms.Cast<Form>().Contains(box)), location);
                }
            }
            // None of the refused locations may launch anything.
            Assert.Equal("", Host.HostLog);
        }

        [Fact]
        public void ShareIsStagedCheckedAndInstalledThenTheStagingIsRemoved()
        {
            using (Program program = new Program("/srpath", Host.ShareMedia, "/log"))
            {
                Program.Press(program.Window<frmStartUp>(), "Next");
                Assert.True(program.Ended(60));
            }
            // setup.exe gets /z with the local folder C:\hpnas\SR, a word switch, /Log from
            // "/log", and /Remote: with a backslash and a GUID-named staging folder. It runs from
            // that staging folder's IXVEVO/ServiceRelease.
            Assert.Matches(@"^setup\.exe /zC:\\hpnas\\SR /\w+ /Log /Remote:\\[0-9a-f-]{36} \(in /[0-9a-f-]{36}/IXVEVO/ServiceRelease\)\n$", Host.HostLog);
            // Once setup returns, the staging copy is deleted.
            Assert.False(Directory.Exists(Staging()));
            XmlDocument manifest = new XmlDocument();
            manifest.LoadXml(ReadAsIs(LocalManifest));
            Assert.Equal(new[] { "INSTALLED", "NOT_INSTALLED", "INSTALLED", "NOT_INSTALLED", "INSTALLED", "NOT_INSTALLED" },
                manifest.SelectNodes("//component_status").Cast<XmlNode>().Select(n => n.InnerText));
            Assert.Null(manifest.SelectSingleNode("//component[@name='Language Pack']"));
            // The multiple-checks warning is part of the expected debug output.
            Assert.Contains("Warning checkForUpdates(): Loop through multiple checks tags", Host.DebugLog);
        }

        [Fact]
        public void TheProgramEndsWhenSetupEnds()
        {
            string media = Host.MediaCopy(m => m);
            // A setup.exe that sleeps 15 seconds before logging, to show how long the program
            // waits for it.
            File.WriteAllText(Path.Combine(media, "IXVEVO", "ServiceRelease", "setup.exe"), "#!/bin/sh\nsleep 15\nprintf '%s\\n' \"setup.exe $*\" >> \"$IXVEVO_HOST_LOG\"\n");
            using (Program program = new Program("/srpath", Host.Share(media)))
            {
                Program.Press(program.Window<frmStartUp>(), "Next");
                // Still running at 12 seconds and ended by 30, so the program waits for setup to
                // exit before ending.
                Assert.False(program.Ended(12));
                Assert.True(program.Ended(30));
            }
            Assert.False(Directory.Exists(Staging()));
        }

        [Fact]
        public void NoNewUpdatesStopsTheTasksAndOkEndsTheProgram()
        {
            string media = Host.MediaCopy(Host.AllInstalled);
            using (Program program = new Program("/srpath", Host.Share(media)))
            {
                Program.Press(program.Window<frmStartUp>(), "Next");
                // Waits for the tasks window to be enabled with its Ok button enabled, which
                // happens once the checks finish.
                frmTasks tasks = program.Window<frmTasks>(f => f.Enabled && Program.Find<Button>(f).Single(b => b.Text == "Ok").Enabled);
                Assert.Equal("Success", Program.Text(tasks, "labelStatus1"));
                Assert.Equal("System recognized as a valid IXVEVO Storage Server 200", Program.Text(tasks, "TaskLog1"));
                Assert.Equal("No new updates", Program.Text(tasks, "TaskLog2"));
                Assert.Equal("Success", Program.Text(tasks, "labelStatus2"));
                Program.Press(tasks, "Ok");
                Assert.True(program.Ended(), Host.DebugLog);
            }
            // With nothing to update, no installer is launched.
            Assert.Equal("", Host.HostLog);
            Assert.Contains("Error buttonOk_Click(): Exited", Host.DebugLog);
            // The staging folder is found from the "Source Directory:" line in the debug log, and
            // it must be gone after Ok.
            Match staging = Regex.Match(Host.DebugLog, @"Source Directory:(\S+)");
            Assert.True(staging.Success);
            Assert.False(Directory.Exists(staging.Groups[1].Value.Replace('\\', '/')));
        }

        /// <summary>
        /// Deletes the upper-cased update application value, ROMCHECK and CSDVERSION from each of
        /// the four keys. DeleteValue with false skips names a key does not hold.
        /// </summary>
        private static void WithoutPrerequisites(Action job)
        {
            foreach (string key in new[] { Library._strRebrandedPlatformRegSubKey, Library._strNonRebrandedPlatformRegSubKey, Library._strUpdaterRegSubKey, @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion" })
                using (RegistryKey open = Registry.LocalMachine.OpenSubKey(key.Replace(@"HKEY_LOCAL_MACHINE\", ""), true))
                    foreach (string name in new[] { Library._strUpdateApplicationRegString.ToUpper(), "ROMCHECK", "CSDVERSION" })
                        open.DeleteValue(name, false);
            // The finally reseeds R1 even if the job throws, since the registry is shared with
            // every other test.
            try { job(); }
            finally { RegistrySeed.Seed("R1", true); }
        }

        [Fact]
        public void SelfUpdateCancelGoesOnRomCheckInstallsSilentlyServicePackQuitEnds()
        {
            WithoutPrerequisites(() =>
            {
                using (Program program = new Program("/srpath", Host.ShareMedia))
                {
                    Program.Press(program.Window<frmStartUp>(), "Next");
                    // Cancel on the self-update prompt goes on to the next prerequisite. RomCheck
                    // is installed with /s and no prompt, then the service pack prompt appears.
                    Program.Press(Message(program, localizedStrings._str_SelfUpdate), "Cancel");
                    Form servicePack = Message(program, localizedStrings._str_SP1_Install);
                    // Checked before Quit, so RomCheck must already have run by the time the
                    // service pack prompt shows.
                    Assert.Matches(@"^romcheck\.exe /s \(in /[0-9a-f-]{36}/IXVEVO/Components/RomCheck\)\n$", Host.HostLog);
                    Program.Press(servicePack, "Quit");
                    Assert.True(program.Ended());
                }
            });
        }

        [Fact]
        public void SelfUpdateContinueRunsTheUpdaterAndEnds()
        {
            WithoutPrerequisites(() =>
            {
                using (Program program = new Program("/srpath", Host.ShareMedia))
                {
                    Program.Press(program.Window<frmStartUp>(), "Next");
                    // Continue runs selfupdate.exe with /q from its staged folder, and the program
                    // then ends.
                    Program.Press(Message(program, localizedStrings._str_SelfUpdate), "Continue");
                    Assert.True(program.Ended());
                }
                Assert.Matches(@"^selfupdate\.exe /q \(in /[0-9a-f-]{36}/IXVEVO/Components/SelfUpdate\)\n$", Host.HostLog);
            });
        }

        [Fact]
        public void ServicePackContinueRunsItAndChecksAgainWhenItExits()
        {
            WithoutPrerequisites(() =>
            {
                using (Program program = new Program("/srpath", Host.ShareMedia))
                {
                    frmStartUp start = program.Window<frmStartUp>();
                    Program.Press(start, "Next");
                    Program.Press(Message(program, localizedStrings._str_SelfUpdate), "Cancel");
                    // Continue on the service pack prompt launches spsetup.exe with /z and the
                    // staging folder, after which the start-up window becomes usable again.
                    Program.Press(Message(program, localizedStrings._str_SP1_Install), "Continue");
                    Assert.True(Host.WaitFor(() => Host.HostLog.Contains("spsetup.exe")));
                    Assert.True(Host.WaitFor(() => start.Enabled && start.Visible));
                    Assert.Matches(@"spsetup\.exe /z\\[0-9a-f-]{36} \(in /[0-9a-f-]{36}/IXVEVO/Components/ServicePack\)\n$", Host.HostLog);
                    Program.Press(start, "Exit");
                    Assert.True(program.Ended());
                }
            });
        }
    }
}
