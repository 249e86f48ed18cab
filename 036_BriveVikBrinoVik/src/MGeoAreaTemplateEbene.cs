using System;
using System.Runtime.InteropServices;

namespace BriveVik.BrinoVik
{
    /// <summary>
    /// Ebenen-Templates für Flächenebenen
    /// </summary>
    public partial class MGeoAreaTemplateEbene : MGeoTemplateEbene
    {
        /// <summary>
        /// Wirft eine Exception, wenn kein Gebiet mit diesem Index vorhanden ist.
        /// </summary>
        protected unsafe void CheckAreaIndex(UInt32 dw)
        {
            CheckUnmanaged();
            // The native area layer is reached through the template; a template with no layer
            // attached has none.
            CGeoEbene* pEbene = GetCGeoTemplateEbene(true)->GetCGeoEbene();
            if (pEbene == null)
            {
                // A template without a bound area layer cannot check indices, so this is reported
                // as a general exception.
                throw new Exception("MGeoAreaTemplateEbene ist unverbunden");
            }
            if (dw >= pEbene->GetAreaCount())
            {
                string msg = "";
                // Shown as the highest valid index; with 0 areas, count - 1 wraps to 4294967295
                // because of unchecked, so no maximum is shown then.
                ValueType v1 = unchecked((UInt32)(pEbene->GetAreaCount() - 1)),
                    v2 = dw;
                msg = pEbene->GetAreaCount() == 0
                    ? string.Format("Gebiets-Index {0} ungültig (keine Gebiete vorhanden)", v2)
                    : string.Format("Gebiets-Index {0} zu groß (max. Index ist {1})", v2, v1);
                // The message starts with the layer name so that it is clear which layer the index
                // was meant for.
                throw new ArgumentException(
                    Impl.GetEbeneName(GetCGeoTemplateEbene()->GetCGeoEbene()) + msg);
            }
            System.GC.KeepAlive(this);

        }

        /// <summary>
        /// Left empty, so index checks rely only on the validity check inside GetCGeoTemplateEbene.
        /// </summary>
        protected override void CheckUnmanaged()
        {
        }

        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposeManagedObjectsToo)
        {
            base.Dispose(disposeManagedObjectsToo);
        }
    }
}
