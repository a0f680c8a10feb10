/*
 * Fetches the settings of the VM named by VMId from the host the base class resolved and writes
 * them as one pipeline object.
 */
using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.VirtualFirewall.vFWWCFClient;

namespace LorreTro.VirtualFirewall.vFWPowershellAPI.Cmdlets
{
    [CmdletAttribute("Get", "VMSettings")]
    public class GetVMSettings : VFWVMCmdletBase
    {
        protected override void ProcessRequest(WCFClient client)
        {
            var settings = client.GetVMSettings(VMId);
            WriteObject(settings);
        }
    }
}
