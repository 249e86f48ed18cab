/*
 * Maps boundary indices to boundary-text indices and answers which boundaries carry a given text
 * index. Entries are collected by Add, then sorted lazily on the first query after any addition.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation
{
  internal class GrenzeZuGrenztextZuordnung
  {
    List<Eintrag> m_liste = new List<Eintrag>();
    bool m_bSorted = true;

    class Eintrag : IComparable<Eintrag>
    {
      public uint Grenzindex;
      public ushort Grenztextindex;

      public Eintrag(uint grenzindex, ushort grenztextindex)
      {
        Grenzindex = grenzindex;
        Grenztextindex = grenztextindex;
      }
      
      public int CompareTo(Eintrag other)
      {
        return Grenztextindex.CompareTo(other.Grenztextindex);
      }
    }
    
    public void Add(uint grenzindex, ushort grenztextindex)
    {
      m_liste.Add(new Eintrag(grenzindex, grenztextindex));
      m_bSorted = false;
    }
    
    void Sort()
    {
      m_liste.Sort();
      m_bSorted = true;
    }
    
    public IEnumerable<uint> GetGrenzenMitGrenztext(ushort grenztextindex)
    {
      if (!m_bSorted)
        Sort();
      // Only Grenztextindex is compared, so the boundary index in this search pattern has no
      // effect on the result.
      Eintrag muster = new Eintrag(uint.MaxValue, grenztextindex);
      int i = m_liste.BinarySearch(muster);
      if (i < 0)
        yield break;
      // BinarySearch may land on any of several equal entries, so step back to the first one of
      // the run.
      for (; i > 0 && m_liste[i].CompareTo(m_liste[i - 1]) == 0; --i)
        ;
      for (; i < m_liste.Count && muster.CompareTo(m_liste[i]) == 0; ++i)
        yield return m_liste[i].Grenzindex;
    }
  }
}
