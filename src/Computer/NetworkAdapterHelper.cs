/*
 * Enables or disables one network adapter through WMI, picked by the connection name given at
 * construction. Each public call passes a Win32_NetworkAdapter method name to one shared routine,
 * which queries the adapters and invokes that method on each match.
 */
using System.Management;

namespace Testing.Helpers.Computer
{
    public class NetworkAdapterHelper
    {
        private readonly string _netConnectionId;
        public NetworkAdapterHelper(string netConnectionId)
        {
            _netConnectionId = netConnectionId;
        }

        #region Public Members

        /// <summary>
        /// Enables the network adapter.
        /// </summary>
        public void EnableNetworkAdapter()
        {
            ChangeNetworkAdapter("Enable");
        }

        /// <summary>
        /// Disables the network adapter.
        /// </summary>
        public void DisableNetworkAdapter()
        {
            ChangeNetworkAdapter("Disable");
        }

        #endregion Public Members

        #region Private Members

        /// <summary>
        /// Change the network adapter condition.
        /// </summary>
        /// <param name="value">Target condition.</param>
        private void ChangeNetworkAdapter(string value)
        {
            // The query drops adapters with no connection name. The exact, case-sensitive name
            // match is then done in code, so a name with no match leaves every adapter as it is.
            var query = new SelectQuery("SELECT * FROM Win32_NetworkAdapter WHERE NetConnectionId != NULL");
            var searcher = new ManagementObjectSearcher(query);

            foreach (ManagementObject nic in searcher.Get())
            {
                if ((string) nic["NetConnectionId"] == _netConnectionId)
                {
                    nic.InvokeMethod(value, null);
                }
            }
        }

        #endregion Private Members
    }
}
