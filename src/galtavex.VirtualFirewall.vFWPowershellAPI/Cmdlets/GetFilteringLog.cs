/*
 * Retrieves filtering log records for a VM and writes each event to the pipeline as its own
 * object. When the all-machines id is used, this runs once per configured host.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management.Automation;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.VirtualFirewall.vFWWCFClient;

namespace LorreTro.VirtualFirewall.vFWPowershellAPI.Cmdlets
{
    [CmdletAttribute("Get", "FilteringLog")]
    [CLSCompliant(false)]
    public class GetFilteringLog : VFWVMCmdletBase
    {
        [Parameter(Mandatory = false)]
        public DateTime StartDate
        {
            get { return _StartDate; }
            set { _StartDate = value; }
        }
        private DateTime _StartDate = DateTime.MinValue;
        private static DateTime MinDateTime = new DateTime(1990, 1, 1);

        [Parameter(Mandatory = false)]
        public int MaxCount
        {
            get { return _MaxCount; }
            set { _MaxCount = value; }
        }
        private int _MaxCount = -1;

        protected override void ProcessRequest(WCFClient client)
        {
            WriteVerbose(string.Format(CultureInfo.InvariantCulture, "Get Log Records for VM with Id: {0}", VMId));
            List<VFWEvent> records = null;
            // A StartDate of DateTime.MinValue and a MaxCount of -1 mean neither was given, so the
            // short overload is used. If only one is set, the other's default is still passed
            // along; for example, MaxCount 50 alone sends MinValue and 50.
            if (StartDate == DateTime.MinValue && MaxCount == -1)
            {
                records = client.GetLogRecords(VMId);
            }
            else
            {
                records = client.GetLogRecords(VMId, StartDate, MaxCount);
            }

            foreach (var record in records)
                WriteObject(record);
        }
    }
}
