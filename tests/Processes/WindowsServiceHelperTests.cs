using System;
using System.IO;
using System.ServiceProcess;
using NUnit.Framework;
using Testing.Helpers.Assertion;
using Testing.Helpers.Processes;

namespace Testing.Helpers.Tests.Processes
{
    [TestFixture]
    public class WindowsServiceHelperTests
    {
        /// <summary>
        /// Where Mono runs the library's fixed path C:\Windows\Microsoft.NET\Framework\v4.0.30319\InstallUtil.exe.
        /// </summary>
        private const string _installUtilFolder = "/Windows/Microsoft.NET/Framework/v4.0.30319";

        private string _exePath;

        [SetUp]
        public void SetUp()
        {
            _exePath = Path.Combine(Directory.CreateDirectory(Path.Combine(StubState.NewFolder(), "Program Files")).FullName, "HelpersService.exe");
            File.WriteAllText(_exePath, string.Empty);
            // The folder is created from the filesystem root, so the test needs write access
            // there.
            string installUtil = Path.Combine(Directory.CreateDirectory(_installUtilFolder).FullName, "InstallUtil.exe");
            // Overwriting is allowed because an earlier test may already have copied the file.
            File.Copy(Path.Combine(TestContext.CurrentContext.TestDirectory, "stubs", "InstallUtil"), installUtil, true);
        }

        [Test]
        public void InstallStartStopAndUninstall()
        {
            WindowsServiceHelper.InstallService(_exePath, 10000);

            // The tests expect the service to be named after the exe file without its extension.
            Assert.IsTrue(WindowsServiceHelper.CheckServiceIsInstalled("HelpersService"));
            Assert.AreEqual(_exePath, WindowsServiceHelper.GetInstalledServiceExePath("HelpersService"));
            Assert.AreEqual(ServiceControllerStatus.Stopped, WindowsServiceHelper.GetServiceStatus("HelpersService"));

            WindowsServiceHelper.StartService("HelpersService", 5000);
            Assert.AreEqual(ServiceControllerStatus.Running, WindowsServiceHelper.GetServiceStatus("HelpersService"));
            // Starting a service that is already running must neither throw nor change its status.
            WindowsServiceHelper.StartService("HelpersService", 5000);
            Assert.AreEqual(ServiceControllerStatus.Running, WindowsServiceHelper.GetServiceStatus("HelpersService"));

            WindowsServiceHelper.StopService("HelpersService", 5000);
            Assert.AreEqual(ServiceControllerStatus.Stopped, WindowsServiceHelper.GetServiceStatus("HelpersService"));

            WindowsServiceHelper.UninstallService(_exePath, 10000);
            Assert.IsFalse(WindowsServiceHelper.CheckServiceIsInstalled("HelpersService"));
            // After uninstall, the exe path lookup gives null rather than throwing.
            Assert.IsNull(WindowsServiceHelper.GetInstalledServiceExePath("HelpersService"));
        }

        [Test]
        public void InstallingAMissingExeThrows()
        {
            Assert.Throws<TestExecutionException>(
                () => WindowsServiceHelper.InstallService(Path.Combine(Path.GetDirectoryName(_exePath), "Missing.exe"), 10000));
        }

        [Test]
        public void StatusOfAMissingServiceThrows()
        {
            // No service has been installed in this test's state folder, so the
            // InvalidOperationException from ServiceController passes through the helper
            // unchanged.
            Assert.Throws<InvalidOperationException>(() => WindowsServiceHelper.GetServiceStatus("HelpersService"));
        }
    }
}
