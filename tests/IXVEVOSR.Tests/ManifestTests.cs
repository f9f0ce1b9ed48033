/*
 * Checks ManifestRoutines against the release media and against copies of it edited by string
 * replacement before loading. Each test builds a media root. Load then sets the static
 * strRemoteManifestLocation to that root's RemoteManifest.xml, before the test calls
 * getSpaceRequired, checkPrerequisiteComponents, checkForUpdate or FileVersionCompare. Because
 * that location is static, it keeps whatever the last Load set, so every test calls Load first.
 * After checkForUpdate, the manifest as xmlParser holds it is saved to a fresh file through Saved
 * and queried with XPath, and Status turns each component into one word.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using IXVEVO.SR.ManifestOperations;
using IXVEVO.SR.Utility;
using Xunit;

namespace IXVEVOSR.Tests
{
    /// <summary>The manifest routines on the release media stubs/sr and on edited copies of it.</summary>
    public class ManifestTests
    {
        /// <summary>
        /// The platform every supported-path test passes. "IXVEVO Print Server" is the contrasting
        /// name, which gives a size of 0 and the not-supported exception.
        /// </summary>
        private const string Platform = "IXVEVO NAS 200";

        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts after Host.Ensure with
        /// the ROM set to Host.NasRom.
        /// </summary>
        public ManifestTests() { Host.Ensure(); Host.Rom(Host.NasRom); }

        /// <summary>
        /// A root that already starts with a backslash is taken as it is, and any other folder is
        /// turned into a share name by Host.Share. The answer ends in a backslash so tests can
        /// append paths such as IXVEVO\Components\ directly.
        /// </summary>
        private static string Load(string strMedia)
        {
            string root = strMedia.StartsWith("\\") ? strMedia : Host.Share(strMedia);
            // A static field shared by every call in the class, so it must be set before each
            // routine runs.
            ManifestRoutines.strRemoteManifestLocation = root + @"\IXVEVO\Update\RemoteManifest.xml";
            return root + "\\";
        }

        /// <summary>Runs a routine that must come back: a loop that never ends fails the test.</summary>
        private static T Returns<T>(Func<T> routine)
        {
            // Task.Run moves the routine off the test thread, so a routine that loops forever
            // cannot block the assertion that follows.
            Task<T> task = Task.Run(routine);
            // WhenAny answers whichever of the routine and a 20-second delay finishes first.
            // Anything but the routine's task means it hung, and the test fails while the stray
            // task keeps running.
            Assert.True(Task.WhenAny(task, Task.Delay(TimeSpan.FromSeconds(20))).Result == task, "the routine did not come back");
            // GetAwaiter().GetResult() rethrows the routine's own exception rather than an
            // AggregateException, which lets Assert.Throws around Returns see
            // ManifestOperationException itself.
            return task.GetAwaiter().GetResult();
        }

        private static XmlDocument Saved()
        {
            // A new GUID name in Host.Work keeps each save apart from those of other tests.
            string path = Path.Combine(Host.Work, Guid.NewGuid().ToString("N") + ".xml");
            // SaveManifest answers a number, and 0 is treated as a failed save.
            Assert.NotEqual(0, xmlParser.SaveManifest(path));
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            return doc;
        }

        private static string Status(XmlDocument doc, string strComponent)
        {
            // The name is placed inside the XPath predicate as given, and the first matching
            // component is taken.
            XmlNode node = doc.SelectSingleNode(string.Format("//component[@name='{0}']", strComponent));
            // "removed" stands for a component that checkForUpdate dropped from the manifest, so
            // absence can be asserted like any other status.
            return node == null ? "removed" : node.SelectSingleNode("component_status").InnerText;
        }

        [Fact]
        public void GetSpaceRequired_ListsTheFilesOfThisPlatformAndTotalsTheirSize()
        {
            string media = Host.MediaCopy(m => m);
            // Runtime.msi becomes 3 * 1048576 + 10 bytes. The expected total of 3 shows the size
            // is summed in megabytes, and the 10 extra bytes do not lift it to 4.
            File.WriteAllBytes(Path.Combine(media, "IXVEVO", "Components", "Runtime", "runtime.msi"), new byte[3 * 1048576 + 10]);
            string root = Load(media);
            ArrayList files = null;
            // The out parameter is captured by the lambda, so files is set once the routine
            // returns. Returns turns a loop in the category walk into a failed test.
            long total = Returns(() => ManifestRoutines.getSpaceRequired(Platform, root, out files));
            Assert.Equal(3, total);
            string components = root + @"IXVEVO\Components\";
            // Thirteen paths in manifest order: the three prerequisite executables and the
            // ServiceRelease setup.exe, then each component's msi and its check script where it
            // has one.
            Assert.Equal(new[] {
                components + @"SelfUpdate\selfupdate.exe", components + @"RomCheck\romcheck.exe", components + @"ServicePack\spsetup.exe",
                root + @"IXVEVO\ServiceRelease\setup.exe", components + @"NfsServices\nfs_services.msi", components + @"NfsServicesUpdate\nfs_services_update.msi",
                components + @"Runtime\runtime.msi", components + @"StorageDriver\storage_driver.msi",
                components + @"BackupAgent\backup_agent.msi", components + @"BackupAgent\check_installed.sh",
                components + @"MonitoringAgent\monitoring_agent.msi", components + @"MonitoringAgent\check_missing.sh",
                components + @"LanguagePack\language_pack.msi" }, files.Cast<string>());
            // A platform with no entries in the manifest answers a size of 0.
            Assert.Equal(0, ManifestRoutines.getSpaceRequired("IXVEVO Print Server", root, out files));
        }

        [Fact]
        public void GetSpaceRequired_MovesOnPastCategoriesWithoutComponents()
        {
            // Adds a category with no components element and one with an empty element ahead of
            // all others. The count staying at 13 shows both are passed over rather than ending or
            // stalling the walk.
            string root = Load(Host.MediaCopy(m => m.Replace("<categories>",
                "<categories><category name=\"Empty\"/><category name=\"No Components\"><components/></category>")));
            ArrayList files = null;
            Returns(() => ManifestRoutines.getSpaceRequired(Platform, root, out files));
            Assert.Equal(13, files.Count);
        }

        [Fact]
        public void CheckPrerequisiteComponents_AllPresentOnTheSeededServer()
        {
            string root = Load(Host.Media);
            componentInstall[] components;
            // True means nothing is missing. The out array then holds a null in every slot, so a
            // null marks a prerequisite already present.
            Assert.True(ManifestRoutines.checkPrerequisiteComponents(out components, Platform, root));
            Assert.All(components, Assert.Null);
        }

        [Fact]
        public void CheckPrerequisiteComponents_ListsWhatEachKindOfCheckFindsMissing()
        {
            string root = Load(Host.MediaCopy(m => m
                .Replace("type=\"selfupdate\" version=\"1.0.0.0\"", "type=\"selfupdate\" version=\"9.0.0.0\"")
                .Replace("type=\"registry\" key=\"HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\ServerAppliance\" name=\"RomCheck\" value=\"2.1\"", "type=\"file\" path=\"\\missing\\romcheck.dll\" version=\"2.1\"")
                .Replace("type=\"registry\" key=\"HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\" name=\"CSDVersion\" value=\"Service Pack 1\"", "type=\"script\" scriptname=\"..\\MonitoringAgent\\check_missing.sh\"")
                .Replace("name=\"Current_Release\" value=\"3.5\"/>\n              </component_install_verify>\n            </component_install>\n          </component_installation>\n        </component>\n      </components>\n    </category>\n    <category name=\"Storage Management\">",
                         "name=\"Current_Release\" value=\"3.4\"/>\n              </component_install_verify>\n            </component_install>\n          </component_installation>\n        </component>\n      </components>\n    </category>\n    <category name=\"Storage Management\">")));
            componentInstall[] components;
            Assert.False(ManifestRoutines.checkPrerequisiteComponents(out components, Platform, root));
            // The missing prerequisites come back in manifest order, one per broken check, each
            // with its name and install command.
            Assert.Equal(new[] { "SelfUpdate", "RomCheck", "Windows Server 2003 Service Pack 1", "Service Release Installer" }, components.Select(c => c.strComponentName));
            Assert.Equal(new[] { "selfupdate.exe", "romcheck.exe", "spsetup.exe", "setup.exe" }, components.Select(c => c.strInstallCommand));
            // The location is the component folder under the media root, with no trailing
            // backslash.
            Assert.Equal(root + @"IXVEVO\Components\RomCheck", components[1].strLocation);
            Assert.Equal("/q", components[0].strInstallCmdParams);
            Assert.Equal(1, components[0].intInstallSpaceReqd);
        }

        [Fact]
        public void CheckPrerequisiteComponents_WithoutUpdateApplicationCategoryThrows()
        {
            // With no category named "Update Application", the search must end in
            // ManifestOperationException rather than loop. Returns bounds the wait and rethrows
            // the exception unwrapped.
            string root = Load(Host.MediaCopy(m => m.Replace("<category name=\"Update Application\">", "<category name=\"Other\">")));
            componentInstall[] components;
            Assert.Throws<ManifestOperationException>(() => Returns(() => ManifestRoutines.checkPrerequisiteComponents(out components, Platform, root)));
        }

        [Fact]
        public void CheckForUpdate_MarksEachComponentAndRemovesWhatDoesNotApply()
        {
            string root = Load(Host.Media);
            SmoothProgressBar1 bar = new SmoothProgressBar1();
            // 70 is the progress span handed to the routine, and null means no file was left out
            // of the copy. True means at least one component still needs installing.
            Assert.True(ManifestRoutines.checkForUpdate(Platform, root, bar, 70, null));
            XmlDocument doc = Saved();
            // The platform list and the Update Application category are stripped from the saved
            // manifest, leaving only installable components.
            Assert.Null(doc.SelectSingleNode("//supported_platforms"));
            Assert.Null(doc.SelectSingleNode("//category[@name='Update Application']"));
            Assert.Equal("INSTALLED", Status(doc, "NFS Services"));
            Assert.Equal("NOT_INSTALLED", Status(doc, "NFS Services Update"));
            Assert.Equal("INSTALLED", Status(doc, "Management Runtime"));
            Assert.Equal("NOT_INSTALLED", Status(doc, "Storage Driver"));
            Assert.Equal("INSTALLED", Status(doc, "Backup Agent"));
            Assert.Equal("NOT_INSTALLED", Status(doc, "Monitoring Agent"));
            // Print Services is dropped entirely rather than marked, as a component that does not
            // apply to this platform.
            Assert.Equal("removed", Status(doc, "Print Services"));
            Assert.Equal("NOT_INSTALLED", Status(doc, "Language Pack"));
            // Only one component_install is kept for Management Runtime in the saved manifest.
            Assert.Single(doc.SelectNodes("//component[@name='Management Runtime']//component_install"));
            // component_location is rewritten to the component's folder under the media root.
            Assert.Equal(root + @"IXVEVO\Components\NfsServices", doc.SelectSingleNode("//component[@name='NFS Services']/component_location").InnerText);
            // 70 / 3 is integer division, giving 23, so the bar ends at 5 + 3 * 23 = 74 rather
            // than 75.
            Assert.Equal(5 + 3 * (70 / 3), bar.Value);
        }

        [Fact]
        public void CheckForUpdate_RemovesComponentsThatWereNotCopied()
        {
            string root = Load(Host.Media);
            // Entries are full file paths. A component whose file is in this list is removed from
            // the manifest instead of being marked NOT_INSTALLED.
            ArrayList skipped = new ArrayList { root + @"IXVEVO\Components\LanguagePack\language_pack.msi" };
            Assert.True(ManifestRoutines.checkForUpdate(Platform, root, new SmoothProgressBar1(), 70, skipped));
            XmlDocument doc = Saved();
            Assert.Equal("removed", Status(doc, "Language Pack"));
            Assert.Equal("INSTALLED", Status(doc, "NFS Services"));
        }

        [Fact]
        public void CheckForUpdate_NothingToInstallAnswersFalse()
        {
            string root = Load(Host.MediaCopy(Host.AllInstalled));
            // When every component checks as installed, there is nothing to do and the routine
            // answers false instead of throwing.
            Assert.False(ManifestRoutines.checkForUpdate(Platform, root, new SmoothProgressBar1(), 70, null));
        }

        [Fact]
        public void CheckForUpdate_UnsupportedPlatformThrows()
        {
            string root = Load(Host.Media);
            Assert.Throws<ManifestPlatformNotSupportedException>(() => ManifestRoutines.checkForUpdate("IXVEVO Print Server", root, new SmoothProgressBar1(), 70, null));
        }

        [Fact]
        public void FileVersionCompare_IsTrueOnlyForANewerVersion()
        {
            Assert.True(ManifestRoutines.FileVersionCompare("4.6.57.0", "1.0.0.0"));
            Assert.True(ManifestRoutines.FileVersionCompare("1.2.10.0", "1.2.9.9"));
            Assert.False(ManifestRoutines.FileVersionCompare("1.2.9.0", "1.2.10.0"));
            Assert.False(ManifestRoutines.FileVersionCompare("1.2.3.4", "1.2.3.4"));
        }
    }
}
