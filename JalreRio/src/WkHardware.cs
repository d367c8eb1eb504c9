/*
 * Collects local network details from System.Net.NetworkInformation: a set of interface addresses
 * as text, one WkNetworkInfo record per adapter, an adapter count, and a readable report of every
 * adapter written to a TextWriter. The methods are static and keep no state, so each call reads
 * the adapters again. NumberOfNetworks builds on GetNetworkInfos. Literal text goes through
 * CWKLNG.NOWKT before it is used, and CWKLNG.CRLF and CWKLNG.BL supply the line end and separator.
 */
using System;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Security.AccessControl;

namespace JalreRio
{
/// <summary>
/// Low level hardware utilities. 
/// </summary>
public class WkHardware
    {
        public static string GetVolumeSerial(string strDriveLetter)
        {
            return "";
        }
        /// <summary>
        /// Get all locally (physical local) IP addresses of the current host
        /// </summary>
        public static HashSet<string> GetIpAddrSet()
        {
            // The set is returned in every case, so callers get an empty set rather than null when
            // no network is available or no interfaces are reported.
            HashSet<string> ipSet = new HashSet<string>();

            if (NetworkInterface.GetIsNetworkAvailable() != true)
            {
                return ipSet;
            }

            NetworkInterface[] iFaces = NetworkInterface.GetAllNetworkInterfaces();
            if ((iFaces == null) || (iFaces.Length == 0))
            {
                return ipSet;
            }

            NetworkInterface ni = null;

            string addr;
            byte[] bytes;

            for (int i = 0; i < iFaces.Length; i++)
            {
                ni = iFaces[i];
                // Loopback interfaces are skipped, so only the host's own adapter addresses reach
                // the set; other interface types, including ones that are down, are still read.
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }

                IPInterfaceProperties p = ni.GetIPProperties();
                foreach (UnicastIPAddressInformation info in p.UnicastAddresses)
                {
                    // IPv4 addresses become four decimal byte values filling the placeholders of
                    // the dotted format; any other family, such as IPv6, goes to the else branch.
                    if (info.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        bytes = info.Address.GetAddressBytes();
                        // An address with fewer than four bytes can't fill the four placeholders,
                        // so it is skipped instead of indexing past the array.
                        if ((bytes == null) || (bytes.Length < 4))
                        {
                            continue;
                        }
                        addr = string.Format(CWKLNG.NOWKT("{0}.{1}.{2}.{3}"),
                            bytes[0].ToString(), 
                            bytes[1].ToString(),
                            bytes[2].ToString(),
                            bytes[3].ToString());
                    }
                    else
                    {
                        bytes = info.Address.GetAddressBytes();
                        if ((bytes == null) || (bytes.Length < 4))
                        {
                            continue;
                        }
                        // Non-IPv4 addresses are written as every byte in decimal, joined by the
                        // separator and wrapped in brackets, so a 16-byte IPv6 address gives 16
                        // numbers. This keeps them apart from IPv4 entries in the same set.
                        addr = CWKLNG.NOWKT("[") + string.Join(CWKLNG.NOWKT("."), bytes) + CWKLNG.NOWKT("]");
                    }
                    if (ipSet.Contains(addr) == false)
                    {
                        ipSet.Add(addr);
                    }
                }
            }

            return ipSet;
        }


        /// <summary>
        /// Returns null, not an empty list, when no adapters are reported; NumberOfNetworks turns
        /// that into 0. Unlike GetIpAddrSet, loopback adapters are included here.
        /// </summary>
        public static List<WkNetworkInfo> GetNetworkInfos()
        {
            List<WkNetworkInfo> networkInfos = new List<WkNetworkInfo>();
            IPGlobalProperties computerProperties = IPGlobalProperties.GetIPGlobalProperties();
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            if (nics == null || nics.Length < 1)
            {
                return null;
            }

            int idx = 0;
            foreach (NetworkInterface adapter in nics)
            {
                WkNetworkInfo networkInfo = new WkNetworkInfo();
                IPInterfaceProperties properties = adapter.GetIPProperties();
                networkInfo.AdapterName = adapter.Id;
                // The index counts adapters in the order the platform returns them, starting at 0,
                // so it is a position in this list and not a system interface index.
                networkInfo.index = idx++;
                networkInfo.AdapterType = adapter.NetworkInterfaceType.ToString();
                networkInfo.MACAddress = adapter.GetPhysicalAddress().ToString();
                // The physical address arrives as hex digits with no separators. When it is at
                // least 10 characters long and starts with the given prefix, the first two
                // characters are dropped, so a 12-character address becomes 10 characters.
                if((networkInfo.MACAddress != null) && (networkInfo.MACAddress.Length >= 10) && networkInfo.MACAddress.StartsWith(CWKLNG.NOWKT("00")))
                {
                    networkInfo.MACAddress = networkInfo.MACAddress.Substring(2);
                }
                networkInfos.Add(networkInfo);
            }

            return networkInfos;
        }

