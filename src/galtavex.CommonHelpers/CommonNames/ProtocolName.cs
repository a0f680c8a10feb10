namespace LorreTro.CommonHelpers.CommonNames
{
    /// <summary>
    /// Protocols that a rule matches
    /// </summary>
    public enum ProtocolName
    {
        Any,
        TCP,
        UDP,
        ICMP
    }
}
