/*
 * Exception the helpers throw when a setup step fails, such as a missing config key or a process
 * or service timeout.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace Testing.Helpers.Assertion
{
    [Serializable]
    public class TestExecutionException : Exception
    {
        public TestExecutionException()
        {
        }

        public TestExecutionException(string message)
            : base(message)
        {
        }

        public TestExecutionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, which the Serializable attribute relies on
        /// to round-trip it.
        /// </summary>
        [SecuritySafeCritical]
        protected TestExecutionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
