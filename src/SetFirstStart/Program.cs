/*
 * With at least one argument, stops any running "Boot Configure" process and then either installs
 * or removes a scheduled task and a public desktop shortcut for it, depending on the first
 * argument. Installing loads a task definition from an embedded XML resource and points its action
 * at Boot Configure.exe beside this program. Removing deletes that task and shortcut. Both paths
 * end by offering a reboot through WMI, but only once Windows setup has finished.
 */
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using System;
using System.Diagnostics;
using System.Management;
using System.Windows.Forms;
using System.Xml;

namespace SetFirstStart
{
    class Program
    {
        static void Main(string[] args)
        {
            // Any exception ends the run silently, so steps after the failing one, such as the
            // shortcut or the reboot prompt, do not happen.
            try
            {
                // Without arguments the program exits without changing anything.
                if (args.Length > 0)
                {
                    Process[] Processes = Process.GetProcesses();

                    foreach (Process process in Processes)
                    {
                        // The running app is stopped before its task and shortcut change. Kill
                        // follows CloseMainWindow at once, so it ends the process whether or not
                        // the close request is honored.
                        if (process.ProcessName == "Boot Configure")
                        {
                            process.CloseMainWindow();
                            process.Kill();
                        }
                    }

                    // Only the exact text "install" installs. Any other first argument, such as
                    // "remove", takes the removal path.
                    switch (args[0])
                    {
                        case "install":
                            {
                                // StartupPath is this executable's folder, so Boot Configure.exe
                                // must be installed next to it.
                                string taskExe = System.Windows.Forms.Application.StartupPath;
                                taskExe += "\\Boot Configure.exe";

                                using (TaskService ts = new TaskService())
                                {
                                    TaskDefinition td = ts.NewTask();
                                    XmlDocument toDo = new XmlDocument();
                                    string todoXML = SetFirstStart.Properties.Resources.PELRAVEL_Boot_Configure;
                                    toDo.InnerXml = todoXML;
                                    td.XmlText = toDo.InnerXml;
                                    td.Actions.RemoveAt(0); // Removes the default blank action, the first action
                                    td.Actions.Add(new ExecAction(taskExe, null, null)); // Adds an action to execute the program.  Replaces removed action done by previous XML
                                    ts.RootFolder.RegisterTaskDefinition("PELRAVEL_Boot Configure", td);
                                    td.Dispose();
                                }

                                // The Public Desktop folder makes the shortcut appear for every
                                // user.
                                BootConfigure_WPF.Cfunction.createShortCut("C:\\Users\\Public\\Desktop\\Boot Configure.lnk", taskExe, "Boot Configure", "", "");
                            }
                            break;
                        default:
                            {
                                using (TaskService ts = new TaskService())
                                {
                                    // The existence check keeps DeleteTask from being called for a
                                    // task that is not registered.
                                    Task task = ts.FindTask("PELRAVEL_Boot Configure", true);
                                    if (task != null)
                                        ts.RootFolder.DeleteTask("PELRAVEL_Boot Configure");
                                }

                                BootConfigure_WPF.Cfunction.delFile("C:\\Users\\Public\\Desktop\\Boot Configure.lnk");
                                break;
                            }
                    }

                    // During setup phases the image state is not IMAGE_STATE_COMPLETE, so no
                    // prompt is shown.
                    if (Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Setup\State", "ImageState", "").ToString() == "IMAGE_STATE_COMPLETE")
                    { 
                        DialogResult dialog = MessageBox.Show("You must restart your system for configuration." + Environment.NewLine +
                            "Click Yes to restart now or No if you plan to manually restart later."
                            , "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                        if (dialog == DialogResult.Yes)
                        {
                            ManagementClass osClass = new ManagementClass("Win32_OperatingSystem");
                            // The Reboot method needs the shutdown privilege, which this option
                            // enables for the WMI call.
                            osClass.Scope.Options.EnablePrivileges = true;
                            foreach (ManagementObject obj in osClass.GetInstances())
                            {
                                obj.InvokeMethod("Reboot", null, null);
                            }
                            osClass.Dispose();
                        }
                    }
                }
            }
            catch
            {

            }
        }
    }
}
