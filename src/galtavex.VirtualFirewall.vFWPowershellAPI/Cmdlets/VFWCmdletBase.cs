/*
 * Base classes that turn a cmdlet call into calls on one or more WCFClient instances. The host
 * list comes from a configuration file beside this assembly. VM-scoped cmdlets find the host
 * running a VM by querying each host's VM list. For both the VM and global variants,
 * SupportGlobalId decides whether the all-machines id goes to every configured host or only to the
 * local one. As a result, a subclass's ProcessRequest may run several times per record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Net;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.VirtualFirewall.vFWWCFClient;

namespace LorreTro.VirtualFirewall.vFWPowershellAPI.Cmdlets
{
    public abstract class VFWCmdletBase : PSCmdlet
    {
        /// <summary>
        /// Select is deferred, so a new client per host is created only while the caller enumerates
        /// the result, and again on every enumeration.
        /// </summary>
        protected IEnumerable<WCFClient> GetWCFClients()
        {
            var hosts = GetAllHostConnectionSettings();
            return hosts.Select(o => new WCFClient(o));
        }

        protected IEnumerable<HostConnectionSettings> GetAllHostConnectionSettings()
        {
            return ConfigHelper.GetServiceHosts(GetServiceConfigPath());
        }

        private string GetServiceConfigPath()
        {
            // The config file is looked up in the directory of the assembly that holds
            // SecurityManagerPSAPI, not in the current directory.
            string moduleDir = Path.GetDirectoryName(typeof(SecurityManagerPSAPI).Assembly.Location);
            return Path.Combine(moduleDir, "galtavex.VirtualFirewall.Manager.exe.config");
        }

        protected WCFClient GetGlobalWCFClient()
        {
            WCFClient client = null;

            var cfgHosts = ConfigHelper.GetServiceHosts(this.GetServiceConfigPath());
            string LocalhostName = Dns.GetHostName();
            // Configured host names are compared case-insensitively with the machine's DNS host
            // name. If none matches, a client is built from just the local host name.
            var host = cfgHosts.FirstOrDefault(o => string.Compare(LocalhostName, o.HostName, true) == 0);
            if (host != null)
            {
                client = new WCFClient(host);
            }
            else
            {
                client = new WCFClient(new HostConnectionSettings(LocalhostName));
            }

            return client;
        }

        /// <summary>
        /// When this returns true, the all-machines id fans out to every configured host.
        /// Overriding it to return false sends that id only to the local host's client.
        /// </summary>
        protected virtual bool SupportGlobalId()
        {
            return true;
        }

        protected HostConnectionSettings GetHostForVM(Guid vmId)
        {
            HostConnectionSettings targetHost = null;

            var hostSettings = GetAllHostConnectionSettings();
            // Hosts are tried in configuration order, and the first one whose VM list contains the
            // id wins. Hosts that return a null list are skipped, and null is returned when no
            // host has the VM.
            foreach (var hostSetting in hostSettings)
            {
                HyperVInformation hvInfo = new HyperVInformation(hostSetting.HostName, hostSetting.UserName, hostSetting.PasswordSecure);
                List<VMInformation> vms = hvInfo.GetVMList(10000);
                if (vms != null)
                {
                    if (vms.Where(o => o.Id == vmId).Count() != 0)
                    {
                        targetHost = hostSetting;
                        break;
                    }
                }
            }

            return targetHost;
        }
    }

    public abstract class VFWVMCmdletBase : VFWCmdletBase
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty()]
        public Guid VMId { get; set; }
        private Guid _VMId = Constant.AllMachinesId;

        protected override void ProcessRecord()
        {
            // A specific VM must be found on a configured host. If it is not, a plain exception is
            // thrown rather than a PowerShell ErrorRecord.
            if (VMId != Constant.AllMachinesId)
            {
                var settings = this.GetHostForVM(VMId);
                if (settings != null)
                {
                    WCFClient client = new WCFClient(settings);
                    this.ProcessRequest(client);
                }
                else
                {
                    throw new Exception(string.Format("Virtual Machine {0} was not found.", VMId));
                }
            }
            else
            {
                if (SupportGlobalId())
                {
                    IEnumerable<WCFClient> clients = GetWCFClients();
                    foreach (var client in clients)
                    {
                        this.ProcessRequest(client);
                    }
                }
                else
                {
                    WCFClient client = this.GetGlobalWCFClient();
                    this.ProcessRequest(client);
                }
            }
        }

        protected abstract void ProcessRequest(WCFClient client);
    }

    public abstract class VFWGlobalCmdletBase : VFWCmdletBase
    {
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // Uses the same dispatch as the VM variant's all-machines branch, but there is no VMId
            // to resolve.
            if (SupportGlobalId())
            {
                var clients = GetWCFClients();
                foreach (var client in clients)
                {
                    this.ProcessRequest(client);
                }
            }
            else
            {
                WCFClient client = GetGlobalWCFClient();
                this.ProcessRequest(client);
            }
        }

        protected abstract void ProcessRequest(WCFClient client);
    }
}
