/*
 * Writes every schedule returned by the service to the pipeline as its own object.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.VirtualFirewall.vFWWCFClient;

namespace LorreTro.VirtualFirewall.vFWPowershellAPI.Cmdlets
{
    [CmdletAttribute("Get", "Schedules")]
    [CLSCompliant(false)]
    public class GetSchedules : VFWGlobalCmdletBase
    {
        /// <summary>
        /// With fan-out off, the base class sends the request only to the local machine's client,
        /// so schedules are read from one host rather than from every configured host.
        /// </summary>
        protected override bool SupportGlobalId()
        {
            return false;
        }

        protected override void ProcessRequest(WCFClient client)
        {
            WriteVerbose("Get AV schedules for VM.");
            IEnumerable<Schedule> schedules = client.GetSchedules();
            foreach (Schedule schedule in schedules)
            {
                WriteObject(schedule);
            }
        }
    }
}
