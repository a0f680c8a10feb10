/*
 * Turns antivirus checking for one VM on or off by sending VMId and State to the WCF client that
 * the VM cmdlet base provides; nothing is written to the pipeline.
 */
using System;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.VirtualFirewall.vFWWCFClient;
using System.Management.Automation;

namespace LorreTro.VirtualFirewall.vFWPowershellAPI.Cmdlets
{
  /// <summary>
  /// Set-AVCheckState   
  /// </summary>
  [CLSCompliant(false)]
  [Cmdlet(VerbsCommon.Set, "AVCheckState")]
  public class SetVMAVState : VFWVMCmdletBase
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
      client.SetAVCheckState(VMId, State);
    }
  }
}
