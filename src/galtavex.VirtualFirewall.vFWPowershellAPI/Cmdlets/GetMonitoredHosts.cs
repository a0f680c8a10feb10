/*
 * Lists every host in the manager's service configuration, writing each host name followed by its
 * user name, or "Default user" when none is set, so the output alternates name and user.
 */
using System.Collections.Generic;

using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using System.IO;

namespace LorreTro.VirtualFirewall.vFWPowershellAPI.Cmdlets
{
  /// <summary>
  ///  Get-HostList
  /// </summary>
  [Cmdlet(VerbsCommon.Get, "HostList")]
  public class GetMonitoredHosts : Cmdlet
  {
    protected override void ProcessRecord()
    {
      base.ProcessRecord();
      List<HostConnectionSettings> hosts = ConfigHelper.GetServiceHosts(GetServiceConfigPath());

      foreach (HostConnectionSettings host in hosts)
      {
        WriteObject(host.HostName);
        WriteObject(string.IsNullOrEmpty(host.UserName) ? "Default user" : host.UserName);
      }
    }

    private string GetServiceConfigPath()
    {
      // The config file is looked up in the folder of the assembly that holds
      // SecurityManagerPSAPI.
      return Path.Combine(Path.GetDirectoryName(typeof(SecurityManagerPSAPI).Assembly.Location), "galtavex.VirtualFirewall.Manager.exe.config");
    }
  }
}
