using System;
using System.Diagnostics;

namespace BriveVik.Common
{
    /// <summary>
    /// Speicherzustand des Prozesses; Caches werden verworfen, wenn der virtuelle Adressraum knapp wird.
    /// </summary>
    public static class MemoryInfos
    {
        /// <summary>
        /// Ab diesem Anteil des Adressraums gilt der Zustand als kritisch.
        /// </summary>
        private const double c_criticalFraction = 0.8;

        /// <summary>
        /// True, wenn der belegte virtuelle Speicher mehr als 80 % des Adressraums belegt
        /// (2 GB bei 32-Bit-Prozessen, 128 TB bei 64-Bit-Prozessen).
        /// </summary>
        public static bool HasCriticalVirtualMemoryState
        {
            get
            {
                double addressSpace = IntPtr.Size == 4 ? 2.0 * 1024 * 1024 * 1024 : 128.0 * 1024 * 1024 * 1024 * 1024;
                using (Process p = Process.GetCurrentProcess())
                {
                    return p.VirtualMemorySize64 > addressSpace * c_criticalFraction;
                }
            }
        }
    }
}
