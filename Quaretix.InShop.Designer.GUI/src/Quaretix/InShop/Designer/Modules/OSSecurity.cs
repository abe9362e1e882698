using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Security.Principal;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The user's rights in the operating system: whether the program runs as an administrator and
    /// may restart itself with elevated rights (Windows' user account control, Vista and later).
    /// </summary>
    public static class OSSecurity
    {
        public static bool IsAdmin()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
        }

        public static bool RightsElevationAllowed
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6; }
        }

        /// <summary>
        /// Starts the program again with elevated rights (with its command line arguments when
        /// keepArguments is set, waiting for it to end when waitForExit is set); false when it did
        /// not start (e.g. the user refused the elevation).
        /// </summary>
        public static bool RestartElevated(bool keepArguments, bool waitForExit)
        {
            ProcessStartInfo info = new ProcessStartInfo(Application.ExecutablePath);
            info.Verb = "runas";
            info.UseShellExecute = true;
            if (keepArguments)
            {
                string[] args = Environment.GetCommandLineArgs();
                info.Arguments = string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\""), 1, args.Length - 1);
            }
            try
            {
                Process process = Process.Start(info);
                if (process == null) return false;
                if (waitForExit) process.WaitForExit();
                return true;
            }
            catch (Win32Exception)
            {
                return false;
            }
        }
    }
}
