using System;
using System.IO;
using NUnit.Framework;
using Testing.Helpers.Assertion;
using Testing.Helpers.Processes;

namespace Testing.Helpers.Tests.Processes
{
    [TestFixture]
    public class AppInstallerTests
    {
        private string _state;

        [SetUp]
        public void SetUp()
        {
            _state = StubState.NewFolder();
            string stubsBin = Path.Combine(TestContext.CurrentContext.TestDirectory, "stubs", "bin");
            string path = Environment.GetEnvironmentVariable("PATH");
            // PATH is process-wide and outlives each test, so the folder is added only once
            // instead of being prepended on every SetUp.
            if (!path.StartsWith(stubsBin + ":", StringComparison.Ordinal))
            {
                Environment.SetEnvironmentVariable("PATH", stubsBin + ":" + path);
            }
        }

        [Test]
        public void InstallPassesThePackageAndItsProperties()
        {
            string package = Path.Combine(Directory.CreateDirectory(Path.Combine(_state, "Program Files")).FullName, "Helpers.msi");
            File.WriteAllText(package, string.Empty);

            AppInstaller.InstallAppInQuiteMode(package, "INSTALLDIR=/opt/helpers", 10000);

            // The record is named after the package without its .msi extension and lists the
            // package path first, then the property string as given.
            Assert.AreEqual(
                new[] { "Package=" + package, "INSTALLDIR=/opt/helpers" },
                File.ReadAllLines(Path.Combine(_state, "products", "Helpers")));
        }

        [Test]
        public void MissingPackageThrows()
        {
            Assert.Throws<TestExecutionException>(
                () => AppInstaller.InstallAppInQuiteMode(Path.Combine(_state, "Missing.msi"), string.Empty, 10000));
        }
    }
}
