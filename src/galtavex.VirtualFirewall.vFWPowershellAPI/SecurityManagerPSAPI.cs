using System.ComponentModel;
using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.VirtualFirewall.vFWWCFClient;

namespace LorreTro.VirtualFirewall.vFWPowershellAPI
{
    /// <summary>
    /// RunInstaller(true) lets installer tools register this snap-in. Its assembly location also
    /// anchors the service config path read in VFWCmdletBase.
    /// </summary>
    [RunInstaller(true)]
    public class SecurityManagerPSAPI : PSSnapIn
    {
        #region PowershellSnapIn Interface Operations
        /// <summary>
        /// Returns the name of this PowerShell snap-in or console file. This name needs to be unique. Typically names are chosen to be very names to avoid collisions with other products.
        /// <remarks>
        /// RegisterPsSnapIn.exe will delete a previous registration with the same name. If you change the name (and do not rebuild the setup) the install will have two entries in the registry that point to the same assembly. This is not good.
        /// </remarks>
        /// </summary>
        public override string Name
        {
            // This is the name given to Add-PSSnapin to load these cmdlets.
            get { return "SecurityManager"; }
        }
        /// <summary>
        /// Returns the ID vendor of this PowerShell snap-in or console file
        /// </summary>
        public override string Vendor
        {
            get { return "galtavex Software"; }
        }

        /// <summary>
        /// Description of the security management PowerShell commands
        /// </summary>
        public override string Description
        {
            get { return "Security for Hyper-V - Powershell Management Interface"; }
        }
        #endregion

        #region Component Designer generated code
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            // components may still be null here, so it is disposed only when it was created.
            if( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
        #endregion

    }
}
