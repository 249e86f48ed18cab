using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Maps.Aggregation.Physical.SpecialSupports {
  /// <summary>
  /// The keys changed since the last clear, each key once (null and DBNull are not collected).
  /// </summary>
  public class ModifiedKeysCollection : IEnumerable<object> {
    HashSet<object> m_keys = new HashSet<object>();

    public int Count {
      get { return m_keys.Count; }
    }

    public void Add(object key) {
      if (key == null || key is System.DBNull)
        return;
      m_keys.Add(key);
    }

    public void AddRange(IEnumerable<object> keys) {
      if (keys == null)
        return;
      foreach (object key in keys)
        Add(key);
    }

    public bool Contains(object key) {
      return key != null && m_keys.Contains(key);
    }

    public void Clear() {
      m_keys.Clear();
    }

    /// <summary>
    /// Hint of a memory shortage: the unused capacity of the key set is released.
    /// </summary>
    public void CheckReleaseTemporaryObjects() {
      m_keys.TrimExcess();
    }

    public IEnumerator<object> GetEnumerator() {
      return m_keys.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }
  }
}
