/*
 * Holds a pair of unsigned range bounds, from and to, both 0 by default, which
 * StandorteUmkreisComp sorts by start.
 */
namespace BriveVik.Maps.Aggregation.Algorithms
{
    class StandortumkreiseErzeugen_Entry
    {
        public uint m_dwFrom = 0;
        public uint m_dwTo = 0;

        public StandortumkreiseErzeugen_Entry()
        {
        }

        public StandortumkreiseErzeugen_Entry(uint dwFrom, uint dwTo)
        {
            m_dwFrom = dwFrom;
            m_dwTo = dwTo;
        }
    }
}
