/*
 * Proxy settings with a text form for display; the bypass list starts empty so it can be added to
 * right away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace gardaNix.PortalGenius.Domain
{
    public class ProxyInformation
    {
        public ProxyInformation()
        {
            ExceptAddresses = new List<string>();
        }
        public string Address { get; set; }
        public string Port { get; set; }
        public bool UseProxy { get; set; }
        public List<string> ExceptAddresses { get; set; }

        public override string ToString()
        {
            // With the proxy off the text is empty, whatever address or port is set.
            if (UseProxy)
            {
                var sb = new StringBuilder();
                sb.AppendLine($"proxy address: {Address}");
                sb.AppendLine($"port: {Port}");
                if (ExceptAddresses != null)
                {
                    sb.AppendLine($"bypass addresses: {String.Join(",", ExceptAddresses)}");
                }
                // Trim drops the newline after the last line.
                return sb.ToString().Trim();
            }
            return string.Empty;
        }
    }
}
