using System;

using BriveVik.Drawing;

namespace BriveVik.Maps.Aggregation.AggregateData
{
    /// <summary>
    /// Freie Distriktdaten zum Anlegen eines Distrikts. Nicht gesetzte Werte (null) ergänzt der
    /// Datenspeicher: ohne Schlüssel den nächsten freien, ohne Füllung und Namen die Vorgaben.
    /// </summary>
    [Serializable]
    public class AutoDistrictProperties : IDistrictData
    {
        public AutoDistrictProperties()
        {
            LockState = DistrictLockStates.NewAllowAll();
            Weight = 1.0f;
        }

        public AutoDistrictProperties(object key)
            : this()
        {
            Key = key;
        }

        public object Key { get; set; }

        public string Name { get; set; }

        public Brush Fill { get; set; }

        public DistrictLockStates LockState { get; set; }

        public float Weight { get; set; }
    }

    /// <summary>
    /// Freie Distriktdaten eines Standorts (mit Position in Längen-/Breitengrad, X = Länge).
    /// </summary>
    [Serializable]
    public class AutoDistrictLocationProperties : AutoDistrictProperties, IDistrictLocationData
    {
        public AutoDistrictLocationProperties()
        {
        }

        public AutoDistrictLocationProperties(object key)
            : base(key)
        {
        }

        public PointF? Position { get; set; }
    }
}
