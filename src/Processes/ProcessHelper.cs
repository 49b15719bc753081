using System.Diagnostics;
using Testing.Helpers.Assertion;

namespace Testing.Helpers.Processes
{
    public static class ProcessHelper
    {
        #region Public Members

        /// <summary>
        /// Выполняет процесс и ждет его завершения.
        /// </summary>
        /// <param name="fileName">Путь до исполняемого файла с учетом его расширения.</param>
        /// <param name="timeout">Таймаут ожидания завершения процесса.</param>
        public static void RunProcess(string fileName, int timeout)
        {
            var process = new Process { StartInfo = new ProcessStartInfo(fileName) };

            process.Start();
            // Blocks for at most the given number of milliseconds; HasExited then decides whether
            // this counts as a timeout.
            process.WaitForExit(timeout);

            // A process that is still running after the timeout is left running, because only an
            // exception is thrown.
            if (!process.HasExited)
            {
                throw new TestExecutionException(
                    "Process " + " + «" +
                    fileName + "» is not completed during a timeout " +
                    timeout + "mc.");
            }

            // Any nonzero exit code counts as failure.
            if (process.ExitCode != 0)
            {
                throw new TestExecutionException("Process" + " + «" + fileName + "» failed.");
            }
        }

        /// <summary>
        /// Выполняет процесс и ждет его завершения.
        /// </summary>
        /// <param name="fileName">Путь до исполняемого файла с учетом его расширения.</param>
        /// <param name="arguments">Аргументы исполняемого файла.</param>
        /// <param name="timeout">Таймаут ожидания завершения процесса.</param>
        public static void RunProcess(string fileName, string arguments, int timeout)
        {
            // Process.Start with arguments uses the shell, so a bare name such as "msiexec" is
            // resolved through the PATH.
            Process process = Process.Start(fileName, arguments);

            process.WaitForExit(timeout);

            if (!process.HasExited)
            {
                throw new TestExecutionException(
                    "Process" + " + «" +
                    fileName + " " + arguments +
                    "» is not completed during a timeout " + timeout +
                    "mc.");
            }

            if (process.ExitCode != 0)
            {
                throw new TestExecutionException(
                    "Process" + " + «" +
                    fileName + " " + arguments + "» failed.");
            }
        }

        #endregion Public Members
    }
}
