using System;

using BriveVik.Maps.Aggregation.Common.Internal;

namespace BriveVik.Maps.Aggregation.AggregateData
{
    /// <summary>
    /// Sperrzustand eines Distrikts als Flaggenwort (16 Bit). Die unteren Bits sind die Sperren der
    /// Aggregationsebene, die Bits ab FLAGPOS_EX_* sind Erweiterungen der Anwendung.
    /// </summary>
    public class DistrictLockStates : UshortConvertible
    {
        /// <summary>
        /// Bitmasken der einzelnen Sperren
        /// </summary>
        [Flags]
        public enum FLAGS : ushort
        {
            FLAGPOS_PREVENT_GROWING = 0x0001,
            FLAGPOS_PREVENT_SHRINKING = 0x0002,
            FLAGPOS_PREVENT_KEYCHANGE = 0x0004,
            FLAGPOS_PREVENT_DELETE = 0x0008,
            FLAGPOS_EX_PREVENT_BORDERCHANGE = 0x0100,
            FLAGPOS_EX_EM_CONFLICTING_SPERRUNG = 0x0200,
        }

        public DistrictLockStates()
            : base()
        {
        }

        /// <summary>
        /// Neuer Zustand ohne jede Sperre
        /// </summary>
        public static DistrictLockStates NewAllowAll()
        {
            return new DistrictLockStates();
        }

        /// <summary>
        /// Neuer Zustand, der den Distrikt ganz sperrt (Fläche und Schlüssel)
        /// </summary>
        public static DistrictLockStates NewPreventAll()
        {
            DistrictLockStates result = new DistrictLockStates();
            result.SetPreventAll(true);
            return result;
        }

        public bool PreventGrowing
        {
            get { return GetFlag((ushort)FLAGS.FLAGPOS_PREVENT_GROWING); }
            set { SetFlag((ushort)FLAGS.FLAGPOS_PREVENT_GROWING, value); }
        }

        public bool PreventShrinking
        {
            get { return GetFlag((ushort)FLAGS.FLAGPOS_PREVENT_SHRINKING); }
            set { SetFlag((ushort)FLAGS.FLAGPOS_PREVENT_SHRINKING, value); }
        }

        public bool PreventKeyChange
        {
            get { return GetFlag((ushort)FLAGS.FLAGPOS_PREVENT_KEYCHANGE); }
            set { SetFlag((ushort)FLAGS.FLAGPOS_PREVENT_KEYCHANGE, value); }
        }

        public bool PreventDelete
        {
            get { return GetFlag((ushort)FLAGS.FLAGPOS_PREVENT_DELETE); }
            set { SetFlag((ushort)FLAGS.FLAGPOS_PREVENT_DELETE, value); }
        }

        /// <summary>
        /// <see langword="true"/>, wenn keine Sperre der Aggregationsebene gesetzt ist
        /// </summary>
        public bool AllAllowed
        {
            get { return !PreventGrowing && !PreventShrinking && !PreventKeyChange && !PreventDelete; }
        }

        /// <summary>
        /// <see langword="true"/>, wenn der Distrikt irgendeine Sperre der Aggregationsebene hat
        /// </summary>
        public bool Locked
        {
            get { return !AllAllowed; }
        }

        /// <summary>
        /// Setzt oder löscht alle vier Sperren der Aggregationsebene zugleich
        /// </summary>
        public void SetPreventAll(bool value)
        {
            PreventGrowing = value;
            PreventShrinking = value;
            PreventKeyChange = value;
            PreventDelete = value;
        }

        public static implicit operator DistrictLockStates(ushort s)
        {
            DistrictLockStates result = new DistrictLockStates();
            result.FromUshort(s);
            return result;
        }

        public static implicit operator ushort(DistrictLockStates dls)
        {
            return dls == null ? (ushort)0 : dls.ToUshort();
        }

        public override string ToString()
        {
            if (AllAllowed)
                return "-";

            var parts = new System.Collections.Generic.List<string>();
            if (PreventGrowing) parts.Add("PreventGrowing");
            if (PreventShrinking) parts.Add("PreventShrinking");
            if (PreventKeyChange) parts.Add("PreventKeyChange");
            if (PreventDelete) parts.Add("PreventDelete");
            return string.Join(", ", parts);
        }
    }
}
