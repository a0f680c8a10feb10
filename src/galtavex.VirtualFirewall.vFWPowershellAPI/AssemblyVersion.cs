/// <summary>
/// AssemblyVersion constants
/// </summary>
class AssemblyVersion
{
    /// <summary>
    /// Product version
    /// </summary>
    public const string ProductVersion = "1.0.15.29";
}
