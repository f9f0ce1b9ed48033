/*
 * Stand-in for WMI (System.Management), which Mono leaves unimplemented. It answers the classes
 * the updater asks for from this machine: Win32_Volume (one per ready fixed drive: DriveLetter is
 * its mount point with backslashes, FreeSpace its available bytes), Win32_Processor (one per
 * processor, Name from /proc/cpuinfo), Win32_ComputerSystem (TotalPhysicalMemory from
 * /proc/meminfo) and Win32_OperatingSystem (CSDVersion null: no service pack). Property names are
 * matched without regard to case, as WMI does.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementClass
    {
        private readonly string _strClassName;

        public ManagementClass(string path)
        {
            _strClassName = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            ManagementObjectCollection instances = new ManagementObjectCollection();
            switch (_strClassName.ToLowerInvariant())
            {
                case "win32_volume":
                    foreach (DriveInfo drive in DriveInfo.GetDrives())
                    {
                        if (drive.DriveType != DriveType.Fixed || !drive.IsReady)
                            continue;
                        ManagementObject volume = new ManagementObject();
                        volume.Add("DriveLetter", drive.Name.TrimEnd('/').Replace('/', '\\').PadRight(1, '\\'));
                        volume.Add("FreeSpace", (ulong)drive.AvailableFreeSpace);
                        instances.Add(volume);
                    }
                    break;
                case "win32_processor":
                    string strCpuInfo = ReadProcFile("/proc/cpuinfo");
                    MatchCollection names = Regex.Matches(strCpuInfo, @"^model name\s*:\s*(.*)$", RegexOptions.Multiline);
                    for (int i = 0; i < Environment.ProcessorCount; i++)
                    {
                        ManagementObject processor = new ManagementObject();
                        processor.Add("Name", i < names.Count ? names[i].Groups[1].Value.Trim() : (IntPtr.Size == 8 ? "x64" : "x86"));
                        instances.Add(processor);
                    }
                    break;
                case "win32_computersystem":
                    ManagementObject system = new ManagementObject();
                    Match memTotal = Regex.Match(ReadProcFile("/proc/meminfo"), @"^MemTotal:\s*(\d+)\s*kB", RegexOptions.Multiline);
                    system.Add("TotalPhysicalMemory", memTotal.Success ? (object)(ulong.Parse(memTotal.Groups[1].Value) * 1024) : null);
                    instances.Add(system);
                    break;
                case "win32_operatingsystem":
                    ManagementObject os = new ManagementObject();
                    os.Add("CSDVersion", null);
                    instances.Add(os);
                    break;
            }
            return instances;
        }

        private static string ReadProcFile(string strPath)
        {
            try { return File.ReadAllText(strPath); }
            catch (IOException) { return ""; }
        }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal void Add(string strName, object value)
        {
            _properties[strName] = value;
        }

        public object GetPropertyValue(string propertyName)
        {
            if (!_properties.ContainsKey(propertyName))
                throw new ManagementException("Not found");
            return _properties[propertyName];
        }
    }

    /// <summary>
    /// This collection only supports enumeration, unlike the System.Management one, which also has
    /// Count and CopyTo and implements IDisposable, so code that uses those members will not
    /// compile against this stub.
    /// </summary>
    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> _objects = new List<ManagementObject>();

        internal void Add(ManagementObject obj)
        {
            _objects.Add(obj);
        }

        public IEnumerator GetEnumerator()
        {
            return _objects.GetEnumerator();
        }
    }

    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message) { }
    }
}
