/*
 * Describes how the rows of a data source are linked to map positions. A link can use address
 * geocoding settings, a pair of latitude and longitude columns, or a column matched against a
 * geographic structure. The geocoder variants add the target layer or map to these structural
 * definitions. Each definition carries an item state and an optional provider that reports how
 * well row values match. LazyRowValuesMatchQualities computes that quality from a delegate on
 * first read and then reuses the stored result.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Caching;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Providers;
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Services.Geocoding.AdressGeocoding;
using BriveVik.Projection;
using BriveVik.Common.Xml;
using BriveVik.Common.UIElements;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Layout;
using BriveVik.Data.Common;
using System.Data.SQLite;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Easymap.Controls.Kopplung
{
    #region structural definitions
    [DebuggerDisplay("DataSource={DataSource?.Caption}, GeocodeSettings={GeocodeSettings}, Type={GetType().Name}")]
    public class StructuralAdressDefinition : IStructuralKopplungDefinition
    {
        /// <summary>
        /// Passes a new default settings object to the other constructor, which stores a copy of
        /// it.
        /// </summary>
        public StructuralAdressDefinition()
            : this(new AdressGeocodeSettings())
        {
        }

        public StructuralAdressDefinition(AdressGeocodeSettings geocodeSettings)
        {
            if(geocodeSettings == null)
                throw new ArgumentNullException(nameof(geocodeSettings));

            // A serialization clone is stored, so later changes to the caller's settings object do
            // not reach this definition; the private setter means only this copy is ever held.
            GeocodeSettings = geocodeSettings.CloneBySerialization();
        }

        public ILTComponent DataSource { get; set; }
        public AdressGeocodeSettings GeocodeSettings { get; private set; }
        public IRowValuesMatchQualitiesProvider MatchQualitiesProvider { get; set; }
        public ItemStates State { get; set; }
    }
    [DebuggerDisplay("DataSource={DataSource?.Caption}, LatColumn={LatColumn?.Caption}, LonColumn={LonColumn?.Caption}, Type={GetType().Name}")]
    public class StructuralLatLonDefinition : IStructuralKopplungDefinition
    {
        public StructuralLatLonDefinition() { }
        public ILTComponent DataSource { get; set; }
        public Column LatColumn { get; set; }
        public Column LonColumn { get; set; }
        public IRowValuesMatchQualitiesProvider MatchQualitiesProvider { get; set; }
        public ItemStates State { get; set; }
    }

    [DebuggerDisplay("DataSource={DataSource?.Caption}, BoundColumn={BoundColumn?.Caption}, SampleLayer={SampleLayer?.Caption}, Type={GetType().Name}")]
    public class StructuralKopplungDefinition : IStructuralKopplungDefinition
    {
        public StructuralKopplungDefinition() { }
        public ILTComponent DataSource { get; set; }
        public Column BoundColumn { get; set; }
        /// <summary>
        /// Ggf. Struktur, in der eine entsprechende Spalte gesucht werden soll.
        /// </summary>
        public IGeographicStructure SampleStructure { get; set; }
        public object Tag { get; set; }
        public IRowValuesMatchQualitiesProvider MatchQualitiesProvider { get; set; }
        public ItemStates State { get; set; }
    }
    #endregion structural definitions

    #region geocoder kopplung definitions
    [DebuggerDisplay("DataSource={DataSource?.Caption}, BoundColumn={BoundColumn?.Caption}, Layer={Layer?.Caption}, Type={GetType().Name}")]
    public class MapBoundGeocoderDefinition : StructuralKopplungDefinition, IGeocoderKopplungDefinition, IMapKopplungDefinition
    {
        /// <summary>
        /// Kann null sein.
        /// </summary>
        public GeographicLayer Layer
        {
            get
            {
                return _layer;
            }
            set
            {
                _layer = value;
                // Setting the layer also sets the inherited SampleStructure to the layer's logical
                // layer, or to null when the layer is null. Code that reads the base property
                // therefore sees the structure of the current layer.
                base.SampleStructure = _layer?.LogicalLayer;
            }
        }
        GeographicLayer _layer;

        /// <summary>
        /// This property is hidden from property browsing and passes straight through to the base
        /// property. Assigning it directly does not touch Layer, so the two can then refer to
        /// different structures.
        /// </summary>
        [Browsable(false)]
        [Obsolete]
        public new IGeographicStructure SampleStructure
        {
            get
            {
                return base.SampleStructure;
            }
            set
            {
                base.SampleStructure = value;
            }
        }
    }
    [DebuggerDisplay("DataSource={DataSource?.Caption}, Map={Map?.Caption}, LatColumn={LatColumn?.Caption}, LonColumn={LonColumn?.Caption}, Type={GetType().Name}")]
    public class LatLonGeocoderDefinition : StructuralLatLonDefinition, IGeocoderKopplungDefinition
    {

        public GeographicArea Map
        {
            get;
            set;
        }
    }

    public static class RowValuesMatchQualitiesExtension
    {
        /// <summary>
        /// Compares the underlying integer values, so the result follows the enum's numbering. For
        /// members numbered 1 and 3 it returns the member numbered 1.
        /// </summary>
        public static RowValuesMatchQualities Min(this RowValuesMatchQualities q1, RowValuesMatchQualities q2)
        {
            return (RowValuesMatchQualities)Math.Min((int)q1, (int)q2);
        }
    }

    public class LazyRowValuesMatchQualities : IRowValuesMatchQualitiesProvider
    {
        #region fields

        /// <summary>
        /// Stays null until the calculation has run once.
        /// </summary>
        RowValuesMatchQualities? _matchQuality;

        #endregion

        #region constructor

        public LazyRowValuesMatchQualities(RowValuesMatchQualitiesCalculation calculation)
        {
            Calculation = calculation;
        }

        #endregion

        #region properties

        public RowValuesMatchQualitiesCalculation Calculation { get; private set; }

        public RowValuesMatchQualities MatchQuality
        {
            get
            {
                // Once a value is stored, it is returned on every later read, so the calculation
                // runs at most once per instance, even when it yields Unknown.
                if(_matchQuality is RowValuesMatchQualities v)
                    return v;

                // Without a delegate the property reports Unknown and stores nothing.
                if(Calculation == null)
                    return RowValuesMatchQualities.Unknown;

                // If the delegate throws, nothing is stored, and the next read calls it again.
                _matchQuality = Calculation();
                return _matchQuality.Value;
            }
        }

        #endregion
    }
    #endregion
}