        public static int NumberOfNetworks()
        {
            List<WkNetworkInfo> li = GetNetworkInfos();
            if (li == null)
            {
                return 0;
            }
            return li.Count;
        }

        /// <summary>
        /// Writes a header with host and domain name, the adapter count, and then one block per
        /// adapter to the supplied writer. The writer must not be null, and nothing is flushed
        /// here.
        /// </summary>
        public static void ShowNetworkInterfaces(TextWriter outs)
        {
            IPGlobalProperties ipProperties = IPGlobalProperties.GetIPGlobalProperties();

            // Show the list of network cards
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

            outs.Write(CWKLNG.NOWKT("Interface information for ") + ipProperties.HostName + CWKLNG.NOWKT(".") + ipProperties.DomainName + CWKLNG.CRLF);
            if (networkInterfaces == null || networkInterfaces.Length < 1)
            {
                outs.Write(CWKLNG.NOWKT("  No network interfaces found.") + CWKLNG.CRLF);
                return;
            }

            outs.Write(CWKLNG.NOWKT("  Number of interfaces .................... : ") + networkInterfaces.Length.ToString() + CWKLNG.CRLF);
            foreach (NetworkInterface adapter in networkInterfaces)
            {
                IPInterfaceProperties properties = adapter.GetIPProperties();

                outs.Write(CWKLNG.CRLF);
                outs.Write(adapter.Description + CWKLNG.CRLF);
                // The underline is as long as the description, using '=' for each character.
                outs.Write(string.Empty.PadLeft(adapter.Description.Length, '=') + CWKLNG.CRLF);
                outs.Write(CWKLNG.NOWKT("  Interface Name .......................... : ") + adapter.Name + CWKLNG.CRLF);
                outs.Write(CWKLNG.NOWKT("  Interface Id   .......................... : ") + adapter.Id + CWKLNG.CRLF);
                outs.Write(CWKLNG.NOWKT("  Interface (String)....................... : ") + adapter.ToString() + CWKLNG.CRLF);
                outs.Write(CWKLNG.NOWKT("  Interface type .......................... : ") + adapter.NetworkInterfaceType.ToString() + CWKLNG.CRLF);
                outs.Write(CWKLNG.NOWKT("  Physical Address ........................ : ") + adapter.GetPhysicalAddress().ToString() + CWKLNG.CRLF);
                outs.Write(CWKLNG.NOWKT("  Operational status ...................... : ") + adapter.OperationalStatus.ToString() + CWKLNG.CRLF);
                string versions = "";

                // Create a display string for the supported IP versions
                if (adapter.Supports(NetworkInterfaceComponent.IPv4))
                {
                    versions = CWKLNG.NOWKT("IPv4");
                }
                // Builds the version text from one or both protocol names; the separator is added
                // only when IPv4 came first, so a missing protocol never leaves a stray separator.
                if (adapter.Supports(NetworkInterfaceComponent.IPv6))
                {
                    if (versions.Length > 0)
                    {
                        versions += CWKLNG.BL;
                    }
                    versions += CWKLNG.NOWKT("IPv6");
                }
                outs.Write(CWKLNG.NOWKT("  IP version .............................. : ") + versions + CWKLNG.CRLF);
                // if not local loop back
                if (adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    outs.Write(CWKLNG.NOWKT("  DNS suffix .............................. : ") +
                        properties.DnsSuffix + CWKLNG.CRLF);

                    if (adapter.Supports(NetworkInterfaceComponent.IPv4))
                    {
                        IPv4InterfaceProperties ipv4 = properties.GetIPv4Properties();
                        // If the IPv4 properties are null, the MTU is printed as 0 instead of
                        // throwing.
                        outs.Write(CWKLNG.NOWKT("  MTU...................................... : ") + ((ipv4 != null) ? ipv4.Mtu : 0).ToString() + CWKLNG.CRLF);
                        if ((ipv4 != null) && ipv4.UsesWins)//Uses Windows Internet Name System to resolve host names.
                        {
                            int Wins = properties.WinsServersAddresses.Count;
                        }
                    }
                    outs.Write(CWKLNG.NOWKT("  DNS enabled ............................. : ") + properties.IsDnsEnabled.ToString() + CWKLNG.CRLF);
                    outs.Write(CWKLNG.NOWKT("  Dynamically configured DNS .............. : ") + properties.IsDynamicDnsEnabled.ToString() + CWKLNG.CRLF);
                    outs.Write(CWKLNG.NOWKT("  Receive Only ............................ : ") + adapter.IsReceiveOnly.ToString() + CWKLNG.CRLF);
                    outs.Write(CWKLNG.NOWKT("  Multicast ............................... : ") + adapter.SupportsMulticast.ToString() + CWKLNG.CRLF);
                    outs.Write(CWKLNG.CRLF);
                }
            }
        }

    }
}
