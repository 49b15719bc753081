using System.Globalization;

namespace Testing.Helpers.Processes
{
    /// <summary>
    /// Installs an MSI package through msiexec and fails the test if the installer does not finish
    /// in time or returns a nonzero exit code.
    /// </summary>
    public static class AppInstaller
    {
        public static void InstallAppInQuiteMode(string setupFilePath, string arguments, int timeout)
        {
            const string command = "/q /i \"{0}\" {1}";

            // The setup path is quoted, so a path containing spaces stays one msiexec argument.
            string processArgs = string.Format(CultureInfo.CurrentCulture, command, setupFilePath, arguments);
            const string fileName = "msiexec";
            ProcessHelper.RunProcess(fileName, processArgs, timeout);
        }
    }
}
