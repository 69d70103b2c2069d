/*
 * Installs device drivers by starting external processes and blocking until each one exits.
 * Install(path) runs a given installer in its own folder. Install() runs the Windows INF installer
 * on two INF files in a Driver folder next to the running assembly, one after the other. Neither
 * method reads the exit code.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;


namespace ElnoBex.Config
{
    public class Drivers
    {
        public static void Install(string path)
        {
            using (Process driverInstall = new Process())
            {
                // Only the bare file name is set here, and the installer's folder becomes the
                // working directory.
                driverInstall.StartInfo.FileName = Path.GetFileName(path);
                driverInstall.StartInfo.WorkingDirectory = Path.GetDirectoryName(path);
                driverInstall.Start();
                driverInstall.WaitForExit();
            }
        }

        /// <summary>
        /// The bus INF is installed before the port INF, and each call waits for the previous one
        /// to finish.
        /// </summary>
        public static void Install()
        {
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);     // Localisation du programme
            InfInstall(Path.Combine(path, "Driver", "ftdibus.inf"));
            InfInstall(Path.Combine(path, "Driver", "ftdiport.inf"));
        }

        /// <summary>
        /// Runs InfDefaultInstall.exe hidden, with its output and error streams redirected, and
        /// waits for it to exit.
        /// </summary>
        private static void InfInstall(string infFile)
        {
            using (Process driverInstall = new Process())
            {
                driverInstall.StartInfo.UseShellExecute = false;
                driverInstall.StartInfo.CreateNoWindow = true;
                driverInstall.StartInfo.RedirectStandardOutput = true;
                driverInstall.StartInfo.RedirectStandardError = true;
                driverInstall.StartInfo.FileName = @"C:\Windows\System32\InfDefaultInstall.exe";
                // The path is wrapped in quotes so that a folder name with spaces stays one
                // argument.
                driverInstall.StartInfo.Arguments = @"""" + infFile + @"""";
                driverInstall.Start();
                driverInstall.WaitForExit();
            }
        }
    }
}
