using Microsoft.Win32;
using System;
using System.IO;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BootConfigure.Tests
{
    // What a Windows machine holds and the tests set up: registry values and the stand-ins' stores.
    static class Machine
    {
        public const string TaskName = "PELRAVEL_Boot Configure";
        static readonly string Data = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        /// <summary>
        /// Must match the stub's TaskFolder.PathOf, which saves a task as its name plus .xml in the
        /// Tasks folder.
        /// </summary>
        public static readonly string TaskFile = Path.Combine(Data, "Tasks", TaskName + ".xml");
        public static readonly string WmiFolder = Path.Combine(Data, "WMI");

        public static void SetImageState(string state)
        {
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Setup\State", "ImageState", state);
        }

        /// <summary>
        /// The same namespace the stub writes task elements in, needed to find them with LINQ to
        /// XML.
        /// </summary>
        public static readonly XNamespace Task = "http://schemas.microsoft.com/windows/2004/02/mit/task";
    }
}
