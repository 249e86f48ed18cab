namespace std
{
    [System.Runtime.CompilerServices.NativeCppClass]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 24)]
    internal struct bad_array_new_length
    {
        /// <summary>
        /// Names only the first 8 bytes; the declared Size pads the struct to 24.
        /// </summary>
        private long _storage;
    }
}
