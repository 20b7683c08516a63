/*
 * Turns a host name, an address literal or an "IP:host:port" description into an address or an
 * endpoint. GetPortByDesc splits the description and resolves its host part through
 * GetFirstIPv4Address, which, like GetFirstIPAddress, tries a literal parse before a DNS lookup.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace lanvivan.Lib
{
    public class IPPort
    {
        public static IPAddress GetFirstIPAddress(string hostname)
        {
            // The comparison ignores case, so "LocalHost" is also replaced by the machine's DNS
            // host name before parsing and lookup.
            if (hostname.ToLower().Equals("localhost"))
            {
                IPHostEntry iphoste = Dns.GetHostEntry(hostname);
                hostname = iphoste.HostName;
            }

            IPAddress ipa;
            if (IPAddress.TryParse(hostname, out ipa))
                return ipa;

            IPHostEntry ipe = Dns.GetHostEntry(hostname);
            // Returns the first address DNS lists, of any family; an empty list gives null.
            foreach (IPAddress ip in ipe.AddressList)
                return ip;

            return null;
        }

        public static IPAddress GetFirstIPv4Address(string hostname)
        {
            if (hostname.ToLower().Equals("localhost"))
            {
                IPHostEntry iphoste = Dns.GetHostEntry(hostname);
                hostname = iphoste.HostName;
            }

            IPAddress ipa;
            if (IPAddress.TryParse(hostname, out ipa))
            {
                // An IPv6 literal is not returned here; it falls through to the DNS lookup below.
                if(ipa.AddressFamily.Equals(AddressFamily.InterNetwork))
                    return ipa;
            }

            IPHostEntry ipe = Dns.GetHostEntry(hostname);
            foreach (IPAddress ip in ipe.AddressList)
            {
                if (ip.AddressFamily.Equals(AddressFamily.InterNetwork))
                    return ip;
            }

            return null;
        }
        public static IPEndPoint GetPortByDesc(string portdesc)
        {
            // An empty description selects the local machine's host name on port 8000.
            if (!portdesc.Equals(""))
            {
                string ipa;
                int port;

                string ipadress = portdesc.Replace("IP:", "");

                int i = ipadress.LastIndexOf(':');
                if (i >= 0)
                {
                    // Convert.ToInt32 throws FormatException when the text after the colon is not
                    // a number.
                    port = Convert.ToInt32(ipadress.Substring(i + 1));
                    ipa = ipadress.Substring(0, i);

                    return new IPEndPoint(GetFirstIPv4Address(ipa), port);
                }
                else
                {
                    ipa = ipadress;
                    return new IPEndPoint(GetFirstIPv4Address(ipa), 8000);
                }

            }
            else
            {
                //localite
                return new IPEndPoint(GetFirstIPv4Address(Dns.GetHostName()), 8000);
            }
        }
    }
}
