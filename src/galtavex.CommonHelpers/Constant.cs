using System;

namespace LorreTro.CommonHelpers
{
    /// <summary>
    /// Constants shared by the Manager, its clients and the hosts' services
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// The id that stands for every virtual machine
        /// </summary>
        public static readonly Guid AllMachinesId = Guid.Empty;
    }
}
