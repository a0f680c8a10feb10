using System;
using System.Collections.Generic;
using System.Security;
using System.ServiceModel;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;

namespace LorreTro.VirtualFirewall.vFWWCFClient
{
    /// <summary>
    /// What a Hyper-V host is and runs, as the host's virtual firewall service reports it
    /// </summary>
    public class HyperVInformation
    {
        private readonly HostConnectionSettings _host;

        public HyperVInformation(HostConnectionSettings host)
        {
            _host = host;
        }

        public HyperVInformation(string hostName, string userName, SecureString password)
            : this(new HostConnectionSettings(hostName) { UserName = userName, PasswordSecure = password })
        {
        }

        public Guid ComputerId
        {
            get { return new WCFClient(_host).GetComputerId(); }
        }

        /// <summary>
        /// The host's virtual machines, or null when the host does not answer within the timeout
        /// </summary>
        public List<VMInformation> GetVMList(int timeoutMilliseconds)
        {
            WCFClient client = new WCFClient(_host);
            client.InnerChannel.OperationTimeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);
            try
            {
                return client.GetVMList();
            }
            catch (CommunicationException)
            {
                return null;
            }
            catch (TimeoutException)
            {
                return null;
            }
        }
    }
}
