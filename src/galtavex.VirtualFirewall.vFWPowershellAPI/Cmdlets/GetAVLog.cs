/*
 * Fetches the antivirus log record for one VM or host, chosen by Id, from the host that owns it
 * and writes it to the pipeline. With IsHost set, each configured host is probed and matched on
 * its computer identity; otherwise the base class resolves the VM's host.
 */
using System;
using System.Collections.Generic;


using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.VirtualFirewall.vFWWCFClient;
using LorreTro.VirtualFirewall.vFWPowershellAPI;
using LorreTro.CommonHelpers.CommonData;

namespace LorreTro.VirtualFirewall.vFWPowershellAPI.Cmdlets
{
  /// <summary>
  /// Get-AVLog 
  /// </summary>
  [Cmdlet(VerbsCommon.Get, "AVLog")]
  public class GetAVLog : VFWCmdletBase
  {
    [Parameter(Mandatory = true)]
    [ValidateNotNullOrEmpty]
    public Guid Id
    {
      get;
      set;
    }

    [Parameter(Mandatory = false)]
    public bool IsHost
    {
      get;
      set;
    }


    protected override void ProcessRecord()
    {
      base.ProcessRecord();

      IEnumerable<HostConnectionSettings> hosts = GetAllHostConnectionSettings();
      HostConnectionSettings host = null;

      // The first host whose ComputerId equals Id wins, and the remaining hosts are not probed.
      if (IsHost) foreach (HostConnectionSettings h in hosts)
      {
        HyperVInformation info = new HyperVInformation(h);
        if (info.ComputerId == Id)
        {
          host = h;
          break;
        }
      } else host = GetHostForVM(Id);

      // ThrowTerminatingError throws, so no client is ever built for a null host.
      if (host == null) ThrowTerminatingError(new ErrorRecord(new ArgumentException(String.Format("{0} with Id = {1} is not found.", IsHost ? "Host" : "VM", Id)), "Push AV command failed", ErrorCategory.ObjectNotFound, null));

      WCFClient client = new WCFClient(host);
        
      AVLogRecord log = client.GetAVLog(Id);

      WriteObject(log); 

    }

  }
}
