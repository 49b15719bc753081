// Stand-in for WMI (System.Management) off Windows, with only the members that Testing.Helpers
// calls. It serves Win32_NetworkAdapter from $STUBS_STATE/adapters/ and Win32_Service from
// $STUBS_STATE/services/, one file per instance (see StateFile.cs), and understands the queries
// "SELECT * FROM <class>" and "SELECT * FROM <class> WHERE <property> != NULL".
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Stubs;

namespace System.Management
{
    /// <summary>
    /// Unlike the real class, which implements only the non-generic IEnumerable and also
    /// ICollection and IDisposable, this stub implements IEnumerable&lt;ManagementObject&gt;.
    /// </summary>
    public class SelectQuery
    {
        public SelectQuery(string queryString)
        {
            QueryString = queryString;
        }

        public string QueryString { get; private set; }
    }

    public class ManagementObjectSearcher
    {
        private readonly SelectQuery _query;

        public ManagementObjectSearcher(SelectQuery query)
        {
            _query = query;
        }

        public ManagementObjectCollection Get()
        {
            Match match = Regex.Match(
                _query.QueryString,
                @"^\s*SELECT\s+\*\s+FROM\s+(\w+)(?:\s+WHERE\s+(\w+)\s*!=\s*NULL)?\s*$",
                RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                throw new NotSupportedException("The WMI stand-in does not answer the query: " + _query.QueryString);
            }

            IEnumerable<ManagementObject> instances = new ManagementClass(match.Groups[1].Value).GetInstances();
            if (match.Groups[2].Success)
            {
                instances = instances.Where(instance => instance[match.Groups[2].Value] != null);
            }

            return new ManagementObjectCollection(instances);
        }
    }

    public class ManagementObjectCollection : IEnumerable<ManagementObject>
    {
        private readonly List<ManagementObject> _objects;

        internal ManagementObjectCollection(IEnumerable<ManagementObject> objects)
        {
            _objects = objects.ToList();
        }

        public IEnumerator<ManagementObject> GetEnumerator()
        {
            return _objects.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ManagementClass
    {
        /// <summary>
        /// The state folder of each WMI class that the stand-in serves.
        /// </summary>
        private static readonly Dictionary<string, string> _folders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Win32_NetworkAdapter", "adapters" },
            { "Win32_Service", "services" }
        };

        private readonly string _className;

        public ManagementClass(string path)
        {
            _className = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            string folder;
            if (!_folders.TryGetValue(_className, out folder))
            {
                throw new NotSupportedException("The WMI stand-in does not serve the class " + _className);
            }

            folder = StateFile.Folder(folder);
            IEnumerable<string> files = Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(file => file) : Enumerable.Empty<string>();
            return new ManagementObjectCollection(files.Select(file => new ManagementObject(file)));
        }
    }

    public class ManagementObject
    {
        private readonly string _path;

        internal ManagementObject(string path)
        {
            _path = path;
        }

        /// <summary>
        /// Gets a property's value, or null where the instance lacks it.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                return GetPropertyValue(propertyName);
            }
        }

        /// <summary>
        /// Every value comes back as the text stored in the file, whereas real WMI gives typed
        /// values, such as a Boolean for NetEnabled. A property that the file lacks gives null
        /// here, where real WMI throws ManagementException for a property the class does not
        /// define.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            string value;
            return StateFile.Read(_path).TryGetValue(propertyName, out value) ? value : null;
        }

        /// <summary>
        /// Runs Win32_NetworkAdapter's Enable or Disable, which set NetEnabled and return 0.
        /// </summary>
        public object InvokeMethod(string methodName, object[] args)
        {
            if (methodName != "Enable" && methodName != "Disable")
            {
                throw new NotSupportedException("The WMI stand-in has no method " + methodName);
            }

            StateFile.Write(_path, "NetEnabled", methodName == "Enable" ? "True" : "False");
            // This stub always returns 0, while the real Enable and Disable return other codes
            // when they fail.
            return 0u;
        }
    }
}
