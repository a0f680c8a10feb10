using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using LorreTro.VirtualFirewall.Stubs;
using LorreTro.VirtualFirewall.vFWPowershellAPI;
using LorreTro.VirtualFirewall.vFWWCFClient;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace SecurityManager.Tests
{
    /// <summary>
    /// The two stand-in hosts of the module's config, and a PowerShell runspace with the module imported
    /// </summary>
    public sealed class HostsFixture : IDisposable
    {
        /// <summary>
        /// The field initializer starts both hosts before the constructor body imports the module,
        /// so they are already listening. Both use port 8731 because WCFClient fixes that port.
        /// Each host therefore needs its own loopback address, and the config's "localhost" reaches
        /// the first one.
        /// </summary>
        private readonly WebApplication[] _hosts =
        {
            Program.Start("127.0.0.1", Path.Combine(AppContext.BaseDirectory, "localhost.host.json")),
            Program.Start("127.0.0.2", Path.Combine(AppContext.BaseDirectory, "127.0.0.2.host.json"))
        };

        public HostsFixture()
        {
            // CreateDefault loads the built-in commands that the scripts use, such as
            // Import-Module and Where-Object.
            Runspace = RunspaceFactory.CreateRunspace(InitialSessionState.CreateDefault());
            Runspace.Open();
            using (PowerShell shell = PowerShell.Create(Runspace))
            {
                // Importing by the assembly path loads the module's cmdlets into this runspace
                // only. Later scripts find them because they run on the same runspace.
                shell.AddCommand("Import-Module").AddArgument(typeof(SecurityManagerPSAPI).Assembly.Location).Invoke();
            }
        }

        public Runspace Runspace { get; private set; }

        /// <summary>
        /// The runspace is closed before the hosts are stopped. Waiting on StopAsync frees port
        /// 8731 on both addresses before the fixture is gone.
        /// </summary>
        public void Dispose()
        {
            Runspace.Dispose();
            foreach (WebApplication host in _hosts)
            {
                host.StopAsync().Wait();
            }
        }
    }

    /// <summary>
    /// IClassFixture makes xUnit build one HostsFixture for all tests of this class. A change one
    /// test makes to a VM's state, settings or rules stays visible to the tests that run after it.
    /// </summary>
    public class CmdletTests : IClassFixture<HostsFixture>
    {
        /// <summary>
        /// Guid.Empty written out, which is the value of Constant.AllMachinesId. Cmdlets given this
        /// id act on every VM of every host.
        /// </summary>
        private const string AllMachines = "00000000-0000-0000-0000-000000000000";
        /// <summary>
        /// The first three ids share one prefix and the next two another.
        /// GetStatesGivesOneVMOrEveryVMOfBothHosts expects them in this order when every VM is
        /// listed.
        /// </summary>
        private const string Web01 = "11111111-0000-0000-0000-000000000001";
        private const string Db01 = "11111111-0000-0000-0000-000000000002";
        private const string Mail01 = "11111111-0000-0000-0000-000000000003";
        private const string Build01 = "22222222-0000-0000-0000-000000000001";
        private const string Files01 = "22222222-0000-0000-0000-000000000002";
        /// <summary>
        /// An id that matches no VM, rule or host, used to provoke the not-found errors.
        /// </summary>
        private const string Unknown = "99999999-0000-0000-0000-000000000000";
        private readonly HostsFixture _fixture;

        public CmdletTests(HostsFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Each call opens a new PowerShell on the shared runspace. Errors written to the error
        /// stream do not throw from Invoke, so they are read back after the run.
        /// </summary>
        private Collection<PSObject> Run(string script, out Collection<ErrorRecord> errors)
        {
            using (PowerShell shell = PowerShell.Create(_fixture.Runspace))
            {
                Collection<PSObject> output = shell.AddScript(script).Invoke();
                errors = shell.Streams.Error.ReadAll();
                return output;
            }
        }

        private string Text(string script)
        {
            Collection<ErrorRecord> errors;
            // Output objects are joined with single spaces, so each expected string lists the
            // script's outputs in order. For example, two outputs 15 and 60 become "15 60".
            string output = string.Join(" ", Run(script, out errors));
            Assert.Empty(errors);
            return output;
        }

        private string Error(string script)
        {
            Collection<ErrorRecord> errors;
            Run(script, out errors);
            // Assert.Single fails the test unless the script wrote exactly one error, then hands
            // back that error's message.
            return Assert.Single(errors).Exception.Message;
        }

        [Fact]
        public void GetHostListGivesEachHostAndItsUser()
        {
            Assert.Equal("localhost hvadmin 127.0.0.2 Default user", Text("Get-HostList"));
        }

        [Fact]
        public void GetHostListNamesAMissingConfigFile()
        {
            // The config is moved aside rather than deleted. The finally block moves it back so
            // later tests, which read the same file, still find it.
            string config = Path.Combine(AppContext.BaseDirectory, "galtavex.VirtualFirewall.Manager.exe.config");
            File.Move(config, config + ".moved");
            try
            {
                Assert.Contains(config, Error("Get-HostList"));
            }
            finally
            {
                File.Move(config + ".moved", config);
            }
        }

        [Fact]
        public void GetStatesGivesOneVMOrEveryVMOfBothHosts()
        {
            // For one VM, Get-States is expected to give the id first and its VMState second.
            // Build01's monitoring has not been turned off by any test, so it reads True.
            Assert.Equal(Build01 + " True", Text("$s = Get-States -VMId " + Build01 + "; \"$($s[0]) $($s[1].MonitoringState)\""));
            // The [guid] filter drops the VMState objects and keeps only the ids. Both hosts' VMs
            // are expected, the first host's three before the second host's two.
            Assert.Equal(string.Join(" ", Web01, Db01, Mail01, Build01, Files01), Text("Get-States -VMId " + AllMachines + " | Where-Object { $_ -is [guid] }"));
        }

        [Fact]
        public void SetVMMonitoringShowsInGetStates()
        {
            // Only monitoring is turned off for Db01. Its AV check state must stay True.
            Assert.Equal("False True", Text("Set-VMMonitoring -VMId " + Db01 + " -State $false; $s = (Get-States -VMId " + Db01 + ")[1]; \"$($s.MonitoringState) $($s.AVCheckState)\""));
        }

        [Fact]
        public void SetAVCheckStateShowsInGetStates()
        {
            Assert.Equal("True False", Text("Set-AVCheckState -VMId " + Mail01 + " -State $false; $s = (Get-States -VMId " + Mail01 + ")[1]; \"$($s.MonitoringState) $($s.AVCheckState)\""));
        }

        [Fact]
        public void SetVMSettingsChangesOnlyTheGivenField()
        {
            // After -LogRetentionDays 7, the count 10000 and level Blocked must stay as they were.
            // The second call sets only RecvBW, so 7 must survive from the first call and SendBW
            // stays 0. The third call sets all seven fields on Files01 and checks that each reads
            // back.
            Assert.Equal("7 10000 Blocked", Text("Set-VMSettings -VMId " + Build01 + " -LogRetentionDays 7; $s = Get-VMSettings -VMId " + Build01 + "; \"$($s.LogRetentionDays) $($s.LogRecordsCount) $($s.LogLevel)\""));
            Assert.Equal("7 1000 0", Text("Set-VMSettings -VMId " + Build01 + " -RecvBW 1000; $s = Get-VMSettings -VMId " + Build01 + "; \"$($s.LogRetentionDays) $($s.RecvBW) $($s.SendBW)\""));
            Assert.Equal("1 2 All 3 4 5 6", Text("Set-VMSettings -VMId " + Files01 + " -LogRetentionDays 1 -LogRecordsCount 2 -LogLevel All -RecvBW 3 -SendBW 4 -IDSRetentionDays 5 -IDSRecordsCount 6; $s = Get-VMSettings -VMId " + Files01 + "; " +
                "\"$($s.LogRetentionDays) $($s.LogRecordsCount) $($s.LogLevel) $($s.RecvBW) $($s.SendBW) $($s.IDSRetentionDays) $($s.IDSRecordsCount)\""));
        }

        [Fact]
        public void GetFilteringLogGivesTheVMsEventsNewestFirst()
        {
            // Web01 is expected to have three events. With -MaxCount 1 the single event must be
            // the newest, which falls on day 9. With -StartDate only the two events on or after it
            // remain.
            Assert.Equal("3 9 2", Text("@(Get-FilteringLog -VMId " + Web01 + ").Count; @(Get-FilteringLog -VMId " + Web01 + " -MaxCount 1).Time.Day; @(Get-FilteringLog -VMId " + Web01 + " -StartDate 2026-12-04).Count"));
        }

        [Fact]
        public void SetConfigParameterChangesOnlyThatHost()
        {
            Assert.Equal("15 60", Text("Set-ConfigParameter -HostName 127.0.0.2 -ParameterName UpdateInterval -ParameterValue 15; Get-ConfigParameter -HostName 127.0.0.2 -ParameterName UpdateInterval; Get-ConfigParameter -HostName localhost -ParameterName UpdateInterval"));
        }

        [Fact]
        public void AddIPRuleShowsInGetRules()
        {
            // The ports print through Port.ToString: 80 and 443 have From equal to To and print as
            // one number, while 8000-8080 prints as From-To. The addresses print through
            // IPAddressEndpoint.ToString.
            Assert.Equal("Block TCP 80 443 8000-8080 10.0.0.5 10.0.0.6 7", Text("Add-IPRule -VMId " + Web01 + " -RuleId 0a000000-0000-0000-0000-000000000001 -Action Block -Protocol TCP -LocalPorts '80,443,8000-8080' -IPAddresses '10.0.0.5,10.0.0.6' -Priority 7; " +
                "$r = Get-Rules -VMId " + Web01 + " | Where-Object Id -eq 0a000000-0000-0000-0000-000000000001; \"$($r.Action) $($r.Protocol) $($r.LocalPorts) $($r.IPAddresses) $($r.Priority)\""));
        }

        [Fact]
        public void AddIPRuleForAllMachinesPutsOneRuleOnBothHosts()
        {
            // The rule is added for Guid.Empty and is fetched once through Build01 and once
            // through the all-machines id. Both reads must show the same Id, and the rule's VMId
            // must stay Guid.Empty.
            Assert.Equal("True " + AllMachines, Text("Add-IPRule -VMId " + AllMachines + " -Name everywhere -Action Allow -Protocol UDP; $a = Get-Rules -VMId " + Build01 + " | Where-Object Name -eq everywhere; " +
                "$b = Get-Rules -VMId " + AllMachines + " | Where-Object Name -eq everywhere; \"$($a.Id -eq $b.Id) $($a.VMId)\""));
        }

        [Fact]
        public void SetRuleChangesOnlyTheGivenFields()
        {
            // Set-Rule passes only a name and a priority. The description "kept" and local port 80
            // must survive unchanged.
            Assert.Equal("renamed 5 kept 80", Text("Add-IPRule -VMId " + Db01 + " -RuleId 0a000000-0000-0000-0000-000000000002 -Name first -Description kept -Action Block -Protocol TCP -LocalPorts 80; " +
                "Set-Rule -Id 0a000000-0000-0000-0000-000000000002 -Name renamed -Priority 5; $r = Get-Rules -VMId " + Db01 + " | Where-Object Id -eq 0a000000-0000-0000-0000-000000000002; \"$($r.Name) $($r.Priority) $($r.Description) $($r.LocalPorts)\""));
        }

        [Fact]
        public void RemoveRuleRemovesIt()
        {
            // @() turns an empty result into an array, so the count prints 0 rather than nothing.
            Assert.Equal("0", Text("Add-IPRule -VMId " + Files01 + " -RuleId 0a000000-0000-0000-0000-000000000003 -Action Allow -Protocol ICMP; Remove-Rule -Id 0a000000-0000-0000-0000-000000000003; " +
                "@(Get-Rules -VMId " + Files01 + " | Where-Object Id -eq 0a000000-0000-0000-0000-000000000003).Count"));
        }

        [Fact]
        public void PushAVCommandGivesTheAVStateOfAVMOrHost()
        {
            // Query changes nothing and gives back Files01's state, which Start just set to
            // Running. The 2000… id is expected to be a host's id, so -IsHost $true reaches that
            // host's own AV state.
            Assert.Equal("Running Running Paused", Text("Push-AVCommand -Id " + Files01 + " -Action Start; Push-AVCommand -Id " + Files01 + " -Action Query; Push-AVCommand -Id 20000000-0000-0000-0000-000000000000 -IsHost $true -Action Pause"));
        }

        [Fact]
        public void GetAVLogListsTheCommandsPushed()
        {
            // Each log record starts with a UTC time in the "u" format, which ends in "Z ". The
            // -replace strips that prefix, so "… Z Stop: Stopped" becomes "Stop: Stopped".
            Assert.Equal("Stopped Running Stop: Stopped Resume: Running", Text("Push-AVCommand -Id " + Db01 + " -Action Stop; Push-AVCommand -Id " + Db01 + " -Action Resume; (Get-AVLog -Id " + Db01 + ").Records -replace '^.*Z '"));
        }

        [Fact]
        public void SetScheduleShowsInGetSchedules()
        {
            // The XML has the element names of Schedule's serializable properties, Id, Name and
            // StartTime.
            Assert.Equal("Nightly scan", Text("Set-Schedule -XmlSchedule '<Schedule><Id>5c4e7a10-0000-0000-0000-000000000001</Id><Name>Nightly scan</Name><StartTime>2026-12-12T02:00:00</StartTime></Schedule>'; " +
                "(Get-Schedules | Where-Object Id -eq 5c4e7a10-0000-0000-0000-000000000001).Name"));
        }

        [Fact]
        public void RemoveScheduleRemovesItFromEveryHost()
        {
            // 4>&1 sends the verbose stream to output, so the per-host messages join the text. The
            // expected text has one removal message per host, in config order, followed by a count
            // of 0.
            Assert.Equal("AV schedule 5c4e7a10-0000-0000-0000-000000000002 successfully removed from host localhost AV schedule 5c4e7a10-0000-0000-0000-000000000002 successfully removed from host 127.0.0.2 0",
                Text("Set-Schedule -XmlSchedule '<Schedule><Id>5c4e7a10-0000-0000-0000-000000000002</Id></Schedule>'; Remove-Schedule -Id 5c4e7a10-0000-0000-0000-000000000002 -Verbose 4>&1; " +
                "@(Get-Schedules | Where-Object Id -eq 5c4e7a10-0000-0000-0000-000000000002).Count"));
        }

        [Fact]
        public void SetScheduleWithoutAScheduleAddsNone()
        {
            // With no schedule given, each of the two hosts adds none, and one verbose message is
            // expected per host.
            Assert.Equal("Schedule was not added. Schedule was not added.", Text("Set-Schedule -Verbose 4>&1"));
        }

        [Fact]
        public void ErrorsNameWhatWasNotFoundOrRefused()
        {
            Assert.Equal(string.Format("Virtual Machine {0} was not found.", Unknown), Error("Get-States -VMId " + Unknown));
            Assert.Equal("Host 'nohost' is not in monitored hosts list.", Error("Get-ConfigParameter -HostName nohost -ParameterName UpdateInterval"));
            Assert.Equal(string.Format("Rule {0} was not found on any monitored host.", Unknown), Error("Remove-Rule -Id " + Unknown));
            Assert.Equal(string.Format("Host with Id = {0} is not found.", Unknown), Error("Push-AVCommand -Id " + Unknown + " -IsHost $true -Action Query"));
            Assert.Equal(string.Format("Host with Id = {0} is not found.", Unknown), Error("Get-AVLog -Id " + Unknown + " -IsHost $true"));
            // The lowercase protocol is expected to be refused, with the error quoting the value
            // as it was typed.
            Assert.Contains("'tcp'", Error("Add-IPRule -VMId " + Web01 + " -Action Block -Protocol tcp"));
        }

        [Fact]
        public void AHostThatDoesNotAnswerHasNoVMList()
        {
            Assert.Null(new HyperVInformation("127.0.0.3", null, null).GetVMList(2000));
        }
    }
}
