/*
 * Unit tests check that the list parsers turn comma-separated text into ports, IP addresses and
 * MAC addresses. They return null for empty or null text and throw FormatException when any entry
 * is bad. A further test checks that a Schedule is read back from its XML.
 */
using System;
using System.Linq;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using Xunit;

namespace SecurityManager.Tests
{
    public class ParserTests
    {
        [Fact]
        public void PortsAreReadAsPortsAndRanges()
        {
            // Spaces around commas are accepted, and a range prints back in its low-high form.
            Assert.Equal(new[] { "80", "443", "8000-8080" }, Port.ParsePorts("80, 443,8000-8080").Select(p => p.ToString()));
            Assert.Null(Port.ParsePorts(""));
            Assert.Null(Port.ParsePorts(null));
            Assert.Throws<FormatException>(() => Port.ParsePorts("80,x"));
            // A reversed range is refused, not swapped.
            Assert.Throws<FormatException>(() => Port.ParsePorts("9000-8000"));
            // 70000 is above the port maximum of 65535.
            Assert.Throws<FormatException>(() => Port.ParsePorts("70000"));
            Assert.Throws<FormatException>(() => Port.ParsePorts("1-2-3"));
        }

        [Fact]
        public void AddressesAreReadAndABadOneIsRefused()
        {
            Assert.Equal(new[] { "10.0.0.5", "::1" }, IPAddressEndpoint.ParseAddresses("10.0.0.5, ::1").Select(a => a.Address));
            Assert.Null(IPAddressEndpoint.ParseAddresses(""));
            // One bad octet (300) fails the whole list.
            Assert.Throws<FormatException>(() => IPAddressEndpoint.ParseAddresses("10.0.0.5,10.0.0.300"));
            // Colon-separated or lowercase input comes back uppercase and dash-separated.
            Assert.Equal(new[] { "00-15-5D-01-02-03", "00-15-5D-01-02-04" },
                MACAddressEndpoint.ParseMACAddresses("00-15-5D-01-02-03,00:15:5d:01:02:04").Select(a => a.Address));
            Assert.Null(MACAddressEndpoint.ParseMACAddresses(null));
            Assert.Throws<FormatException>(() => MACAddressEndpoint.ParseMACAddresses("00-15-5D"));
            // G is not a hex digit.
            Assert.Throws<FormatException>(() => MACAddressEndpoint.ParseMACAddresses("00-15-5D-01-02-0G"));
        }

        [Fact]
        public void ScheduleIsUnpackedFromItsXml()
        {
            Schedule schedule = Schedule.Unpack("<Schedule><Id>5c4e7a10-0000-0000-0000-000000000001</Id><Name>Nightly</Name><StartTime>2026-12-12T02:00:00</StartTime></Schedule>");
            Assert.Equal(new Guid("5c4e7a10-0000-0000-0000-000000000001"), schedule.Id);
            Assert.Equal("Nightly", schedule.Name);
            Assert.Equal(new DateTime(2026, 12, 12, 2, 0, 0), schedule.StartTime);
            // Truncated XML raises InvalidOperationException, not FormatException.
            Assert.Throws<InvalidOperationException>(() => Schedule.Unpack("<Schedule><Id>bad"));
        }
    }
}
