/*
 * Defines two fixed-layout header records whose string fields marshal as inline character arrays,
 * so each struct has a constant marshaled size.
 */
using System;
using System.Runtime.InteropServices;

namespace MapManager.LKP
{
    /// <summary>
    /// CharSet.Unicode makes each ByValTStr character two bytes, so the five-character Ident takes
    /// 10 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct FILEHEADER
    {
        public const string DefaultIdent = "FILE";
        public const int BufSize = 4096;

        /// <summary>
        /// ByValTStr keeps the last reserved character for the terminating null, so five characters
        /// fit the four-letter DefaultIdent.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)]
        public string Ident;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
        public string Filename;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string TargetFolder;

        public Int64 CreateDate;
        public Int64 ModifiedDate;
        public Int64 FileSize;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct PAKETHEADER
    {
        public const string DefaultIdent = "LKP";
        public const int PaketHeaderVersion = 2;

        /// <summary>
        /// Four characters hold the three-letter DefaultIdent plus its null terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
        public string Ident;
        public UInt32 Version;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
        public string Guid;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
        public string Title;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string Description;
    }
}
