/*
 * Adds or updates a schedule through the service, taking it either as an object or as an XML
 * string.
 */
using System;
using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.VirtualFirewall.vFWWCFClient;

namespace LorreTro.VirtualFirewall.vFWPowershellAPI.Cmdlets
{
    [CmdletAttribute("Set", "Schedule")]
    public class SetSchedule : VFWGlobalCmdletBase
    {
        [Parameter(Mandatory = false)]
        public Schedule Schedule { get; set; }

        public String _XmlSchedule;
        [Parameter(Mandatory = false)]
        public string XmlSchedule
        {
            get
            {
                return _XmlSchedule;
            }
            // Both parameters write to the Schedule property, so when both are bound, whichever is
            // assigned last decides which schedule is sent.
            set
            {
                _XmlSchedule = value;
                Schedule = Schedule.Unpack(value);
            }
        }

        protected override void ProcessRequest(WCFClient client)
        {
            // The result is reported only as verbose output; a false result raises no error.
            if (client.SetSchedule(Schedule))
            {
                WriteVerbose("Schedule was successfully added.");
            }
            else
            {
                WriteVerbose("Schedule was not added.");
            }
        }
    }
}
