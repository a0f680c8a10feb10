/*
 * Base class for cmdlets that act on a rule by Id. It finds the host that owns the rule, then
 * calls ProcessRequest once.
 */
using System;
using System.Management.Automation;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.VirtualFirewall.vFWWCFClient;

namespace LorreTro.VirtualFirewall.vFWPowershellAPI.Cmdlets
{
    public abstract class VFWRuleCmdletBase : VFWCmdletBase
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty()]
        public Guid Id { get; set; }

        protected override void ProcessRecord()
        {
            WCFClient foundClient = null;
            var clients = GetWCFClients();
            // Each configured host is asked for the rule in turn, and the loop stops at the first
            // non-null answer, so later hosts are not queried. If no host has the rule, an
            // ObjectNotFound terminating error is raised and ProcessRequest never runs.
            foreach (var client in clients)
            {
                Rule rule = client.GetVMRule(Id);
                if (rule != null)
                {
                    foundClient = client;
                    break;
                }
            }

            if (foundClient != null)
            {
                ProcessRequest(foundClient);
            }
            else
            {
                ThrowTerminatingError(
                    new ErrorRecord(
                        new ArgumentException(string.Format("Rule {0} was not found on any monitored host.", Id)), "Rule operation failed",
                        ErrorCategory.ObjectNotFound, null));
            }
        }

        protected abstract void ProcessRequest(WCFClient client);
    }
}
