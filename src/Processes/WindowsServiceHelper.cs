using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.ServiceProcess;
using System.Management;
using Testing.Helpers.Assertion;

namespace Testing.Helpers.Processes
{
    /// <summary>
    /// Installs services through the .NET Framework InstallUtil and controls them through the
    /// Service Control Manager.
    /// </summary>
    public static class WindowsServiceHelper
    {
        #region Public Members

        /// <summary>
        /// Устанавливает сервис.
        /// </summary>
        /// <param name="servicePath">Путь до исполняемого файла сервиса.</param>
        /// <param name="timeout">Таймаут ожидания установки сервиса.</param>
        public static void InstallService(string servicePath, int timeout)
        {
            // Installs with the quoted path as the only argument; InstallUtil's default action is
            // to install.
            ManageServiceInstallation("\"" + servicePath + "\"", timeout);
        }

        /// <summary>
        /// Удаляет сервис.
        /// </summary>
        /// <param name="servicePath">Путь до исполняемого файла сервиса.</param>
        /// <param name="timeout">Таймаут ожидания удаления сервиса.</param>
        public static void UninstallService(string servicePath, int timeout)
        {
            // The path is quoted, so a path containing spaces stays one InstallUtil argument.
            ManageServiceInstallation("/u \"" + servicePath + "\"", timeout);
        }

        /// <summary>
        /// Проверяет, установлен ли сервис.
        /// </summary>
        /// <param name="name">Имя проверяемого сервиса.</param>
        /// <returns><see langword="true"/> - сервис установлен, <see langword="false"/> - сервис не установлен.</returns>
        public static bool CheckServiceIsInstalled(string name)
        {
            ServiceController[] services = ServiceController.GetServices();

            var servicesList = new List<ServiceController>(services);

            // Compares the service name exactly and case-sensitively, not the display name.
            return servicesList.Exists(s => s.ServiceName == name);
        }

        /// <summary>
        /// Получает путь до исполняемого файла установленного сервиса.
        /// </summary>
        /// <param name="name">Имя проверяемого сервиса.</param>
        /// <returns>Путь до исполняемого файла установленного сервиса.</returns>
        public static string GetInstalledServiceExePath(string name)
        {
            string path = null;

            var managementClass = new ManagementClass("Win32_Service");
            IEnumerable<ManagementObject> managementObjects = managementClass.GetInstances().Cast<ManagementObject>();
            // If several services matched, the last one would win; null is returned when none
            // match.
            foreach (var managementObject in managementObjects.Where(mo => mo.GetPropertyValue("Name").ToString() == name))
            {
                // A quoted path ends at its closing quote, so command-line arguments after it are
                // left out; an unquoted path is returned whole.
                path = managementObject.GetPropertyValue("PathName").ToString();
                path = path.StartsWith("\"", StringComparison.Ordinal) ? path.Split('"')[1] : path;
            }

            return path;
        }

        /// <summary>
        /// Gets the status of the service c specified name.
        /// </summary>
        /// <param name="serviceName">The name of the service.</param>
        /// <returns>The <see cref="ServiceControllerStatus"/> of the service.</returns>
        public static ServiceControllerStatus GetServiceStatus(string serviceName)
        {
            // A nonexistent service throws InvalidOperationException when Status is read.
            var serviceController = new ServiceController(serviceName);
            return serviceController.Status;
        }

