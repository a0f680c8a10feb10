/*
 * Base class for cmdlets aimed at one named host. HostName is matched case-insensitively against
 * the configured host list, and the first match gets a new client that is passed to
 * ProcessRequest. An unknown name ends the cmdlet with an ObjectNotFound terminating error.
 */
using System;
using System.Linq;
using System.Management.Automation;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.VirtualFirewall.vFWWCFClient;

namespace LorreTro.VirtualFirewall.vFWPowershellAPI.Cmdlets
{
    public abstract class VFWHostCmdletBase : VFWCmdletBase
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty()]
        public string HostName { get; set; }

        protected override void ProcessRecord()
        {
            var settings = GetAllHostConnectionSettings();
            // Only configured hosts can be targeted; a host that is not in the config file is
            // rejected even if it is reachable.
            var hostSettings = settings.FirstOrDefault(o => string.Compare(o.HostName, HostName, true) == 0);
            if (hostSettings != null)
            {
                WCFClient client = new WCFClient(hostSettings);
                this.ProcessRequest(client);
            }
            else
            {
                ThrowTerminatingError(
                    new ErrorRecord(
                        new ArgumentException(string.Format("Host '{0}' is not in monitored hosts list.", HostName)), "Host settings not found",
                        ErrorCategory.ObjectNotFound, null));
            }
        }

        protected abstract void ProcessRequest(WCFClient client);
    }
}
