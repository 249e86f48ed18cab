using System;

partial class FeatureID
{
    /// <summary>ID aus der numerischen OGR-FID.</summary>
    public FeatureID(long ogrFidValue)
    {
        m_ogrFidValue = ogrFidValue;
        m_keyValue = null;
    }

    /// <summary>ID aus einem Schlüssel, für Datenquellen ohne numerische FID.</summary>
    public FeatureID(string keyValue)
    {
        m_ogrFidValue = long.MaxValue;
        m_keyValue = keyValue;
    }

    public int CompareTo(object o)
    {
        return CompareTo(o as FeatureID);
    }

    public override int GetHashCode()
    {
        return m_ogrFidValue != long.MaxValue
            ? m_ogrFidValue.GetHashCode()
            : (m_keyValue == null ? 0 : m_keyValue.GetHashCode());
    }
}
