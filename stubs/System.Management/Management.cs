// Stand-in for WMI's System.Management (a Windows service; Mono's throws from ManagementObjectSearcher.Get()).
// Not strong-named, so it is loaded instead of Mono's. Only the members MemoryInfo calls: the query
// "Select * from Win32_OperatingSystem" answers the memory properties in kilobytes, as WMI does, read from /proc/meminfo.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class PropertyData
    {
        public object Value { get; internal set; }
    }

    public class ManagementObject
    {
        public Dictionary<string, PropertyData> Properties { get; } = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);
    }

    public class ManagementObjectSearcher
    {
        private readonly string _query;

        public ManagementObjectSearcher(string queryString)
        {
            _query = queryString;
        }

        public IEnumerable<ManagementObject> Get()
        {
            if (!_query.Trim().EndsWith("from Win32_OperatingSystem", StringComparison.OrdinalIgnoreCase))
                yield break;

            var meminfo = File.ReadAllLines("/proc/meminfo")
                .Select(line => line.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .ToDictionary(fields => fields[0], fields => Convert.ToUInt64(fields[1]));
            ulong available = meminfo.ContainsKey("MemAvailable") ? meminfo["MemAvailable"] : meminfo["MemFree"];
            var os = new ManagementObject();
            os.Properties["TotalVisibleMemorySize"] = new PropertyData { Value = meminfo["MemTotal"] };
            os.Properties["FreePhysicalMemory"] = new PropertyData { Value = available };
            os.Properties["TotalVirtualMemorySize"] = new PropertyData { Value = meminfo["MemTotal"] + meminfo["SwapTotal"] };
            os.Properties["FreeVirtualMemory"] = new PropertyData { Value = available + meminfo["SwapFree"] };
            yield return os;
        }
    }
}
