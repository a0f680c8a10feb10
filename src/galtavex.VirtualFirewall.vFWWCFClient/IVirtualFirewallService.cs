/*
 * Sets the SOAP contract shared by both sides of a host connection. WCFClient implements it by
 * sending each call over HTTP, and HostService implements it in memory. The host program looks up
 * an incoming operation's name among these methods by reflection, then reads each argument element
 * with DataContractSerializer. The CommonData types travel as arguments and results.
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
    /// The virtual firewall service that runs on each Hyper-V host
    /// </summary>
    [ServiceContract]
    public interface IVirtualFirewallService
    {
        [OperationContract]
        List<Rule> GetVMRules(Guid vmId);

        [OperationContract]
        Rule GetVMRule(Guid ruleId);

        /// <summary>
        /// ruleId may be Guid.Empty, in which case HostService creates a new id for the rule.
        /// </summary>
        [OperationContract]
        void AddIPRule(Guid vmId, Guid ruleId, string name, string description, RuleAction action, TrafficDirection type, ProtocolName protocol,
            List<IPAddressEndpoint> ipAddresses, Collection<Guid> remoteVMs, List<MACAddressEndpoint> macAddresses, List<Port> localPorts, List<Port> remotePorts, int priority, bool applyNow);

        /// <summary>
        /// Action, direction and protocol are nullable here, unlike in AddIPRule. HostService keeps
        /// a rule's old value for each null argument and for a negative priority.
        /// </summary>
        [OperationContract]
        bool ChangeRule(Guid ruleId, string name, string description, RuleAction? action, TrafficDirection? type, ProtocolName? protocol,
            List<IPAddressEndpoint> ipAddresses, Collection<Guid> remoteVMs, List<MACAddressEndpoint> macAddresses, List<Port> localPorts, List<Port> remotePorts, int priority, bool applyNow);

        [OperationContract]
        bool RemoveRule(Guid ruleId, bool applyNow);

        [OperationContract]
        Dictionary<Guid, VMState> GetVMStates();

        [OperationContract]
        VMState GetVMState(Guid vmId);

        [OperationContract]
        void SetMonitoringState(Guid vmId, bool state);

        [OperationContract]
        void SetAVCheckState(Guid vmId, bool state);

        [OperationContract]
        VMSettings GetVMSettings(Guid vmId);

        [OperationContract]
        void SetVMSettings(Guid vmId, VMSettings settings);

        [OperationContract]
        List<VFWEvent> GetLogRecords(Guid vmId);

        /// <summary>
        /// WCF needs a distinct name for each operation of a contract, so this overload travels as
        /// GetLogRecordsSince. The host program matches this Name before the method name, so
        /// changing either side alone breaks the call.
        /// </summary>
        [OperationContract(Name = "GetLogRecordsSince")]
        List<VFWEvent> GetLogRecords(Guid vmId, DateTime startDate, int maxCount);

        [OperationContract]
        string GetConfigParameter(string name);

        [OperationContract]
        void SetConfigParameter(string name, string value, bool applyNow);

        [OperationContract]
        string PushAVCommand(Guid id, bool isHost, string command);

        [OperationContract]
        AVLogRecord GetAVLog(Guid id);

        [OperationContract]
        List<Schedule> GetSchedules();

        [OperationContract]
        bool SetSchedule(Schedule schedule);

        [OperationContract]
        bool RemoveSchedule(Guid scheduleId);

        [OperationContract]
        Guid GetComputerId();

        [OperationContract]
        List<VMInformation> GetVMList();
    }
}