        /// <summary>
        /// Start the service with the defined name.
        /// </summary>
        /// <param name="serviceName">A name of the service.</param>
        /// <param name="timeout">A amount of time to wait for the start of a service in milliseconds.</param>
        public static void StartService(string serviceName, int timeout)
        {
            var serviceController = new ServiceController(serviceName);

            // Returns immediately if the service is already running, so the timeout applies only
            // when a start is actually needed.
            if (serviceController.Status == ServiceControllerStatus.Running)
            {
                return;
            }

            try
            {
                TimeSpan timeoutTimeSpan = TimeSpan.FromMilliseconds(timeout);

                // Refresh drops the status cached by the check above before Start is issued.
                serviceController.Refresh();
                serviceController.Start();
                // A wait that times out throws System.ServiceProcess.TimeoutException and does not
                // return false.
                serviceController.WaitForStatus(ServiceControllerStatus.Running, timeoutTimeSpan);
            }
            catch (Win32Exception exception)
            {
                throw new TestExecutionException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Failed to start the service «{0}».\n" + "{1}" + "\n" + "Service status «{2}»",
                        serviceController.DisplayName,
                        exception.Message,
                        serviceController.Status));
            }
            catch (System.ServiceProcess.TimeoutException exception)
            {
                throw new TestExecutionException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Failed to start the service «{0}» during a timeout «{1}» mc.\n" + "{2}" + "\n" + "Service status {3}",
                        serviceController.DisplayName,
                        timeout,
                        exception.Message,
                        serviceController.Status));
            }
        }

        /// <summary>
        /// Stop the service with the defined name.
        /// </summary>
        /// <param name="serviceName">A name of the service.</param>
        /// <param name="timeout">A amount of time to wait for the stop of a service in milliseconds.</param>
        public static void StopService(string serviceName, int timeout)
        {
            var serviceController = new ServiceController(serviceName);

            // A service that is stopping is not treated as stopped, so Stop is still issued, which
            // may throw.
            if (serviceController.Status == ServiceControllerStatus.Stopped)
            {
                return;
            }

            try
            {
                TimeSpan timeoutTimeSpan = TimeSpan.FromMilliseconds(timeout);

                serviceController.Refresh();
                serviceController.Stop();
                serviceController.WaitForStatus(ServiceControllerStatus.Stopped, timeoutTimeSpan);
            }
            catch (Win32Exception exception)
            {
                throw new TestExecutionException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Failed to stop the service  «{0}».\n" + "{1}" + "\n" + "Service status {2}",
                        serviceController.DisplayName,
                        exception.Message,
                        serviceController.Status));
            }
            catch (System.ServiceProcess.TimeoutException exception)
            {
                throw new TestExecutionException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Failed to stop the service «{0}» during a timeout «{1}» ms.\n" + "{2}" + "\n" + "Service status {3}",
                        serviceController.DisplayName,
                        timeout,
                        exception.Message,
                        serviceController.Status));
            }
        }

        #endregion Public Members

        #region Private Members

        /// <summary>
        /// Устанавливает или удаляет сервис.
        /// </summary>
        /// <param name="arguments">Аргументы, приставляемые к установщику службы .NET - InstallUtil.exe</param>
        /// <param name="timeout">Таймаут ожидания установки сервиса.</param>
        private static void ManageServiceInstallation(string arguments, int timeout)
        {
            Process process = null;
            try
            {
                // The path is fixed to the 32-bit .NET 4 InstallUtil, so a service that needs the
                // 64-bit Framework directory is installed through the 32-bit tool.
                const string processPath =
                    @"C:\Windows\Microsoft.NET\Framework\v4.0.30319\InstallUtil.exe";

                process = Process.Start(processPath, arguments);

                process.WaitForExit(timeout);

                if (!process.HasExited)
                {
                    throw new TestExecutionException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Service installation «{0}» wasn't completed during timeout {1} ms.",
                            arguments,
                            timeout));
                }

                // A failed installation that exits in time has a nonzero exit code.
                if (process.ExitCode != 0)
                {
                    throw new TestExecutionException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Service installation «{0}» failed with exit code {1}.",
                            arguments,
                            process.ExitCode));
                }
            }
            finally
            {
                // On a timeout, the finally block kills the installer so it cannot hold the
                // service database after the test.
                if (process != null && !process.HasExited)
                {
                    process.Kill();
                }

                process?.Dispose();
            }
        }

        #endregion Private Members
    }
}
