namespace std
{
    /// <summary>
    /// Size adds up as 8 + 8 + 8 = 24 bytes, the same total as bad_alloc.
    /// </summary>
    [System.Runtime.CompilerServices.NativeCppClass]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = (8 + 8 + 8))]
    internal struct exception
    {
        private long _storage;
    }
}
