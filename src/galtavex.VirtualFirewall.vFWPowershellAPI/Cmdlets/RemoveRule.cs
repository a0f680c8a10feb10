/*
 * Deletes a rule by Id on the host the base class found holding it. The outcome is reported only
 * as verbose output, so a false result raises no error.
 */
using System.Management.Automation;
using LorreTro.VirtualFirewall.vFWWCFClient;

namespace LorreTro.VirtualFirewall.vFWPowershellAPI.Cmdlets
{
    [Cmdlet("Remove", "Rule")]
    public class RemoveRule : VFWRuleCmdletBase
    {
        protected override void ProcessRequest(WCFClient client)
        {
            if (client.RemoveRule(Id, true))
            {
                WriteVerbose(string.Format("Rule {0} was successfully removed.", Id));
            }
            else
            {
                WriteVerbose(string.Format("Rule {0} was not removed.", Id));
            }
        }
    }
}
