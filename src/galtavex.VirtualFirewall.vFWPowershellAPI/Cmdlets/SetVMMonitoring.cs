/*
 * Switches monitoring for one VM on or off by passing VMId and State to SetMonitoringState on the
 * client from the VM cmdlet base; no output or status message is written.
 */
using System;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.VirtualFirewall.vFWWCFClient;
using System.Management.Automation;

namespace LorreTro.VirtualFirewall.vFWPowershellAPI.Cmdlets
{
  /// <summary>
  /// Set-VMMonitoring
  /// </summary>
  [Cmdlet(VerbsCommon.Set, "VMMonitoring")]
  [CLSCompliant(false)]
  public class SetVMMonitoring : VFWVMCmdletBase
  {

    [ValidateNotNullOrEmpty]
    [Parameter(Mandatory = true)]
    public bool State
    {
      get;
      set;
    }

    protected override void ProcessRequest(WCFClient client)
    {
      client.SetMonitoringState(VMId, State); 
    }

  }
}
