// Part of the stand-ins for Windows in stubs/: the state of the stand-in Windows machine, kept as
// text files under the folder named by STUBS_STATE, one file per object and a "Property=Value"
// line per property.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Stubs
{
    internal static class StateFile
    {
        /// <summary>
        /// Gets the path of a folder of the state, such as "services".
        /// </summary>
        public static string Folder(string name)
        {
            string state = Environment.GetEnvironmentVariable("STUBS_STATE");
            if (string.IsNullOrEmpty(state))
            {
                throw new InvalidOperationException("STUBS_STATE names no folder for the stand-in Windows machine.");
            }

            return Path.Combine(state, name);
        }

        /// <summary>
        /// Reads an object's properties; property names are matched without regard to case.
        /// </summary>
        public static Dictionary<string, string> Read(string path)
        {
            var properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in File.ReadAllLines(path))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    properties[line.Substring(0, separator)] = line.Substring(separator + 1);
                }
            }

            return properties;
        }

        /// <summary>
        /// Sets one property of an object.
        /// </summary>
        public static void Write(string path, string property, string value)
        {
            Dictionary<string, string> properties = Read(path);
            properties[property] = value;
            File.WriteAllLines(path, properties.Select(pair => pair.Key + "=" + pair.Value));
        }
    }
}
