/*
 * Reads one named configuration value from the service on the host chosen by HostName and writes
 * the returned string to the pipeline.
 */
using System;
using System.Management.Automation;
using LorreTro.VirtualFirewall.vFWWCFClient;

namespace LorreTro.VirtualFirewall.vFWPowershellAPI.Cmdlets
{
    [CmdletAttribute("Get", "ConfigParameter")]
    [CLSCompliant(false)]
    public class GetConfigParameter : VFWHostCmdletBase
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty()]
        public string ParameterName { get; set; }

        protected override void ProcessRequest(WCFClient client)
        {
            string parameterValue = client.GetConfigParameter(ParameterName);
            WriteObject(parameterValue);
        }
    }
}
