using System;
using System.Collections.Generic;
using LorreTro.CommonHelpers.CommonNames;

namespace LorreTro.CommonHelpers.CommonData
{
    /// <summary>
    /// What the filtering log of a virtual machine records
    /// </summary>
    public enum LogLevel
    {
        None,
        Blocked,
        All
    }

    /// <summary>
    /// A record of the filtering log: a packet that a virtual machine's filter allowed or blocked
    /// </summary>
    public class VFWEvent
    {
        /// <summary>
        /// Events are returned newest first by this value, and the -StartDate filter compares
        /// against it.
        /// </summary>
        public DateTime Time { get; set; }

        public Guid VMId { get; set; }

        public TrafficDirection Direction { get; set; }

        public ProtocolName Protocol { get; set; }

        public string RemoteAddress { get; set; }

        public int LocalPort { get; set; }

        public RuleAction Action { get; set; }
    }

    /// <summary>
    /// Whether a virtual machine's traffic is filtered and its antivirus checked
    /// </summary>
    public class VMState
    {
        public bool MonitoringState { get; set; }

        public bool AVCheckState { get; set; }
    }

    /// <summary>
    /// The filtering log, bandwidth and intrusion detection settings of a virtual machine
    /// </summary>
    public class VMSettings
    {
        /// <summary>
        /// A settings object is sent whole. Fields that a caller does not give arrive as 0, or as
        /// None for LogLevel.
        /// </summary>
        public int LogRetentionDays { get; set; }

        public int LogRecordsCount { get; set; }

        public LogLevel LogLevel { get; set; }

        /// <summary>
        /// These stay 0 unless set. The settings test reads 0 for SendBW after only RecvBW was set.
        /// </summary>
        public ulong RecvBW { get; set; }

        public ulong SendBW { get; set; }

        public int IDSRetentionDays { get; set; }

        public int IDSRecordsCount { get; set; }
    }

    /// <summary>
    /// The antivirus log of a virtual machine or host
    /// </summary>
    public class AVLogRecord
    {
        public Guid Id { get; set; }

        public List<string> Records { get; set; }
    }

    /// <summary>
    /// A virtual machine that a Hyper-V host runs
    /// </summary>
    public class VMInformation
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }
}
