/*
 * Removes a schedule by Id. Fan-out stays on, so removal is tried on every configured host, and
 * each host's success or failure is written only as verbose output naming that host.
 */
using System;
using System.Management.Automation;
using LorreTro.VirtualFirewall.vFWWCFClient;


namespace LorreTro.VirtualFirewall.vFWPowershellAPI.Cmdlets
{
    [CmdletAttribute("Remove", "Schedule")]
    [CLSCompliant(false)]
    public class RemoveSchedule : VFWGlobalCmdletBase
    {
        [Parameter(Mandatory = true)]
        public Guid Id { get; set; }

        protected override void ProcessRequest(WCFClient client)
        {
            if (client.RemoveSchedule(Id))
            {
                WriteVerbose(string.Format("AV schedule {0} successfully removed from host {1}", Id, client.HostName));
            }
            else
            {
                WriteVerbose(string.Format("Failed to remove AV schedule {0} from host {1}", Id, client.HostName));
            }
        }
    }
}
