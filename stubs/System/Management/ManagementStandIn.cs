// Stands in for System.Management (WMI), which has no provider here: the members the about box's
// system info (DDPSystemInfo) calls. The three WQL queries it makes (Win32_OperatingSystem,
// Win32_ComputerSystem, Win32_Processor) are answered from this machine's own data (/proc, /etc,
// /sys, lscpu and System.Environment); any other query returns no objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace System.Management
{
    /// <summary>Stand-in for the WMI namespace scope; only its path is kept.</summary>
    public class ManagementScope
    {
        public ManagementScope(string path) { Path = path; }
        public string Path { get; private set; }
    }

    /// <summary>Stand-in for a WQL query.</summary>
    public class ObjectQuery
    {
        public ObjectQuery(string queryString) { QueryString = queryString; }
        public string QueryString { get; private set; }
    }

    /// <summary>Stand-in for the searcher: Get answers the query from the local machine.</summary>
    public class ManagementObjectSearcher
    {
        private readonly ObjectQuery _query;

        /// <summary>
        /// The scope is ignored in this stub; in System.Management the searcher runs the query in
        /// the WMI namespace that the scope names.
        /// </summary>
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query) { _query = query; }

        /// <summary>
        /// Only the class name after FROM is used here, so select lists and WHERE conditions have
        /// no effect and a known class always gives exactly one object; WMI applies both and
        /// returns one object per matching instance.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            Match match = Regex.Match(_query.QueryString ?? string.Empty, @"FROM\s+(\w+)", RegexOptions.IgnoreCase);
            string className = match.Success ? match.Groups[1].Value.ToLowerInvariant() : string.Empty;
            List<ManagementObject> result = new List<ManagementObject>();
            switch (className)
            {
                case "win32_operatingsystem": result.Add(LocalMachine.OperatingSystem()); break;
                case "win32_computersystem": result.Add(LocalMachine.ComputerSystem()); break;
                case "win32_processor": result.Add(LocalMachine.Processor()); break;
            }
            return new ManagementObjectCollection(result);
        }
    }

    /// <summary>Stand-in for the result collection.</summary>
    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> _objects;

        internal ManagementObjectCollection(List<ManagementObject> objects) { _objects = objects; }

        public IEnumerator GetEnumerator() { return _objects.GetEnumerator(); }
        /// <summary>
        /// Dispose does nothing in this stub, whereas the real collection releases its underlying
        /// WMI enumeration.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>Stand-in for a WMI object: its properties.</summary>
    public class ManagementObject
    {
        private readonly PropertyDataCollection _properties = new PropertyDataCollection();

        public PropertyDataCollection Properties { get { return _properties; } }

        internal ManagementObject Add(string name, object value)
        {
            _properties.Add(new PropertyData(name, value));
            return this;
        }
    }

    /// <summary>Stand-in for the property list of a WMI object.</summary>
    public class PropertyDataCollection : IEnumerable
    {
        private readonly List<PropertyData> _items = new List<PropertyData>();

        public IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
        internal void Add(PropertyData data) { _items.Add(data); }
    }

    /// <summary>Stand-in for one property of a WMI object.</summary>
    public class PropertyData
    {
        internal PropertyData(string name, object value) { Name = name; Value = value; }

        public string Name { get; private set; }
        public object Value { get; private set; }
        /// <summary>
        /// IsArray here depends on the current value, so a null array property reports false; in
        /// System.Management it comes from the property's declared CIM type.
        /// </summary>
        public bool IsArray { get { return Value is Array; } }
    }

    /// <summary>Reads the local machine's data for the three WMI classes.</summary>
    internal static class LocalMachine
    {
        internal static ManagementObject OperatingSystem()
        {
            Dictionary<string, string> release = ReadKeyValues(ReadText("/etc/os-release"), '=');
            Dictionary<string, string> memory = ReadKeyValues(ReadText("/proc/meminfo"), ':');
            string caption;
            release.TryGetValue("PRETTY_NAME", out caption);
            TimeSpan upTime = TimeSpan.FromSeconds(FirstNumber(ReadText("/proc/uptime")));
            // LastBootUpTime and LocalDateTime are 14-digit local times in this stub, while WMI
            // gives the DMTF datetime form, which also carries microseconds and a UTC offset.
            return new ManagementObject()
                .Add("Caption", caption ?? Environment.OSVersion.VersionString)
                .Add("Version", Environment.OSVersion.Version.ToString())
                .Add("Name", caption ?? Environment.OSVersion.Platform.ToString())
                .Add("CSName", Environment.MachineName)
                .Add("OSArchitecture", Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit")
                .Add("SystemDirectory", Environment.SystemDirectory)
                .Add("TotalVisibleMemorySize", KiloBytes(memory, "MemTotal"))
                .Add("FreePhysicalMemory", KiloBytes(memory, "MemFree"))
                .Add("LastBootUpTime", (DateTime.Now - upTime).ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture))
                .Add("LocalDateTime", DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture))
                .Add("CurrentTimeZone", (short)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes)
                .Add("Locale", CultureInfo.CurrentCulture.Name)
                .Add("NumberOfProcesses", (uint)CountProcesses())
                .Add("MUILanguages", new string[] { CultureInfo.CurrentUICulture.Name });
        }

        internal static ManagementObject ComputerSystem()
        {
            Dictionary<string, string> memory = ReadKeyValues(ReadText("/proc/meminfo"), ':');
            string manufacturer = ReadText("/sys/class/dmi/id/sys_vendor").Trim();
            string model = ReadText("/sys/class/dmi/id/product_name").Trim();
            object totalMemory = KiloBytes(memory, "MemTotal");
            return new ManagementObject()
                .Add("Name", Environment.MachineName)
                .Add("Domain", Environment.UserDomainName)
                .Add("UserName", Environment.UserName)
                .Add("Manufacturer", manufacturer.Length > 0 ? manufacturer : null)
                .Add("Model", model.Length > 0 ? model : null)
                .Add("NumberOfProcessors", (uint)Math.Max(1, CpuInfoValues("physical id").Distinct().Count()))
                .Add("NumberOfLogicalProcessors", (uint)Environment.ProcessorCount)
                // WMI's names: "X86-based PC", "x64-based PC", "ARM64-based PC".
                .Add("SystemType", RuntimeInformation.OSArchitecture == Architecture.X64 ? "x64-based PC" : RuntimeInformation.OSArchitecture.ToString().ToUpperInvariant() + "-based PC")
                .Add("TotalPhysicalMemory", totalMemory == null ? null : (object)((ulong)totalMemory * 1024));
        }

        internal static ManagementObject Processor()
        {
            string clock = CpuInfoValues("cpu MHz").FirstOrDefault();
            string cores = CpuInfoValues("cpu cores").FirstOrDefault();
            // An arm64 /proc/cpuinfo has no model name and no vendor_id; lscpu names both there.
            Dictionary<string, string> lscpu = ReadKeyValues(RunText("lscpu"), ':');
            string name = CpuInfoValues("model name").FirstOrDefault() ?? (lscpu.ContainsKey("Model name") ? lscpu["Model name"] : null);
            string vendor = CpuInfoValues("vendor_id").FirstOrDefault() ?? (lscpu.ContainsKey("Vendor ID") ? lscpu["Vendor ID"] : null);
            // DeviceID is fixed to CPU0 and one object covers all sockets here, with the
            // machine-wide logical processor count; L2CacheSize is the cpuinfo text, a size with
            // its unit, not WMI's integer in kilobytes.
            return new ManagementObject()
                .Add("DeviceID", "CPU0")
                .Add("Name", name)
                .Add("Manufacturer", vendor)
                .Add("Description", name)
                .Add("CurrentClockSpeed", clock == null ? null : (object)(uint)FirstNumber(clock))
                .Add("NumberOfCores", cores == null ? null : (object)(uint)FirstNumber(cores))
                .Add("NumberOfLogicalProcessors", (uint)Environment.ProcessorCount)
                .Add("AddressWidth", (ushort)(IntPtr.Size * 8))
                .Add("L2CacheSize", CpuInfoValues("cache size").FirstOrDefault());
        }

        private static string ReadText(string path)
        {
            try
            {
                return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return string.Empty;
            }
        }

        /// <summary>The standard output of a program run with untranslated texts; empty when it is not there.</summary>
        private static string RunText(string program)
        {
            try
            {
                ProcessStartInfo start = new ProcessStartInfo(program) { UseShellExecute = false, RedirectStandardOutput = true };
                start.EnvironmentVariables["LC_ALL"] = "C";
                using (Process process = Process.Start(start))
                {
                    return process.StandardOutput.ReadToEnd();
                }
            }
            catch (Win32Exception)
            {
                return string.Empty;
            }
        }

        private static Dictionary<string, string> ReadKeyValues(string text, char separator)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (string line in text.Split('\n'))
            {
                int index = line.IndexOf(separator);
                if (index > 0 && !result.ContainsKey(line.Substring(0, index).Trim()))
                {
                    result.Add(line.Substring(0, index).Trim(), line.Substring(index + 1).Trim().Trim('"'));
                }
            }
            return result;
        }

        private static IEnumerable<string> CpuInfoValues(string key)
        {
            foreach (string line in ReadText("/proc/cpuinfo").Split('\n'))
            {
                int index = line.IndexOf(':');
                if (index > 0 && line.Substring(0, index).Trim() == key)
                {
                    yield return line.Substring(index + 1).Trim();
                }
            }
        }

        private static object KiloBytes(Dictionary<string, string> memory, string key)
        {
            string value;
            return memory.TryGetValue(key, out value) ? (object)(ulong)FirstNumber(value) : null;
        }

        private static double FirstNumber(string text)
        {
            Match match = Regex.Match(text ?? string.Empty, @"\d+(\.\d+)?");
            return match.Success ? double.Parse(match.Value, CultureInfo.InvariantCulture) : 0;
        }

        private static int CountProcesses()
        {
            try
            {
                return Directory.GetDirectories("/proc").Count(d => Path.GetFileName(d).All(char.IsDigit));
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return 0;
            }
        }
    }
}
