using BootConfigure_WPF;
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace BootConfigure.Tests
{
    public class CfunctionTests
    {
        const string StartPage = @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\StartPage";

        /// <summary>
        /// xUnit builds a new instance for every test, so this key exists before any test reads or
        /// writes values under it.
        /// </summary>
        public CfunctionTests()
        {
            Registry.CurrentUser.CreateSubKey(@"Control Panel\Desktop").Close();
        }

        /// <summary>
        /// CreateSubKey opens the key writable or creates it; passing false makes DeleteValue quiet
        /// when the value is already absent.
        /// </summary>
        static void DeleteValue(string key, string name)
        {
            using (RegistryKey opened = Registry.CurrentUser.CreateSubKey(key))
                opened.DeleteValue(name, false);
        }

        [Fact]
        public void DpiIsSetAndRead()
        {
            DeleteValue(@"Control Panel\Desktop", "LogPixels");
            // A missing LogPixels value is expected to read as 0.
            Assert.Equal(0, Cfunction.getDPIRegistry());

            Cfunction.setDPIRegistry(120);
            Assert.Equal(120, Cfunction.getDPIRegistry());
            // Setting the DPI is also expected to write Win8DpiScaling as 1.
            Assert.Equal(1, Registry.GetValue(@"HKEY_CURRENT_USER\Control Panel\Desktop", "Win8DpiScaling", null));
        }

        [Fact]
        public void ControlsAreScaledAndTheirFontShrinksAt120Dpi()
        {
            var button = new Button { Location = new Point(10, 20), Size = new Size(100, 40), Font = new Font("Arial", 12f) };
            var label = new Label { Location = new Point(10, 20), Size = new Size(100, 40), Font = new Font("Arial", 12f) };

            // The DPI is written first because the expected font size depends on it.
            Cfunction.setDPIRegistry(96);
            Cfunction.ChangeObjectSize(label, 1.5, 2);
            // Worked example at 96 DPI: x and width scale by 1.5 (10 to 15, 100 to 150), y and
            // height by 2 (20 to 40, 40 to 80), and the 12pt font becomes 18pt.
            Assert.Equal(new Rectangle(15, 40, 150, 80), label.Bounds);
            Assert.Equal(18f, label.Font.Size);

            Cfunction.setDPIRegistry(120);
            Cfunction.ChangeObjectSize(button, 1.5, 2);
            Assert.Equal(new Point(15, 40), button.Location);
            Assert.Equal(150, button.Width);
            // At 120 DPI the same 12pt font is expected to reach only 16.5pt, while position and
            // width scale as at 96 DPI.
            Assert.Equal(16.5f, button.Font.Size);
        }

        [Fact]
        public void StartPageSettingsGetTheirDefaultWhenAbsent()
        {
            DeleteValue(@"Software\Microsoft\Windows\CurrentVersion\Explorer\StartPage", "OpenAtLogon");
            DeleteValue(@"Software\Microsoft\Windows\CurrentVersion\Explorer\StartPage", "MakeAllAppsDefault");
            // Absent values are expected to read as true and to be written back with their
            // defaults.
            Assert.True(Cfunction.getLoginRegistry());
            Assert.True(Cfunction.getShowAppRegistry());
            Assert.Equal(1, Registry.GetValue(StartPage, "OpenAtLogon", null));
            // MakeAllAppsDefault reads inversely: 0 here gives true, and 1 below gives false,
            // while OpenAtLogon 1 gives true and 0 gives false.
            Assert.Equal(0, Registry.GetValue(StartPage, "MakeAllAppsDefault", null));

            Registry.SetValue(StartPage, "OpenAtLogon", 0, RegistryValueKind.DWord);
            Registry.SetValue(StartPage, "MakeAllAppsDefault", 1, RegistryValueKind.DWord);
            Assert.False(Cfunction.getLoginRegistry());
            Assert.False(Cfunction.getShowAppRegistry());
        }

        [Fact]
        public void FirstStartTaskIsDeletedOnlyOnACompleteImage()
        {
            using (var ts = new TaskService())
            {
                TaskDefinition td = ts.NewTask();
                // The task only needs a root in the task namespace with an empty Actions element
                // for the stub to save it.
                td.XmlText = "<Task xmlns='http://schemas.microsoft.com/windows/2004/02/mit/task'><Actions /></Task>";
                ts.RootFolder.RegisterTaskDefinition(Machine.TaskName, td);
            }
            try
            {
                // With the image not yet complete, DeleteFirstStart must leave the registered task
                // file in place.
                Machine.SetImageState("IMAGE_STATE_UNDEPLOYABLE");
                Cfunction.DeleteFirstStart();
                Assert.True(File.Exists(Machine.TaskFile));

                Machine.SetImageState("IMAGE_STATE_COMPLETE");
                Cfunction.DeleteFirstStart();
                Assert.False(File.Exists(Machine.TaskFile));
            }
            finally
            {
                // Restores the state and removes the file so the other tests, which expect no task
                // and an undeployable image, are unaffected.
                Machine.SetImageState("IMAGE_STATE_UNDEPLOYABLE");
                File.Delete(Machine.TaskFile);
            }
        }

        static void Wmi(string className, string line)
        {
            Directory.CreateDirectory(Machine.WmiFolder);
            // The stub reads properties as Name=value lines from a file named after the class, and
            // this overwrites the whole file, so a second call for a class replaces its earlier
            // value.
            File.WriteAllText(Path.Combine(Machine.WmiFolder, className), line + "\n");
        }

        static void DeleteWmi()
        {
            // File.Delete does not throw for a missing file, so this also runs safely after the
            // files are gone.
            foreach (string className in new[] { "Win32_BIOS", "Win32_ComputerSystemProduct", "Win32_ComputerSystem" })
                File.Delete(Path.Combine(Machine.WmiFolder, className));
        }

        [Fact]
        public void MachineIsCheckedThroughWmi()
        {
            try
            {
                Wmi("Win32_BIOS", "SMBIOSBIOSVersion=1.07.124K");
                Wmi("Win32_ComputerSystemProduct", "Name=Pelravel Book 14");
                Wmi("Win32_ComputerSystem", "Manufacturer=SYVANO International Co., Ltd");
                Assert.True(Cfunction.GetModelName());
                Assert.Equal("Pelravel Book 14", Cfunction.GetMarketingName());
                Assert.True(Cfunction.GetManufacturer());

                // Only the manufacturer changes; any other maker name is expected to fail the
                // check.
                Wmi("Win32_ComputerSystem", "Manufacturer=Other Corp");
                Assert.False(Cfunction.GetManufacturer());

                DeleteWmi();
                // With no WMI data the checks are expected to fail and the marketing name to be an
                // empty string, not null.
                Assert.False(Cfunction.GetModelName());
                Assert.Equal("", Cfunction.GetMarketingName());
                Assert.False(Cfunction.GetManufacturer());
            }
            finally
            {
                DeleteWmi();
            }
        }

        [Fact]
        public void ShortcutIsReplacedAndDeleted()
        {
            // A unique name in the temp folder keeps runs from colliding.
            string shortcut = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".lnk");
            Cfunction.createShortCut(shortcut, "/opt/app.exe", "App", "", "-a");
            // An empty icon argument is expected to fall back to the target path as the icon.
            Assert.Contains("IconLocation=/opt/app.exe", File.ReadAllLines(shortcut));
            // Creating over an existing shortcut is expected to replace its arguments and icon.
            Cfunction.createShortCut(shortcut, "/opt/app.exe", "App", "/opt/app.ico", "-b");
            string[] lines = File.ReadAllLines(shortcut);
            Assert.Contains("TargetPath=/opt/app.exe", lines);
            Assert.Contains("Description=App", lines);
            Assert.Contains("Arguments=-b", lines);
            Assert.Contains("IconLocation=/opt/app.ico", lines);

            Cfunction.delFile(shortcut);
            Assert.False(File.Exists(shortcut));
        }

        [Fact]
        public void ShellCommandGivesTheExitCode()
        {
            // The command's exit code is expected back as a string: sh -c "exit 3" exits with 3,
            // giving "3".
            Assert.Equal("3", Cfunction.ExecuteShellCommand1("/bin/sh", "-c \"exit 3\""));
        }
    }
}
