// Stand-in for WMI off Windows. ManagementObjectSearcher reads the instances of the class named
// after FROM from <WMI_ROOT>/<namespace>/<class>.txt: one instance a line, Name=Value pairs split
// by ';'. WMI_ROOT defaults to the current folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        private readonly string scope;
        private readonly string queryString;

        public ManagementObjectSearcher(string scope, string queryString)
        {
            this.scope = scope;
            this.queryString = queryString;
        }

        public ManagementObject[] Get()
        {
            string folder = Path.Combine(Environment.GetEnvironmentVariable("WMI_ROOT") ?? ".",
                scope.Replace('\\', Path.DirectorySeparatorChar));
            if (!Directory.Exists(folder))
            {
                throw new ManagementException("Invalid namespace");
            }

            string className = queryString.Substring(queryString.IndexOf(" FROM ", StringComparison.OrdinalIgnoreCase) + 6).Trim().Split(' ')[0];
            string file = Path.Combine(folder, className + ".txt");
            if (!File.Exists(file))
            {
                throw new ManagementException("Invalid class");
            }

            return File.ReadAllLines(file).Select(line => new ManagementObject(line)).ToArray();
        }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        internal ManagementObject(string line)
        {
            foreach (string pair in line.Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split('=', 2);
                // WMI hands its uint16 properties boxed as UInt16
                properties[parts[0]] = ushort.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out ushort number)
                    ? number
                    : parts[1];
            }
        }

        // A property that the instance lacks is null
        public object this[string propertyName] => properties.TryGetValue(propertyName, out object value) ? value : null;
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message)
        {
        }
    }
}
