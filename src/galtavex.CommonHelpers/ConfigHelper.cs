using System.Collections.Generic;
using System.Net;
using System.Xml.Linq;

namespace LorreTro.CommonHelpers
{
    /// <summary>
    /// Reads the settings of the Security for Hyper-V Manager
    /// </summary>
    public static class ConfigHelper
    {
        /// <summary>
        /// The monitored hosts of the Manager's config file: one host element each, with its name and optional user and password
        /// </summary>
        public static List<HostConnectionSettings> GetServiceHosts(string path)
        {
            List<HostConnectionSettings> hosts = new List<HostConnectionSettings>();
            foreach (XElement element in XDocument.Load(path).Descendants("host"))
            {
                HostConnectionSettings host = new HostConnectionSettings((string)element.Attribute("name"));
                host.UserName = (string)element.Attribute("user");
                host.PasswordSecure = new NetworkCredential(string.Empty, (string)element.Attribute("password")).SecurePassword;
                hosts.Add(host);
            }
            return hosts;
        }
    }
}
