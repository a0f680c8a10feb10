/*
 * Writes one named configuration value to the service on the host matched by HostName. Both name
 * and value must be non-empty, and nothing is written to the pipeline on success.
 */
using System;
using System.Management.Automation;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.VirtualFirewall.vFWWCFClient;

namespace LorreTro.VirtualFirewall.vFWPowershellAPI.Cmdlets
{
    [CmdletAttribute("Set", "ConfigParameter")]
    [CLSCompliant(false)]
    public class SetConfigurationParameter : VFWHostCmdletBase
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty()]
        public string ParameterName { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty()]
        public string ParameterValue { get; set; }

        protected override void ProcessRequest(WCFClient client)
        {
            client.SetConfigParameter(ParameterName, ParameterValue, true);
        }
    }
}
