/*
 * Changes an existing firewall rule through the WCF client that the rule cmdlet base supplies,
 * which also provides Id. Every parameter is optional, and unset fields keep their defaults when
 * handed over. Text parameters are turned into typed values before the call. Success or failure is
 * reported only as a verbose message, not as an error or an output object.
 */
using System;

using System.ComponentModel;
using System.Management.Automation;
using System.Security.Permissions;

using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.VirtualFirewall.vFWWCFClient;
using LorreTro.VirtualFirewall.vFWPowershellAPI;
using System.Collections.ObjectModel;
using LorreTro.CommonHelpers.CommonNames;


namespace LorreTro.VirtualFirewall.vFWPowershellAPI.Cmdlets
{
    /// <summary>
    /// Set-Rule
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "Rule")]
    [CLSCompliant(false)]
    public class SetRule : VFWRuleCmdletBase
    {
        private string _ruleName;
        private string _ruleDescription;
        /// <summary>
        /// Nullable, so a direction that was never supplied reaches ChangeRule as null rather than
        /// as some TrafficDirection value.
        /// </summary>
        private TrafficDirection? _ruleType;
        private RuleAction? _ruleAction;
        private string _protocol;
        private string _localPorts;
        private string _remotePorts;
        private string _ipAddresses;
        private Collection<Guid> _remoteVMs;
        private string _macAddresses;
        /// <summary>
        /// Starts at -1 and is passed unchanged to ChangeRule when -Priority is not given.
        /// </summary>
        private int _priority = -1;


        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = false)]
        public string Name
        {
            get
            {
                return _ruleName;
            }
            set
            {
                _ruleName = value;
            }
        }

        [Parameter(Mandatory = false)]
        public string Description
        {
            get
            {
                return _ruleDescription;
            }
            set
            {
                _ruleDescription = value;
            }
        }

        [Parameter(Mandatory = false)]
        public TrafficDirection? Type
        {
            get
            {
                return _ruleType;
            }
            set
            {
                _ruleType = value;
            }
        }

        /// <summary>
        /// Write-only: the setter fills the nullable _ruleAction, which ProcessRequest reads
        /// directly, so it stays null when -Action is omitted.
        /// </summary>
        [ValidateSet("Allow", "Block", IgnoreCase = true)]
        [Parameter(Mandatory = false)]
        public RuleAction Action
        {
            set
            {
                _ruleAction = value;
            }
        }

        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = false)]
        public string Protocol
        {
            get
            {
                return _protocol;
            }
            set
            {
                _protocol = value;
            }
        }

        [Parameter(Mandatory = false)]
        public string LocalPorts
        {
            get
            {
                return _localPorts;
            }
            set
            {
                _localPorts = value;
            }
        }

        [Parameter(Mandatory = false)]
        public string RemotePorts
        {
            get
            {
                return _remotePorts;
            }
            set
            {
                _remotePorts = value;
            }
        }

        [Parameter(Mandatory = false)]
        public string IPAddresses
        {
            get
            {
                return _ipAddresses;
            }
            set
            {
                _ipAddresses = value;
            }
        }

        [Parameter(Mandatory = false)]
        public string MACAddresses
        {
            get
            {
                return _macAddresses;
            }
            set
            {
                _macAddresses = value;
            }
        }

        [Parameter(Mandatory = false)]
        public Collection<Guid> RemoteVMs
        {
            get
            {
                return _remoteVMs;
            }
            set
            {
                _remoteVMs = value;
            }
        }

        [Parameter(Mandatory = false)]
        public int Priority
        {
          get
          {
            return _priority;
          }
          set
          {
            _priority = value;
          }
        }

        /// <summary>
        /// False unless supplied; forwarded unchanged as the last ChangeRule argument.
        /// </summary>
        [Parameter(Mandatory = false)]
        public bool ApplyNow
        {
            get;
            set;
        }

        /// <summary>
        /// Builds one ChangeRule request from all parameters. Address, MAC and port text is
        /// converted by the IPAddressEndpoint, MACAddressEndpoint and Port parsers before the call,
        /// and the boolean result selects the verbose message.
        /// </summary>
        protected override void ProcessRequest(WCFClient client)
        {
          // An empty or null Protocol becomes null. Any other string goes to Enum.Parse, which is
          // case-sensitive here and throws ArgumentException for a name that is not a ProtocolName
          // member.
          if (client.ChangeRule(Id, Name, Description, _ruleAction, Type, string.IsNullOrEmpty(Protocol) ? null : (ProtocolName?)Enum.Parse(typeof(ProtocolName), Protocol),
            IPAddressEndpoint.ParseAddresses(IPAddresses), RemoteVMs, MACAddressEndpoint.ParseMACAddresses(MACAddresses), Port.ParsePorts(LocalPorts), Port.ParsePorts(RemotePorts), Priority, ApplyNow))
                WriteVerbose(string.Format("Rule {0} changed successfully.", Id));
            else
                WriteVerbose(string.Format("Failed to change rule {0}.", Id));
        }
    }
}
