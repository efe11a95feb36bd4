/*
 * Static helpers that read and write per-user scaling and Start page registry values, read a
 * scaling value encoded in an OEM file name, query WMI for BIOS, product and manufacturer data,
 * build shortcuts and run external processes. ChangeObjectSize reaches getDPIRegistry through
 * checkDPI_125, which reads the registry again for every text control it resizes, so a value
 * written by setDPIRegistry changes font sizes on the next resize. getPreloadSettingDPI turns
 * file-system redirection off before its file lookup and back on after it.
 */
using IWshRuntimeLibrary;
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Forms;


namespace BootConfigure_WPF
{
    public class Cfunction
    {
        /// <summary>
        /// Win32 call that turns WOW64 file-system redirection off (false) or on (true) for the
        /// calling thread; in a 32-bit process on 64-bit Windows it decides whether the System32
        /// path reaches the native System32 or SysWOW64.
        /// </summary>
        [DllImport("Kernel32.dll")]

        private static extern bool Wow64EnableWow64FsRedirection(bool Wow64FsEnableRedirection);


        /// <summary>
        /// 物件縮放
        /// </summary>
        /// <param name="control">Form上的物件</param>
        /// <param name="double_magnification_Width">寬度比例</param>
        /// <param name="double_magnification_Height">高度度比例</param>
        public static void ChangeObjectSize(System.Windows.Forms.Control control, double double_magnification_Width, double double_magnification_Height)
        {

            // Only these five control types are changed; any other control passes through
            // untouched. RadioButton and CheckBox derive from ButtonBase rather than Button, so
            // they reach their own branches. Location is scaled per axis, e.g. (100, 50) with
            // factors 1.5 and 1.2 becomes (150, 60); Convert.ToInt32 rounds .5 ties to the nearest
            // even number.
            if (control is System.Windows.Forms.PictureBox)
            {
                control.Location = new System.Drawing.Point(Convert.ToInt32(control.Location.X * double_magnification_Width), Convert.ToInt32(control.Location.Y * double_magnification_Height));

                control.Width = Convert.ToInt32(control.Width * double_magnification_Width);
                control.Height = Convert.ToInt32(control.Height * double_magnification_Width);
            }
            else if (control is System.Windows.Forms.Button)
            {

                control.Location = new System.Drawing.Point(Convert.ToInt32(control.Location.X * double_magnification_Width), Convert.ToInt32(control.Location.Y * double_magnification_Height));

                control.Width = Convert.ToInt32(control.Width * double_magnification_Width);
                control.Height = Convert.ToInt32(control.Height * double_magnification_Width);

                float fontsize;
                // The font size is scaled by the width factor and rounded down, e.g. 9 at 1.5
                // gives 13.5, floored to 13; at 120 DPI a further 1.5 is taken off, giving 11.5.
                fontsize = (float)Math.Floor(control.Font.Size * double_magnification_Width);
                if (checkDPI_125())
                {
                    fontsize -= 1.5f;
                }
                // The font is replaced outright, so any family or style set in the designer is
                // lost and each scaled text control ends up in regular Segoe UI Symbol.
                control.Font = new System.Drawing.Font("Segoe UI Symbol", fontsize, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            }
            else if (control is System.Windows.Forms.Panel)
            {
                // Panels get position and size only. Their child controls are not visited here, so
                // each child needs its own call.
                control.Location = new System.Drawing.Point(Convert.ToInt32(control.Location.X * double_magnification_Width), Convert.ToInt32(control.Location.Y * double_magnification_Height));

                control.Width = Convert.ToInt32(control.Width * double_magnification_Width);
                control.Height = Convert.ToInt32(control.Height * double_magnification_Height);


            }
            else if (control is System.Windows.Forms.RadioButton)
            {
                control.Location = new System.Drawing.Point(Convert.ToInt32(control.Location.X * double_magnification_Width), Convert.ToInt32(control.Location.Y * double_magnification_Height));

                control.Width = Convert.ToInt32(control.Width * double_magnification_Width);
                control.Height = Convert.ToInt32(control.Height * double_magnification_Height);

                float fontsize;
                fontsize = (float)Math.Floor(control.Font.Size * double_magnification_Width);
                if (checkDPI_125())
                {
                    fontsize -= 1.5f;
                }
                control.Font = new System.Drawing.Font("Segoe UI Symbol", fontsize, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            }
            else if (control is System.Windows.Forms.CheckBox)
            {

                control.Location = new System.Drawing.Point(Convert.ToInt32(control.Location.X * double_magnification_Width), Convert.ToInt32(control.Location.Y * double_magnification_Height));

                control.Width = Convert.ToInt32(control.Width * double_magnification_Width);
                control.Height = Convert.ToInt32(control.Height * double_magnification_Height);

                float fontsize;
                fontsize = (float)Math.Floor(control.Font.Size * double_magnification_Width);
                if (checkDPI_125())
                {
                    fontsize -= 1.5f;
                }
                control.Font = new System.Drawing.Font("Segoe UI Symbol", fontsize, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            }
            else if (control is System.Windows.Forms.Label)
            {
                control.Location = new System.Drawing.Point(Convert.ToInt32(control.Location.X * double_magnification_Width), Convert.ToInt32(control.Location.Y * double_magnification_Height));

                control.Width = Convert.ToInt32(control.Width * double_magnification_Width);
                control.Height = Convert.ToInt32(control.Height * double_magnification_Height);

                float fontsize;
                fontsize = (float)Math.Floor(control.Font.Size * double_magnification_Width);
                if (checkDPI_125())
                {
                    fontsize -= 1.5f;
                }
                control.Font = new System.Drawing.Font("Segoe UI Symbol", fontsize, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            }
        }

        /// <summary>
        /// Writes the per-user scaling values under HKCU\Control Panel\Desktop. Win8DpiScaling is
        /// set to 1 and LogPixels to the given dots per inch, where 96 means 100% and 120 means
        /// 125%.
        /// </summary>
        public static void setDPIRegistry(int dpi)
        {
            string regKeyPath = @"Control Panel\Desktop";
            string WinDPIReg = "Win8DpiScaling";
            string DPIReg = "LogPixels";

            RegistryKey regKey = Registry.CurrentUser;
            regKey = regKey.OpenSubKey(regKeyPath, true);
            regKey.SetValue(WinDPIReg, 1, RegistryValueKind.DWord);
            regKey.SetValue(DPIReg, dpi, RegistryValueKind.DWord);
            regKey.Close();
            regKey.Dispose();
        }

        public static int getDPIRegistry()
        {
            int result = 0;
            // Registry.GetValue returns null when the value is absent, so a missing LogPixels
            // yields 0 rather than a scaling value. A present value is converted through its
            // string form, e.g. DWORD 120 gives 120.
            if (Registry.GetValue(@"HKEY_CURRENT_USER\Control Panel\Desktop", "LogPixels", null) != null)
            {
                result = Convert.ToInt32(Registry.GetValue(@"HKEY_CURRENT_USER\Control Panel\Desktop", "LogPixels", null).ToString());
            }
            else
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// 當Dpi = 120 (125%)傳輸True
        /// </summary>
        /// <returns></returns>
        private static bool checkDPI_125()
        {
            // 120 dots per inch is 120/96 = 125% scaling. Any other value gives false, including
            // the 0 returned for an absent entry.
            return getDPIRegistry() == 120;
        }

        /// <summary>
        /// 取得開機啟動
        /// </summary>
        /// <returns></returns>
        public static bool getLoginRegistry()
        {
            bool flag = true;
            // An existing OpenAtLogon counts as true only when its text is "1". When the value is
            // absent it is created as DWORD 1 and true is returned, so reading it also seeds the
            // default.
            if (Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\StartPage", "OpenAtLogon", null) != null)
            {
                flag = Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\StartPage", "OpenAtLogon", null).ToString() == "1";
            }
            else
            {
                Registry.SetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\StartPage", "OpenAtLogon", 1, RegistryValueKind.DWord);
            }
            return flag;
        }

        /// <summary>
        /// 取得顯示還具狀態
        /// </summary>
        /// <returns></returns>
        public static bool getShowAppRegistry()
        {
            bool flag = true;
            // Inverted compared with getLoginRegistry: true means MakeAllAppsDefault is "0". A
            // missing value is written as 0 and true is returned, matching that default.
            if (Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\StartPage", "MakeAllAppsDefault", null) != null)
            {
                flag = Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\StartPage", "MakeAllAppsDefault", null).ToString() == "0";
            }
            else
            {
                Registry.SetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\StartPage", "MakeAllAppsDefault", 0, RegistryValueKind.DWord);
            }
            return flag;
        }

        public static void DeleteFirstStart()
        {
            // The scheduled task is removed only once Windows setup reports the image state
            // IMAGE_STATE_COMPLETE; in any other state the task stays.
            if (Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Setup\State", "ImageState", "").ToString() == "IMAGE_STATE_COMPLETE")
            {
                using (TaskService ts = new TaskService())
                {
                    // FindTask also searches subfolders because its second argument is true.
                    // Deletion happens only when a task of that name is found, so a second call
                    // finds nothing and does nothing.
                    Microsoft.Win32.TaskScheduler.Task t = ts.FindTask("PELRAVEL_Boot Configure", true);
                    if (t != null)
                    {
                        ts.RootFolder.DeleteTask("PELRAVEL_Boot Configure");
                    }
                }
            }
        }

        /// <summary>
        /// 取得不起動的DPI
        /// </summary>
        public static int getPreloadSettingDPI()
        {
            // Redirection is turned off so the System32 path below reaches the native folder even
            // from a 32-bit build. It is turned back on after the try block, whether or not
            // parsing failed.
            Wow64EnableWow64FsRedirection(false);

            string OEM_folder = Environment.SystemDirectory + @"\oobe\OEM\";
            string OEM_name = "DPI.txt";
            int DPIValue = 0;
            string[] result_folder = new string[0];

            try
            {
                result_folder = Directory.GetFiles(OEM_folder, "*" + OEM_name);
                if (result_folder.Length > 0)
                {
                    // The value is carried in the file name: for ...\oobe\OEM\120DPI.txt, removing
                    // the folder and the DPI.txt suffix leaves "120". Only the first match is
                    // used. A non-numeric prefix, or a name whose case differs from DPI.txt, makes
                    // the conversion throw, and 0 is returned.
                    DPIValue = Convert.ToInt32(result_folder[0].Replace(OEM_folder, "").Replace(OEM_name, ""));
                }
            }
            catch
            {

            }

            Wow64EnableWow64FsRedirection(true);

            return DPIValue;
        }

        /// <summary>
        /// 檢查BIOS版本是否包含指定字串
        /// </summary>
        /// <returns></returns>
        public static bool GetModelName()
        {
            // Only the first Win32_BIOS instance is checked, because the loop breaks after it.
            // True means its SMBIOSBIOSVersion contains one of the listed substrings; a failed WMI
            // query returns false.
            string[] DisableBIOS = { "124K" };
            try
            {
                ManagementObjectSearcher mos = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BIOS");
                foreach (ManagementObject mo in mos.Get())
                {
                    foreach (string search in DisableBIOS)
                    {
                        if (Convert.ToString(mo["SMBIOSBIOSVersion"]).Contains(search))
                            return true;
                    }
                    break;
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// 取得圖片路徑
        /// </summary>
        public static BitmapImage GetImageSource(string appName,string imageFolder, string imageName)
        {
            // Builds a relative pack URI into an assembly's resources, e.g. "MyApp", "Images" and
            // "a.png" give "/MyApp;component/Images/a.png". The image must be compiled as a
            // resource of that assembly.
            Uri uri = new Uri(String.Format("/{0};component/{1}/{2}", appName, imageFolder, imageName), UriKind.Relative);
            return new BitmapImage(uri);
        }


        /// <summary>
        /// 建立捷徑
        /// </summary>
        /// <param name="FilePath">捷徑位置</param>
        /// <param name="TargetPath">執行位置</param>
        /// <param name="Description">简短描述</param>
        /// <param name="IconLocation">Icon位置</param>
        /// <param name="Arguments">參數</param>
        public static void createShortCut(string FilePath, string TargetPath, string Description, string IconLocation, string Arguments)
        {
            // Any existing file at the path is deleted first, so the Exists check below normally
            // passes and the shortcut is rebuilt from scratch rather than edited.
            delFile(FilePath);
            //建立捷徑
            FileInfo fi = new FileInfo(FilePath);
            if (!fi.Exists)
            {
                WshShell shell = new WshShell();
                IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(fi.ToString());
                shortcut.TargetPath = TargetPath;
                // The working directory is this process's current directory at call time, not the
                // target's folder.
                shortcut.WorkingDirectory = Environment.CurrentDirectory;
                // WindowStyle 1 opens the target in a normal window.
                shortcut.WindowStyle = 1;
                shortcut.Description = Description;
                shortcut.Arguments = Arguments;
                // An empty IconLocation falls back to the target's own icon.
                shortcut.IconLocation = (IconLocation == "" ? shortcut.TargetPath : IconLocation);
                shortcut.Save();
            }
        }

        public static void delFile(string FilePath)
        {
            //刪除檔案
            FileInfo fi = new FileInfo(FilePath);
            // The file is deleted only if it exists, so a missing path is not an error.
            if (fi.Exists)
            {
                fi.Delete();
            }

        }


        /// <summary>
        /// Runs a process specified by the process filename.
        /// </summary>
        /// <param name="_FileToExecute">The name of the script file to run.</param>
        /// <param name="_CommandLine">Command line parameters for batch file including batch file name.</param>
        /// <param name="_exitCode">The exit code returned from the batch process.</param>
        public static void ExecuteShellCommand(string _FileToExecute, string _CommandLine, ref string _exitCode)
        {

            Process _ProcessObject = null;

            try
            {
                _ProcessObject = new Process();

                /////////////////////////////////////////////
                // Set the file name to the command processor...
                String _cmdFile = string.Format(CultureInfo.InvariantCulture, @"{0}\cmd.exe", Environment.SystemDirectory);

                // Build the argument list for the command processor.
                String _commandLineCmd = string.Format(CultureInfo.InvariantCulture, @"/C {0}", _FileToExecute);

                // The command always runs through cmd.exe /C, e.g. "setup.bat" with command line
                // "a b" gives cmd.exe /C setup.bat a b. An empty or null command line adds
                // nothing.
                if (_CommandLine != null && _CommandLine.Length > 0)
                    _commandLineCmd += string.Format(CultureInfo.InvariantCulture, @" {0}", _CommandLine, CultureInfo.InvariantCulture);

                var startInfo = new ProcessStartInfo(_cmdFile, _commandLineCmd);


                startInfo.CreateNoWindow = true;
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardOutput = true;
                startInfo.RedirectStandardInput = true;
                startInfo.RedirectStandardError = true;

                _ProcessObject.StartInfo = startInfo;

                _ProcessObject.Start();

                // Drain the redirected streams, or a command that fills a pipe or waits for input never exits.
                _ProcessObject.StandardInput.Close();
                // No OutputDataReceived or ErrorDataReceived handlers are attached, so the lines
                // read are discarded and the command's output is not returned.
                _ProcessObject.BeginOutputReadLine();
                _ProcessObject.BeginErrorReadLine();

                // WaitForExit has no timeout, so the caller blocks until the command finishes.
                _ProcessObject.WaitForExit();

                // The exit code reaches _exitCode only after the process ends. If starting or
                // waiting throws, the exception is swallowed and _exitCode keeps its prior value.
                _exitCode = _ProcessObject.ExitCode.ToString();

            }
            catch
            {

            }
            finally
            {
                // make sure we clean up after ourselves here.
                _ProcessObject.Close();
                _ProcessObject.Dispose();
                _ProcessObject = null;
            }

        }

        /// <summary>
        /// Unlike ExecuteShellCommand, the file is started directly rather than through cmd.exe,
        /// nothing is redirected, and the exit code is returned as a string. Start failures are not
        /// caught and reach the caller.
        /// </summary>
        public static string ExecuteShellCommand1(string _FileToExecute, string _CommandLine)
        {
            var filename = _FileToExecute;

            // Start the child process hidden.
            var startInfo = new ProcessStartInfo(filename, _CommandLine);
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            var p = Process.Start(startInfo);
            p.WaitForExit();

            return Convert.ToString(p.ExitCode);
        }



        /// <summary>
        /// 建立WIndow檔案屬性取得Model Marketing Name
        /// </summary>
        /// <returns></returns>
        public static String GetMarketingName()
        {
            string marketingName = "";
            try
            {
                // Reads the Name property of the first Win32_ComputerSystemProduct instance. A
                // failed query, or no instance at all, leaves the empty string.
                ManagementObjectSearcher mos = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_ComputerSystemProduct");
                foreach (ManagementObject mo in mos.Get())
                {
                    marketingName = Convert.ToString(mo["Name"]);
                    break;
                }
            }
            catch { }

            return marketingName;
        }


        public static Boolean GetManufacturer()
        {

            string manufacturer = "";

            // Matching ignores case by lowering the WMI value, since the list entries are already
            // lower case. A substring match on any entry returns true.
            string[] manufacturer_List = { "pelravel", "syvano", "syvano international co., ltd" };
            try
            {
                ManagementObjectSearcher mos = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_ComputerSystem");
                foreach (ManagementObject mo in mos.Get())
                {
                    // Only the first Win32_ComputerSystem instance is read. If the query fails,
                    // manufacturer stays empty, matches no entry and gives false.
                    manufacturer = Convert.ToString(mo["Manufacturer"]);
                    break;
                }
            }
            catch { }

            foreach (string search in manufacturer_List)
            {
                if (manufacturer.ToLower().Contains(search))
                    return true;
            }
            return false;
        }
    }
}
