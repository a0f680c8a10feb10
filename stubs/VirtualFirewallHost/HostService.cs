// Stand-in for the virtual firewall service of one Hyper-V host: the service contract kept in memory, over the
// virtual machines, configuration parameters and filtering log events that its host file gives.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.CommonHelpers.CommonNames;
using LorreTro.VirtualFirewall.vFWWCFClient;

namespace LorreTro.VirtualFirewall.Stubs
{
    /// <summary>
    /// What a host file gives: the host's id, its virtual machines, configuration parameters and filtering log events
    /// </summary>
    public class HostFile
    {
        public Guid ComputerId { get; set; }

        public List<VMInformation> VMs { get; set; }

        public Dictionary<string, string> ConfigParameters { get; set; }

        public List<VFWEvent> Events { get; set; }
    }

    /// <summary>
    /// The virtual firewall service of one stand-in host, kept in memory
    /// </summary>
    public class HostService : IVirtualFirewallService
    {
        private readonly HostFile _host;
        private readonly Dictionary<Guid, Rule> _rules = new Dictionary<Guid, Rule>();
        private readonly Dictionary<Guid, VMState> _states;
        private readonly Dictionary<Guid, VMSettings> _settings;
        private readonly Dictionary<Guid, string> _avStates = new Dictionary<Guid, string>();
        private readonly Dictionary<Guid, AVLogRecord> _avLogs = new Dictionary<Guid, AVLogRecord>();
        private readonly Dictionary<Guid, Schedule> _schedules = new Dictionary<Guid, Schedule>();

