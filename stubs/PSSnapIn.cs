// Stand-in for Windows PowerShell's snap-in base class, which PowerShell 7 no longer has. It is compiled into
// the module so that SecurityManagerPSAPI builds and loads unchanged; PowerShell 7 loads the module with
// Import-Module and registers no snap-in.
using System.ComponentModel;

namespace System.Management.Automation
{
    /// <summary>
    /// Base class of a Windows PowerShell snap-in: its name, vendor and description
    /// </summary>
    public abstract class PSSnapIn : Component
    {
        public abstract string Name { get; }

        public abstract string Vendor { get; }

        public abstract string Description { get; }
    }
}
