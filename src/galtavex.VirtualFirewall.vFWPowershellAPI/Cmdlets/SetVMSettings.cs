/*
 * Updates the settings of a VM through the service. Each of the seven settings is an optional
 * nullable parameter. Only the settings supplied are changed; the rest keep the values the service
 * currently holds.
 */
using System;
using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.VirtualFirewall.vFWWCFClient;
using CommonNames = LorreTro.CommonHelpers.CommonNames;

namespace LorreTro.VirtualFirewall.vFWPowershellAPI.Cmdlets
{
    [CmdletAttribute("Set", "VMSettings")]
    [CLSCompliant(false)]
    public class SetVMSettings : VFWVMCmdletBase
    {
        [Parameter(Mandatory = false)]
        public Nullable<int> LogRetentionDays { get; set; }

        [Parameter(Mandatory = false)]
        public Nullable<int> LogRecordsCount { get; set; }

        [Parameter(Mandatory = false)]
        public Nullable<LogLevel> LogLevel { get; set; }

        [Parameter(Mandatory = false)]
        public Nullable<UInt64> RecvBW { get; set; }

        [Parameter(Mandatory = false)]
        public Nullable<UInt64> SendBW { get; set; }

        [Parameter(Mandatory = false)]
        public Nullable<Int32> IDSRetentionDays { get; set; }

        [Parameter(Mandatory = false)]
        public Nullable<Int32> IDSRecordsCount { get; set; }

        protected override void ProcessRequest(WCFClient client)
        {
            VMSettings settings = null;
            // When all seven are supplied, the object is built entirely from the parameters and
            // the current settings are never read from the service.
            if (this.LogRetentionDays != null && this.LogRecordsCount != null && this.LogLevel != null && 
                this.RecvBW != null && this.SendBW != null && this.IDSRecordsCount != null && this.IDSRetentionDays != null)
            {
                settings = new VMSettings();
                settings.LogRetentionDays = this.LogRetentionDays.Value;
                settings.LogRecordsCount = this.LogRecordsCount.Value;
                settings.LogLevel = this.LogLevel.Value;
                settings.RecvBW = this.RecvBW.Value;
                settings.SendBW = this.SendBW.Value;
                settings.IDSRetentionDays = this.IDSRetentionDays.Value;
                settings.IDSRecordsCount = this.IDSRecordsCount.Value;
            }
            else
            {
                // Otherwise the current settings are read first and the supplied values are laid
                // over them. For example, passing only SendBW 1000 sends back the stored values
                // with just SendBW changed to 1000. With the all-machines id, this read-and-write
                // runs once per configured host.
                settings = client.GetVMSettings(this.VMId);
                if (this.LogRetentionDays != null) settings.LogRetentionDays = this.LogRetentionDays.Value;
                if (this.LogRecordsCount != null) settings.LogRecordsCount = this.LogRecordsCount.Value;
                if (this.LogLevel != null) settings.LogLevel = this.LogLevel.Value;
                if (this.RecvBW != null) settings.RecvBW = this.RecvBW.Value;
                if (this.SendBW != null) settings.SendBW = this.SendBW.Value;
                if (this.IDSRetentionDays != null) settings.IDSRetentionDays = this.IDSRetentionDays.Value;
                if (this.IDSRecordsCount != null) settings.IDSRecordsCount = this.IDSRecordsCount.Value;
            }

            // One call sends the complete object, so all seven values are written, including the
            // unchanged ones.
            client.SetVMSettings(VMId, settings);
        }
    }
}
