namespace System.IO.Win32
{
    /// <summary>
    /// The information level of GetFileAttributesExW.
    /// </summary>
    public enum GET_FILEEX_INFO_LEVELS
    {
        GetFileExInfoStandard
    }
}
