using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using BriveVik.Common.Logging;

[DebuggerDisplay("Value={ToString()}")]
public partial class FeatureID : IComparable, IComparable<FeatureID>
{
    #region Fields

    /// <summary>
    /// long.MaxValue means no numeric FID, in which case m_keyValue identifies the feature instead.
    /// </summary>
    private long m_ogrFidValue;
    private string m_keyValue;

    /// <summary>
    /// The shared Empty instance carries the long.MaxValue marker and no key, so IsEmpty is true
    /// for it (FID 0 is a real feature of OGR sources). The field is also publicly writable.
    /// </summary>
    public static FeatureID Empty = new FeatureID((string)null);

    #endregion

    #region Operators

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool Equals(object o)
    {
        // Goes through CompareTo, so equality takes the FID and the key into account.
        return CompareTo(o) == 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool Equals(FeatureID fid1, FeatureID fid2)
    {
        if (ReferenceEquals(fid1, null))
        {
            return ReferenceEquals(fid2, null);
        }
        if (!ReferenceEquals(fid2, null))
        {
            var ftype1 = fid1.m_ogrFidValue;
            // When a numeric FID is present, the comparison uses only the numbers and ignores the
            // keys.
            if (ftype1 != long.MaxValue || fid2.m_ogrFidValue != long.MaxValue)
            {
                return ftype1 == fid2.m_ogrFidValue;
            }
            // Without a numeric FID on either, the keys decide. Two null keys count as equal.
            if (ReferenceEquals(fid1.m_keyValue, null))
            {
                return ReferenceEquals(fid2.m_keyValue, null);
            }
            var keyValue2 = fid2.m_keyValue;
            if (keyValue2 != null)
            {
                return string.Equals(fid1.m_keyValue, keyValue2);
            }
        }
        // Also reached when fid2 is null, or when fid1 has a key and fid2 does not.
        return false;
    }

    #endregion

    #region Properties

    public long OgrFidValue
    {
        get { return m_ogrFidValue; }
    }

    public string KeyValue
    {
        get { return m_keyValue; }
    }

    public bool IsEmpty
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            // Empty means there is no numeric FID and the key is null or "".
            var ret = m_ogrFidValue == long.MaxValue && string.IsNullOrEmpty(m_keyValue);
            GC.KeepAlive(this);
            return ret;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool IsNullOrEmpty(FeatureID fid)
    {
        return fid == null || fid.IsEmpty;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool HasValidContent(FeatureID fid)
    {
        if (fid == null) throw new ArgumentNullException("fid");
        // An empty ID has neither a numeric FID nor a key, so it has no valid content.
        if (fid.IsEmpty)
            return false;
        return fid.m_ogrFidValue != long.MaxValue || !string.IsNullOrEmpty(fid.m_keyValue);
    }

    #endregion

    #region Public Methods & Operators

    /// <summary>
    /// Sorts by the numeric FID first, then by key. A null key sorts before a non-null key, and a
    /// null argument sorts first.
    /// </summary>
    public virtual int CompareTo(FeatureID fid)
    {
        if (fid == null)
            return 1;
        var res = m_ogrFidValue.CompareTo(fid.m_ogrFidValue);
        if (res != 0)
            return res;
        if (ReferenceEquals(m_keyValue, null))
            return fid.m_keyValue == null ? 0 : ~0;
        if (ReferenceEquals(fid.m_keyValue, null))
            return 1;
        return m_keyValue.CompareTo(fid.m_keyValue);
    }

    public override string ToString()
    {
        var value = m_ogrFidValue;
        // Uses the number when there is one, otherwise the key, which may be null.
        return value != long.MaxValue ? value.ToString() : m_keyValue;
    }

    #endregion
}
