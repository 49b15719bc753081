/*
 * Tests ProcessHelper and AppRunner with real processes. SetUp copies /bin/sleep under a name of
 * its own into a fresh folder and writes a hang script that runs it for 30 seconds. The checks
 * cover exit code, timeout, lookup by process name and closing. TearDown kills every process whose
 * command line contains the folder, then deletes the folder, so nothing a failed or timed-out test
 * started survives into the next.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using NUnit.Framework;
using Testing.Helpers.Assertion;
using Testing.Helpers.Processes;

namespace Testing.Helpers.Tests.Processes
{
    [TestFixture]
    public class ProcessTests
    {
        /// <summary>
        /// A copy of sleep under a name of its own, so that the tests find only what they started.
        /// </summary>
        private const string _sleeperName = "helperssleeper";

        private string _folder;
        private string _sleeper;

        [SetUp]
        public void SetUp()
        {
            _folder = StubState.NewFolder();
            _sleeper = Path.Combine(_folder, _sleeperName);
            File.Copy("/bin/sleep", _sleeper);
            // exec makes the shell become the sleeper itself, so the process that times out is the
            // one doing the waiting, with no separate child process.
            MakeScript("exec " + _sleeper + " 30", "hang");
        }

        [TearDown]
        public void TearDown()
        {
            // Ends what a test left running, found by the folder in its command line.
            Process.Start("pkill", "-f " + _folder).WaitForExit();
            Directory.Delete(_folder, true);
        }

        private string MakeScript(string body, string name)
        {
            string path = Path.Combine(_folder, name);
            File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
            // The script is started directly as a program, so it needs the executable bit.
            Process.Start("chmod", "+x " + path).WaitForExit();
            return path;
        }

        [Test]
        public void RunProcessWaitsForSuccess()
        {
            Assert.DoesNotThrow(() => ProcessHelper.RunProcess(MakeScript("exit 0", "ok"), 10000));
            Assert.DoesNotThrow(() => ProcessHelper.RunProcess(_sleeper, "0.1", 10000));
        }

        [Test]
        public void RunProcessThrowsOnNonzeroExitCode()
        {
            Assert.Throws<TestExecutionException>(() => ProcessHelper.RunProcess(MakeScript("exit 3", "fail"), 10000));
            // The overload with an argument string fails the same way on exit code 3.
            Assert.Throws<TestExecutionException>(() => ProcessHelper.RunProcess("/bin/sh", "-c \"exit 3\"", 10000));
        }

        [Test]
        public void RunProcessThrowsOnTimeout()
        {
            Assert.Throws<TestExecutionException>(() => ProcessHelper.RunProcess(Path.Combine(_folder, "hang"), 300));
            // A 300 ms limit against a 30 second sleep must time out; the leftover sleeper is
            // ended in TearDown.
            Assert.Throws<TestExecutionException>(() => ProcessHelper.RunProcess(_sleeper, "30", 300));
        }

        [Test]
        public void CloseApplicationEndsARunningApplication()
        {
            Process.Start(_sleeper, "30");
            // This gives the new process time to appear before it is looked up by name.
            Thread.Sleep(300);
            Assert.IsTrue(AppRunner.CheckAppIsRunning(_sleeperName));

            AppRunner.CloseApplication(_sleeperName);
            Thread.Sleep(300);

            Assert.IsFalse(AppRunner.CheckAppIsRunning(_sleeperName));
        }

        [Test]
        public void RunApplicationEndsInItsTimeoutUnderMono()
        {
            // Mono's WaitForInputIdle always answers false off Windows.
            var exception = Assert.Throws<TestExecutionException>(() => AppRunner.RunApplication(Path.Combine(_folder, "hang"), 300));

            // The message is expected to include the timeout value in milliseconds.
            StringAssert.Contains("during timeout 300 ms", exception.Message);
        }
    }
}
