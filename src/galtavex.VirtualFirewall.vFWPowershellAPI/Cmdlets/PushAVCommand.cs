/*
 * Sends a start, stop, pause, query or resume command to the service for a host or VM identified
 * by Id, and writes the service's string reply. This cmdlet finds the target host itself instead
 * of using a dispatching base class. When IsHost is set, it matches Id against each configured
 * host's computer id; otherwise it searches the hosts' VM lists.
 */
using System;
using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.VirtualFirewall.vFWWCFClient;

namespace LorreTro.VirtualFirewall.vFWPowershellAPI.Cmdlets
{
    [CmdletAttribute("Push", "AVCommand")]
    public class PushAVCommand : VFWCmdletBase
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty()]
        public Guid Id { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty(), ValidateSet("Start", "Stop", "Pause", "Query", "Resume", IgnoreCase = true)]
        public string Action { get; set; }

        [Parameter(Mandatory = false)]
        public Boolean IsHost { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            HostConnectionSettings settings;
            var hosts = GetAllHostConnectionSettings();          

            settings = null;
            // Hosts are checked in configuration order, and the loop stops at the first one whose
            // ComputerId equals Id.
            if (IsHost)
            {
                foreach (HostConnectionSettings o in hosts)
                {
                    HyperVInformation hvInfo = new HyperVInformation(o);
                    if (hvInfo.ComputerId == Id)
                    {
                        settings = o;
                        break;
                    }
                }
            }
            else
            {
                settings = this.GetHostForVM(Id);
            }
            // A null here means no host matched, or no host lists the VM. The terminating error
            // says whether a host or a VM was missing.
            if (settings != null)
            {
                var client = new WCFClient(settings);
                string result = client.PushAVCommand(Id, IsHost, Action);
                WriteObject(result);

            }
            else
            {
                ThrowTerminatingError(
                    new ErrorRecord(
                        new ArgumentException(string.Format("{0} with Id = {1} is not found.", IsHost ? "Host" : "VM", Id)), "Push AV command failed",
                        ErrorCategory.ObjectNotFound, null));
            }
        }
    }
}