        public HostService(string hostFile)
        {
            JsonSerializerOptions options = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } };
            _host = JsonSerializer.Deserialize<HostFile>(File.ReadAllText(hostFile), options);
            _states = _host.VMs.ToDictionary(vm => vm.Id, vm => new VMState { MonitoringState = true, AVCheckState = true });
            _settings = _host.VMs.ToDictionary(vm => vm.Id, vm => DefaultSettings());
        }

        public List<Rule> GetVMRules(Guid vmId)
        {
            return _rules.Values.Where(r => vmId == Constant.AllMachinesId || r.VMId == vmId || r.VMId == Constant.AllMachinesId).ToList();
        }

        public Rule GetVMRule(Guid ruleId)
        {
            return _rules.GetValueOrDefault(ruleId);
        }

        public void AddIPRule(Guid vmId, Guid ruleId, string name, string description, RuleAction action, TrafficDirection type, ProtocolName protocol,
            List<IPAddressEndpoint> ipAddresses, Collection<Guid> remoteVMs, List<MACAddressEndpoint> macAddresses, List<Port> localPorts, List<Port> remotePorts, int priority, bool applyNow)
        {
            Rule rule = new Rule { Id = ruleId == Guid.Empty ? Guid.NewGuid() : ruleId, VMId = vmId, Name = name, Description = description, Action = action, Type = type,
                Protocol = protocol, IPAddresses = ipAddresses, RemoteVMs = remoteVMs, MACAddresses = macAddresses, LocalPorts = localPorts, RemotePorts = remotePorts, Priority = priority };
            _rules[rule.Id] = rule;
        }

        public bool ChangeRule(Guid ruleId, string name, string description, RuleAction? action, TrafficDirection? type, ProtocolName? protocol,
            List<IPAddressEndpoint> ipAddresses, Collection<Guid> remoteVMs, List<MACAddressEndpoint> macAddresses, List<Port> localPorts, List<Port> remotePorts, int priority, bool applyNow)
        {
            Rule rule = GetVMRule(ruleId);
            if (rule == null)
            {
                return false;
            }
            rule.Name = name ?? rule.Name;
            rule.Description = description ?? rule.Description;
            rule.Action = action ?? rule.Action;
            rule.Type = type ?? rule.Type;
            rule.Protocol = protocol ?? rule.Protocol;
            rule.IPAddresses = ipAddresses ?? rule.IPAddresses;
            rule.RemoteVMs = remoteVMs ?? rule.RemoteVMs;
            rule.MACAddresses = macAddresses ?? rule.MACAddresses;
            rule.LocalPorts = localPorts ?? rule.LocalPorts;
            rule.RemotePorts = remotePorts ?? rule.RemotePorts;
            rule.Priority = priority < 0 ? rule.Priority : priority;
            return true;
        }

        public bool RemoveRule(Guid ruleId, bool applyNow)
        {
            return _rules.Remove(ruleId);
        }

        public Dictionary<Guid, VMState> GetVMStates()
        {
            return _states;
        }

        public VMState GetVMState(Guid vmId)
        {
            return _states[vmId];
        }

        public void SetMonitoringState(Guid vmId, bool state)
        {
            foreach (Guid id in MachinesOf(vmId))
            {
                _states[id].MonitoringState = state;
            }
        }

        public void SetAVCheckState(Guid vmId, bool state)
        {
            foreach (Guid id in MachinesOf(vmId))
            {
                _states[id].AVCheckState = state;
            }
        }

        public VMSettings GetVMSettings(Guid vmId)
        {
            return _settings.GetValueOrDefault(vmId) ?? DefaultSettings();
        }

        public void SetVMSettings(Guid vmId, VMSettings settings)
        {
            foreach (Guid id in MachinesOf(vmId))
            {
                _settings[id] = settings;
            }
        }

        public List<VFWEvent> GetLogRecords(Guid vmId)
        {
            return GetLogRecords(vmId, DateTime.MinValue, -1);
        }

        public List<VFWEvent> GetLogRecords(Guid vmId, DateTime startDate, int maxCount)
        {
            IEnumerable<VFWEvent> events = _host.Events.Where(e => (vmId == Constant.AllMachinesId || e.VMId == vmId) && e.Time >= startDate).OrderByDescending(e => e.Time);
            return (maxCount < 0 ? events : events.Take(maxCount)).ToList();
        }

        public string GetConfigParameter(string name)
        {
            return _host.ConfigParameters.GetValueOrDefault(name);
        }

        public void SetConfigParameter(string name, string value, bool applyNow)
        {
            _host.ConfigParameters[name] = value;
        }

        public string PushAVCommand(Guid id, bool isHost, string command)
        {
            switch (command.ToLowerInvariant())
            {
                case "start":
                case "resume":
                    _avStates[id] = "Running";
                    break;
                case "stop":
                    _avStates[id] = "Stopped";
                    break;
                case "pause":
                    _avStates[id] = "Paused";
                    break;
            }
            string state = _avStates.GetValueOrDefault(id, "Stopped");
            GetAVLog(id).Records.Add(string.Format("{0:u} {1}: {2}", DateTime.UtcNow, command, state));
            return state;
        }

        public AVLogRecord GetAVLog(Guid id)
        {
            if (!_avLogs.ContainsKey(id))
            {
                _avLogs[id] = new AVLogRecord { Id = id, Records = new List<string>() };
            }
            return _avLogs[id];
        }

        public List<Schedule> GetSchedules()
        {
            return _schedules.Values.ToList();
        }

        public bool SetSchedule(Schedule schedule)
        {
            if (schedule == null)
            {
                return false;
            }
            _schedules[schedule.Id] = schedule;
            return true;
        }

        public bool RemoveSchedule(Guid scheduleId)
        {
            return _schedules.Remove(scheduleId);
        }

        public Guid GetComputerId()
        {
            return _host.ComputerId;
        }

        public List<VMInformation> GetVMList()
        {
            return _host.VMs;
        }

        private IEnumerable<Guid> MachinesOf(Guid vmId)
        {
            return vmId == Constant.AllMachinesId ? _host.VMs.Select(vm => vm.Id) : new[] { vmId };
        }

        private static VMSettings DefaultSettings()
        {
            return new VMSettings { LogRetentionDays = 30, LogRecordsCount = 10000, LogLevel = LogLevel.Blocked };
        }
    }
}
