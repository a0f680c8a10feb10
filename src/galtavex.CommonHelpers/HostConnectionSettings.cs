using System.Security;

namespace LorreTro.CommonHelpers
{
    /// <summary>
    /// How to reach one monitored Hyper-V host
    /// </summary>
    public class HostConnectionSettings
    {
        public HostConnectionSettings(string hostName)
        {
            HostName = hostName;
        }

        public string HostName { get; set; }

        /// <summary>
        /// This may be null or empty. Get-HostList then prints "Default user" in its place.
        /// </summary>
        public string UserName { get; set; }

        public SecureString PasswordSecure { get; set; }
    }
}
