using System.Diagnostics;
using Testing.Helpers.Assertion;

namespace Testing.Helpers.Processes
{
    /// <summary>
    /// Starts, kills and detects desktop applications by path or process name.
    /// </summary>
    public static class AppRunner
    {
        /// <summary>
        /// Starts the application and waits for its initialization.
        /// </summary>
        /// <param name="appPath">A path to an application.</param>
        /// <param name="timeout">A amount of time to wait for the start of an application in milliseconds.</param>
        /// <returns>Process of an application.</returns>
        public static Process RunApplication(string appPath, int timeout)
        {
            Process process = Process.Start(appPath);

            if (process == null)
            {
                throw new TestExecutionException(
                    "Failed to start application - " +
                    appPath);
            }

            // WaitForInputIdle waits until the main window's message loop is idle and throws for a
            // process with no graphical interface.
            bool isInputIdle = process.WaitForInputIdle(timeout);
            if (!isInputIdle)
            {
                throw new TestExecutionException(
                    "Failed to start application - " +
                    appPath + " - during timeout " + timeout + " ms.");
            }

            // The caller owns the returned Process and is responsible for disposing it.
            return process;
        }

        /// <summary>
        /// Kills all processes of an application according to the defined name.
        /// </summary>
        /// <param name="appProcessName">The name of an application processes.</param>
        public static void CloseApplication(string appProcessName)
        {
            // The name is given without the ".exe" extension, and every matching process in every
            // session is killed.
            Process[] appProcesses = Process.GetProcessesByName(appProcessName);
            foreach (Process process in appProcesses)
            {
                // Kill only requests termination and does not wait for it, so a process may still
                // be exiting when the loop ends.
                process.Kill();
                process.Dispose();
            }
        }

        /// <summary>
        /// Checks if the application is running.
        /// </summary>
        /// <param name="appProcessName">The name of the application process.</param>
        /// <returns><see langword="true"/> - the application is running, <see langword="false"/> - the application is not running.</returns>
        public static bool CheckAppIsRunning(string appProcessName)
        {
            // The check is by name only, so any process that happens to share the name counts as
            // running.
            Process[] appProcesses = Process.GetProcessesByName(appProcessName);
            bool isAppRunning = appProcesses.Length > 0;
            foreach (Process process in appProcesses)
            {
                process.Dispose();
            }

            return isAppRunning;
        }
    }
}
