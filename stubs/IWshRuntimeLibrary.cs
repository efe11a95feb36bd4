// Stand-in for the Windows Script Host shell (COM IWshRuntimeLibrary), which does not exist here.
// A shortcut is saved as a text file with one "Name=value" line each, in place of the shell's .lnk.
using System.IO;

namespace IWshRuntimeLibrary
{
    public class WshShell
    {
        public object CreateShortcut(string pathLink)
        {
            return new IWshShortcut(pathLink);
        }
    }

    public class IWshShortcut
    {
        private readonly string fullName;

        internal IWshShortcut(string fullName)
        {
            this.fullName = fullName;
        }

        public string TargetPath { get; set; }
        public string Arguments { get; set; }
        public string WorkingDirectory { get; set; }
        public string Description { get; set; }
        public string IconLocation { get; set; }
        public int WindowStyle { get; set; }

        public void Save()
        {
            File.WriteAllLines(fullName, new[]
            {
                "TargetPath=" + TargetPath,
                "Arguments=" + Arguments,
                "WorkingDirectory=" + WorkingDirectory,
                "Description=" + Description,
                "IconLocation=" + IconLocation,
                "WindowStyle=" + WindowStyle,
            });
        }
    }
}
