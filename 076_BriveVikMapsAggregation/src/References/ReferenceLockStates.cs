using BriveVik.Maps.Aggregation.Common.Internal;
using BriveVik.Maps.Aggregation.References;

namespace BriveVik.Maps.Aggregation.References
{
    /// <summary>
    /// Abstraktion des Bitflag-Feldes, welches verschiedene Sperrzustände des Referenzierenden Strukturteils beschreibt.
    /// </summary>
    public class ReferenceLockStates : UshortConvertible
    {
        public ReferenceLockStates()
            : base()
        {
        }

        /// <summary>
        /// Liefert eine neue Instanz mit Status "Nicht gesperrt"...
        /// </summary>
        /// <returns></returns>
        public static ReferenceLockStates NewUnlocked()
        {
            return new ReferenceLockStates();
        }

        /// <summary>
        /// Liefert eine neue Instanz mit Status "Gesperrt"...
        /// </summary>
        /// <returns></returns>
        public static ReferenceLockStates NewLocked()
        {
            ReferenceLockStates result = new ReferenceLockStates();
            result.Locked = true;

            return result;
        }

        /// <summary>
        /// Gibt an, ob die Nummer für Positionsänderungen gesperrt werden soll oder nicht.
        ///     true: Nummer ist gesperrt.
        ///     false: Nummer ist nicht gesperrt.
        /// </summary>
        public bool Locked
        {
            get
            {
                // Getter and setter use the same flag 1, so a value set here survives a
                // ToUshort/FromUshort round trip.
                return GetFlag( 1 );
            }
            set
            {
                SetFlag( 1, value );
            }
        }

        /// <summary>
        /// Each conversion creates a new instance, so values converted from the same ushort share
        /// no state.
        /// </summary>
        public static implicit operator ReferenceLockStates( ushort s )
        {
            ReferenceLockStates result = new ReferenceLockStates();
            result.FromUshort( s );

            return result;
        }

        /// <summary>
        /// A null instance throws NullReferenceException here, because ToUshort is called on it.
        /// </summary>
        public static implicit operator ushort( ReferenceLockStates dls )
        {
            return dls.ToUshort();
        }

        public override string ToString()
        {
            // Only the Locked flag decides the label; other flags in the value do not change the
            // text.
            if ( Locked )
            {
                return References_Resources.Gesperrt;
            }

            return References_Resources.Freigegeben;
        }
    }
}
