/*
 * Adds an IP filtering rule through the firewall service for one VM, or for all machines when VMId
 * is the all-machines id. The cmdlet only collects parameters. The base class picks the host
 * clients and calls ProcessRequest once for each one. ProcessRequest turns the string parameters
 * into protocol, address and port values and then makes a single AddIPRule service call.
 */
using System;
using System.Collections.ObjectModel;
using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.VirtualFirewall.vFWWCFClient;
using CommonNames=LorreTro.CommonHelpers.CommonNames;

namespace LorreTro.VirtualFirewall.vFWPowershellAPI.Cmdlets
{
    [Cmdlet("Add", "IPRule")]
    public class AddIPRule : VFWVMCmdletBase
    {
        [Parameter(Mandatory = false)]
        public Guid RuleId { get; set; }

        private string _ruleName;
        [Parameter(Mandatory = false)]
        public string Name 
        {
            get { return _ruleName; }
            set { _ruleName = value; }
        }

        private string _ruleDescription;
        [Parameter(Mandatory = false)]
        public string Description
        {
            get { return _ruleDescription; }
            set { _ruleDescription = value; }
        }

        private TrafficDirection _ruleType;
        [Parameter(Mandatory = false)]
        public TrafficDirection Type
        {
            get { return _ruleType; }
            set { _ruleType = value; }
        }

        private RuleAction _ruleAction;
        [Parameter(Mandatory = true)]
        [ValidateSet("Allow", "Block", IgnoreCase = true)]
        public RuleAction Action 
        {
            get { return _ruleAction; }
            set { _ruleAction = value; }
        }

        private string _protocol;
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Protocol
        {
            get { return _protocol; }
            set { _protocol = value; }
        }

        private string _localPorts;
        [Parameter(Mandatory = false)]
        public string LocalPorts
        {
            get { return _localPorts; }
            set
            {
                _localPorts = value;
            }
        }

        private string _remotePorts;
        [Parameter(Mandatory = false)]
        public string RemotePorts
        {
            get { return _remotePorts; }
            set
            {
                _remotePorts = value;
            }
        }

        private string _ipAddresses;
        [Parameter(Mandatory = false)]
        public string IPAddresses
        {
            get { return _ipAddresses; }
            set
            {
                _ipAddresses = value;
            }
        }

        private Collection<Guid> _remoteVMs = new Collection<Guid>();
        [Parameter(Mandatory = false)]
        public Collection<Guid> RemoteVMs
        {
            get { return _remoteVMs; }
            set
            {
                _remoteVMs = value;
            }
        }

        /// <summary>
        /// Priority stays at -1 when the parameter is not given, and that value is passed to the
        /// service unchanged.
        /// </summary>
        private int _priority = -1;
        [Parameter(Mandatory = false)]
        public Int32 Priority
        {
            get { return _priority; }
            set
            {
                _priority = value;
            }
        }

        /// <summary>
        /// Nothing in this class assigns this field, so every call asks the service to apply the
        /// rule immediately.
        /// </summary>
        private bool _applyNow = true;

        protected override void ProcessRequest(WCFClient client)
        {
            // For the all-machines id, the base class calls this method once per configured host.
            // The id is generated on the first call and stored in RuleId, so later hosts see a
            // non-empty id and get the same rule id. A RuleId supplied by the caller is kept as it
            // is.
            if (VMId == Constant.AllMachinesId && RuleId == Guid.Empty)
            {
                RuleId = Guid.NewGuid();
            }

            // Enum.Parse is case-sensitive here. It throws for any protocol name that does not
            // exactly match a ProtocolName member, which stops the cmdlet before anything is sent.
            client.AddIPRule(VMId, RuleId, Name, Description, Action, Type, (CommonNames.ProtocolName)Enum.Parse(typeof(CommonNames.ProtocolName), Protocol), IPAddressEndpoint.ParseAddresses(IPAddresses),
                RemoteVMs, null, Port.ParsePorts(LocalPorts), Port.ParsePorts(RemotePorts), Priority, _applyNow);
        }
    }
}
