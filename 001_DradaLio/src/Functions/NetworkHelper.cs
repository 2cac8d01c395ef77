/*
 * Lists the device's IPv4 addresses as dotted strings, with public addresses before private ones.
 * Only interfaces that are up and are not unknown, tunnel or loopback are read. IsPrivateIp
 * supplies the sort key.
 */
using DradaLio.StaticExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace DradaLio.Functions
{
    public static class NetworkHelper
    {
        /// <summary>
        /// Retrieves the IPv4 addresses of all active network interfaces, public addresses first
        /// </summary>
        public static List<String> GetIpAddressesOfCurrentInterNetworkInterfaces()
        {
            var ipAddressList = new List<string>();

            try
            {
                var networkInterfaces = NetworkInterface.GetAllNetworkInterfaces().Where(x => x.NetworkInterfaceType != NetworkInterfaceType.Unknown
                    && x.NetworkInterfaceType != NetworkInterfaceType.Tunnel
                    && x.NetworkInterfaceType != NetworkInterfaceType.Loopback
                    && x.OperationalStatus == OperationalStatus.Up);
                
                foreach (var networkInterface in networkInterfaces)
                {
                    var addresses = networkInterface.GetIPProperties()
                        .UnicastAddresses;

                    foreach (var address in addresses)
                    {
                        // Only InterNetwork (IPv4) addresses are kept, and IPv6 entries are
                        // skipped.
                        if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            var ipAddress = address.Address.ToString();

                            if (ipAddress.IsNotEmpty())
                            {
                                ipAddressList.Add(ipAddress);
                            }
                        }
                    }
                }

                // OrderBy sorts false before true and is stable. Public addresses therefore come
                // first, and each group keeps the order in which the interfaces were found.
                return ipAddressList.OrderBy(x => IsPrivateIp(x)).ToList();
            }
            catch
            {
                // On any exception, the addresses gathered so far are returned in the order found,
                // without the public-first sort.
                return ipAddressList;
            }
        }

        /// <summary>
        /// Tests the three private IPv4 ranges: first part 10; first two parts 192 and 168; or
        /// first part 172 with a second part from 16 to 31. For example, parts 172 and 20 count as
        /// private, while 172 and 32 do not.
        /// </summary>
        public static bool IsPrivateIp(string ipAddress)
        {
            var ipAddressParts = ipAddress.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.ToInt()).ToArray();
            return ipAddressParts[0] == 10
                || (ipAddressParts[0] == 192 && ipAddressParts[1] == 168)
                || (ipAddressParts[0] == 172 && (ipAddressParts[1] >= 16 && ipAddressParts[1] <= 31));
        }
    }
}
