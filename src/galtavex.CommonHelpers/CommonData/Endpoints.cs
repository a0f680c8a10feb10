using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace LorreTro.CommonHelpers.CommonData
{
    /// <summary>
    /// An IP address that a rule matches
    /// </summary>
    public class IPAddressEndpoint
    {
        public string Address { get; set; }

        public override string ToString()
        {
            return Address;
        }

        /// <summary>
        /// Reads a comma-separated list of IP addresses; null or empty gives null
        /// </summary>
        public static List<IPAddressEndpoint> ParseAddresses(string addresses)
        {
            return EndpointList.Parse(addresses, item => new IPAddressEndpoint { Address = IPAddress.Parse(item).ToString() });
        }
    }

    /// <summary>
    /// A MAC address that a rule matches
    /// </summary>
    public class MACAddressEndpoint
    {
        public string Address { get; set; }

        public override string ToString()
        {
            return Address;
        }

        /// <summary>
        /// Reads a comma-separated list of MAC addresses; null or empty gives null
        /// </summary>
        public static List<MACAddressEndpoint> ParseMACAddresses(string addresses)
        {
            return EndpointList.Parse(addresses, item =>
            {
                byte[] bytes = PhysicalAddress.Parse(item).GetAddressBytes();
                if (bytes.Length != 6)
                {
                    throw new FormatException(string.Format("'{0}' is not a MAC address.", item));
                }
                return new MACAddressEndpoint { Address = string.Join("-", bytes.Select(b => b.ToString("X2"))) };
            });
        }
    }

    /// <summary>
    /// A port, or a range of ports, that a rule matches
    /// </summary>
    public class Port
    {
        public int From { get; set; }

        public int To { get; set; }

        public override string ToString()
        {
            return From == To ? From.ToString() : string.Format("{0}-{1}", From, To);
        }

        /// <summary>
        /// Reads a comma-separated list of ports and port ranges such as 8000-8080; null or empty gives null
        /// </summary>
        public static List<Port> ParsePorts(string ports)
        {
            return EndpointList.Parse(ports, item =>
            {
                string[] bounds = item.Split('-');
                Port port = new Port { From = int.Parse(bounds[0]), To = int.Parse(bounds[bounds.Length - 1]) };
                if (bounds.Length > 2 || port.From < 0 || port.From > port.To || port.To > 65535)
                {
                    throw new FormatException(string.Format("'{0}' is not a port or a port range.", item));
                }
                return port;
            });
        }
    }

    internal static class EndpointList
    {
        internal static List<T> Parse<T>(string list, Func<string, T> parse)
        {
            return string.IsNullOrEmpty(list) ? null : list.Split(',').Select(item => parse(item.Trim())).ToList();
        }
    }
}
