using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IXVEVO.SR.Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IXVEVOSR.Tests
{
    /// <summary>
    /// The stand-ins' environment as the start script sets it, made once for the test run: a
    /// seeded registry, the NAS identity, and the debug and host logs in a folder of the run.
    /// </summary>
    public static class Host
    {
        public static readonly string Root, Bin, Work, Media, ShareMedia;

        static Host()
        {
            Bin = Path.GetDirectoryName(typeof(Host).Assembly.Location);
            Root = Path.GetFullPath(Path.Combine(Bin, ".."));
            Work = Path.Combine(Path.GetTempPath(), "ixvevo-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Work);
            Media = Path.Combine(Root, "stubs", "sr");
            ShareMedia = Share(Media);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Work, "registry"));
            Environment.SetEnvironmentVariable("IXVEVO_DEBUGLOG", Path.Combine(Work, "debug.log"));
            Environment.SetEnvironmentVariable("IXVEVO_HOST_LOG", Path.Combine(Work, "host.log"));
            Rom(NasRom);
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Root, "stubs", "bin") + ":" + Environment.GetEnvironmentVariable("PATH"));
            Environment.CurrentDirectory = Work;
            RegistrySeed.Seed("R1", true);
        }

        /// <summary>Called by each test class first, before anything reads the registry or makes a window.</summary>
        public static void Ensure() { Program.Ensure(); }

        public static string NasRom { get { return Path.Combine(Root, "stubs", "rom", "nas.rom"); } }

        public static void Rom(string strPath)
        {
            Environment.SetEnvironmentVariable("IXVEVO_ROM", strPath);
        }

        /// <summary>Writes a ROM file: the NAS identity with the given lines replaced.</summary>
        public static string RomWith(params string[] lines)
        {
            string[] rom = File.ReadAllLines(NasRom);
            foreach (string line in lines)
            {
                string key = line.Split('=')[0] + "=";
                rom = rom.Where(l => !l.StartsWith(key)).Concat(new[] { line }).ToArray();
            }
            string path = Path.Combine(Work, Guid.NewGuid().ToString("N") + ".rom");
            File.WriteAllLines(path, rom.Where(l => !l.EndsWith("=")));
            return path;
        }

        public static string DebugLog { get { return Read("IXVEVO_DEBUGLOG"); } }
        public static string HostLog { get { return Read("IXVEVO_HOST_LOG"); } }

        private static string Read(string strVariable)
        {
            string path = Environment.GetEnvironmentVariable(strVariable);
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        public static void ClearLogs()
        {
            File.Delete(Environment.GetEnvironmentVariable("IXVEVO_DEBUGLOG"));
            File.Delete(Environment.GetEnvironmentVariable("IXVEVO_HOST_LOG"));
        }

        /// <summary>A copy of the release media whose manifest is changed by edit.</summary>
        public static string MediaCopy(Func<string, string> edit)
        {
            string copy = Path.Combine(Work, "media-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(Media, "*", SearchOption.AllDirectories))
            {
                string target = copy + file.Substring(Media.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            string manifest = Path.Combine(copy, "IXVEVO", "Update", "RemoteManifest.xml");
            File.WriteAllText(manifest, edit(File.ReadAllText(manifest)));
            return copy;
        }

        /// <summary>A manifest edit after which every check of the media finds its component installed.</summary>
        public static string AllInstalled(string strManifest)
        {
            return strManifest.Replace("value=\"3.6\"", "value=\"3.5\"").Replace("99.0.0.0", "1.0.0.0").Replace("check_missing.sh", "..\\BackupAgent\\check_installed.sh");
        }

        public static string WindowsPath(string strPath)
        {
            return strPath.Replace('/', '\\');
        }

        /// <summary>A folder of this machine in the share form "\\tmp\x", as Mono maps it back.</summary>
        public static string Share(string strPath)
        {
            return "\\" + WindowsPath(strPath);
        }

        public static bool WaitFor(Func<bool> condition, int intSeconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(intSeconds);
            while (DateTime.Now < end)
            {
                try { if (condition()) return true; }
                catch (Exception) { }
                Thread.Sleep(200);
            }
            return false;
        }
    }

    /// <summary>
    /// Runs IXVEVOSRUI's Main in this process, as the start does, and lets a test find and press the
    /// program's windows and buttons. Every run goes on one thread that outlives the runs: Mono's
    /// windowing keeps per-process parts on the thread that first used them.
    /// </summary>
    public sealed class Program : IDisposable
    {
        private static readonly BlockingCollection<Action> _runs = new BlockingCollection<Action>();
        private readonly ManualResetEvent _ended = new ManualResetEvent(false);
        public Exception Failure;

        static Program()
        {
            Thread thread = new Thread(() => { foreach (Action run in _runs.GetConsumingEnumerable()) run(); });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// The first window made in the process ties Mono's hidden parent window, where the quit
        /// message goes, to its thread: let that be the runs' thread.
        /// </summary>
        public static void Ensure()
        {
            lock (_runs)
            {
                if (_first) return;
                ManualResetEvent ready = new ManualResetEvent(false);
                _runs.Add(() => { using (Form first = new Form()) { IntPtr handle = first.Handle; } ready.Set(); });
                ready.WaitOne();
                _first = true;
            }
        }

        private static bool _first;

        public Program(params string[] args)
        {
            MethodInfo main = typeof(IXVEVO.SR.UI.UpdateApplication).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            _runs.Add(() =>
            {
                try { main.Invoke(null, new object[] { args }); }
                catch (Exception ex) { Failure = ex; }
                // The windows this run leaves behind go with it, as they go with the process.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    form.Dispose();
                _ended.Set();
            });
        }

        public bool Ended(int intSeconds = 30)
        {
            return _ended.WaitOne(intSeconds * 1000);
        }

        public T Window<T>(Func<T, bool> condition = null, string strWhat = null) where T : Form
        {
            T found = null;
            Assert.True(Host.WaitFor(() => (found = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (condition == null || OnUI(f, () => condition(f))))) != null),
                (strWhat ?? typeof(T).Name) + " did not open");
            return found;
        }

        public static TResult OnUI<TResult>(Control control, Func<TResult> func)
        {
            return control.InvokeRequired ? (TResult)control.Invoke(func) : func();
        }

        public static string Text(Control form, string strName)
        {
            return OnUI(form, () => form.Controls.Find(strName, true)[0].Text);
        }

        /// <summary>Presses the button of form whose text is strText.</summary>
        public static void Press(Form form, string strText)
        {
            form.BeginInvoke(new MethodInvoker(() =>
                Find<Button>(form).First(b => b.Text == strText).PerformClick()));
        }

        public static IEnumerable<T> Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T) yield return (T)child;
                foreach (T inner in Find<T>(child)) yield return inner;
            }
        }

        public void Dispose()
        {
            if (!_ended.WaitOne(0))
            {
                Form shown = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.IsHandleCreated && f.Visible);
                if (shown != null)
                    shown.BeginInvoke(new MethodInvoker(Application.Exit));
                Ended(10);
            }
        }
    }
}
