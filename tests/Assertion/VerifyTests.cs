/*
 * Checks that Verify.LogIfError records a failed NUnit assertion instead of ending the test, that
 * AssertResults then throws an AssertionException naming each recorded failure and an optional
 * title, that CleanUp empties the record, and that other exceptions pass straight through. The
 * record lives in Verify's static members and so outlasts a test, which is why TearDown calls
 * CleanUp after every test.
 */
using System;
using NUnit.Framework;
using NUnit.Framework.Internal;
using Testing.Helpers.Assertion;

namespace Testing.Helpers.Tests.Assertion
{
    [TestFixture]
    public class VerifyTests
    {
        [TearDown]
        public void TearDown()
        {
            Verify.CleanUp();
        }

        [Test]
        public void LogIfErrorCollectsFailuresUntilAssertResults()
        {
            bool wentOn = false;
            // NUnit records a failed assertion in the running test's result, so the checks run in
            // a context of their own.
            using (new TestExecutionContext.IsolatedContext())
            {
                Verify.LogIfError(() => Assert.AreEqual(1, 2, "first check"));
                Verify.LogIfError(() => Assert.IsTrue(true));
                // Reaching this shows that the failed first check did not stop the block.
                wentOn = true;
            }

            Assert.IsTrue(wentOn);
            Assert.IsTrue(Verify.IsContainErrors);
            var withTitle = Assert.Throws<AssertionException>(() => Verify.AssertResults("Login page"));
            StringAssert.Contains("Login page", withTitle.Message);
            StringAssert.Contains("first check", withTitle.Message);
            // A second AssertResults still throws, so reporting the failures does not clear them;
            // only CleanUp does.
            var withoutTitle = Assert.Throws<AssertionException>(Verify.AssertResults);
            StringAssert.Contains("first check", withoutTitle.Message);

            Verify.CleanUp();

            Assert.IsFalse(Verify.IsContainErrors);
            Assert.DoesNotThrow(Verify.AssertResults);
            Assert.DoesNotThrow(() => Verify.AssertResults("Login page"));
        }

        [Test]
        public void LogIfErrorLetsOtherExceptionsThrough()
        {
            Assert.Throws<InvalidOperationException>(
                () => Verify.LogIfError(() => { throw new InvalidOperationException(); }));
            // A non-assertion exception is rethrown and is not recorded as an error.
            Assert.IsFalse(Verify.IsContainErrors);
        }
    }
}
