using System.IO;
using NUnit.Framework;
using Testing.Helpers.Computer;

namespace Testing.Helpers.Tests.Computer
{
    [TestFixture]
    public class NetworkAdapterHelperTests
    {
        private string _adapters;

        [SetUp]
        public void SetUp()
        {
            _adapters = Directory.CreateDirectory(Path.Combine(StubState.NewFolder(), "adapters")).FullName;
            File.WriteAllText(Path.Combine(_adapters, "0"), "Name=Intel Ethernet\nNetConnectionID=Ethernet\nNetEnabled=True\n");
            File.WriteAllText(Path.Combine(_adapters, "1"), "Name=Intel Wireless\nNetConnectionID=Wi-Fi\nNetEnabled=True\n");
            File.WriteAllText(Path.Combine(_adapters, "2"), "Name=WAN Miniport\nNetEnabled=True\n");
        }

        /// <summary>
        /// Returns one character per adapter in file order 0, 1, 2: "+" for enabled and "-" for
        /// disabled. For example, "-++" means only Ethernet is off.
        /// </summary>
        private string EnabledStates()
        {
            string states = string.Empty;
            foreach (string adapter in new[] { "0", "1", "2" })
            {
                states += File.ReadAllText(Path.Combine(_adapters, adapter)).Contains("NetEnabled=True") ? "+" : "-";
            }

            return states;
        }

        [Test]
        public void DisableAndEnableChangeTheNamedAdapterAlone()
        {
            var ethernet = new NetworkAdapterHelper("Ethernet");

            ethernet.DisableNetworkAdapter();
            Assert.AreEqual("-++", EnabledStates());

            ethernet.EnableNetworkAdapter();
            Assert.AreEqual("+++", EnabledStates());
        }

        [Test]
        public void NoAdapterMatchesAnUnknownOrMissingName()
        {
            new NetworkAdapterHelper("Bluetooth").DisableNetworkAdapter();
            // The null name must not match adapter 2, whose NetConnectionID is also missing.
            new NetworkAdapterHelper(null).DisableNetworkAdapter();

            Assert.AreEqual("+++", EnabledStates());
        }
    }
}
