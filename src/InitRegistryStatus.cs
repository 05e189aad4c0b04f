namespace Talnonex.RegistryKit
{
    /// <summary>
    /// Status of registry key init action
    /// </summary>
    public enum InitRegistryStatus
    {
        /// <summary>
        /// OK means success, and OtherError covers any failure other than a missing file.
        /// </summary>
        OK, FileNotExists, OtherError
    }
}
