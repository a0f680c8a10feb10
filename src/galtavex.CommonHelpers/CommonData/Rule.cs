using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LorreTro.CommonHelpers.CommonNames;

namespace LorreTro.CommonHelpers.CommonData
{
    /// <summary>
    /// Direction of the traffic that a rule matches
    /// </summary>
    public enum TrafficDirection
    {
        Inbound,
        Outbound
    }

    /// <summary>
    /// What a rule does with the traffic it matches
    /// </summary>
    public enum RuleAction
    {
        Allow,
        Block
    }

    /// <summary>
    /// A filtering rule of a virtual machine, or of every machine of a host
    /// </summary>
    public class Rule
    {
        public Guid Id { get; set; }

        public Guid VMId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public RuleAction Action { get; set; }

        public TrafficDirection Type { get; set; }

        public ProtocolName Protocol { get; set; }

        public List<IPAddressEndpoint> IPAddresses { get; set; }

        public Collection<Guid> RemoteVMs { get; set; }

        public List<MACAddressEndpoint> MACAddresses { get; set; }

        public List<Port> LocalPorts { get; set; }

        public List<Port> RemotePorts { get; set; }

        public int Priority { get; set; }
    }
}
