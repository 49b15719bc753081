using System;
using System.IO;

namespace Testing.Helpers.Tests
{
    /// <summary>
    /// Fresh temporary folders for the tests, and the state folder of the stand-ins in stubs/.
    /// </summary>
    internal static class StubState
    {
        /// <summary>
        /// Makes a fresh temporary folder and points STUBS_STATE at it.
        /// </summary>
        /// <returns>The folder's full path.</returns>
        public static string NewFolder()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            Environment.SetEnvironmentVariable("STUBS_STATE", folder);
            return folder;
        }
    }
}
