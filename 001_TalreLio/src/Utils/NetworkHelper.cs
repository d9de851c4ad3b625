/*
 * Lists the hardware addresses of the machine's network interfaces as colon-separated upper-case
 * hex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace TalreLio.Utils
{
    public static class NetworkHelper
    {
        public static List<string> GetMacAddresses()
        {
            var macAddresses = new List<string>();

            foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Each byte becomes two hex digits, so bytes 0, 26, 43 give "00:1A:2B". An
                // interface with an empty physical address gives an empty string and is skipped.
                var macAddress = String.Join(":", (from z in nic.GetPhysicalAddress().GetAddressBytes() select z.ToString("X2")).ToArray());
                if (macAddress.Length > 0)
                    macAddresses.Add(macAddress);
            }

            return macAddresses;
        }
    }
}
