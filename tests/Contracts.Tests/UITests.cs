using System.Net;
using AlbeNex.LR.UI;
using Xunit;

namespace Contracts.Tests
{
    public class UITests
    {
        private static NetworkAddressCtrl AddressCtrl(string address)
        {
            // The rules the QNX host configuration form sets: loopback refused, private ranges preferred.
            var ctrl = new NetworkAddressCtrl { AddressType = AddressType.IPAddress };
            ctrl.AddIPv4AddressRule(new IPv4AddressRule(IPAddress.Parse("127.0.0.0"), IPAddress.Parse("255.0.0.0")), AddressRuleType.Reject);
            ctrl.AddIPv4AddressRule(new IPv4AddressRule(IPAddress.Parse("192.168.0.0"), IPAddress.Parse("255.255.0.0")), AddressRuleType.Allow);
            ctrl.Address = address;
            return ctrl;
        }

        [Fact]
        public void IPv4RuleAcceptsAGoodAddress()
        {
            Assert.Equal(AddressRuleResult.Valid, AddressCtrl("192.168.1.20").IsValidIPv4Address);
        }

        [Fact]
        public void IPv4RuleRejectsABadAddress()
        {
            Assert.Equal(AddressRuleResult.Reject, AddressCtrl("127.0.0.1").IsValidIPv4Address);
            Assert.Equal(AddressRuleResult.Invalid, AddressCtrl("300.1.2.3").IsValidIPv4Address);
        }

        [Fact]
        public void OctetTypedWithALeadingZeroReadsAsDecimal()
        {
            var ctrl = AddressCtrl("192.168.1.20");
            ctrl.Controls["txtByte1"].Text = "010";
            Assert.Equal("192.168.10.20", ctrl.Address);
        }

        [Fact]
        public void AddressClassGivesItsDefaultMask()
        {
            Assert.Equal(IPAddress.Parse("255.0.0.0"),
                NetworkAddressCtrl.CIDRtoMask((int)NetworkAddressCtrl.DetermineClassFromAddress(IPAddress.Parse("10.1.2.3"))));
            Assert.Equal(IPAddress.Parse("255.255.255.0"),
                NetworkAddressCtrl.CIDRtoMask((int)NetworkAddressCtrl.DetermineClassFromAddress(IPAddress.Parse("192.168.1.1"))));
        }
    }
}
