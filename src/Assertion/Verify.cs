using System;
using System.Text;
using NUnit.Framework;

namespace Testing.Helpers.Assertion
{
    public static class Verify
    {
        /// <summary>
        /// Static and shared by all tests in the AppDomain, so CleanUp must run between tests or
        /// errors carry over; the builder is not thread-safe.
        /// </summary>
        private static readonly StringBuilder _verificationErrors = new StringBuilder();

        #region Properties

        /// <summary>
        /// Содержатся ли ошибки в рамках проверки одного тестового сценария.
        /// </summary>
        public static bool IsContainErrors
        {
            get
            {
                return _verificationErrors.Length > 0;
            }
        }

        #endregion Properties

        #region Public Members

        /// <summary>
        /// Чистит содержимое вывода ошибок верификации.
        /// </summary>
        public static void CleanUp()
        {
            _verificationErrors.Clear();
        }

        /// <summary>
        /// Не прерывает работу теста в случае ошибок. Все ошибки выводятся в TearDown. 
        /// </summary>
        /// <param name="action">Действие, выполняющее проверку.</param>
        public static void LogIfError(Action action)
        {
            try
            {
                // Only NUnit AssertionException is caught; any other exception still ends the
                // test.
                action.Invoke();
            }
            catch (AssertionException ex)
            {
                _verificationErrors.AppendLine(ex.Message);
            }
        }

        /// <summary>
        /// Проверяет, что не было ошибок верификации. Если ошибки есть, падаем с ошибкой.
        /// </summary>
        public static void AssertResults()
        {
            // The errors are not cleared here, so calling this repeatedly without CleanUp fails
            // each time.
            Assert.IsTrue(_verificationErrors.Length == 0, "There are validation errors after test execution:\r\n {0}", _verificationErrors);
        }

        /// <summary>
        /// Проверяет, что не было ошибок верификации. Если ошибки есть, падаем с ошибкой, указывая title сообщение.
        /// </summary>
        /// <param name="titleMessage">Сообщение, выводимое в случае ошибок.</param>
        public static void AssertResults(string titleMessage)
        {
            Assert.IsTrue(_verificationErrors.Length == 0, "There are validation errors after test execution:\r\n {0}\r\n{1}", titleMessage, _verificationErrors);
        }

        #endregion Public Members
    }
}
