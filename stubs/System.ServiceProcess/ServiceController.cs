// Stand-in for the Service Control Manager (System.ServiceProcess) off Windows, with only the
// members that Testing.Helpers calls. Each service is a file in $STUBS_STATE/services/ named after
// the service (see StateFile.cs), with its DisplayName and Status; Start and Stop change the status
// at once.
using System.IO;
using System.Linq;
using System.Threading;
using Stubs;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7
    }

    public class TimeoutException : SystemException
    {
        public TimeoutException(string message)
            : base(message)
        {
        }
    }

    public class ServiceController
    {
        /// <summary>
        /// The status read last; like the real one, it is kept until Refresh.
        /// </summary>
        private ServiceControllerStatus? _status;

        public ServiceController(string name)
        {
            ServiceName = name;
        }

        public string ServiceName { get; private set; }

        public string DisplayName
        {
            get
            {
                return StateFile.Read(StatePath)["DisplayName"];
            }
        }

        public ServiceControllerStatus Status
        {
            get
            {
                if (!_status.HasValue)
                {
                    _status = (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), StateFile.Read(StatePath)["Status"]);
                }

                return _status.Value;
            }
        }

        /// <summary>
        /// Gets the service's file; a service that is not installed throws, as on Windows.
        /// </summary>
        private string StatePath
        {
            get
            {
                string path = Path.Combine(StateFile.Folder("services"), ServiceName);
                if (!File.Exists(path))
                {
                    throw new InvalidOperationException("Service " + ServiceName + " was not found on computer '.'.");
                }

                return path;
            }
        }

        public static ServiceController[] GetServices()
        {
            string folder = StateFile.Folder("services");
            return Directory.Exists(folder)
                ? Directory.GetFiles(folder).Select(file => new ServiceController(Path.GetFileName(file))).ToArray()
                : new ServiceController[0];
        }

        public void Refresh()
        {
            _status = null;
        }

        public void Start()
        {
            StateFile.Write(StatePath, "Status", ServiceControllerStatus.Running.ToString());
        }

        public void Stop()
        {
            StateFile.Write(StatePath, "Status", ServiceControllerStatus.Stopped.ToString());
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            for (Refresh(); Status != desiredStatus; Refresh())
            {
                if (DateTime.UtcNow >= end)
                {
                    throw new TimeoutException("Time out has expired and the operation has not been completed.");
                }

                Thread.Sleep(250);
            }
        }
    }
}
