/*
 * Lists the rules of one VM, writing each rule to the pipeline as its own object.
 */
using System.Collections.Generic;
using System.Management.Automation;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.VirtualFirewall.vFWWCFClient;

namespace LorreTro.VirtualFirewall.vFWPowershellAPI.Cmdlets
{
    [Cmdlet("Get", "Rules")]
    public class GetRules : VFWVMCmdletBase
    {
        protected override void ProcessRequest(WCFClient client)
        {
            IEnumerable<Rule> rules = client.GetVMRules(VMId);
            foreach (Rule rule in rules)
            {
                WriteObject(rule);
            }
        }

        /// <summary>
        /// With fan-out off, the all-machines id goes only to the local host's client instead of
        /// querying every configured host.
        /// </summary>
        protected override bool SupportGlobalId()
        {
            return false;
        }
    }
}
