/*
 * Calls one host's virtual firewall service over SOAP. The constructor builds the endpoint from
 * the host name. Each contract method passes its arguments unchanged to Channel, the proxy that
 * ClientBase creates on the first call and reuses for later calls on the same instance.
 * HyperVInformation builds a new client for every query and may shorten the channel's
 * OperationTimeout before calling. A CommunicationException or TimeoutException from a call
 * reaches the caller unhandled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.CommonHelpers.CommonNames;

namespace LorreTro.VirtualFirewall.vFWWCFClient
{
    /// <summary>
    /// Client of the virtual firewall service of one monitored host
    /// </summary>
    public class WCFClient : ClientBase<IVirtualFirewallService>, IVirtualFirewallService
    {
        /// <summary>
        /// Every host is reached over plain HTTP at the same path and port 8731, so the host
        /// program must listen on that port at each host's address. MaxReceivedMessageSize is
        /// raised from WCF's default of 65536 bytes to int.MaxValue, so long rule lists or
        /// filtering logs are not refused on arrival.
        /// </summary>
        public WCFClient(HostConnectionSettings settings)
            : base(new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue }, new EndpointAddress(string.Format("http://{0}:8731/VirtualFirewall", settings.HostName)))
        {
            // The endpoint has already been built from the host name. This copy only lets callers
            // tell which host a client talks to.
            HostName = settings.HostName;
        }

        public string HostName { get; private set; }

        public List<Rule> GetVMRules(Guid vmId)
        {
            // A connection failure or a timeout arrives here as an exception.
            // HyperVInformation.GetVMList turns both into null; other callers get the exception.
            return Channel.GetVMRules(vmId);
        }

        public Rule GetVMRule(Guid ruleId)
        {
            return Channel.GetVMRule(ruleId);
        }

        public void AddIPRule(Guid vmId, Guid ruleId, string name, string description, RuleAction action, TrafficDirection type, ProtocolName protocol,
            List<IPAddressEndpoint> ipAddresses, Collection<Guid> remoteVMs, List<MACAddressEndpoint> macAddresses, List<Port> localPorts, List<Port> remotePorts, int priority, bool applyNow)
        {
            Channel.AddIPRule(vmId, ruleId, name, description, action, type, protocol, ipAddresses, remoteVMs, macAddresses, localPorts, remotePorts, priority, applyNow);
        }

        public bool ChangeRule(Guid ruleId, string name, string description, RuleAction? action, TrafficDirection? type, ProtocolName? protocol,
            List<IPAddressEndpoint> ipAddresses, Collection<Guid> remoteVMs, List<MACAddressEndpoint> macAddresses, List<Port> localPorts, List<Port> remotePorts, int priority, bool applyNow)
        {
            // Null arguments and a negative priority travel as given. What they mean is decided by
            // the host's service.
            return Channel.ChangeRule(ruleId, name, description, action, type, protocol, ipAddresses, remoteVMs, macAddresses, localPorts, remotePorts, priority, applyNow);
        }

        public bool RemoveRule(Guid ruleId, bool applyNow)
        {
            return Channel.RemoveRule(ruleId, applyNow);
        }

        public Dictionary<Guid, VMState> GetVMStates()
        {
            return Channel.GetVMStates();
        }

        public VMState GetVMState(Guid vmId)
        {
            return Channel.GetVMState(vmId);
        }

        public void SetMonitoringState(Guid vmId, bool state)
        {
            Channel.SetMonitoringState(vmId, state);
        }

        public void SetAVCheckState(Guid vmId, bool state)
        {
            Channel.SetAVCheckState(vmId, state);
        }

        public VMSettings GetVMSettings(Guid vmId)
        {
            return Channel.GetVMSettings(vmId);
        }

        public void SetVMSettings(Guid vmId, VMSettings settings)
        {
            Channel.SetVMSettings(vmId, settings);
        }

        public List<VFWEvent> GetLogRecords(Guid vmId)
        {
            return Channel.GetLogRecords(vmId);
        }

        public List<VFWEvent> GetLogRecords(Guid vmId, DateTime startDate, int maxCount)
        {
            // Goes out as the GetLogRecordsSince operation because of the Name on the contract.
            // HostService treats a negative maxCount as no limit.
            return Channel.GetLogRecords(vmId, startDate, maxCount);
        }

        public string GetConfigParameter(string name)
        {
            return Channel.GetConfigParameter(name);
        }

        public void SetConfigParameter(string name, string value, bool applyNow)
        {
            Channel.SetConfigParameter(name, value, applyNow);
        }

        public string PushAVCommand(Guid id, bool isHost, string command)
        {
            return Channel.PushAVCommand(id, isHost, command);
        }

        public AVLogRecord GetAVLog(Guid id)
        {
            return Channel.GetAVLog(id);
        }

        public List<Schedule> GetSchedules()
        {
            return Channel.GetSchedules();
        }

        public bool SetSchedule(Schedule schedule)
        {
            return Channel.SetSchedule(schedule);
        }

        public bool RemoveSchedule(Guid scheduleId)
        {
            return Channel.RemoveSchedule(scheduleId);
        }

        public Guid GetComputerId()
        {
            return Channel.GetComputerId();
        }

        public List<VMInformation> GetVMList()
        {
            return Channel.GetVMList();
        }
    }
}
