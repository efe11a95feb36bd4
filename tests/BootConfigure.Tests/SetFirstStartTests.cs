using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace BootConfigure.Tests
{
    public class SetFirstStartTests : IDisposable
    {
        const string Shortcut = "C:\\Users\\Public\\Desktop\\Boot Configure.lnk";
        /// <summary>
        /// One new folder per test instance, so files from one test never reach another.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        readonly string previousFolder = Environment.CurrentDirectory;

        public SetFirstStartTests()
        {
            // The shortcut's Windows path is a file name in the working folder here.
            Directory.CreateDirectory(folder);
            Environment.CurrentDirectory = folder;
            Machine.SetImageState("IMAGE_STATE_UNDEPLOYABLE");
            File.Delete(Machine.TaskFile);
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousFolder;
            Directory.Delete(folder, true);
            File.Delete(Machine.TaskFile);
        }

        static void SetFirstStart(params string[] args)
        {
            // The entry point is static, hence the null target; the argument array is wrapped once
            // more because Invoke takes the method's parameters as an array.
            Assembly.Load("SetFirstStart").EntryPoint.Invoke(null, new object[] { args });
        }

        Process StartBootConfigure()
        {
            string exe = Path.Combine(folder, "Boot Configure");
            // A copy of sleep named Boot Configure gives a process of that name that runs for 60
            // seconds unless something ends it.
            File.Copy("/bin/sleep", exe);
            return Process.Start(exe, "60");
        }

        [Fact]
        public void InstallRegistersTheTaskAndTheShortcut()
        {
            SetFirstStart("install");

            string taskExe = Application.StartupPath + "\\Boot Configure.exe";
            var task = XDocument.Load(Machine.TaskFile);
            var commands = task.Descendants(Machine.Task + "Exec").Select(e => (string)e.Element(Machine.Task + "Command"));
            // Exactly one Exec action is expected, whose command is the program in the startup
            // path, plus exactly one logon trigger.
            Assert.Equal(new[] { taskExe }, commands);
            Assert.Single(task.Descendants(Machine.Task + "LogonTrigger"));
            Assert.Contains("TargetPath=" + taskExe, File.ReadAllLines(Shortcut));
        }

        [Fact]
        public void UninstallRemovesTheTaskAndTheShortcut()
        {
            SetFirstStart("install");
            SetFirstStart("uninstall");

            Assert.False(File.Exists(Machine.TaskFile));
            Assert.False(File.Exists(Shortcut));
        }

        [Fact]
        public void ARunningBootConfigureIsEnded()
        {
            using (Process bootConfigure = StartBootConfigure())
            {
                SetFirstStart("uninstall");
                // Uninstall is expected to end the process within five seconds.
                Assert.True(bootConfigure.WaitForExit(5000));
            }
        }

        [Fact]
        public void NoArgumentsChangesNothing()
        {
            using (Process bootConfigure = StartBootConfigure())
            {
                SetFirstStart();
                // Without arguments the program must neither end the process nor register a task.
                Assert.False(bootConfigure.HasExited);
                Assert.False(File.Exists(Machine.TaskFile));
                bootConfigure.Kill();
            }
        }

        [Theory]
        [InlineData("Yes", "Win32_OperatingSystem.Reboot")]
        [InlineData("No", "")]
        public void CompleteImageOffersARestart(string answer, string printed)
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            Machine.SetImageState("IMAGE_STATE_COMPLETE");
            // A background thread cannot keep the test host alive if no prompt ever appears.
            var clicker = new Thread(() => Click(answer)) { IsBackground = true };
            clicker.Start();
            try
            {
                SetFirstStart("uninstall");
            }
            finally
            {
                Machine.SetImageState("IMAGE_STATE_UNDEPLOYABLE");
                Console.SetOut(console);
            }
            // Click returns as soon as it presses a button, and the prompt blocks SetFirstStart
            // until then, so a thread still running here means no prompt was shown.
            Assert.True(clicker.Join(0), "no restart prompt was shown");
            // Yes makes the program invoke Reboot, which the WMI stub prints as
            // Win32_OperatingSystem.Reboot; No prints nothing.
            Assert.Equal(printed, output.ToString().Trim());
        }

        // Clicks the button of that text on the prompt once it shows; gives up after ten seconds.
        static void Click(string text)
        {
            // 100 tries with a 100 ms pause after each give the ten seconds.
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
            {
                // The snapshot keeps a form opening or closing from changing the collection while
                // it is being enumerated.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    Button button = form.Controls.OfType<Button>().FirstOrDefault(b => b.Text == text);
                    if (button != null)
                    {
                        // The click runs on the form's own thread through Invoke, since its
                        // controls belong to that thread.
                        form.Invoke((Action)button.PerformClick);
                        return;
                    }
                }
            }
        }
    }
}
