using System.Runtime.InteropServices;

namespace BriveVik.BrinoVik
{
    /// <summary>
    /// Template einer Freifigurenebene
    /// </summary>
    public partial class MGeoFreeTemplateEbene : MGeoTemplateEbene
    {
        /// <summary>
        /// Leer, da das nicht verwendet wird
        /// </summary>
        protected override void CheckUnmanaged()
        {
        }

        /// <summary>
        /// Does nothing beyond the base dispose.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposeManagedObjectsToo)
        {
            base.Dispose(disposeManagedObjectsToo);
        }
    }

}
