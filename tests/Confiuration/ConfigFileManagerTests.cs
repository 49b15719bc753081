/*
 * Tests ConfigFileManager on a throwaway folder holding app.exe and its app.exe.config, with two
 * appSettings keys. A manager is opened either from the config path with a ConfigurationUserLevel
 * or from the exe path alone. Changes are verified through a new manager, so a passing check
 * proves the value reached the file and was not just cached in the first instance. Unknown keys
 * must throw TestExecutionException on both read and write. TearDown deletes the folder after each
 * test.
 */
using System.Configuration;
using System.IO;
using NUnit.Framework;
using Testing.Helpers.Assertion;
using Testing.Helpers.Confiuration;

namespace Testing.Helpers.Tests.Confiuration
{
    [TestFixture]
    public class ConfigFileManagerTests
    {
        private string _folder;
        private string _exePath;

        [SetUp]
        public void SetUp()
        {
            _folder = StubState.NewFolder();
            _exePath = Path.Combine(_folder, "app.exe");
            // The exe is empty; the tests only need it to exist beside app.exe.config.
            File.WriteAllText(_exePath, string.Empty);
            File.WriteAllText(
                _exePath + ".config",
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<configuration>\n  <appSettings>\n" +
                "    <add key=\"Server\" value=\"alpha\" />\n    <add key=\"Port\" value=\"80\" />\n" +
                "  </appSettings>\n</configuration>\n");
        }

        [TearDown]
        public void TearDown()
        {
            Directory.Delete(_folder, true);
        }

        [Test]
        public void SetValueIsSavedToTheFile()
        {
            var manager = new ConfigFileManager(_exePath + ".config", ConfigurationUserLevel.None);
            Assert.AreEqual("alpha", manager.GetAppSettingValue("Server"));

            manager.SetAppSettingValue("Port", "8080");

            // A fresh manager reads the file again. The unchanged Server value shows that saving
            // one key keeps the others.
            Assert.AreEqual("8080", new ConfigFileManager(_exePath + ".config", ConfigurationUserLevel.None).GetAppSettingValue("Port"));
            Assert.AreEqual("alpha", new ConfigFileManager(_exePath + ".config", ConfigurationUserLevel.None).GetAppSettingValue("Server"));
        }

        [Test]
        public void ExePathOpensItsConfigFile()
        {
            var manager = new ConfigFileManager(_exePath);
            Assert.AreEqual("80", manager.GetAppSettingValue("Port"));

            manager.SetAppSettingValue("Server", "beta");

            // The exe path form writes to the same app.exe.config that it reads.
            Assert.AreEqual("beta", new ConfigFileManager(_exePath).GetAppSettingValue("Server"));
        }

        [Test]
        public void MissingKeyThrows()
        {
            var manager = new ConfigFileManager(_exePath);

            Assert.Throws<TestExecutionException>(() => manager.GetAppSettingValue("Missing"));
            Assert.Throws<TestExecutionException>(() => manager.SetAppSettingValue("Missing", "value"));
            // A failed set must leave the file without the unknown key.
            StringAssert.DoesNotContain("Missing", File.ReadAllText(_exePath + ".config"));
        }
    }
}
