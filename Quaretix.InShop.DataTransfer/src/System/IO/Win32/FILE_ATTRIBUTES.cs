namespace System.IO.Win32
{
    /// <summary>
    /// File attribute flags of WIN32_FILE_ATTRIBUTE_DATA.
    /// </summary>
    [Flags]
    public enum FILE_ATTRIBUTES : uint
    {
        FILE_ATTRIBUTE_DIRECTORY = 0x00000010
    }
}
