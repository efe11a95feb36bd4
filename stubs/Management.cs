// Stand-in for WMI (System.Management), a Windows service that does not exist here.
// A class has one instance, whose properties are the lines "Property=value" of the file named after
// the class (e.g. Win32_BIOS) in the folder WMI under the machine's common application data folder.
// Methods do not act on this machine: invoking one writes "<class>.<method>" to standard output.
using System;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementObject
    {
        private readonly string className;

        internal ManagementObject(string className)
        {
            this.className = className;
        }

        public object this[string propertyName]
        {
            get
            {
                string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "WMI", className);
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        if (line.StartsWith(propertyName + "="))
                            return line.Substring(propertyName.Length + 1);
                    }
                }
                return null;
            }
        }

        public object InvokeMethod(string methodName, object inParameters, object options)
        {
            Console.WriteLine(className + "." + methodName);
            return null;
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly string className;

        public ManagementObjectSearcher(string scope, string queryString)
        {
            string[] words = queryString.Split(' ');
            className = words[words.Length - 1];
        }

        public IEnumerable<ManagementObject> Get()
        {
            return new[] { new ManagementObject(className) };
        }
    }

    public class ManagementClass : IDisposable
    {
        private readonly string className;

        public ManagementClass(string path)
        {
            className = path;
        }

        public ManagementScope Scope { get; } = new ManagementScope();

        public IEnumerable<ManagementObject> GetInstances()
        {
            return new[] { new ManagementObject(className) };
        }

        public void Dispose() { }
    }

    public class ManagementScope
    {
        public ConnectionOptions Options { get; } = new ConnectionOptions();
    }

    public class ConnectionOptions
    {
        public bool EnablePrivileges { get; set; }
    }
}
