/*
 * Reports the state of one VM, or of all VMs when the all-machines id is given. In that case the
 * base class calls ProcessRequest once per configured host, and each host returns its own state
 * map.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.VirtualFirewall.vFWWCFClient;

namespace LorreTro.VirtualFirewall.vFWPowershellAPI.Cmdlets
{
    [CmdletAttribute("Get", "States")]
    [CLSCompliant(false)]
    public class GetStates : VFWVMCmdletBase
    {
        protected override void ProcessRequest(WCFClient client)
        {
            Dictionary<Guid, VMState> states = null;
            if (VMId == Constant.AllMachinesId)
            {
                WriteVerbose("Get state for all VMs");
                states = client.GetVMStates();
            }
            else
            {
                WriteVerbose(string.Format("Get state for VM: {0}", VMId));
                states = new Dictionary<Guid, VMState>();
                VMState state = client.GetVMState(VMId);
                states.Add(VMId, state);
            }

            // Key and value are written as two separate pipeline objects, so the output alternates
            // between a Guid and its VMState.
            foreach (var state in states)
            {
                WriteObject(state.Key);
                WriteObject(state.Value);
            }
        }
    }
}
