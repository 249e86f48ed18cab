/*
 * Describes a geo level by coordinate-system ID, hierarchy ID and finest-level ID, with value
 * equality over all three and a hash built from the same fields.
 */
namespace BriveVik.BrinoVik
{
    using System;
    using System.ComponentModel;

    public class MGeoLevel
    {
        public uint m_dwKoorSystem;
        public ushort m_wFeinsteEbene;
        public uint m_dwHierarchie;

        public override bool Equals(object o)
        {
            // A non-MGeoLevel argument or a null argument returns false.
            MGeoLevel gl = o as MGeoLevel;
            if (gl == null)
            {
                return false;
            }
            return Equals(this, gl);
        }

        public static bool Equals(MGeoLevel gl1, MGeoLevel gl2)
        {
            // This static overload throws ArgumentNullException when either side is null, so
            // callers must check before calling it directly.
            if ((gl1 == null) || (gl2 == null))
            {
                throw new ArgumentNullException();
            }
            // Equality covers all three fields; GetHashCode is overridden to match it.
            return ((gl1.m_dwHierarchie == gl2.m_dwHierarchie) && ((gl1.m_wFeinsteEbene == gl2.m_wFeinsteEbene) && (gl1.m_dwKoorSystem == gl2.m_dwKoorSystem)));
        }

        public override int GetHashCode()
        {
            // Example: KoorSystem 1, Hierarchie 2, FeinsteEbene 3 gives 1 ^ 62 ^ (3 << 16 =
            // 196608) = 196671. Because the fields are settable, the hash follows their current
            // values.
            return unchecked((int)(m_dwKoorSystem ^ (m_dwHierarchie * 31u) ^ ((uint)m_wFeinsteEbene << 16)));
        }

        [Description("Koordinatensystem-ID (Wert aus der geolevel.ini). Obsolet, besser sollten die Proj4-Parameter verwendet werden.")]
        public uint KoorSystem
        {
            get
            {
                return this.m_dwKoorSystem;
            }
            set
            {
                this.m_dwKoorSystem = value;
            }
        }

        [Description("Hierarchie-ID (Wert aus der geolevel.ini)")]
        public uint Hierarchie
        {
            get
            {
                return this.m_dwHierarchie;
            }
            set
            {
                this.m_dwHierarchie = value;
            }
        }

        [Description("ID der feinsten Ebene")]
        public ushort FeinsteEbene
        {
            get
            {
                return this.m_wFeinsteEbene;
            }
            set
            {
                this.m_wFeinsteEbene = value;
            }
        }
    }
}
